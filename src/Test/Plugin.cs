/*
 * The test module: Run logs the cached terminal name and pushes a subscription whose disposal logs
 * the stop, while Stop only logs. TerminalName is set by PluginContext.Initialize, so Initialize
 * must run before Run.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.Test
{
    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions)
        {
            Log.Information("Test module started on terminal {TerminalName}", PluginContext.TerminalName);
            subscriptions.Push(new Subscription());
        }

        public static void Stop() => Log.Information("Test plugin stopping");

        private sealed class Subscription : IDisposable
        {
            public void Dispose() => Log.Information("Test module stopped");
        }
    }
}
