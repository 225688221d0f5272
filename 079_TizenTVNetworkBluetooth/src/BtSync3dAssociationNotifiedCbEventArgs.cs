/*
 * Passes the pointer that the native association-notified callback received to managed
 * subscribers. BluetoothProductSync3dImpl builds it through the internal constructor, and
 * associated_notified_info returns that same IntPtr without reading or freeing the memory behind
 * it.
 */
using System;
using System.ComponentModel;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// BtSync3dAssociationNotifiedCbEventArgs is an event handler to initialize Sync 3D profile
    /// </summary>
    [Obsolete("BtSync3dAssociationNotifiedCbEventArgs is deprecated, please do not use this")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BtSync3dAssociationNotifiedCbEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor, so each instance keeps the pointer it was created with.
        /// </summary>
        private IntPtr _associated_notified_info;

        internal BtSync3dAssociationNotifiedCbEventArgs(IntPtr associated_notified_info)
        {
            _associated_notified_info = associated_notified_info;
        }
        /// <summary>
        /// associated information data.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        [Obsolete("BtSync3dAssociationNotifiedCbEventArgs is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IntPtr associated_notified_info
        {
            get
            {
                return _associated_notified_info;
            }
        }
    }
}
