/*
 * Joins the two native Sync3D callbacks to managed events through one shared instance, which the
 * public static events on BluetoothProductSync3d reach through Instance. For each event, the first
 * subscriber causes a native callback to be registered, and removing the last one unregisters it.
 * The native callback raises the managed event with a null sender and wraps the raw pointers in
 * event args. Native failures during register or unregister are logged and thrown to the code that
 * is adding or removing a handler.
 */
using System;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothProductSync3dImpl : IDisposable
    {
        /// <summary>
        /// This instance is created eagerly, and because the constructor is private it is the only
        /// instance, shared by every subscriber.
        /// </summary>
        private static readonly BluetoothProductSync3dImpl _instance = new BluetoothProductSync3dImpl();

        /// <summary>
        /// The delegates are kept in fields so they stay reachable while native code holds their
        /// function pointers; a delegate held only in a local could be collected while native code
        /// still calls it.
        /// </summary>
        private Interop.Bluetooth.BtSync3dAssociationNotifiedCb _BtSync3dAssociationNotifiedCb;
        private Interop.Bluetooth.BtSync3dEventCb _BtSync3dEventCb;


        private event EventHandler<BtSync3dAssociationNotifiedCbEventArgs> _BtSync3dAssociationNotifiedCbRequest;

        internal event EventHandler<BtSync3dAssociationNotifiedCbEventArgs> BtSync3dAssociationNotifiedCbEvent
        {
            add
            {
                // The native callback is set only on the change from no handlers to one, and
                // before the handler is added, so a failed registration leaves the handler list
                // unchanged.
                if (_BtSync3dAssociationNotifiedCbRequest == null)
                {
                    RegisterBtSync3dAssociationNotifiedCb();
                }
                _BtSync3dAssociationNotifiedCbRequest += value;
            }

            remove
            {
                _BtSync3dAssociationNotifiedCbRequest -= value;
                // Once the last handler is removed the native callback is unset; a remove on an
                // event that already has no handlers also reaches this branch and calls the native
                // unset again.
                if (_BtSync3dAssociationNotifiedCbRequest == null)
                {
                    UnregisterBtSync3dAssociationNotifiedCb();
                }
            }
        }

        public void RegisterBtSync3dAssociationNotifiedCb()
        {
            // Each registration builds a new lambda and overwrites the stored delegate; the lambda
            // captures this, so no user data is needed.
            _BtSync3dAssociationNotifiedCb = (IntPtr callback, IntPtr UserData) =>
            {
                if (_BtSync3dAssociationNotifiedCbRequest != null)
                {
                    // The sender is null because subscribers attach through static events on
                    // BluetoothProductSync3d.
                    _BtSync3dAssociationNotifiedCbRequest(null, new BtSync3dAssociationNotifiedCbEventArgs(callback));
                }
            };
            int ret = Interop.Bluetooth.BtSync3dSetAssociationNotifiedCb(_BtSync3dAssociationNotifiedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtSync3dAssociationNotifiedCb, Error - " + ((BluetoothError)ret));
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }

        }

        public void UnregisterBtSync3dAssociationNotifiedCb()
        {
            int ret = Interop.Bluetooth.BtSync3dUnsetAssociationNotifiedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtSync3dAssociationNotifiedCb, Error - " + ((BluetoothError)ret));
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        private event EventHandler<BtSync3dEventCbEventArgs> _BtSync3dEventCbRequest;

        internal event EventHandler<BtSync3dEventCbEventArgs> BtSync3dEventCbEvent
        {
            add
            {
                if (_BtSync3dEventCbRequest == null)
                {
                    RegisterBtSync3dEvent();
                }
                _BtSync3dEventCbRequest += value;
            }

            remove
            {
                _BtSync3dEventCbRequest -= value;
                if (_BtSync3dEventCbRequest == null)
                {
                    UnregisterBtSync3dEvent();
                }
            }
        }

        public void RegisterBtSync3dEvent()
        {
            // The native event type arrives already typed as Sync3dEventType and is passed to the
            // args unchanged, together with the frame period pointer.
            _BtSync3dEventCb = (IntPtr frame_period_info, Sync3dEventType event_type, IntPtr UserData) =>
            {
                if (_BtSync3dEventCbRequest != null)
                {
                    _BtSync3dEventCbRequest(null, new BtSync3dEventCbEventArgs(frame_period_info, event_type));
                }
            };
            int ret = Interop.Bluetooth.BtSync3dSetEventReceivedCb(_BtSync3dEventCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtSync3dEvent, Error - " + ((BluetoothError)ret));
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public void UnregisterBtSync3dEvent()
        {
            int ret = Interop.Bluetooth.BtSync3dUnsetEventReceivedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtSync3dEvent, Error - " + ((BluetoothError)ret));
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        internal static BluetoothProductSync3dImpl Instance
        {
            get { return _instance; }
        }

        private bool disposed = false;

        private BluetoothProductSync3dImpl()
        {

        }

        ~BluetoothProductSync3dImpl()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeat calls to Dispose, or the finalizer after Dispose,
            // return at once; no resources are released in either branch.
            if (disposed)
                return;

            if (disposing)
            {
            }
            disposed = true;
        }
    }
}
