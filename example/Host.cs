/*
 * Starts and stops the plug-in once, taking the host terminal name, restaurant name and department
 * code from exactly three arguments.
 */
#:project ../src/Plugin.csproj
using Resto.Front.Api;

PluginContext.Log = new PluginLog();
PluginContext.Operations = new Operations();
// With any other argument count, the host terminal stays null.
if (args.Length == 3)
{
    PluginContext.Operations.HostTerminal = new Terminal { Id = Guid.NewGuid(), Name = args[0] };
    PluginContext.Operations.HostRestaurant = new Restaurant { Name = args[1], DepartmentCode = args[2] };
}

new Plugin.EntryPoint().Dispose();
