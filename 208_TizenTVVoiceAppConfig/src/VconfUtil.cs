/*
 * Wraps the platform vconf key-value store with typed get and set calls and a per-key registry of
 * change listeners. Getters and setters call Vconf directly and turn its integer result into a
 * bool, with zero meaning success. Listeners live in three dictionaries, one per value type, keyed
 * by vconf key. The first listener for a key registers VconfCallBack natively, and removing the
 * last one unregisters it. When vconf reports a change, VconfCallBack unpacks the native key node
 * and, by the type it reports, hands the value to the matching per-type dispatcher, which calls
 * each listener stored for that key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime;
using System.Runtime.InteropServices;
using Tizen.TV.System;

namespace Tizen.TV.VoiceAppConfig
{
    using Vconf = Tizen.TV.System.Vconf;

    /// <summary>
    /// Receives the new value of a watched boolean key, already converted from the native int by
    /// BoolKeyChangedCB (0 becomes false, anything else true).
    /// </summary>
    public interface IBoolConfigChangedListener
    {
        void OnChange(bool bValue);
    }

    /// <summary>
    /// Receives the new value of a watched integer key, unchanged from the change node.
    /// </summary>
    public interface IIntConfigChangedListener
    {
        void OnChange(int nValue);
    }

    /// <summary>
    /// Receives the new value of a watched string key, copied from the node's ANSI char pointer.
    /// </summary>
    public interface IStringConfigChangedListener
    {
        void OnChange(string strValue);
    }

    internal sealed class VconfUtil
    {
        /// <summary>
        /// Listeners added through the bool API, per key; a key is present only after
        /// NotifyKeyChanged succeeded for it, and it is removed once its list empties.
        /// </summary>
        private Dictionary<string, List<IBoolConfigChangedListener>> boolValueChangedListener = new Dictionary<string, List<IBoolConfigChangedListener>>();
        /// <summary>
        /// Same scheme for int keys; the three maps are independent, so one key can appear in more
        /// than one of them.
        /// </summary>
        private Dictionary<string, List<IIntConfigChangedListener>> intValueChangedListener = new Dictionary<string, List<IIntConfigChangedListener>>();
        private Dictionary<string, List<IStringConfigChangedListener>> stringValueChangedListener = new Dictionary<string, List<IStringConfigChangedListener>>();


        #region Bool Vconf APIs
        /// <summary>
        /// Returns false on any nonzero native result and true otherwise; the value itself comes
        /// back through the out parameter.
        /// </summary>
        public bool GetBool(string key, out bool value)
        {
            Logger.Info("GetBool key:" + key);
            value = false;

            int retVal = Vconf.GetBool(key, out value);
            if (retVal!=0)
            {
                Logger.Info("GetBool error. ret:" + retVal.ToString());
                return false;
            }

            Logger.Info(string.Format("GetBool key: {0} / value: {1}", key, value));
            return true;
        }

        /// <summary>
        /// Reduces the native return code to true for zero and false for anything else.
        /// </summary>
        public bool SetBool(string key, bool value)
        {
            Logger.Info(string.Format("SetBool key: {0} / value: {1}", key, value));
            int retVal = Vconf.SetBool(key, value);
            if (retVal!=0)
            {
                Logger.Info("SetBool error. ret:" + retVal.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the first listener for a key triggers Vconf.NotifyKeyChanged; later ones are just
        /// appended. Adding the same listener twice stores it twice, so it is called twice per
        /// change.
        /// </summary>
        public bool AddBoolConfigChangeListener(string key, IBoolConfigChangedListener listener)
        {
            Logger.Info("AddBoolConfigChangeListener key: " + key);

            if (boolValueChangedListener.ContainsKey(key) == false)
            {
                Logger.Info("Listener does not contain key!!");
                // Native registration comes before the map entry is created, so a failed
                // registration returns false and leaves no empty list behind.
                if (Vconf.NotifyKeyChanged(key, VconfCallBack, IntPtr.Zero) != 0)
                {
                    Logger.Info("NotifyKeyChanged failed");
                    return false;
                }
                boolValueChangedListener[key] = new List<IBoolConfigChangedListener>();
            }

            boolValueChangedListener[key].Add(listener);
            return true;
        }

        /// <summary>
        /// Removes one occurrence of the listener. Returns false only when the key is unknown or
        /// its list is empty; a listener that was never added still yields true.
        /// </summary>
        public bool RemoveBoolConfigChangeListener(string key, IBoolConfigChangedListener listener)
        {
            Logger.Info("RemoveBoolConfigChangeListener key: " + key);

            if (boolValueChangedListener.ContainsKey(key) == false)
            {
                Logger.Info("Listener does not contain key!!");
                return false;
            }

            Logger.Info(string.Format("list count: {0}", boolValueChangedListener[key].Count));
            if (boolValueChangedListener[key].Count == 0)
            {
                Logger.Info("List empty!!");
                return false;
            }

            if (boolValueChangedListener[key].Contains(listener))
            {
                boolValueChangedListener[key].Remove(listener);
            }

            // When the last listener goes, the native notification is dropped and the key is
            // removed, so a later Add registers again from scratch.
            if (boolValueChangedListener[key].Count == 0)
            {
                Logger.Info("List empty!!");
                Vconf.IgnoreKeyChanged(key, VconfCallBack);
                boolValueChangedListener.Remove(key);
            }

            return true;
        }
        #endregion // Bool Vconf APIs

        #region String Vconf APIs
        /// <summary>
        /// There is no error code to check here, so this always returns true with whatever
        /// Vconf.GetString returned.
        /// </summary>
        public bool GetString(string key, out string value)
        {
            Logger.Info("GetString key:" + key);
            value = "";

            value = Vconf.GetString(key);
            Logger.Info("GetString key: " + key + " / value: " + value);
            return true;
        }

        /// <summary>
        /// Same zero-means-success mapping as SetBool.
        /// </summary>
        public bool SetString(string key, string value)
        {
            Logger.Info("SetString key: " + key + " / value: " + value);
            int retVal = Vconf.SetString(key, value);
            if (retVal!=0)
            {
                Logger.Info("SetString error. ret:" + retVal.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same first-listener registration scheme as AddBoolConfigChangeListener, applied to the
        /// string map.
        /// </summary>
        public bool AddStringConfigChangeListener(string key, IStringConfigChangedListener listener)
        {
            Logger.Info("AddStringConfigChangeListener key: " + key);

            if (stringValueChangedListener.ContainsKey(key) == false)
            {
                Logger.Info("Listener does not contain key!!");
                if (Vconf.NotifyKeyChanged(key, VconfCallBack, IntPtr.Zero) != 0)
                {
                    Logger.Info("NotifyKeyChanged failed");
                    return false;
                }
                stringValueChangedListener[key] = new List<IStringConfigChangedListener>();
            }

            stringValueChangedListener[key].Add(listener);
            return true;
        }

        /// <summary>
        /// Mirrors RemoveBoolConfigChangeListener for the string map; the native notification is
        /// dropped only when the list becomes empty.
        /// </summary>
        public bool RemoveStringConfigChangeListener(string key, IStringConfigChangedListener listener)
        {
            Logger.Info("RemoveStringConfigChangeListener key: " + key);

            if (stringValueChangedListener.ContainsKey(key) == false)
            {
                Logger.Info("Listener does not contain key!!");
                return false;
            }

            Logger.Info(string.Format("list count: {0}", stringValueChangedListener[key].Count));
            if (stringValueChangedListener[key].Count == 0)
            {
                Logger.Info("List empty!!");
                return false;
            }

            if (stringValueChangedListener[key].Contains(listener))
            {
                stringValueChangedListener[key].Remove(listener);
            }

            if (stringValueChangedListener[key].Count == 0)
            {
                Logger.Info("List empty!!");
                Vconf.IgnoreKeyChanged(key, VconfCallBack);
                stringValueChangedListener.Remove(key);
            }

            return true;
        }
        #endregion // End of String Vconf APIs

        #region Int Vconf APIs
        /// <summary>
        /// A nonzero native result gives false; the value comes back through the out parameter.
        /// </summary>
        public bool GetInt(string key, out int value)
        {
            Logger.Info("GetInt key:" + key);
            value = 0;

            int retVal = Vconf.GetInt(key, out value);
            if (retVal!=0)
            {
                Logger.Info("GetInt error. ret:" + retVal.ToString());
                return false;
            }

            Logger.Info(string.Format("GetInt key: {0} / value: {1}", key, value));
            return true;
        }

        public bool SetInt(string key, int value)
        {
            Logger.Info(string.Format("SetInt key: {0} / value: {1}", key, value));
            int retVal = Vconf.SetInt(key, value);
            if (retVal!=0)
            {
                Logger.Info("SetInt error. ret:" + retVal.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same first-listener registration scheme as the bool and string variants, on the int map.
        /// </summary>
        public bool AddIntConfigChangeListener(string key, IIntConfigChangedListener listener)
        {
            Logger.Info("AddIntConfigChangeListener key: " + key);

            if (intValueChangedListener.ContainsKey(key) == false)
            {
                Logger.Info("Listener does not contain key!!");
                if (Vconf.NotifyKeyChanged(key, VconfCallBack, IntPtr.Zero) != 0)
                {
                    Logger.Info("NotifyKeyChanged failed");
                    return false;
                }
                intValueChangedListener[key] = new List<IIntConfigChangedListener>();
            }

            intValueChangedListener[key].Add(listener);
            return true;
        }

        /// <summary>
        /// Mirrors the bool and string removal logic, including unregistering natively when the int
        /// list empties.
        /// </summary>
        public bool RemoveIntConfigChangeListener(string key, IIntConfigChangedListener listener)
        {
            Logger.Info("RemoveIntConfigChangeListener key: " + key);

            if (intValueChangedListener.ContainsKey(key) == false)
            {
                Logger.Info("Listener does not contain key!!");
                return false;
            }

            Logger.Info(string.Format("list count: {0}", intValueChangedListener[key].Count));
            if (intValueChangedListener[key].Count == 0)
            {
                Logger.Info("List empty!!");
                return false;
            }

            if (intValueChangedListener[key].Contains(listener))
            {
                intValueChangedListener[key].Remove(listener);
            }

            if (intValueChangedListener[key].Count == 0)
            {
                Logger.Info("List empty!!");
                Vconf.IgnoreKeyChanged(key, VconfCallBack);
                intValueChangedListener.Remove(key);
            }

            return true;
        }
        #endregion // Int Vconf APIs

        #region Common APIs
        /// <summary>
        /// One native callback serves every key in all three maps. The map is picked by the type
        /// vconf reports in the node, not by which Add method registered the key. The userData
        /// pointer, always IntPtr.Zero from the Add methods, is never read.
        /// </summary>
        public void VconfCallBack(IntPtr node, IntPtr userData)
        {
            Logger.Info("VconfCallBack");

            try 
            {
                // Convert the void* node to usable data
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);

                // keyname is a native char pointer; PtrToStringAnsi copies it into the managed
                // string used as the dictionary key.
                string strName = Marshal.PtrToStringAnsi(keyNode.keyname);
                VconfType type = keyNode.type;
                Logger.Info(string.Format("keyNode name: {0}, type: {1}", strName, type));

                // A type other than bool, int or string matches no case, and the change is
                // ignored.
                switch (type)
                {
                    case VconfType.VCONF_TYPE_BOOL:
                    {
                        Logger.Info("Bool Key");
                        BoolKeyChangedCB(strName, keyNode.boolValue); // boolean value 0 or != 0 to true or false
                        break;
                    }

                    case VconfType.VCONF_TYPE_INT:
                    {
                        Logger.Info("Int Key");
                        IntKeyChangedCB(strName, keyNode.intValue);
                        break;
                    }

                    case VconfType.VCONF_TYPE_STRING:
                    {
                        Logger.Info("String Key");
                        // The string value is a native pointer too, converted the same way as the
                        // key name; a zero pointer would reach listeners as null.
                        StringKeyChangedCB(strName, Marshal.PtrToStringAnsi(keyNode.strValue));
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from marshalling or from a listener ends here and is only logged.
                // Examples are a KeyNotFoundException when the key has no entry in the map chosen
                // by its type, or a throwing listener, which also stops the remaining listeners
                // for that change.
                Logger.Info("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Converts the native int to bool (0 gives false, 5 gives true) and calls the key's
        /// listeners in registration order.
        /// </summary>
        private void BoolKeyChangedCB(string strKey, int nValue)
        {
            Logger.Info(string.Format("BoolKeyChangedCB: {0} / value: {1}", strKey, nValue));

            bool bValue = (nValue != 0);
            // Listeners must not add or remove listeners for this key from inside OnChange: that
            // modifies the list being enumerated, the enumeration throws, and the rest are
            // skipped.
            foreach (IBoolConfigChangedListener listener in boolValueChangedListener[strKey])
            {
                listener.OnChange(bValue);
            }
        }

        /// <summary>
        /// Passes the int through unchanged to each of the key's listeners, in registration order.
        /// </summary>
        private void IntKeyChangedCB(string strKey, int nValue)
        {
            Logger.Info(string.Format("IntKeyChangedCB: {0} / value: {1}", strKey, nValue));

            foreach (IIntConfigChangedListener listener in intValueChangedListener[strKey])
            {
                listener.OnChange(nValue);
            }
        }

        /// <summary>
        /// Passes the converted string to each of the key's listeners, in registration order.
        /// </summary>
        private void StringKeyChangedCB(string strKey, string strValue)
        {
            Logger.Info("IntKeyChangedCB: " + strKey + " / value: " + strValue);

            foreach (IStringConfigChangedListener listener in stringValueChangedListener[strKey])
            {
                listener.OnChange(strValue);
            }
        }
        #endregion // Common APIs
    }
}
