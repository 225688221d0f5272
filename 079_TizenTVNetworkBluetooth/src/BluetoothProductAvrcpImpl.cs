/*
 * Turns native AVRCP callbacks from the Interop.Bluetooth layer into managed .NET events, all held
 * by one shared instance reached through Instance. Each kind of notification has three parts: a
 * private delegate field, a private backing event, and an internal event. The internal event's add
 * and remove accessors register the native callback when the first handler arrives and unregister
 * it when the last one leaves. When native code fires, it calls the stored lambda, which builds
 * the matching EventArgs and raises the backing event with a null sender. Failures are written to
 * the log, and only the two volume-changed registrations also hand the error code to
 * BluetoothErrorFactory.ThrowBluetoothException.
 */
using System;
using Tizen;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothProductAvrcpImpl : IDisposable
    {
        /// <summary>
        /// Each Interop delegate field keeps the lambda that was handed to native code reachable
        /// from this singleton for as long as native code may call it. A delegate held only in a
        /// local could be garbage collected once the register call returns.
        /// </summary>
        private Interop.Bluetooth.BtAvrcpVolumeChangedCallback _BtAvrcpVolumeChangedCallback;

        /// <summary>
        /// Built eagerly by the static initializer through the private constructor, so every caller
        /// of Instance shares one set of delegate fields and subscriber lists.
        /// </summary>
        private static readonly BluetoothProductAvrcpImpl _instance = new BluetoothProductAvrcpImpl();

        private Interop.Bluetooth.BtAvrcpCtTrackChangedCb _BtAvrcpCtTrackChangedCb;

        private Interop.Bluetooth.BtAvrcpCtPlayPosChangedCb _BtAvrcpCtPlayPosChangedCb;

        private Interop.Bluetooth.BtAvrcpCtPlayStatusChangedCb _BtAvrcpCtPlayStatusChangedCb;

        private Interop.Bluetooth.BtAvrcpKeyEventReceivedCallback _BtAvrcpKeyEventReceivedCallback;

        private Interop.Bluetooth.BtAvrcpMuteStatusChangedCallback _BtAvrcpMuteStatusChangedCallback;

        private Interop.Bluetooth.BtAvrcpRemoteFeaturesCallback _BtAvrcpRemoteFeaturesCallback;

        private Interop.Bluetooth.BtAvrcpCtGetMediaInfoCallback _BtAvrcpCtGetMediaInfoCallback;

        private Interop.Bluetooth.BtAvrcpCtVolumeChangedCallback _BtAvrcpCtVolumeChangedCallback;

        private Interop.Bluetooth.BtAvrcpVolumeNotifiedCallback _BtAvrcpVolumeNotifiedCallback;

        /// <summary>
        /// The private events hold the managed subscriber lists. A null value means nobody is
        /// subscribed, which is exactly what the accessors below test to decide when to touch
        /// native registration.
        /// </summary>
        private event EventHandler<BtAvrcpCtTrackChangedEventArgs> _BtAvrcpCtTrackChangedEventArgs = null;

        private event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> _BtAvrcpCtPlayPosChangedEventArgs = null;

        private event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> _BtAvrcpCtPlayStatusChangedEventArgs = null;

        private event EventHandler<BtAvrcpKeyEventReceivedEventArgs> _BtAvrcpKeyEventReceivedEventArgs = null;

        private event EventHandler<BtAvrcpMuteStatusChangedEventArgs> _BtAvrcpMuteStatusChangedEventArgs = null;

        private event EventHandler<BtAvrcpRemoteFeaturesEventArgs> _BtAvrcpRemoteFeaturesEventArgs = null;

        private event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> _BtAvrcpCtGetMediaInfoEventArgs = null;

        /// <summary>
        /// Media-info results reach managed code through this accessor pair, and the native
        /// registration exists only while at least one handler is attached.
        /// </summary>
        internal event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> BtAvrcpCtGetMediaInfoEvent
        {
            add
            {
                // Register runs before the handler is combined, so this check sees null only for
                // the first subscriber. Adding a null handler still calls Register but leaves the
                // field null, so the next add registers again.
                if (_BtAvrcpCtGetMediaInfoEventArgs == null)
                    RegisterBtAvrcpCtGetMediaInfoEvent();
                _BtAvrcpCtGetMediaInfoEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtGetMediaInfoEventArgs -= value;
                // When the last handler is removed, the combined delegate becomes null and the
                // native callback is unset. Removing a handler that was never added leaves the
                // list unchanged; if the list was already null, the unregister method is called
                // again.
                if (_BtAvrcpCtGetMediaInfoEventArgs == null)
                    UnRegisterBtAvrcpCtGetMediaInfoEvent();
            }
        }

        /// <summary>
        /// Each call builds a fresh lambda and overwrites the stored one, then passes it to native
        /// code with a zero user-data pointer, which the lambda ignores.
        /// </summary>
        internal void RegisterBtAvrcpCtGetMediaInfoEvent()
        {
            _BtAvrcpCtGetMediaInfoCallback = (media_info, user_data) =>
            {
                // The lambda reads the backing event at the moment native code fires, so handlers
                // added after registration are reached without registering again.
                if (_BtAvrcpCtGetMediaInfoEventArgs != null)
				{
			            Log.Info(BluetoothLog.Tag, "RegisterBtAvrcpCtGetMediaInfoEvent");
                    _BtAvrcpCtGetMediaInfoEventArgs?.Invoke(null, new BtAvrcpCtGetMediaInfoEventArgs(media_info));
				}
            };
            var ret = Interop.Bluetooth.BtAvrcpCtSetGetMediaInfoCallback(_BtAvrcpCtGetMediaInfoCallback, IntPtr.Zero);
            // A failed registration is only logged. The add accessor still appends the handler, so
            // it stays subscribed but gets nothing from native code.
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to RegisterBtAvrcpRemoteFeaturesEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Called from the remove accessor after the last handler leaves. The stored delegate field
        /// is left as it is.
        /// </summary>
        internal void UnRegisterBtAvrcpCtGetMediaInfoEvent()
        {
            var ret = Interop.Bluetooth.BtAvrcpCtUnsetGetMediaInfoCallback();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to UnRegisterBtAvrcpCtGetMediaInfoEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Uses the same first-subscriber and last-subscriber pattern, here for the remote side's
        /// feature report.
        /// </summary>
        internal event EventHandler<BtAvrcpRemoteFeaturesEventArgs> BtAvrcpRemoteFeaturesEvent
        {
            add
            {
                if (_BtAvrcpRemoteFeaturesEventArgs == null)
                    RegisterBtAvrcpRemoteFeaturesEvent();
                _BtAvrcpRemoteFeaturesEventArgs += value;
            }
            remove
            {
                _BtAvrcpRemoteFeaturesEventArgs -= value;
                if (_BtAvrcpRemoteFeaturesEventArgs == null)
                    UnRegisterBtAvrcpRemoteFeaturesEvent();
            }
        }

        internal void RegisterBtAvrcpRemoteFeaturesEvent()
        {
            _BtAvrcpRemoteFeaturesCallback = (avrcp_remote_features, user_data) =>
            {
                if (_BtAvrcpRemoteFeaturesEventArgs != null)
                {
                    Log.Info(BluetoothLog.Tag, "RegisterBtAvrcpRemoteFeaturesEvent");
                    // The features value from native code goes straight into the EventArgs
                    // constructor, with no conversion in this class.
                    _BtAvrcpRemoteFeaturesEventArgs?.Invoke(null, new BtAvrcpRemoteFeaturesEventArgs(avrcp_remote_features));
                }
            };
            var ret = Interop.Bluetooth.BtAvrcpSetRemoteFeaturesCallback(_BtAvrcpRemoteFeaturesCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to RegisterBtAvrcpRemoteFeaturesEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpRemoteFeaturesEvent()
        {
            var ret = Interop.Bluetooth.BtAvrcpUnsetRemoteFeaturesCallback();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to BtAvrcpUnsetRemoteFeaturesCallback callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Mute state changes follow the same pattern: register on the first add, unregister on the
        /// last remove.
        /// </summary>
        internal event EventHandler<BtAvrcpMuteStatusChangedEventArgs> BtAvrcpMuteStatusChangedEvent
        {
            add
            {
                if (_BtAvrcpMuteStatusChangedEventArgs == null)
                    RegisterBtAvrcpMuteStatusChangedEvent();
                _BtAvrcpMuteStatusChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpMuteStatusChangedEventArgs -= value;

                if (_BtAvrcpMuteStatusChangedEventArgs == null)
                    UnRegisterBtAvrcpMuteStatusChangedEvent();
            }
        }

        internal void RegisterBtAvrcpMuteStatusChangedEvent()
        {
            _BtAvrcpMuteStatusChangedCallback = (mute_status, user_data) =>
            {
                if (_BtAvrcpMuteStatusChangedEventArgs != null)
                {
                    Log.Info(BluetoothLog.Tag, "RegisterBtAvrcpMuteStatusChangedEvent");
                    _BtAvrcpMuteStatusChangedEventArgs?.Invoke(null, new BtAvrcpMuteStatusChangedEventArgs(mute_status));
                }
            };

            var ret = Interop.Bluetooth.BtAvrcpSetMuteStateChangedCallback(_BtAvrcpMuteStatusChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to RegisterBtAvrcpMuteStatusChangedEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpMuteStatusChangedEvent()
        {
            var ret = Interop.Bluetooth.BtAvrcpUnsetMuteStateChangedCallback();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to UnRegisterBtAvrcpMuteStatusChangedEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Key events received over AVRCP use the same lazy register and unregister pattern.
        /// </summary>
        internal event EventHandler<BtAvrcpKeyEventReceivedEventArgs> BtAvrcpKeyEventReceivedEvent
        {
            add
            {
                if (_BtAvrcpKeyEventReceivedEventArgs == null)
                    RegisterBtAvrcpKeyEventReceivedEvent();
                _BtAvrcpKeyEventReceivedEventArgs += value;
            }
            remove
            {
                _BtAvrcpKeyEventReceivedEventArgs -= value;

                if (_BtAvrcpKeyEventReceivedEventArgs == null)
                    UnRegisterBtAvrcpKeyEventReceivedEvent();
            }
        }

        internal void RegisterBtAvrcpKeyEventReceivedEvent()
        {
            // Native code passes the key event by reference. The lambda hands that struct to the
            // EventArgs constructor and never writes back through the reference.
            _BtAvrcpKeyEventReceivedCallback = (ref BtAvrcpKeyEvent key_event, IntPtr user_data) =>
            {
                if (_BtAvrcpKeyEventReceivedEventArgs != null)
                {
                    Log.Info(BluetoothLog.Tag, "RegisterBtAvrcpKeyEventReceivedEvent");
                    _BtAvrcpKeyEventReceivedEventArgs?.Invoke(null, new BtAvrcpKeyEventReceivedEventArgs(key_event));
                }
            };

            var ret = Interop.Bluetooth.BtAvrcpSetKeyEventReceivedCallback(_BtAvrcpKeyEventReceivedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to set bt avrcp set track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpKeyEventReceivedEvent()
        {
            var ret = Interop.Bluetooth.BtAvrcpUnsetKeyEventReceivedCallback();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to unset bt avrcp unset track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Track changes are wired to RegisterBtAvrcpSetTrackChangedEvent and
        /// UnRegisterBtAvrcpSetTrackChangedEvent, whose names differ from the event's but which
        /// play the same roles.
        /// </summary>
        internal event EventHandler<BtAvrcpCtTrackChangedEventArgs> BtAvrcpCtTrackChangedEvent
        {
            add
            {
                if (_BtAvrcpCtTrackChangedEventArgs == null)
                    RegisterBtAvrcpSetTrackChangedEvent();
                _BtAvrcpCtTrackChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtTrackChangedEventArgs -= value;
                if (_BtAvrcpCtTrackChangedEventArgs == null)
                    UnRegisterBtAvrcpSetTrackChangedEvent();
			}
        }

        internal void RegisterBtAvrcpSetTrackChangedEvent()
        {
            // This lambda, unlike those above, is wrapped in an explicit delegate constructor. The
            // field still ends up holding the same delegate type.
            _BtAvrcpCtTrackChangedCb = new Interop.Bluetooth.BtAvrcpCtTrackChangedCb((track_state, track_id, user_data) =>
            {
                if (_BtAvrcpCtTrackChangedEventArgs != null)
                {
                    Log.Info(BluetoothLog.Tag, "Setting bt avrcp set track changed callback");
                    // The track state and track id arrive as separate native arguments and are
                    // bundled into one EventArgs object before any handler runs.
                    var e = new BtAvrcpCtTrackChangedEventArgs(track_state, track_id);
                    _BtAvrcpCtTrackChangedEventArgs?.Invoke(null, e);
                }
            });
            var ret = Interop.Bluetooth.BtAvrcpCtSetTrackChangedCb(_BtAvrcpCtTrackChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to set bt avrcp set track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpSetTrackChangedEvent()
        {
            var ret = Interop.Bluetooth.BtAvrcpCtUnsetTrackChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to unset bt avrcp unset track changed callback, Error - " + (BluetoothError)ret);
            }
 		}

        /// <summary>
        /// Play position updates follow the same lazy pattern, so native position callbacks flow
        /// only while someone listens.
        /// </summary>
        internal event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> BtAvrcpCtPlayPosChangedEvent
        {
            add
            {
                if (_BtAvrcpCtPlayPosChangedEventArgs == null)
                    RegisterBtAvrcpSetPlayPosChangedEvent();
                _BtAvrcpCtPlayPosChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtPlayPosChangedEventArgs -= value;
                if (_BtAvrcpCtPlayPosChangedEventArgs == null)
                    UnRegisterBtAvrcpSetPlayPosChangedEvent();
			}
        }

        internal void RegisterBtAvrcpSetPlayPosChangedEvent()
        {
            _BtAvrcpCtPlayPosChangedCb = new Interop.Bluetooth.BtAvrcpCtPlayPosChangedCb((player_pos, user_data) =>
            {
                if (_BtAvrcpCtPlayPosChangedEventArgs != null)
                {
                    Log.Info(BluetoothLog.Tag, "Setting bt avrcp set play position changed callback");
                    // Each position update gets its own EventArgs instance, so handlers never
                    // share one object across calls.
                    var e = new BtAvrcpCtPlayPosChangedEventArgs(player_pos);
                    _BtAvrcpCtPlayPosChangedEventArgs?.Invoke(null, e);
                }
            });

            var ret = Interop.Bluetooth.BtAvrcpCtSetPlayPosChangedCb(_BtAvrcpCtPlayPosChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to set bt avrcp set play position changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpSetPlayPosChangedEvent()
        {
            var ret = Interop.Bluetooth.BtAvrcpCtUnsetPlayPosChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to unset bt avrcp unset play position changed callback, Error - " + (BluetoothError)ret);
            }
 		}

        /// <summary>
        /// Play status changes use the same register-on-first-add and unregister-on-last-remove
        /// rule.
        /// </summary>
        internal event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> BtAvrcpCtPlayStatusChangedEvent
        {
            add
            {
                if (_BtAvrcpCtPlayStatusChangedEventArgs == null)
                    RegisterBtAvrcpSetPlayStatusChangedEvent();
                _BtAvrcpCtPlayStatusChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtPlayStatusChangedEventArgs -= value;
                if (_BtAvrcpCtPlayStatusChangedEventArgs == null)
                    UnRegisterBtAvrcpSetPlayStatusChangedEvent();
			}
        }

        internal void RegisterBtAvrcpSetPlayStatusChangedEvent()
        {
            _BtAvrcpCtPlayStatusChangedCb = new Interop.Bluetooth.BtAvrcpCtPlayStatusChangedCb((player_status, user_data) =>
            {
                if (_BtAvrcpCtPlayStatusChangedEventArgs != null)
                {
                    Log.Info(BluetoothLog.Tag, "Setting bt avrcp set play status changed callback");
                    var e = new BtAvrcpCtPlayStatusChangedEventArgs(player_status);
                    _BtAvrcpCtPlayStatusChangedEventArgs?.Invoke(null, e);
                }
            });

            var ret = Interop.Bluetooth.BtAvrcpCtSetPlayStatusChangedCb(_BtAvrcpCtPlayStatusChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to set bt avrcp set play status changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpSetPlayStatusChangedEvent()
        {
            var ret = Interop.Bluetooth.BtAvrcpCtUnsetPlayStatusChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to unset bt avrcp unset play status changed callback, Error - " + (BluetoothError)ret);
            }
 		}

        /// <summary>
        /// This event's Register call passes failures to BluetoothErrorFactory rather than only
        /// logging them, so the first add can end in an exception.
        /// </summary>
        internal event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> BtAvrcpSetVolumeChangedCbEvent
        {
            add
            {
                // If RegisterBtAvrcpSetVolumeChangedCb raises an exception, the += below is
                // skipped and the handler is not added. The list then stays null, so a later add
                // tries registration again.
                if (_BtAvrcpSetVolumeChangedCbRequest == null)
                    RegisterBtAvrcpSetVolumeChangedCb();
                _BtAvrcpSetVolumeChangedCbRequest += value;
            }
            remove
            {
                _BtAvrcpSetVolumeChangedCbRequest -= value;
                if (_BtAvrcpSetVolumeChangedCbRequest == null)
                    UnregisterBtAvrcpSetVolumeChangedCb();
            }
        }

        /// <summary>
        /// This backing list for volume changes is declared beside its methods rather than with the
        /// other private events, but it is used the same way.
        /// </summary>
        private event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> _BtAvrcpSetVolumeChangedCbRequest = null;
        /// <summary>
        /// Registers the callback to notify volume changes.
        /// </summary>
        public void RegisterBtAvrcpSetVolumeChangedCb()
        {
            // This callback writes no log line when it fires, and the ushort volume from native
            // code is passed to the EventArgs unchanged.
            _BtAvrcpVolumeChangedCallback = (ushort volume, IntPtr user_data) =>
            {
                if (_BtAvrcpSetVolumeChangedCbRequest != null)
                {
                    _BtAvrcpSetVolumeChangedCbRequest?.Invoke(null, new BtAvrcpSetVolumeChangedCbEventArgs(volume));
                }
            };

            var ret = Interop.Bluetooth.BtAvrcpSetVolumeChangedCb(_BtAvrcpVolumeChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to set RegisterBtAvrcpSetVolumeChangedCb, Error - " + (BluetoothError)ret);
                // After logging, the native error code is handed to
                // BluetoothErrorFactory.ThrowBluetoothException, in place of the log-only handling
                // the other register methods use.
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// UnRegisters the callback for volume changes.
        /// </summary>
        public static void UnregisterBtAvrcpSetVolumeChangedCb()
        {
            // This method is static and touches no instance field, so it only unsets the native
            // callback and leaves _BtAvrcpVolumeChangedCallback still referenced.
            var ret = Interop.Bluetooth.BtAvrcpUnsetVolumeChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to unset UnregisterBtAvrcpSetVolumeChangedCb, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// The second volume event, built on the Ct interop calls. Its add and remove follow the
        /// same lazy rule, and its registration can likewise surface failures to the first
        /// subscriber.
        /// </summary>
        internal event EventHandler<BtAvrcpCtVolumeChangedEventArgs> BtAvrcpCtVolumeChangedEvent
        {
            add
            {
                if (_BtAvrcpCtVolumeChangedEventArgs == null)
                    RegisterBtAvrcpCtVolumeChangedCb();
                _BtAvrcpCtVolumeChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtVolumeChangedEventArgs -= value;
                if (_BtAvrcpCtVolumeChangedEventArgs == null)
                    UnregisterBtAvrcpCtVolumeChangedCb();
            }
        }

        private event EventHandler<BtAvrcpCtVolumeChangedEventArgs> _BtAvrcpCtVolumeChangedEventArgs = null;
        /// <summary>
        /// Registers the callback to notify volume changes.
        /// </summary>
        public void RegisterBtAvrcpCtVolumeChangedCb()
        {
            // Stored in _BtAvrcpCtVolumeChangedCallback, separate from the other volume delegate,
            // so both native volume callbacks can be registered at once without one replacing the
            // other's reference.
            _BtAvrcpCtVolumeChangedCallback = (ushort volume, IntPtr user_data) =>
            {
                if (_BtAvrcpCtVolumeChangedEventArgs != null)
                {
                    _BtAvrcpCtVolumeChangedEventArgs?.Invoke(null, new BtAvrcpCtVolumeChangedEventArgs(volume));
                }
            };

            var ret = Interop.Bluetooth.BtAvrcpCtSetVolumeChangedCb(_BtAvrcpCtVolumeChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to set RegisterBtAvrcpCtVolumeChangedCb, Error - " + (BluetoothError)ret);
                // As with the other volume registration, the error code goes to the factory after
                // logging instead of being only logged.
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// UnRegisters the callback for volume changes.
        /// </summary>
        public static void UnregisterBtAvrcpCtVolumeChangedCb()
        {
            // This method is also static and clears nothing on the instance; only the native side
            // is unset.
            var ret = Interop.Bluetooth.BtAvrcpCtUnsetVolumeChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to unset UnregisterBtAvrcpCtVolumeChangedCb, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Peer volume notifications carry no payload, but they still register lazily on the first
        /// handler and unregister after the last.
        /// </summary>
        internal event EventHandler<BtAvrcpVolumeNotifyCbEventArgs> BtAvrcpVolumeNotifyCbEvent
        {
            add
            {
                if (_BtAvrcpVolumeNotifyCbEventArgs == null)
                    RegisterBtAvrcpVolumeNotifyCb();
                _BtAvrcpVolumeNotifyCbEventArgs += value;
            }
            remove
            {
                _BtAvrcpVolumeNotifyCbEventArgs -= value;
                if (_BtAvrcpVolumeNotifyCbEventArgs == null)
                    UnRegisterBtAvrcpVolumeNotifyCb();
            }
        }

        private event EventHandler<BtAvrcpVolumeNotifyCbEventArgs> _BtAvrcpVolumeNotifyCbEventArgs = null;
        /// <summary>
        /// Registers the callback to notify peer volume changed.
        /// </summary>
        public void RegisterBtAvrcpVolumeNotifyCb()
        {
            // Native code supplies only user data here, so the EventArgs is created with no values
            // and handlers learn only that a notification arrived.
            _BtAvrcpVolumeNotifiedCallback = (IntPtr user_data) =>
            {
                if (_BtAvrcpVolumeNotifyCbEventArgs != null)
                {
                    Log.Info(BluetoothLog.Tag, "RegisterBtAvrcpVolumeNotifyCb");
                    _BtAvrcpVolumeNotifyCbEventArgs?.Invoke(null, new BtAvrcpVolumeNotifyCbEventArgs());
                }
            };

            // A failure here is only logged, unlike the two volume-changed registrations, so the
            // first add of this event never fails because of native registration.
            var ret = Interop.Bluetooth.BtAvrcpSetVolumeNotifyCb(_BtAvrcpVolumeNotifiedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to BtAvrcpSetVolumeNotifyCb callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// UnRegisters the callback to notify peer volume changed.
        /// </summary>
        public void UnRegisterBtAvrcpVolumeNotifyCb()
        {
            // This unregister is an instance method, unlike the two static volume unregister
            // methods above, though it too reads no instance state.
            var ret = Interop.Bluetooth.BtAvrcpUnsetVolumeNotifyCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothLog.Tag, "Failed to BtAvrcpUnsetVolumeNotifyCb callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Returns the instance the static initializer created. The runtime runs that initializer
        /// before the first access, so no lazy creation or locking is needed here.
        /// </summary>
        internal static BluetoothProductAvrcpImpl Instance
        {
            get
            {
                return _instance;
            }
		}

        /// <summary>
        /// Set by the first Dispose call, so a second call, or the finalizer after an explicit
        /// Dispose, returns at once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Private so that no code outside this class can create a second instance alongside
        /// _instance.
        /// </summary>
        private BluetoothProductAvrcpImpl() { }
        /// <summary>
        /// The finalizer passes false, following the dispose pattern in which a finalizer must not
        /// touch other managed objects that may already have been finalized.
        /// </summary>
        ~BluetoothProductAvrcpImpl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run the finalizer for this object, because Dispose(true)
            // has already run the shared cleanup path.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposing is true when reached from Dispose and false when reached from the finalizer.
        /// Both paths end by setting disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
            }
            disposed = true;
        }
    }
}
