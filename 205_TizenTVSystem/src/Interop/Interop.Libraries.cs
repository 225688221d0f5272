/// <summary>
/// The device's native libraries that this part calls. Public because RscCenter's public methods
/// take Interop.RscCenter's enums.
/// </summary>
public static partial class Interop
{
    internal static partial class Libraries
    {
        internal const string SystemInfo = "libcapi-system-info.so.0";
        internal const string RscCenter = "libresource-center.so.0";
        internal const string RscManager = "libresource-manager.so.0";
    }
}
