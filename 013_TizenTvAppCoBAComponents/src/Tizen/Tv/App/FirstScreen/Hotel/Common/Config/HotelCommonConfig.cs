/*
 * Maps three enum key sets (bool, int and string) onto fixed Vconf key paths and gives typed get
 * and set calls plus change notification on top of Vconf. Each Get/Set method looks up the enum in
 * its own map, calls the matching Vconf function, logs the outcome and returns true only when the
 * key is mapped and the call reports 0. Listeners go into per-key lists of weak references. The
 * first registration for a key subscribes OnVconfCallBack to that Vconf path. When Vconf reports a
 * change, OnVconfCallBack turns the changed path back into an enum key and hands it to the typed
 * NotifyKeyChanged overload, which snapshots the live listeners under the shared autolock object
 * before calling them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.FirstScreen.Hotel.Common.Config
{
    /// <summary>
    /// One instance holds the path maps and listener lists; the lock object passed in by the caller
    /// guards the listener snapshots in the NotifyKeyChanged overloads.
    /// </summary>
    public sealed class HotelCommonConfig
    {
        /// <summary>
        /// Enum key to Vconf path maps, filled once by the Initialize methods; OnVconfCallBack also
        /// searches them in reverse, path to enum.
        /// </summary>
        private Dictionary<HotelConfigAdapter.BoolKey, string> commonBoolKey = null!;
        private Dictionary<HotelConfigAdapter.IntKey, string> commonIntKey = null!;
        private Dictionary<HotelConfigAdapter.StrKey, string> commonStrKey = null!;

        /// <summary>
        /// Field initializers run before this body, so the three notifier dictionaries already
        /// exist when the Initialize methods add entries to them. autolock must be stored before
        /// any change notification arrives, because the NotifyKeyChanged overloads lock on it.
        /// </summary>
        public HotelCommonConfig(object autolock)
        {
            this.autolock = autolock;
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
        }

        /// <summary>
        /// The null guard turns a second call into a no-op, so the map and the notifier entries are
        /// never built twice. Adding a duplicate key to boolKeyNotifier would throw.
        /// </summary>
        private void InitializeBoolKey()
        {
            if (commonBoolKey != null)
            {
                return;
            }

            // The map is empty here, so every bool Get, Set or Register call fails its key lookup
            // and returns false.
            commonBoolKey = new Dictionary<HotelConfigAdapter.BoolKey, string>()
            {
                /* No common keys currently */
            };
            // Gives every mapped key a notifier slot with a null list. Null means no Vconf
            // subscription exists yet for that path, which the Register methods rely on.
            foreach (var p in commonBoolKey)
            {
                boolKeyNotifier.Add(p.Key, null!);
            }
        }

        private void InitializeIntKey()
        {
            if (commonIntKey != null)
            {
                return;
            }

            // Each enum value maps to its own path. OnVconfCallBack depends on that when it looks
            // up a changed path and takes the first match.
            commonIntKey = new Dictionary<HotelConfigAdapter.IntKey, string>()
            {
                { HotelConfigAdapter.IntKey.AlarmTone, "db/epmenu/system/Alarm/Tone" },
                { HotelConfigAdapter.IntKey.AlarmVolume, "db/epmenu/system/Alarm/Volume" },
                { HotelConfigAdapter.IntKey.AirplaySupport, "db/menu/network/airplay_support" },
                { HotelConfigAdapter.IntKey.OntimerId, "db/menu/system/time/ontimer1/timer_id" },
                { HotelConfigAdapter.IntKey.OfftimerId, "db/menu/system/time/offtimer1/timer_id" },
                { HotelConfigAdapter.IntKey.DeveloperMode, "db/sdk/develop/mode" },
                { HotelConfigAdapter.IntKey.UltraWideGameLaunchFlag, "db/menu/game/ultrawidegame/launchflag" },
                { HotelConfigAdapter.IntKey.UltraWideGameOn, "memory/menu/picture/ultragamemode/on" },
                { HotelConfigAdapter.IntKey.ZoomToFill, "memory/menu/picture/zoom-fill-option" },
                { HotelConfigAdapter.IntKey.UsbSourceSetup, "db/menu/connection/external_device_manager/usb_source_setup" },
            };
            foreach (var p in commonIntKey)
            {
                intKeyNotifier.Add(p.Key, null!);
            }
        }

        private void InitializeStrKey()
        {
            if (commonStrKey != null)
            {
                return;
            }

            // String-valued keys; their notifier slots are seeded the same way as the int ones
            // below.
            commonStrKey = new Dictionary<HotelConfigAdapter.StrKey, string>()
            {
                { HotelConfigAdapter.StrKey.AlarmTime, "db/epmenu/system/Alarm/Time" },
                { HotelConfigAdapter.StrKey.OntimerSetup, "db/menu/system/time/ontimer1/setup" },
                { HotelConfigAdapter.StrKey.OntimerTime, "db/menu/system/time/ontimer1/time" },
                { HotelConfigAdapter.StrKey.OfftimerSetup, "db/menu/system/time/offtimer1/setup" },
                { HotelConfigAdapter.StrKey.OfftimerTime, "db/menu/system/time/offtimer1/time" },
                { HotelConfigAdapter.StrKey.VirtualScreenInfo, "memory/visualcontroller/virtual_screen_info" },
            };
            foreach (var p in commonStrKey)
            {
                strKeyNotifier.Add(p.Key, null!);
            }
        }

        /// <summary>
        /// value starts as false, so a caller sees false whenever the method returns false, whether
        /// the key was unmapped or Vconf failed.
        /// </summary>
        public bool GetConfigBool(HotelConfigAdapter.BoolKey key, out bool value)
        {
            value = false;
            if (!commonBoolKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the commonBoolKey: {key.ToString()}");
                return false;
            }

            // A nonzero return from Vconf counts as failure. In that case the method returns false
            // and the caller should ignore value.
            var ret = Vconf.GetBool(commonBoolKey[key], out value);
            if (ret != 0)
            {
                FSLogger.Debug($"Vconf.GetBool error. ret: {ret.ToString()} /key: {commonBoolKey[key].ToString()}");
                return false;
            }

            FSLogger.Debug($"GetConfigBool key: {commonBoolKey[key].ToString()} / value: {value.ToString()}");
            return true;
        }

        /// <summary>
        /// Writes through to Vconf. Listeners hear about the change only through the Vconf
        /// callback, not directly from this method.
        /// </summary>
        public bool SetConfigBool(HotelConfigAdapter.BoolKey key, bool value)
        {
            if (!commonBoolKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the commonBoolKey: {key.ToString()}");
                return false;
            }

            var ret = Vconf.SetBool(commonBoolKey[key], value);
            if (ret != 0)
            {
                FSLogger.Debug($"Vconf.SetBool error. ret: {ret.ToString()} /key: {commonBoolKey[key].ToString()}");
                return false;
            }

            FSLogger.Debug($"SetConfigBool key: {commonBoolKey[key].ToString()} / value: {value.ToString()}");
            return true;
        }

        /// <summary>
        /// Adds a listener for one bool key. A key with no notifier slot is rejected with false,
        /// which is the case for every bool key while commonBoolKey is empty.
        /// </summary>
        public bool RegisterConfigBoolChanged(HotelConfigAdapter.BoolKey key, IHotelConfigBoolListener handler)
        {
            FSLogger.Debug($"RegisterConfigBoolChanged key: {key.ToString()}");
            if (!boolKeyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            // A null slot means this is the first listener for the key, so the Vconf subscription
            // is made here. Later registrations skip this block and only append to the list.
            if (boolKeyNotifier[key] == null!)
            {
                FSLogger.Debug($"Register External Package Handler");
                if (Vconf.NotifyKeyChanged(commonBoolKey[key], OnVconfCallBack, global::System.IntPtr.Zero) != 0)
                {
                    FSLogger.Debug($"NotifyKeyChanged failed");
                    return false;
                }
                // Here the bool variant returns false before creating the list if the subscription
                // fails, so the slot stays null and a later call tries again.
                boolKeyNotifier[key] = new List<WeakReference<IHotelConfigBoolListener>>();
            }

            if (boolKeyNotifier[key] != null!)
            {
                // Wrapped in a WeakReference, so the registration alone does not keep the listener
                // alive. Collected listeners are skipped when notifying and pruned on unregister.
                boolKeyNotifier[key].Add(new WeakReference<IHotelConfigBoolListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Returns false if the key has no slot or nobody has registered yet. Otherwise it returns
        /// true, even when the handler was not in the list.
        /// </summary>
        public bool UnregisterConfigBoolChanged(HotelConfigAdapter.BoolKey key, IHotelConfigBoolListener handler)
        {
            FSLogger.Debug($"UnregisterConfigBoolChanged key: {key.ToString()}");
            if (!boolKeyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            if (boolKeyNotifier[key] == null!)
            {
                FSLogger.Debug("boolKeyNotifier already null!!");
                return false;
            }

            // Removes every entry that points to this handler, so a handler registered twice is
            // removed completely.
            boolKeyNotifier[key].RemoveAll((WeakReference<IHotelConfigBoolListener> item) =>
            {
                return item.Get() == handler;
            });
            // Also prunes entries whose targets have been collected, so the list does not keep
            // growing with dead references.
            boolKeyNotifier[key].RemoveAll((WeakReference<IHotelConfigBoolListener> item) =>
            {
                return item.Get() == null;
            });

            if (boolKeyNotifier[key] == null!)
            {
                FSLogger.Debug($"UnregisterConfigBoolChanged External Package Handler");
                Vconf.IgnoreKeyChanged(commonBoolKey[key], OnVconfCallBack);
            }
            return true;
        }

        /// <summary>
        /// Same flow as GetConfigBool: value is 0 unless Vconf reports success for a mapped key.
        /// </summary>
        public bool GetConfigInt(HotelConfigAdapter.IntKey key, out int value)
        {
            value = 0;
            if (!commonIntKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the commonIntKey: {key.ToString()}");
                return false;
            }

            // Example: reading IntKey.AlarmVolume asks Vconf for "db/epmenu/system/Alarm/Volume";
            // a return of 0 leaves the stored number in value and the method returns true.
            var ret = Vconf.GetInt(commonIntKey[key], out value);
            if (ret != 0)
            {
                FSLogger.Debug($"Vconf.GetInt error. ret: {ret.ToString()} /key: {commonIntKey[key].ToString()}");
                return false;
            }

            FSLogger.Debug($"GetConfigInt key: {commonIntKey[key].ToString()} / value: {value.ToString()}");
            return true;
        }

        /// <summary>
        /// Rejects enum values that are absent from commonIntKey before calling Vconf.
        /// </summary>
        public bool SetConfigInt(HotelConfigAdapter.IntKey key, int value)
        {
            if (!commonIntKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the commonIntKey: {key.ToString()}");
                return false;
            }

            var ret = Vconf.SetInt(commonIntKey[key], value);
            if (ret != 0)
            {
                FSLogger.Debug($"Vconf.SetInt error. ret: {ret.ToString()} /key: {commonIntKey[key].ToString()}");
                return false;
            }

            FSLogger.Debug($"SetConfigInt key: {commonIntKey[key].ToString()} / value: {value.ToString()}");
            return true;
        }

        /// <summary>
        /// Unlike the bool variant, this one logs a failed subscription and still creates the list.
        /// The handler is then stored, and the slot is no longer null, so a later call does not
        /// retry the subscription.
        /// </summary>
        public bool RegisterConfigIntChanged(HotelConfigAdapter.IntKey key, IHotelConfigIntListener handler)
        {
            FSLogger.Debug($"RegisterConfigIntChanged key: {key.ToString()}");
            if (!intKeyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            if (intKeyNotifier[key] == null!)
            {
                FSLogger.Debug($"Register External Package Handler");
                // The same OnVconfCallBack method serves all three types; it works out the type
                // from the path it receives.
                if (Vconf.NotifyKeyChanged(commonIntKey[key], OnVconfCallBack, global::System.IntPtr.Zero) != 0)
                {
                    FSLogger.Debug($"NotifyKeyChanged failed");
                }

                intKeyNotifier[key] = new List<WeakReference<IHotelConfigIntListener>>();
            }

            if (intKeyNotifier[key] != null!)
            {
                intKeyNotifier[key].Add(new WeakReference<IHotelConfigIntListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Mirrors UnregisterConfigBoolChanged: removes the handler's entries, then prunes
        /// collected ones.
        /// </summary>
        public bool UnregisterConfigIntChanged(HotelConfigAdapter.IntKey key, IHotelConfigIntListener handler)
        {
            FSLogger.Debug($"UnregisterConfigIntChanged key: {key.ToString()}");
            if (!intKeyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            if (intKeyNotifier[key] == null!)
            {
                FSLogger.Debug("intKeyNotifier already null!!");
                return false;
            }

            intKeyNotifier[key].RemoveAll((WeakReference<IHotelConfigIntListener> item) =>
            {
                return item.Get() == handler;
            });
            intKeyNotifier[key].RemoveAll((WeakReference<IHotelConfigIntListener> item) =>
            {
                return item.Get() == null;
            });

            if (intKeyNotifier[key] == null!)
            {
                FSLogger.Debug($"UnregisterConfigBoolChanged External Package Handler");
                Vconf.IgnoreKeyChanged(commonIntKey[key], OnVconfCallBack);
            }
            return true;
        }

        /// <summary>
        /// Returns true whenever the key is mapped, because no Vconf status code is checked. value
        /// holds whatever Vconf.GetString returned.
        /// </summary>
        public bool GetConfigStr(HotelConfigAdapter.StrKey key, out string value)
        {
            value = string.Empty;
            if (!commonStrKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the commonStrKey: {key.ToString()}");
                return false;
            }

            // The log line below uses ?. on value, so a null result from Vconf is still logged
            // without throwing.
            value = Vconf.GetString(commonStrKey[key]);

            FSLogger.Debug($"GetConfigStr key: {commonStrKey[key].ToString()} / value: {value?.ToString()}");
            return true;
        }

        /// <summary>
        /// Only the Vconf status code decides success. The value is passed to Vconf as given.
        /// </summary>
        public bool SetConfigStr(HotelConfigAdapter.StrKey key, string value)
        {
            if (!commonStrKey.ContainsKey(key))
            {
                FSLogger.Debug($"Can't find the commonStrKey: {key.ToString()}");
                return false;
            }

            var ret = Vconf.SetString(commonStrKey[key], value);
            if (ret != 0)
            {
                FSLogger.Debug($"Vconf.SetString error. ret: {ret.ToString()} /key: {commonStrKey[key].ToString()}");
                return false;
            }

            FSLogger.Debug($"SetConfigStr key: {commonStrKey[key].ToString()} / value: {value.ToString()}");
            return true;
        }

        /// <summary>
        /// Same subscription-on-first-listener flow as RegisterConfigIntChanged.
        /// </summary>
        public bool RegisterConfigStrChanged(HotelConfigAdapter.StrKey key, IHotelConfigStrListener handler)
        {
            FSLogger.Debug($"RegisterConfigStrChanged key: {key.ToString()}");
            if (!strKeyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            if (strKeyNotifier[key] == null!)
            {
                FSLogger.Debug($"Register External Package Handler");
                if (Vconf.NotifyKeyChanged(commonStrKey[key], OnVconfCallBack, global::System.IntPtr.Zero) != 0)
                {
                    FSLogger.Debug($"NotifyKeyChanged failed");
                }

                strKeyNotifier[key] = new List<WeakReference<IHotelConfigStrListener>>();
            }

            if (strKeyNotifier[key] != null!)
            {
                strKeyNotifier[key].Add(new WeakReference<IHotelConfigStrListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Same removal and pruning steps as the int and bool variants.
        /// </summary>
        public bool UnregisterConfigStrChanged(HotelConfigAdapter.StrKey key, IHotelConfigStrListener handler)
        {
            FSLogger.Debug($"UnregisterConfigStrChanged key: {key.ToString()}");
            if (!strKeyNotifier.ContainsKey(key))
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            if (strKeyNotifier[key] == null!)
            {
                FSLogger.Debug("strKeyNotifier already null!!");
                return false;
            }

            strKeyNotifier[key].RemoveAll((WeakReference<IHotelConfigStrListener> item) =>
            {
                return item.Get() == handler;
            });
            strKeyNotifier[key].RemoveAll((WeakReference<IHotelConfigStrListener> item) =>
            {
                return item.Get() == null;
            });

            if (strKeyNotifier[key] == null!)
            {
                FSLogger.Debug($"UnregisterConfigBoolChanged External Package Handler");
                Vconf.IgnoreKeyChanged(commonStrKey[key], OnVconfCallBack);
            }
            return true;
        }

        /// <summary>
        /// Called by Vconf for every subscribed path. node points to a native VconfKeyNode, and
        /// userData is the IntPtr.Zero passed at registration.
        /// </summary>
        public void OnVconfCallBack(global::System.IntPtr node, global::System.IntPtr userData)
        {
            FSLogger.Debug($"OnVconfCallBack");
            try
            {
                // Copies the native node into a managed struct. Its keyname pointer is then read
                // as an ANSI string to get the changed path.
                var keyNode = global::System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
                var changedKey = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.Debug($"keyNode name: {changedKey}");

                // The maps are checked in order: bool, then int, then string. Each branch passes
                // the node's value field for that type.
                if (commonBoolKey.ContainsValue(changedKey!))
                {
                    FSLogger.Debug($"commonBoolKey.ContainsValue");
                    // Reverse lookup by value: a linear scan that returns the enum key whose path
                    // equals changedKey. ContainsValue above guarantees First finds a match.
                    var matchKey = commonBoolKey
                        .Where((KeyValuePair<HotelConfigAdapter.BoolKey, string> pair) => pair.Value == changedKey)
                        .Select((KeyValuePair<HotelConfigAdapter.BoolKey, string> pair) => pair.Key)
                        .First();
                    FSLogger.Debug($"commonBoolKey.matchKey: {matchKey.ToString()}");

                    NotifyKeyChanged(matchKey, keyNode.boolValue);
                }
                else if (commonIntKey.ContainsValue(changedKey!))
                {
                    FSLogger.Debug($"commonIntKey.ContainsValue");
                    var matchKey = commonIntKey
                        .Where((KeyValuePair<HotelConfigAdapter.IntKey, string> pair) => pair.Value == changedKey)
                        .Select((KeyValuePair<HotelConfigAdapter.IntKey, string> pair) => pair.Key)
                        .First();
                    FSLogger.Debug($"commonIntKey.matchKey: {matchKey.ToString()}");
                    NotifyKeyChanged(matchKey, keyNode.intValue);
                }
                else if (commonStrKey.ContainsValue(changedKey!))
                {
                    FSLogger.Debug($"commonStrKey.ContainsValue");
                    var matchKey = commonStrKey
                        .Where((KeyValuePair<HotelConfigAdapter.StrKey, string> pair) => pair.Value == changedKey)
                        .Select((KeyValuePair<HotelConfigAdapter.StrKey, string> pair) => pair.Key)
                        .First();
                    FSLogger.Debug($"commonStrKey.matchKey: {matchKey.ToString()}");
                    // The string value is copied out of native memory here, while the callback is
                    // still running.
                    NotifyKeyChanged(matchKey, global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(keyNode.strValue)!);
                }
            }
            catch (global::System.Exception e)
            {
                // Catches any failure in marshalling, lookup or a listener's OnChange, so the
                // exception is logged and does not leave the Vconf callback.
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Receives the raw int from the node. Nonzero becomes true: for example 0 gives false, and
        /// 1 or 2 gives true.
        /// </summary>
        private void NotifyKeyChanged(HotelConfigAdapter.BoolKey changedKey, int changedValue)
        {
            using (new CheckDeadlock($"NotifyKeyChanged: KEY:{{changedKey}},VALUE:{{changedValue}}"))
            {
                FSLogger.Debug($"NotifyKeyChanged: changedValue {changedValue.ToString()}");
                var bValue = changedValue != 0;
                var handlerList = new List<IHotelConfigBoolListener>();
                // Only listeners whose weak target is still alive are collected. Dead references
                // stay in the list until the next unregister prunes them.
                lock (autolock)
                {
                    foreach (var item in boolKeyNotifier[changedKey])
                    {
                        item.TryGetTarget(out var handler);
                        if (handler != null)
                        {
                            handlerList.Add(handler);
                        }

                        if (handler == null)
                        {
                            continue;
                        }

                        handler.OnChange(changedKey, bValue);
                    }
                }

                foreach (var handler in handlerList)
                {
                    handler.OnChange(changedKey, bValue);
                }
            }
        }

        /// <summary>
        /// Copies the live listeners into handlerList under autolock, then releases the lock before
        /// calling OnChange, so listener code never runs while autolock is held.
        /// </summary>
        private void NotifyKeyChanged(HotelConfigAdapter.IntKey changedKey, int changedValue)
        {
            using (new CheckDeadlock($"NotifyKeyChanged: KEY:{{changedKey}},VALUE:{{changedValue}}"))
            {
                FSLogger.Debug($"NotifyKeyChanged: changedValue {changedValue.ToString()}");
                var handlerList = new List<IHotelConfigIntListener>();
                // Indexing intKeyNotifier[changedKey] assumes the slot has a list. Notifications
                // only arrive for paths subscribed through RegisterConfigIntChanged, which creates
                // that list.
                lock (autolock)
                {
                    foreach (var item in intKeyNotifier[changedKey])
                    {
                        item.TryGetTarget(out var handler);
                        if (handler != null)
                        {
                            handlerList.Add(handler);
                        }
                    }
                }

                // Listeners are called in registration order, using the snapshot rather than the
                // live list.
                foreach (var handler in handlerList)
                {
                    handler.OnChange(changedKey, changedValue);
                }
            }
        }

        /// <summary>
        /// Same snapshot-then-call flow as the int overload, with the string copied out of the
        /// native node.
        /// </summary>
        private void NotifyKeyChanged(HotelConfigAdapter.StrKey changedKey, string changedValue)
        {
            // Scope name for CheckDeadlock, built from the key and value. It wraps both the locked
            // snapshot and the listener calls.
            using (new CheckDeadlock($"NotifyKeyChanged: KEY:{changedKey},VALUE:{changedValue}"))
            {
                FSLogger.Debug($"NotifyKeyChanged: changedValue {changedValue?.ToString()}");
                var handlerList = new List<IHotelConfigStrListener>();
                lock (autolock)
                {
                    foreach (var item in strKeyNotifier[changedKey])
                    {
                        item.TryGetTarget(out var handler);
                        if (handler != null)
                        {
                            handlerList.Add(handler);
                        }
                    }
                }

                foreach (var handler in handlerList)
                {
                    handler.OnChange(changedKey, changedValue);
                }
            }
        }

        /// <summary>
        /// Per-key listener lists. The dictionaries are created here; their keys come from the
        /// Initialize methods, and a null value means no Vconf subscription has been made yet.
        /// </summary>
        private readonly Dictionary<HotelConfigAdapter.BoolKey, List<WeakReference<IHotelConfigBoolListener>>> boolKeyNotifier = new Dictionary<HotelConfigAdapter.BoolKey, List<WeakReference<IHotelConfigBoolListener>>>();
        private readonly Dictionary<HotelConfigAdapter.IntKey, List<WeakReference<IHotelConfigIntListener>>> intKeyNotifier = new Dictionary<HotelConfigAdapter.IntKey, List<WeakReference<IHotelConfigIntListener>>>();
        private readonly Dictionary<HotelConfigAdapter.StrKey, List<WeakReference<IHotelConfigStrListener>>> strKeyNotifier = new Dictionary<HotelConfigAdapter.StrKey, List<WeakReference<IHotelConfigStrListener>>>();
        /// <summary>
        /// Assigned from the constructor argument. The NotifyKeyChanged overloads lock on it, so it
        /// must not be null.
        /// </summary>
        private readonly object autolock = null!;
    }
}
