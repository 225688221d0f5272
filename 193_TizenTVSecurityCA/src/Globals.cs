/*
 * Holds the log tag that the CA classes pass to Tizen.Log.
 */
namespace Tizen.TV.Security.CA
{
    internal static class Globals
    {
        internal const string LogTag = "Tizen.TV.Security.CA";
    }
}
