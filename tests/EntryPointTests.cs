/*
 * xUnit tests that create and dispose the plug-in entry point against a front API that writes to
 * the console, then check what reaches the front log and Sentry. Start redirects Console to this
 * test's StringWriter and fills the API context with terminal "Bar 1" and department "D-17", or
 * with no terminal at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Tests
{
    public class EntryPointTests
    {
        private readonly StringWriter console = new StringWriter();

        /// <summary>
        /// Drops the trailing newline before splitting, so the last element is the final message
        /// rather than an empty string.
        /// </summary>
        private string[] Lines => console.ToString().TrimEnd().Split(Environment.NewLine);

        private Plugin.EntryPoint Start(bool withTerminal = true)
        {
            Console.SetOut(console);
            PluginContext.Log = new PluginLog();
            PluginContext.Operations = new Operations
            {
                HostTerminal = withTerminal ? new Terminal { Name = "Bar 1" } : null,
                HostRestaurant = new Restaurant { Name = "Cafe", DepartmentCode = "D-17" }
            };
            return new Plugin.EntryPoint();
        }

        [Fact]
        public void StartAndStopReachTheFrontLogInOrder()
        {
            Start().Dispose();

            var expected = new[]
            {
                "INFO  Test module started on terminal \"Bar 1\"",
                "WARN  Start project:\"iiko-sdk-v7\", version:\"0.1.82.3\", env:\"dev\"",
                "INFO  Test module stopped",
                "INFO  View session closed",
                "INFO  Plugin stopped."
            };
            // Filtering down to the expected lines checks their relative order while ignoring any
            // other log output in between.
            Assert.Equal(expected, Lines.Where(expected.Contains));
            Assert.Equal("INFO  Plugin stopped.", Lines.Last());
        }

        [Fact]
        public void WarningIsSentToSentryWithHostTagsAndInformationIsNot()
        {
            var events = new List<SentryEvent>();
            using (Start())
            {
                // Collects every event Sentry processes, so the test can inspect what would be
                // sent.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e => { events.Add(e); return e; }));
                Log.Warning("Low stock of {Dish}", "soup");
                Log.Information("Order paid");
            }

            // Exactly one event is expected: the warning, not the information line.
            var sent = Assert.Single(events);
            Assert.Equal("Low stock of \"soup\"", sent.Message.Message);
            Assert.Equal("Bar 1", sent.Tags["TerminalName"]);
            Assert.Equal("D-17", sent.Tags["DepartmentCode"]);
        }

        [Fact]
        public void ErrorWithExceptionReachesTheFrontLog()
        {
            using (Start())
            {
                Log.Error(new InvalidOperationException("Printer offline"), "Print failed");
            }

            Assert.Contains("ERROR Print failed System.InvalidOperationException: Printer offline", Lines);
        }

        [Fact]
        public void WithoutHostTerminalTheErrorIsLoggedAndNoModuleStarts()
        {
            Start(false).Dispose();

            // The first console line must be an error, logged before any module could start.
            Assert.StartsWith("ERROR ", Lines[0]);
            Assert.DoesNotContain(Lines, line => line.Contains("Test module started"));
            Assert.Equal("INFO  Plugin stopped.", Lines.Last());
        }
    }
}
