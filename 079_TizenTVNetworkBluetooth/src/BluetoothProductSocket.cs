/*
 * Creates a secure RFCOMM socket for a UUID through the native Bluetooth layer. It makes the
 * native call only when BluetoothProductAdapter reports Bluetooth enabled, and it passes any other
 * result to BluetoothErrorFactory.
 */
namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// The network bluetooth class.
    /// </summary>
    public class BluetoothProductSocket
    {
        /// <summary>
        /// This is a function to Create a secure RFCOMM socket
        /// </summary>
        public static void BtSocketCreateSecureRfcomm(string uuid,out int socket_fd)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSocketCreateSecureRfcomm(uuid, out socket_fd);
                // A nonzero native result is logged by name and then turned into an exception by
                // the factory.
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSocketCreateSecureRfcomm, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
                // C# requires socket_fd to be assigned on this path too, so it gets -1 instead of
                // a descriptor from the native call.
                socket_fd = -1;
            }
        }
    }
}
