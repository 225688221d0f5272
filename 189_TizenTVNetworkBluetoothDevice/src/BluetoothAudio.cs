/*
 * Exposes the TV's Bluetooth audio devices through native calls: a query for the last connected
 * speakers, connecting and disconnecting them again, and three change events. Each event keeps a
 * managed handler chain and, only while that chain is non-empty, one registered native callback.
 * The first add registers the callback and the last remove unregisters it. Native speaker data
 * arrives as pointers, is copied into structs with Marshal and turned into managed objects by a
 * shared converter. Lists of last speakers are native GLib lists, walked by index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// The Bluetooth buds (speakers, headsets, sound bars) of the TV over the Bluetooth settings
    /// library: the lastly connected ones, connecting and disconnecting them, and the change events
    /// (each registers its native callback while it has handlers).
    /// </summary>
    public class BluetoothAudio
    {
        /// <summary>
        /// One converter shared by every instance and by the static list conversion; it turns
        /// marshalled structs into the public speaker types.
        /// </summary>
        private static readonly StructConvertUtil convert = new StructConvertUtil();

        private EventHandler<BtSpkInfoChangedEventArgs> speakerInfoChanged;
        private EventHandler<LastBtSpkInfoChangedEventArgs> lastSpeakerInfoChanged;
        private EventHandler<LastBtSpkConnectingStatusChangedEventArgs> lastSpeakerConnectingStatusChanged;

        /// <summary>
        /// Each native callback delegate is held in a field for as long as it is registered, so the
        /// garbage collector cannot reclaim a delegate the native side may still call; a non-null
        /// field also marks that a registration exists.
        /// </summary>
        private Interop.LibBluetootDevice.BlutoothSpeakerInfoChangedCallback speakerInfoCallback;
        private Interop.LibBluetootDevice.LastBlutoothSpeakerInfoChangedCallback lastSpeakerInfoCallback;
        private Interop.LibBluetootDevice.LastBlutoothSpeakerConnectingStatusChangedCallback connectingStatusCallback;

        public event EventHandler<BtSpkInfoChangedEventArgs> BluetoothSpeakerInfoChangedEventHandler
        {
            add
            {
                // Only the first handler registers the native callback and later ones just join
                // the chain, so the native library sees one registration however many handlers
                // there are.
                if (speakerInfoChanged == null)
                {
                    speakerInfoCallback = (speaker, userData) =>
                    {
                        // The native pointer is copied into a managed struct before conversion.
                        // The lambda reads speakerInfoChanged when it fires, so handlers added
                        // after registration are reached too.
                        var speakerStruct = Marshal.PtrToStructure<BluetoothSpeakerStruct>(speaker);
                        speakerInfoChanged?.Invoke(this, new BtSpkInfoChangedEventArgs(convert.ConvertStructToBluetoothSpeaker(speakerStruct)));
                    };
                    Interop.LibBluetootDevice.RegisterBluetoothSpeakerInfoChangedCallBack(speakerInfoCallback, IntPtr.Zero);
                }
                speakerInfoChanged += value;
            }
            remove
            {
                speakerInfoChanged -= value;
                // Unregistering only when the chain is empty and a callback is held means that
                // removing a handler that was never added unregisters nothing while other handlers
                // remain.
                if (speakerInfoChanged == null && speakerInfoCallback != null)
                {
                    Interop.LibBluetootDevice.UnregisterBluetoothSpeakerInfoChangedCallBack();
                    speakerInfoCallback = null;
                }
            }
        }

        public event EventHandler<LastBtSpkInfoChangedEventArgs> LastBluetoothSpeakerInfoChangedEventHandler
        {
            add
            {
                if (lastSpeakerInfoChanged == null)
                {
                    lastSpeakerInfoCallback = (speakers, userData) =>
                    {
                        // The whole list is converted before handlers run, so handlers receive
                        // managed objects and never the native pointer.
                        lastSpeakerInfoChanged?.Invoke(this, new LastBtSpkInfoChangedEventArgs(ConvertLastSpeakers(speakers)));
                    };
                    Interop.LibBluetootDevice.RegisterLastBluetoothSpeakerInfoChangedCallBack(lastSpeakerInfoCallback, IntPtr.Zero);
                }
                lastSpeakerInfoChanged += value;
            }
            remove
            {
                lastSpeakerInfoChanged -= value;
                if (lastSpeakerInfoChanged == null && lastSpeakerInfoCallback != null)
                {
                    Interop.LibBluetootDevice.UnregisterLastBluetoothSpeakerInfoChangedCallBack();
                    lastSpeakerInfoCallback = null;
                }
            }
        }

        public event EventHandler<LastBtSpkConnectingStatusChangedEventArgs> LastBluetoothSpeakerConnectingStatusChangedEventHandler
        {
            add
            {
                if (lastSpeakerConnectingStatusChanged == null)
                {
                    connectingStatusCallback = (status, userData) =>
                    {
                        // The status value reaches handlers exactly as the native side passed it,
                        // with no conversion.
                        lastSpeakerConnectingStatusChanged?.Invoke(this, new LastBtSpkConnectingStatusChangedEventArgs(status));
                    };
                    Interop.LibBluetootDevice.RegisterLastBluetoothSpeakerConnectingStatusChangedCallBack(connectingStatusCallback, IntPtr.Zero);
                }
                lastSpeakerConnectingStatusChanged += value;
            }
            remove
            {
                lastSpeakerConnectingStatusChanged -= value;
                if (lastSpeakerConnectingStatusChanged == null && connectingStatusCallback != null)
                {
                    Interop.LibBluetootDevice.UnregisterLastBluetoothSpeakerConnectingStatusChangedCallBack();
                    connectingStatusCallback = null;
                }
            }
        }

        /// <summary>The lastly connected Bluetooth buds (empty when there are none).</summary>
        public List<LastBluetoothSpeaker> GetLastConnectedSpeakerInfo()
        {
            // The native call fills the list pointer. A zero pointer means no speakers: the
            // conversion then returns an empty list and nothing is freed.
            Interop.LibBluetootDevice.GetLastBtSpeakerInfo(out IntPtr speakers);
            // The conversion must run before the free, because it reads the list's items through
            // native pointers.
            List<LastBluetoothSpeaker> list = ConvertLastSpeakers(speakers);
            if (speakers != IntPtr.Zero)
            {
                Interop.LibBluetootDevice.FreeLastBtSpeakerInfo(out speakers);
            }
            return list;
        }

        /// <summary>Connects the lastly connected Bluetooth buds again; showConnectingUi shows the platform's connecting popup.</summary>
        public int ConnectLastBluetoothSpeakers(bool showConnectingUi)
        {
            // Returns the native call's result unchanged; this class gives the number no meaning
            // of its own.
            return Interop.LibBluetootDevice.ConnectLastBluetoothSpeaker(showConnectingUi);
        }

        public int DisconnectLastBluetoothSpeakers()
        {
            return Interop.LibBluetootDevice.DisconnectLastBluetoothSpeaker();
        }

        /// <summary>The entries of a native list of last speakers (a GLib list); empty for none.</summary>
        private static List<LastBluetoothSpeaker> ConvertLastSpeakers(IntPtr speakers)
        {
            var list = new List<LastBluetoothSpeaker>();
            if (speakers == IntPtr.Zero)
            {
                return list;
            }
            // Entries are read by position up to the list's length, and null data pointers are
            // skipped; a three-entry list whose second pointer is null yields two speakers, in
            // their original order.
            int count = Interop.LibGlib.GetLength(speakers);
            for (int i = 0; i < count; i++)
            {
                IntPtr item = Interop.LibGlib.GetDataByIndex(speakers, i);
                if (item != IntPtr.Zero)
                {
                    list.Add(convert.ConvertStructToLastBluetoothSpeaker(Marshal.PtrToStructure<LastBluetoothSpeakerStruct>(item)));
                }
            }
            return list;
        }
    }
}
