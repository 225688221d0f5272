internal static partial class Interop
{
    internal static class ExternalSpeakerLibraries
    {
        /// <summary>
        /// Absolute path of the native library that every BridgeAPI DllImport loads.
        /// </summary>
        public const string Bridge = "/usr/lib/libsscservice-api.so";
    }
}
