using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// This class provides methods used for managing the headless mobile device database.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class BluetoothProductHeadless
    {
        /// <summary>
        /// Opens Mobile Headless DB and Returns it
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHeadlessOpenDB(ref IntPtr sdb)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The adapter check comes first so that a disabled adapter always surfaces as
                // BluetoothNotEnabled rather than whatever the native layer would return; sdb is
                // passed by ref so the native call can hand back the opened database handle.
                int err = global::Interop.Bluetooth.BtHeadlessOpenDB(ref sdb);
                // Any nonzero native code counts as failure; the raw integer is cast to
                // BluetoothError only so the log names the error.
                if (err != (int)BluetoothError.None)
                {
                    // The error is logged before it is thrown, so the log entry exists even if the
                    // caller swallows the exception.
                    Log.Error("BTCSAPI", "Failed to Open Mobile Headless DB, Error - " + (BluetoothError)err);
                    // The factory maps the native code to a managed exception, so this method
                    // never returns normally after a failed native call.
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                // When the adapter is off, the native layer is never called and sdb keeps the
                // value the caller passed in.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Closes Mobile Headless DB and Returns it
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHeadlessCloseDB(ref IntPtr sdb)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // sdb is passed by ref, so the native layer may change the caller's handle while
                // closing it; callers should use the value as it stands after this returns.
                int err = global::Interop.Bluetooth.BtHeadlessCloseDB(ref sdb);
                if (err != (int)BluetoothError.None)
                {
                    // The log text and the thrown code both come from the same err value, so the
                    // log and the exception always agree.
                    Log.Error("BTCSAPI", "Failed to Close Mobile Headless DB, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                // A disabled adapter blocks the close as well as the open, so a handle opened
                // while the adapter was on cannot be closed here once it is off.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Adds the BD address of Mobile to DB
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtAddHeadlessMobileInDB(IntPtr db, string remote_address)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The address string goes to the native layer unchecked; null, empty or malformed
                // addresses are judged only by the native return code.
                int err = global::Interop.Bluetooth.BtAddHeadlessMobileInDB(db, remote_address);
                if (err != (int)BluetoothError.None)
                {
                    // The method name is used as the log text, so searching the log for the method
                    // name finds this failure.
                    Log.Error("BTCSAPI", "Failed to BtAddHeadlessMobileInDB, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Adds the BD address & Device Type of Mobile to DB
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtAddHeadlessDeviceInDB(IntPtr db, string remote_address, string dev_type)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The device type is passed as a plain string with no managed validation; an
                // unknown type is rejected, if at all, only through the native error code.
                int err = global::Interop.Bluetooth.BtAddHeadlessDeviceInDB(db, remote_address, dev_type);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAddHeadlessDeviceInDB, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Adds the BD address & Device Type of Mobile in DB With Permission Flag
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtAddHeadlessDeviceWithPermissionInDB(IntPtr sdb, string remoteAddress, string devType,
            bool bPermission)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The permission flag is stored together with the address and device type in this
                // one native call.
                int err =
                    global::Interop.Bluetooth.BtAddHeadlessDeviceWithPermissionInDB(sdb, remoteAddress, devType, bPermission);
                if (err != (int)BluetoothError.None)
                {
                    // This log message states the operation in words instead of using the method
                    // name, unlike the simpler wrappers.
                    Log.Error("BTCSAPI",
                        "Failed to Add the BD address & Device Type of Mobile in DB with Permission Flag, Error - " +
                        (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Updates the BD address & Device Type of Mobile in DB With Permission Flag
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtUpdateHeadlessDevicePermissionInDB(IntPtr sdb, string remoteAddress, string devType,
            bool bPermission)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The arguments match the add-with-permission call, so the same address and device
                // type pick out the row whose permission flag is updated.
                int err =
                    global::Interop.Bluetooth.BtUpdateHeadlessDevicePermissionInDB(sdb, remoteAddress, devType, bPermission);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI",
                        "Failed to Update the BD address & Device Type of Mobile in DB with Permission Flag, Error - " +
                        (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Deletes the BD address of Mobile to DB
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtDeleteHeadlessMobileInDB(IntPtr db, string remoteAddress)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Deleting an address goes through the same error path as every other call, so the
                // caller sees an exception rather than a false result for any nonzero code.
                int err = global::Interop.Bluetooth.BtDeleteHeadlessMobileInDB(db, remoteAddress);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Delete the BD address of Mobile in DB, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Gets the all the headless BD address Device Present in the headless DB until query_eof_flag is TRUE
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtGetAllHeadlessDeviceInDBByAddress(IntPtr sdb1, ref IntPtr addressList)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // addressList is passed by ref and filled by the native layer; it is meaningful
                // only when this returns without throwing.
                int err = global::Interop.Bluetooth.BtGetAllHeadlessDeviceInDBByAddress(sdb1, ref addressList);
                if (err != (int)BluetoothError.None)
                {
                    // A failure raises an exception here, so an empty or unset addressList never
                    // has to be told apart from a failed query by the caller.
                    Log.Error("BTCSAPI", "Failed to Get the BD address of Device Present in DB By Address, Error - " +
                                         (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Gets the all the headless BD address of Mobile Present in DB until query_eof_flag is TRUE
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtGetAllHeadlessMobileInDB(IntPtr db, ref IntPtr devList)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // devList receives a native-owned list; its layout and release rules are set by
                // the native layer, not by this wrapper.
                int err = global::Interop.Bluetooth.BtGetAllHeadlessMobileInDB(db, ref devList);
                if (err != (int)BluetoothError.None)
                {
                    // On failure devList may still hold whatever the caller passed in, so callers
                    // should not read it after an exception.
                    Log.Error("BTCSAPI", "Failed to Get the BD address of Mobile Present in DB, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Gets the all the headless BD address and device type of Mobile Present in DB until query_eof_flag is TRUE
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtGetAllHeadlessDeviceInDB(IntPtr db, ref IntPtr devList)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This fills devList with both address and device type, unlike
                // BtGetAllHeadlessMobileInDB, which is documented as returning addresses only.
                int err = global::Interop.Bluetooth.BtGetAllHeadlessDeviceInDB(db, ref devList);
                if (err != (int)BluetoothError.None)
                {
                    // The error text separates this query from the address-only listing, since
                    // both wrappers share the same shape.
                    Log.Error("BTCSAPI", "Failed to Get the BD address and Dev type of Mobile in Present in DB, Error - " +
                                         (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Deletes the BD address of All Mobile in the headless DB
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtDeleteAllHeadlessMobileInDB(IntPtr db)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This removes every mobile entry in one native call; there is no managed
                // confirmation step, so a call is final once it returns without throwing.
                int err = global::Interop.Bluetooth.BtDeleteAllHeadlessMobileInDB(db);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Delete the All BD address of Mobile in DB, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Frees headless dev info structures allocated previously
        /// </summary>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="InvalidOperationException">Headless is not supported</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">NotsSupported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtFreeHeadlessDeviceInfo(ref bt_adapter_headless_dev_info_s device_info)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The struct is passed by ref so the native layer can release the memory it
                // allocated and update the caller's copy.
                int err = global::Interop.Bluetooth.BtFreeHeadlessDeviceInfo(ref device_info);
                if (err != (int)BluetoothError.None)
                {
                    // Because the free is also gated on the adapter, structures obtained while the
                    // adapter was on cannot be released here after it is turned off.
                    Log.Error("BTCSAPI",
                        "Failed to Frees headless dev info structures allocated previously, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                // On this path the native free is skipped entirely, so the structure's native
                // memory stays allocated.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }
    }
}
