// Stand-in for the POS front's plug-in API, which no registry serves: only what the plug-in calls.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static PluginLog Log { get; set; }
        public static Operations Operations { get; set; }
    }

    public class PluginLog
    {
        public void Info(string message) => Console.WriteLine("INFO  " + message);

        public void Warn(string message) => Console.WriteLine("WARN  " + message);

        public void Error(string message, Exception exception) => Console.WriteLine("ERROR " + message + " " + exception);
    }

    public class Operations
    {
        public Terminal HostTerminal { get; set; }
        public Restaurant HostRestaurant { get; set; }

        public Terminal GetHostTerminal() => HostTerminal;

        public Restaurant GetHostRestaurant() => HostRestaurant;
    }

    public class Terminal
    {
        public Guid Id;
        public string Name;
    }

    public class Restaurant
    {
        public string Name;
        public string DepartmentCode;
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
