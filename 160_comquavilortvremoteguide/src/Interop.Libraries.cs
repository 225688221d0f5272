/*
 * Native library name that the Bluetooth rotator-state DllImport binds to.
 */
namespace com.quavilor.tv.remoteguide
{
        internal static partial class Interop
        {
                internal static partial class Libraries
                {
                        public const string BTClient = "libcapi-network-bluetooth-tv.so.0";
                }
        }
}
