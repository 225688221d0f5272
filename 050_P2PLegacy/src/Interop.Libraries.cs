internal static partial class Interop
{
    /// <summary>
    /// Library list which offer CAPIs
    /// </summary>
    internal static class Libraries
    {
        /// <summary>
        /// Library for CAPIs of p2p legacy
        /// </summary>
        public const string P2PLegacy = "/usr/lib/libcapi-network-p2p-legacy.so";

        /// <summary>
        /// Library for libc APIs
        /// </summary>
        public const string Libc = "/usr/lib/libc.so.6";
    }
}
