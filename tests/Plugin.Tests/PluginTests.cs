/*
 * Drives the plugin's entry point against a recording terminal log and a host whose terminal,
 * restaurant and department values are fixed. xUnit builds a fresh class instance for each test,
 * so the constructor puts that instance's log and operations into the terminal's static context
 * before any EntryPoint is created. A load is checked through the terminal log lines, the module's
 * running flag, the module's copy of the operations, and the Sentry SDK's last event and scope. An
 * unload is checked through the same flag, the SDK being disabled and a final stop line. A
 * separate test drives the terminal log sink through its own Serilog logger.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Plugin.Extension;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

// The tests share the terminal's static context, Serilog's logger and the Sentry SDK.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// The single warning line a successful load writes; it also appears as the first Sentry
        /// breadcrumb.
        /// </summary>
        private const string StartLine = "Start project:\"iiko-ixtano\", version:\"0.5.44\", env:\"dev\"";
        private readonly RecordingLog _log = new RecordingLog();
        private readonly HostOperations _operations = new HostOperations();

        /// <summary>
        /// Because each test gets a new instance, each starts with an empty log and a host whose
        /// terminal lookup does not fail.
        /// </summary>
        public PluginTests()
        {
            PluginContext.Log = _log;
            PluginContext.Operations = _operations;
        }

        [Fact]
        public void LoadRunsModuleAndReportsToTerminalLogAndSentryWithHostTags()
        {
            var plugin = new EntryPoint();
            try
            {
                Assert.Equal(new[] { ("WARN", StartLine, (Exception)null) }, _log.Lines);
                Assert.True(Ixtano.Main.IsRunning);
                Assert.Same(_operations, Ixtano.PluginContext.Operations);
                // The start warning is captured as a Sentry event, so LastEventId is set.
                var startEventId = SentrySdk.LastEventId;
                Assert.NotEqual(SentryId.Empty, startEventId);

                SentryEvent lateEvent = null;
                // The processor keeps the next event sent, so its tags and breadcrumbs can be read
                // afterwards.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent => lateEvent = sentryEvent));
                Log.Information("Order paid");
                // Information becomes only a breadcrumb and sends no event, so the last event id
                // is still the start one.
                Assert.Equal(startEventId, SentrySdk.LastEventId);
                Log.Warning("Order late");
                Assert.Equal("Bar 2", lateEvent.Tags["TerminalName"]);
                Assert.Equal("D-17", lateEvent.Tags["DepartmentCode"]);
                // "Order late" is missing from its own event's breadcrumbs because the sink adds
                // the breadcrumb after capturing the event.
                Assert.Equal(new[] { StartLine, "Order paid" }, lateEvent.Breadcrumbs.Select(breadcrumb => breadcrumb.Message));
            }
            finally
            {
                plugin.Dispose();
            }
        }

        [Fact]
        public void UnloadStopsModuleAndSentryAndEndsWithPluginStopped()
        {
            new EntryPoint().Dispose();

            Assert.False(Ixtano.Main.IsRunning);
            Assert.False(SentrySdk.IsEnabled);
            Assert.Equal(("INFO", "Plugin stopped.", (Exception)null), _log.Lines.Last());
            Assert.DoesNotContain(_log.Lines, line => line.Level == "ERROR");
        }

        [Fact]
        public void LoadThatFailsIsLoggedAsErrorAndStillUnloads()
        {
            var failure = new InvalidOperationException("No terminal");
            // GetHostTerminal now throws; the load writes the exception's message with the
            // exception as one ERROR line, and the module is not started.
            _operations.TerminalFailure = failure;

            var plugin = new EntryPoint();
            Assert.Equal(new[] { ("ERROR", "No terminal", (Exception)failure) }, _log.Lines);
            Assert.False(Ixtano.Main.IsRunning);

            plugin.Dispose();
            Assert.Equal(("INFO", "Plugin stopped.", (Exception)null), _log.Lines.Last());
        }

        [Fact]
        public void TerminalLogSinkRendersWithFormatProviderAndRoutesByLevel()
        {
            var failure = new InvalidOperationException("Printer offline");
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose()
                .WriteTo.IikoSink(new CultureInfo("de-DE")).CreateLogger())
            {
                logger.Error(failure, "Receipt {Total} failed", 12.5);
                logger.Error("Receipt failed");
                logger.Information("Order paid");
                logger.Warning(failure, "Order late");
                logger.Debug("Order checked");
                logger.Fatal(failure, "Terminal down");
            }

            // Warning drops its exception, Debug comes out as WARN, and Fatal comes out as ERROR
            // with its exception.
            Assert.Equal(new[]
            {
                ("ERROR", "Receipt 12,5 failed", (Exception)failure),
                ("ERROR", "Receipt failed", null),
                ("INFO", "Order paid", null),
                ("WARN", "Order late", null),
                ("WARN", "Order checked", null),
                ("ERROR", "Terminal down", failure)
            }, _log.Lines);
        }

        private sealed class RecordingLog : ILog
        {
            public List<(string Level, string Message, Exception Exception)> Lines { get; } =
                new List<(string Level, string Message, Exception Exception)>();

            public void Error(string message, Exception exception) => Lines.Add(("ERROR", message, exception));
            public void Error(string message) => Lines.Add(("ERROR", message, null));
            public void Info(string message) => Lines.Add(("INFO", message, null));
            public void Warn(string message) => Lines.Add(("WARN", message, null));
        }

        private sealed class HostOperations : IOperations, ITerminal, IRestaurant
        {
            public Exception TerminalFailure { get; set; }

            public Guid GetHostAgentId() => Guid.NewGuid();
            /// <summary>
            /// A throw expression, so setting TerminalFailure makes the terminal lookup fail.
            /// </summary>
            public ITerminal GetHostTerminal() => TerminalFailure == null ? this : throw TerminalFailure;
            public IRestaurant GetHostRestaurant() => this;
            Guid ITerminal.Id => Guid.NewGuid();
            string ITerminal.Name => "Bar 2";
            string IRestaurant.Name => "Cafe Central";
            string IRestaurant.DepartmentCode => "D-17";
        }
    }
}
