internal static partial class Interop
{
	internal static partial class Libraries
    {
        /// <summary>
        /// Absolute path of the shared library that the DPMS import binds to.
        /// </summary>
        public const string EP_POWER_MANAGER_INTERFACE_API_SO = "/usr/lib/libep-power-manager-interface.so";
    }
}
