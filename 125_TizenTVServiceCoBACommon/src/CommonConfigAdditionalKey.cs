/*
 * Handles vconf keys given by raw name instead of by enum key: get and set pass the name straight
 * to Vconf with no table lookup, so any name vconf accepts can be used. A name gains a listener
 * entry the first time it is registered, and that first registration subscribes
 * OnAdditionalVconfCallBack with vconf. On a change, the callback looks the name up in the bool,
 * int and string dictionaries in that order and passes the node's value to the matching Notify
 * method. That method copies the live weak-referenced listeners under the shared autolock and
 * calls them outside it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Provides APIs to set/get properties of common FS configuration.
    /// This values are required working, so CoBA should define this config.
    /// </summary>
    internal sealed partial class CommonConfig
    {
        /// <summary>
        /// Overload by name: there is no table check, and it returns false only when Vconf.GetBool
        /// returns nonzero.
        /// </summary>
        public bool GetConfigBool(string key, out bool value)
        {
            FSLogger.DebugC("GetConfigBool key: {0}", key);
            value = false;

            int ret = Tizen.TV.System.Vconf.GetBool(key, out value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.GetBool error. ret: {0} /key: {1}", ret, key);
                return false;
            }

            FSLogger.DebugC("GetConfigBool key: {0} / value: {1}", key, value ? "T" : "F");
            return true;
        }

        /// <summary>
        /// The attempt is logged before the write, so the log shows it even when Vconf.SetBool then
        /// fails and false is returned.
        /// </summary>
        public bool SetConfigBool(string key, bool value)
        {
            FSLogger.DebugC("SetConfigBool key: {0} / value: {1}", key, value ? "T" : "F");

            int ret = Tizen.TV.System.Vconf.SetBool(key, value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.SetBool error. ret: {0} /key: {1}", ret, key);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives an unknown name a null entry, then subscribes OnAdditionalVconfCallBack once for
        /// that name. If vconf returns nonzero, the method returns false before creating the list,
        /// so the entry stays null and the next call for this name tries the subscription again.
        /// Listeners are held weakly, as in the enum-keyed part.
        /// </summary>
        public bool RegisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler)
        {
            FSLogger.DebugC("RegisterConfigBoolChanged key: {0}", key);

            if (!additionalBoolKeyNotifier.ContainsKey(key))
            {
                FSLogger.DebugC("notifier does not contain key!!");
                // A null entry marks a name that is known but not yet subscribed with vconf.
                additionalBoolKeyNotifier.Add(key, null);
            }

            if (additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.DebugC("Register External Package Handler");
                int ret = Tizen.TV.System.Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero);
                if (ret != 0)
                {
                    FSLogger.DebugC("NotifyKeyChanged failed");
                    return false;
                }

                // Once this list exists, later registrations for the name only append.
                additionalBoolKeyNotifier[key] = new List<WeakReference<IAdditionalConfigBoolListener>>();
            }

            additionalBoolKeyNotifier[key].Add(new WeakReference<IAdditionalConfigBoolListener>(handler));

            return true;
        }

        /// <summary>
        /// Removes every entry for handler and prunes entries whose Get() yields null. It returns
        /// false for a name never registered or never subscribed, and true otherwise. The name's
        /// entry and list remain, so registering again later appends without a new subscription.
        /// </summary>
        public bool UnregisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler)
        {
            FSLogger.DebugC("UnregisterConfigBoolChanged key: {0}", key);

            if (!additionalBoolKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }
            else if (additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.DebugC("additionalBoolKeyNotifier already null!!");
                return false;
            }
            else
            {
                additionalBoolKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                additionalBoolKeyNotifier[key].RemoveAll(item => item.Get() == null);

                if (additionalBoolKeyNotifier[key] == null)
                {
                    FSLogger.DebugC("UnregisterConfigBoolChanged External Package Handler");
                    Tizen.TV.System.Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
                }
                return true;
            }
        }

        /// <summary>
        /// Same as the bool getter by name: value stays 0 until Vconf.GetInt writes it, and the
        /// result is false on a nonzero return.
        /// </summary>
        public bool GetConfigInt(string key, out int value)
        {
            FSLogger.DebugC("GetConfigInt key: {0}", key);
            value = 0;

            int ret = Tizen.TV.System.Vconf.GetInt(key, out value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.GetInt error. ret: {0} /key: {1}", ret, key);
                return false;
            }

            FSLogger.DebugC("GetConfigInt key: {0} / value: {1}", key, value);
            return true;
        }

        /// <summary>
        /// Logs the attempt, then writes; false only when Vconf.SetInt returns nonzero.
        /// </summary>
        public bool SetConfigInt(string key, int value)
        {
            FSLogger.DebugC("SetConfigInt key: {0} / value: {1}", key, value);

            int ret = Tizen.TV.System.Vconf.SetInt(key, value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.SetInt error. ret: {0} /key: {1}", ret, key);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same first-use steps as RegisterConfigBoolChanged by name, for int listeners: an unknown
        /// name gets an entry, and its first registration subscribes OnAdditionalVconfCallBack.
        /// </summary>
        public bool RegisterConfigIntChanged(string key, IAdditionalConfigIntListener handler)
        {
            FSLogger.DebugC("RegisterConfigIntChanged key: {0}", key);

            if (!additionalIntKeyNotifier.ContainsKey(key))
            {
                FSLogger.DebugC("notifier does not contain key!!");
                additionalIntKeyNotifier.Add(key, null);
            }

            if (additionalIntKeyNotifier[key] == null)
            {
                FSLogger.DebugC("Register External Package Handler");
                int ret = Tizen.TV.System.Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero);
                if (ret != 0)
                {
                    FSLogger.DebugC("NotifyKeyChanged failed");
                }

                additionalIntKeyNotifier[key] = new List<WeakReference<IAdditionalConfigIntListener>>();
            }

            additionalIntKeyNotifier[key].Add(new WeakReference<IAdditionalConfigIntListener>(handler));

            return true;
        }

        /// <summary>
        /// Same removal and pruning as UnregisterConfigBoolChanged by name, over the int listeners.
        /// </summary>
        public bool UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener handler)
        {
            FSLogger.DebugC("UnregisterConfigIntChanged key: {0}", key);

            if (!additionalIntKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }
            else if (additionalIntKeyNotifier[key] == null)
            {
                FSLogger.DebugC("additionalIntKeyNotifier already null!!");
                return false;
            }
            else
            {
                additionalIntKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                additionalIntKeyNotifier[key].RemoveAll(item => item.Get() == null);

                if (additionalIntKeyNotifier[key] == null)
                {
                    FSLogger.DebugC("UnregisterConfigBoolChanged External Package Handler");
                    Tizen.TV.System.Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
                }
                return true;
            }
        }

        /// <summary>
        /// value is whatever Vconf.GetString returns, passed on as is, and the result is true in
        /// every case. The empty string assigned first is always overwritten.
        /// </summary>
        public bool GetConfigStr(string key, out string value)
        {
            value = "";

            value = Tizen.TV.System.Vconf.GetString(key);

            FSLogger.DebugC("GetConfigStr key: {0} / value: {1}", key, value);
            return true;
        }

        public bool SetConfigStr(string key, string value)
        {
            FSLogger.DebugC("SetConfigStr key: {0} / value: {1}", key, value);

            int ret = Tizen.TV.System.Vconf.SetString(key, value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.SetString error. ret: {0} /key: {1}", ret, key);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same first-use steps as the other name-based Register methods, for string listeners.
        /// </summary>
        public bool RegisterConfigStrChanged(string key, IAdditionalConfigStrListener handler)
        {
            FSLogger.DebugC("RegisterConfigStrChanged key: {0}", key);

            if (!additionalStrKeyNotifier.ContainsKey(key))
            {
                FSLogger.DebugC("notifier does not contain key!!");
                additionalStrKeyNotifier.Add(key, null);
            }

            if (additionalStrKeyNotifier[key] == null)
            {
                FSLogger.DebugC("Register External Package Handler");
                int ret = Tizen.TV.System.Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero);
                if (ret != 0)
                {
                    FSLogger.DebugC("NotifyKeyChanged failed");
                }

                additionalStrKeyNotifier[key] = new List<WeakReference<IAdditionalConfigStrListener>>();
            }

            additionalStrKeyNotifier[key].Add(new WeakReference<IAdditionalConfigStrListener>(handler));

            return true;
        }

        /// <summary>
        /// Same removal and pruning as the other name-based Unregister methods, over the string
        /// listeners.
        /// </summary>
        public bool UnregisterConfigStrChanged(string key, IAdditionalConfigStrListener handler)
        {
            FSLogger.DebugC("UnregisterConfigStrChanged key: {0}", key);

            if (!additionalStrKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }
            else if (additionalStrKeyNotifier[key] == null)
            {
                FSLogger.DebugC("additionalStrKeyNotifier already null!!");
                return false;
            }
            else
            {
                additionalStrKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                additionalStrKeyNotifier[key].RemoveAll(item => item.Get() == null);

                if (additionalStrKeyNotifier[key] == null)
                {
                    FSLogger.DebugC("UnregisterConfigBoolChanged External Package Handler");
                    Tizen.TV.System.Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
                }
                return true;
            }
        }

        /// <summary>
        /// Routes a vconf change on a raw name to one group of listeners. The else-if chain checks
        /// bool, then int, then string, so a name registered both as bool and as int reaches only
        /// its bool listeners. Exceptions from marshaling or from listeners are caught and logged.
        /// </summary>
        public void OnAdditionalVconfCallBack(IntPtr node, IntPtr userData)
        {
            FSLogger.DebugC("OnAdditionalVconfCallBack");

            try
            {
                Tizen.TV.System.VconfKeyNode keyNode = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);
                string changedKey = Marshal.PtrToStringAnsi(keyNode.keyname);

                FSLogger.DebugC("keyNode name: {0}", changedKey);

                // These dictionaries are keyed by vconf name, so the changed name is looked up
                // directly, with no reverse search over values.
                if (additionalBoolKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.DebugC("additionalBoolKeyNotifier.ContainsValue");
                    NotifyBoolKeyChanged(changedKey, keyNode.boolValue);
                }
                else if (additionalIntKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.DebugC("additionalIntKeyNotifier.ContainsValue");
                    NotifyIntKeyChanged(changedKey, keyNode.intValue);
                }
                else if (additionalStrKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.DebugC("additionalStrKeyNotifier.ContainsValue");
                    NotifyStrKeyChanged(changedKey, Marshal.PtrToStringAnsi(keyNode.strValue));
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Turns the node's bool field into a bool, where nonzero gives true and 0 gives false. It
        /// then copies the live listeners under autolock and calls each one outside the lock inside
        /// a CheckTime scope, so OnChange can register or unregister without disturbing the
        /// enumeration.
        /// </summary>
        private void NotifyBoolKeyChanged(string changedKey, int changedValue)
        {
            FSLogger.DebugC("NotifyKeyChanged: changedValue {0}", changedValue);
            bool changedBoolValue = (changedValue != 0) ? true : false;

            List<IAdditionalConfigBoolListener> handlerList = new List<IAdditionalConfigBoolListener>();
            lock (autolock)
            {
                // The indexer cannot miss, because the callback calls this only for a name it
                // found in additionalBoolKeyNotifier.
                foreach (var item in additionalBoolKeyNotifier[changedKey])
                {
                    IAdditionalConfigBoolListener handler = null;
                    // A collected listener fails TryGetTarget and is skipped; it is removed only
                    // by a later Unregister call for this name.
                    item.TryGetTarget(out handler);
                    if (handler != null)
                    {
                        handlerList.Add(handler);
                    }
                }
            }
            foreach (var handler in handlerList)
            {
                using (new CheckTime( string.Format("NotifyKeyChanged : {0}/ {1}", handler.GetType().Name, handler.GetType().Module)))
                {
                    handler.OnChange(changedKey, changedBoolValue);
                }
            }
        }

        /// <summary>
        /// Same copy-then-call order as NotifyBoolKeyChanged, passing the int unchanged.
        /// </summary>
        private void NotifyIntKeyChanged(string changedKey, int changedValue)
        {
            FSLogger.DebugC("NotifyKeyChanged: changedValue {0}", changedValue);

            List<IAdditionalConfigIntListener> handlerList = new List<IAdditionalConfigIntListener>();
            lock (autolock)
            {
                foreach (var item in additionalIntKeyNotifier[changedKey])
                {
                    IAdditionalConfigIntListener handler = null;
                    item.TryGetTarget(out handler);
                    if (handler != null)
                    {
                        handlerList.Add(handler);
                    }
                }
            }
            foreach (var handler in handlerList)
            {
                using (new CheckTime( string.Format("NotifyKeyChanged : {0}/ {1}", handler.GetType().Name, handler.GetType().Module)))
                {
                    handler.OnChange(changedKey, changedValue);
                }
            }
        }

        /// <summary>
        /// Same steps for strings. The value is null when the node's string pointer is IntPtr.Zero,
        /// since PtrToStringAnsi returns null for a zero pointer.
        /// </summary>
        private void NotifyStrKeyChanged(string changedKey, string changedValue)
        {
            FSLogger.DebugC("NotifyKeyChanged: changedValue {0}", changedValue);

            List<IAdditionalConfigStrListener> handlerList = new List<IAdditionalConfigStrListener>();
            lock (autolock)
            {
                foreach (var item in additionalStrKeyNotifier[changedKey])
                {
                    IAdditionalConfigStrListener handler = null;
                    item.TryGetTarget(out handler);
                    if (handler != null)
                    {
                        handlerList.Add(handler);
                    }
                }
            }
            foreach (var handler in handlerList)
            {
                using (new CheckTime( string.Format("NotifyKeyChanged : {0}/ {1}", handler.GetType().Name, handler.GetType().Module)))
                {
                    handler.OnChange(changedKey, changedValue);
                }
            }
        }
    }
}
