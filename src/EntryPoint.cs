/*
 * Entry point of a point-of-sale host plugin. The constructor configures Serilog with a Sentry
 * sink and a host-log sink, starts a view session and runs the Test plugin logic, which pushes its
 * disposables onto a shared stack. Dispose tears these down in reverse: stop the plugin, pop and
 * dispose each subscription, shut down the view session, then flush the logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using Plugin.Extension;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// A stack, so Dispose releases subscriptions last-in-first-out, the reverse of their
        /// registration order.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // Any startup failure is written to the host log rather than thrown, and the steps
            // after the failing one are skipped.
            try
            {
                InitializeComponents();

                ViewSession.Initialize();
                Test.Plugin.Run(subscriptions);

                // Warning matches the Sentry MinimumEventLevel, so this start message becomes a
                // Sentry event rather than only a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    "iiko-sdk-v7", "0.1.82.3", "dev");
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            Test.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-sdk-v7")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.1.82.3")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://YOUR_PUBLIC_KEY@sentry.example/41";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.1.82.3";

                    // Information and Debug-free entries are kept as breadcrumbs, up to 300, and
                    // attached to the next Warning-or-higher event.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    
                    item.DefaultTags.Add("ProjectName", "iiko-sdk-v7");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.1.82.3");
                    item.DefaultTags.Add("ReleaseType", "dev");

                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            // DefaultTags.Add throws on a repeated key, so each tag name is added only once across
            // both methods.
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);
                    
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored without logging; other errors are logged,
                // and teardown continues in both cases.
                Test.Plugin.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            while (subscriptions.Any())
            {
                // Each disposal has its own try, so one failing subscription does not prevent the
                // rest from being popped and disposed.
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes pending Serilog events before the final message, which goes only to the host
            // log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
