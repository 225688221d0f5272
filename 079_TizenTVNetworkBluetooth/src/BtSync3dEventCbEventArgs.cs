using System;
using System.ComponentModel;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// BtSync3dEventCbEventArgs is an event handler to initialize Sync3D profile, Whenever the event arrives, Sync3D_BTSYNC3D_EVENT defines event type. This event call happens per every V-SYNC packet.
    /// </summary>
    [Obsolete("BtSync3dEventCbEventArgs is deprecated, please do not use this")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BtSync3dEventCbEventArgs : EventArgs
    {
        /// <summary>
        /// Raw native pointer kept as received; it is never read on the managed side.
        /// </summary>
        private IntPtr _frame_period_info;
        private Sync3dEventType _event_type;

        /// <summary>
        /// Per the class summary, one of these is built for every V-SYNC packet, so construction
        /// only stores the two fields.
        /// </summary>
        internal BtSync3dEventCbEventArgs(IntPtr frame_period_info, Sync3dEventType event_type)
        {
            _frame_period_info = frame_period_info;
            // event_type tells a handler how to interpret frame_period_info for this call.
            _event_type = event_type;
        }
        /// <summary>
        /// It shows the averaged frame period informatoin.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        [Obsolete("BtSync3dEventCbEventArgs is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IntPtr frame_period_info
        {
            get
            {
                return _frame_period_info;
            }
        }

        /// <summary>
        /// Sync 3D Event Type information.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        [Obsolete("BtSync3dEventCbEventArgs is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Sync3dEventType event_type
        {
            get
            {
                return _event_type;
            }
        }
    }
}
