internal static partial class Interop
{
    internal static partial class Libraries
    {
        public const string TVTimer = "/usr/lib/libcapi-system-tvtimer.so";
        /// <summary>
        /// TVTimer.GetDate also binds against this bridge library, not against the TVTimer library.
        /// </summary>
        public const string TimeUtil = "/usr/lib/libdotnet-native-bridge.so";
        public const string Icuuc = "/usr/lib/libicuuc.so";
    }
}
