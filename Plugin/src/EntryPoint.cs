/*
 * Serves as the plugin's entry point in the iiko Front host. The constructor builds the Serilog
 * logger, which writes to Sentry and to the iiko sink, then sets up the plugin context and view
 * session. It starts the main logic with a shared stack that collects subscriptions, then logs a
 * start message. Dispose stops the main logic, disposes the collected subscriptions in reverse
 * order, shuts down the view session and flushes the logger. Each failing step is logged to the
 * host log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        private const string ProjectName = "iiko-ixtano";
        private const string SourceName = "plugin";
        private const string ReleaseVersion = "0.5.44";
        private const string ReleaseType = "dev";
        private const string SentryBaseUrl = "https://00000000000000000000000000000000@sentry.example/49";

        /// <summary>
        /// Ixtano.Main.Run fills this stack, so Dispose releases the subscriptions last-in,
        /// first-out.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // If one step throws, the steps after it are skipped and the error is only written to
            // the host log; if the logger setup throws, for example, Run never starts.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Ixtano.Main.Run(subscriptions);
                ShowStartInfo();
            }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
        }

        private void ShowStartInfo()
        {
            try
            {
                // Warning is the Sentry MinimumEventLevel, so this message is sent as an event
                // rather than kept only as a breadcrumb.
                Serilog.Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", ProjectName, ReleaseVersion, ReleaseType);
            }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
        }

        private void InitializeComponents()
        {
            // The logger is built first so that later startup steps can already log through
            // Serilog.
            InitializeLogger();
            Ixtano.PluginContext.Initialize();
        }
        private static void InitializeLogger()
        {
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", ProjectName)
                .Enrich.WithProperty("SourceName", SourceName)
                .Enrich.WithProperty("ReleaseVersion", ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = SentryBaseUrl;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 300;
                    options.Environment = ReleaseType;
                    options.Release = ReleaseVersion;
                    // Information and Warning entries are kept as breadcrumbs, up to 300 of them,
                    // and attached to later events; Warning and above are sent to Sentry as
                    // events.
                    options.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    options.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    options.DefaultTags.Add("ProjectName", ProjectName);
                    options.DefaultTags.Add("SourceName", SourceName);
                    options.DefaultTags.Add("ReleaseVersion", ReleaseVersion);
                    options.DefaultTags.Add("ReleaseType", ReleaseType);
                    AddIikoTags(options);
                }).WriteTo.IikoSink()
                .CreateLogger();
        }
        /// <summary>
        /// The host is queried once, while the logger is built, so these tags keep the agent,
        /// terminal and restaurant values from startup.
        /// </summary>
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions options)
        {
            options.DefaultTags.Add("HostAgentId", PluginContext.Operations.GetHostAgentId().ToString());
            var terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal.Name);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant.Name);
            options.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }
        public void Dispose()
        {
            try
            {
                Ixtano.Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException) { }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
            // Each subscription is disposed in its own try, so one failure still lets the rest be
            // released.
            while (subscriptions.Any())
            {
                try { subscriptions.Pop().Dispose(); }
                catch (System.Runtime.InteropServices.InvalidComObjectException) { }
                catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
            }
            try { ViewSession.Shutdown(); }
            catch (Exception e) { PluginContext.Log.Error(e.Message, e); }
            // Pending Serilog output is flushed here, so the final message below goes only to the
            // host log.
            Serilog.Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
