/*
 * Lets Serilog setup code attach IikoSink, which forwards events to the Resto plugin log.
 */
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Plugin.Extension.LogEventSinks;

namespace Plugin.Extension
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            // Returns the configuration so calls can chain; a null formatProvider reaches
            // RenderMessage unchanged.
            return loggerConfiguration.Sink(new IikoSink(formatProvider));
        }
    }
}
