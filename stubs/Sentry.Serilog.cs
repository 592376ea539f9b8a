// Stand-in for Sentry.Serilog, which no registry serves: WriteTo.Sentry() hands on to the Sentry SDK.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        /// <summary>
        /// Left unset, both levels here are Verbose, so every event is captured as a Sentry event;
        /// Sentry.Serilog itself defaults them to Information and Error.
        /// </summary>
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options;

        public SentrySink(SentrySerilogOptions options)
        {
            this.options = options;
        }

        public void Emit(LogEvent logEvent)
        {
            // SentryLevel is one below LogEventLevel, BreadcrumbLevel one below that.
            var level = Math.Max((int)logEvent.Level - 1, 0);
            if (logEvent.Level >= options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
                {
                    Message = logEvent.RenderMessage(),
                    Level = (SentryLevel)level
                });
            }
            else if (logEvent.Level >= options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(logEvent.RenderMessage(), level: (BreadcrumbLevel)(level - 1));
            }
        }

        public void Dispose() => SentrySdk.Close();
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration writeTo, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            SentrySdk.Init(options);
            return writeTo.Sink(new SentrySink(options));
        }
    }
}
