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
    }
}
