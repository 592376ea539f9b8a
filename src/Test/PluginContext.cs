/*
 * Reads the host terminal's name once, in Initialize, and keeps it for the test module's log
 * lines.
 */
using Serilog;

namespace Plugin.Test
{
    public static class PluginContext
    {
        public static string TerminalName { get; private set; }

        public static void Initialize()
        {
            // Throws when the front reports no host terminal.
            TerminalName = Resto.Front.Api.PluginContext.Operations.GetHostTerminal().Name;
            Log.Information("Test context on terminal {TerminalName}", TerminalName);
        }
    }
}
