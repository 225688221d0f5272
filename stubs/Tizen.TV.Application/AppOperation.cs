// Stand-in for the TV's app-control operations check (Tizen.TV.Application.AppOperation): an
// operation is a URI of the form http://tizen.org/appcontrol/operation/<name>.
namespace Tizen.TV.Application
{
    public static class AppOperation
    {
        public static bool IsValidOperation(string operation)
        {
            return !string.IsNullOrEmpty(operation) && operation.StartsWith("http://tizen.org/appcontrol/operation/");
        }

        /// <summary>The app that handles the operation now: the setting operation.<operation>.app ("" when none).</summary>
        public static string GetCurrentApp(string operation)
        {
            return StubHost.Host.Setting("operation." + operation + ".app") ?? "";
        }
    }
}
