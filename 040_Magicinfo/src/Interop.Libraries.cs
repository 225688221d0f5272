internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Absolute paths make the loader open exactly these files.
        /// </summary>
        public const string MICOMMONAPI_SO = "/usr/lib/libmi-common-managed-api.so";

        public const string MIAGENTINTERFACE_SO = "/usr/lib/libsignageplayer-service-api-dotnet-bridge.so";

        public const string EPCOMMONSETTING_SO = "/usr/lib/libep-common-setting.so";

        public const string EPCOMMONXMLPARSER_SO = "/usr/lib/libep-common-xmlparser.so";

        public const string EPSTORAGEAPI_SO = "/usr/lib/libep-event-manager-interface.so";

        /// <summary>
        /// This bare soname is resolved through the normal library search instead of a fixed path.
        /// </summary>
        internal const string Libc = "libc.so.6";
    }
}
