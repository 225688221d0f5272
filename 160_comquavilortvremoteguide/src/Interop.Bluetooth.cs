using System.Runtime.InteropServices;

namespace com.quavilor.tv.remoteguide
{
        internal static partial class Interop
        {
                internal static partial class Bluttooth
                {
                        /*!
                        * \brief Gets the LE rotator connection state of peer device.
                        * \param[in] connected The rotator connection state of remote device
                        * \return 0 on success, otherwise a negative error value. \n
                                          BT_ERROR_NONE Successful \n
                                          BT_ERROR_INVALID_PARAMETER Invalid parameter \n
                                          BT_ERROR_NOT_SUPPORTED Not supported \n
                                          BT_ERROR_PERMISSION_DENIED Permission Denied \n
                                          BT_ERROR_ALREADY_DONE service is already started or stopped \n
                                          BT_ERROR_NOT_INITIALIZED not initialized(Adapter is not working normally) \n
                                          BT_ERROR_NOW_IN_PROGRESS now processing \n
                                          BT_ERROR_QUOTA_EXCEEDED Exceeds the maximum number of connections \n
                                          BT_ERROR_OPERATION_FAILED operation failed
                        * \pre bt_hid_initialize() or bt_gatt_client_initialize() must be call before calling bt_hid_get_rotator_connection_state().
                        * \pre bt_hid_host_client:le_rotator_connected or bt_gatt_client:le_rotator_connected must be call before calling bt_hid_get_rotator_connection_state().
                        * \pre bt_hid_deinitialize() or bt_gatt_client_deinitialize() will invalidate this API.
                          \see bt_hid_host_client:le_rotator_connected()
                        * \see bt_hid_deinitialize()
                        * \see bt_hid_initialize()
                        * \see bt_gatt_client:le_rotator_connected()
                        * \see bt_gatt_client_deinitialize()
                        * \see bt_gatt_client_initialize()
                        */
                        [DllImport(Interop.Libraries.BTClient, EntryPoint = "bt_hid_get_rotator_connection_state")]
                        public static extern int GetRotatorConnectionState(out bool connected);
                }
        }
}
