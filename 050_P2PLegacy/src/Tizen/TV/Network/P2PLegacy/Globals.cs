namespace Tizen.TV.Network.P2PLegacy
{
    /// <summary>
    /// This is a sample class for global variable used within an assembly.
    /// </summary>
    internal static class Globals
    {
        /// <summary>
        /// This is log tag
        /// </summary>
        internal const string LogTag = "Tizen.TV.Network.P2PLegacy";

        /// <summary>
        /// This is to check whether P2PLegacy is initialized or not
        /// </summary>
        internal static bool IsP2PLegacyInitialize;
    }
}
