/*
 * Reads, writes and watches vconf keys through Tizen.TV.System.Vconf, addressing them by
 * FSConfigAdapter enum keys that three name tables map to vconf key strings. The constructor fills
 * the bool, int and string tables on three thread-pool tasks and blocks on a semaphore until all
 * three have released it, so every later call can index the tables. A listener registered for an
 * enum key is held by weak reference, and the first registration for a key subscribes
 * OnVconfCallBack with vconf. On a change, OnVconfCallBack maps the vconf name back to enum keys,
 * and the matching NotifyKeyChanged overload copies the live listeners under autolock, then calls
 * them outside the lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Provides APIs to set/get properties of common FS configuration.
    /// This values are required working, so CoBA should define this config.
    /// </summary>
    internal sealed partial class CommonConfig
    {
        /// <summary>
        /// The bool, int and string name tables (this field and the next two) map each enum key to
        /// the vconf key name handed to Vconf. They stay null until the constructor's tasks fill
        /// them, and the code here does not change them afterwards. The get and set methods look
        /// them up by enum key, while the change callback searches them by value, so one vconf name
        /// listed under several enum keys is read and written as one stored value.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, string> commonBoolKey = null;
        private Dictionary<FSConfigAdapter.IntKey, string> commonIntKey = null;
        private Dictionary<FSConfigAdapter.StrKey, string> commonStrKey = null;

        /// <summary>
        /// Per enum key, the listeners that wait for a change, one dictionary per value type (this
        /// field and the next two). Every table key is present from construction with a null list,
        /// where null means no one has registered yet. The first RegisterConfig*Changed call for a
        /// key replaces the null with a list. That list is kept even after every listener
        /// unregisters, so null never comes back.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, List<WeakReference<IConfigBoolListener>>> boolKeyNotifier = new Dictionary<FSConfigAdapter.BoolKey, List<WeakReference<IConfigBoolListener>>>();
        private Dictionary<FSConfigAdapter.IntKey, List<WeakReference<IConfigIntListener>>> intKeyNotifier = new Dictionary<FSConfigAdapter.IntKey, List<WeakReference<IConfigIntListener>>>();
        private Dictionary<FSConfigAdapter.StrKey, List<WeakReference<IConfigStrListener>>> strKeyNotifier = new Dictionary<FSConfigAdapter.StrKey, List<WeakReference<IConfigStrListener>>>();

        /// <summary>
        /// Enum keys for which Vconf.NotifyKeyChanged has returned 0, one list per value type (this
        /// field and the next two). They stop the same enum key from being subscribed with vconf
        /// twice. Each list is also the lock object around its own test-and-add.
        /// </summary>
        private List<FSConfigAdapter.BoolKey> registeredBoolKey = new List<FSConfigAdapter.BoolKey>();
        private List<FSConfigAdapter.IntKey> registeredIntKey = new List<FSConfigAdapter.IntKey>();
        private List<FSConfigAdapter.StrKey> registeredStrKey = new List<FSConfigAdapter.StrKey>();

        /// <summary>
        /// Lock object supplied by the creator rather than made here, so other code may hold it
        /// too. It guards every read and write of the listener lists in both parts of this class.
        /// </summary>
        private object autolock = null;

        /// <summary>
        /// Listeners for vconf keys given by raw name rather than by enum key (this field and the
        /// next two). These dictionaries start empty, and a name gets an entry only when someone
        /// first registers for it, so unlike the enum notifiers a name can be absent.
        /// </summary>
        private Dictionary<string, List<WeakReference<IAdditionalConfigBoolListener>>> additionalBoolKeyNotifier = new Dictionary<string, List<WeakReference<IAdditionalConfigBoolListener>>>();
        private Dictionary<string, List<WeakReference<IAdditionalConfigIntListener>>> additionalIntKeyNotifier = new Dictionary<string, List<WeakReference<IAdditionalConfigIntListener>>>();
        private Dictionary<string, List<WeakReference<IAdditionalConfigStrListener>>> additionalStrKeyNotifier = new Dictionary<string, List<WeakReference<IAdditionalConfigStrListener>>>();

        /// <summary>
        /// Builds the three tables at the same time and returns only when all are filled. Each task
        /// writes only its own table and its own notifier dictionary, so the tasks share no
        /// dictionary and need no lock among themselves. The three tasks finish in any order, but
        /// each WaitOne consumes one release, so the constructor waits for all of them.
        /// </summary>
        public CommonConfig(object autolock)
        {
            this.autolock = autolock;

            // With an initial count of 0, WaitOne blocks until a task releases. The maximum of 5
            // leaves room above the three releases this semaphore receives.
            Semaphore sem = new Semaphore(0, 5);
            InitializeBoolKey(sem);
            InitializeIntKey(sem);
            InitializeStrKey(sem);

            // There are three waits, one for each of the three Release calls. Removing an
            // initializer call without removing a wait would block the constructor forever, and
            // adding an initializer without a wait would let construction finish before that table
            // exists.
            sem.WaitOne();
            sem.WaitOne();
            sem.WaitOne();

            sem.Dispose();
        }

        /// <summary>
        /// Reads a bool through the table's vconf name. It returns false, with value false, when
        /// the enum key has no table entry, and false when Vconf.GetBool returns nonzero. It
        /// returns true only after a read that succeeded. The log shows the value as T or F.
        /// </summary>
        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            // An out parameter must be assigned before any return, including the early one just
            // below.
            value = false;

            if (!commonBoolKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonBoolKey: {0}", FSLogger.GetEnumName(key));
                return false;
            }

            int ret = Tizen.TV.System.Vconf.GetBool(commonBoolKey[key], out value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.GetBool error. ret: {0} /key: {1}", ret, commonBoolKey[key]);
                return false;
            }
            FSLogger.DebugC("GetConfigBool key: {0} / value: {1}", commonBoolKey[key], value ? "T" : "F");
            return true;
        }

        /// <summary>
        /// Writes value under the table's vconf name. It returns false for an enum key outside the
        /// table or for a nonzero Vconf.SetBool result. Listeners are not called from here; they
        /// hear of the write only if vconf reports it to OnVconfCallBack.
        /// </summary>
        public bool SetConfigBool(FSConfigAdapter.BoolKey key, bool value)
        {
            if (!commonBoolKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonBoolKey: {0}", FSLogger.GetEnumName(key));
                return false;
            }

            int ret = Tizen.TV.System.Vconf.SetBool(commonBoolKey[key], value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.SetBool error. ret: {0} /key: {1}", ret, commonBoolKey[key]);
                return false;
            }
            FSLogger.DebugC("SetConfigBool key: {0} / value: {1}", commonBoolKey[key], value ? "T" : "F");
            return true;
        }

        /// <summary>
        /// Adds handler as a listener for key. Only enum keys placed in the notifier at
        /// construction are accepted, and any other key returns false. The first call for a key
        /// subscribes OnVconfCallBack under the vconf name and then creates the list, while later
        /// calls only append. A handler registered twice has two entries and is called twice for
        /// each change.
        /// </summary>
        public bool RegisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler)
        {
            FSLogger.DebugC("RegisterConfigBoolChanged key: {0}", FSLogger.GetEnumName(key));

            // The notifier's key set is fixed at construction and only its list values change
            // later, so membership can be tested before the lock is taken.
            if (!boolKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            // Holding autolock makes the null test and the list creation one step. Two threads
            // registering the first listener for a key at once therefore create one list, not two,
            // and neither addition is lost.
            lock (autolock)
            {
                if (boolKeyNotifier[key] == null)
                {
                    // The membership test and the Add below must not be separated, so that one
                    // enum key reaches Vconf.NotifyKeyChanged only once.
                    lock (registeredBoolKey)
                    {
                        FSLogger.DebugC("Register External Package Handler");
                        if (!registeredBoolKey.Contains(key))
                        {
                            // Indexing commonBoolKey cannot miss here: every notifier key was
                            // copied from commonBoolKey, and the ContainsKey check above has
                            // passed.
                            int ret = Tizen.TV.System.Vconf.NotifyKeyChanged(commonBoolKey[key], OnVconfCallBack, IntPtr.Zero);
                            if (ret == 0)
                            {
                                // The key is recorded only on a 0 return, the success code tested
                                // throughout this class.
                                registeredBoolKey.Add(key);
                            }
                        }
                    }

                    // Once this list exists, later registrations for the key skip the subscription
                    // block for the life of the object, even after every listener has
                    // unregistered.
                    boolKeyNotifier[key] = new List<WeakReference<IConfigBoolListener>>();
                }

                // The WeakReference does not keep the handler alive. The caller has to hold its
                // own reference, or the handler stops receiving changes once it is collected, and
                // nothing reports that.
                boolKeyNotifier[key].Add(new WeakReference<IConfigBoolListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Removes every entry for handler under key and prunes entries whose Get() yields null. It
        /// returns false for an unknown key or for a key no one has registered for, and true
        /// otherwise, whether or not handler was found. The vconf subscription and the list, which
        /// may now be empty, stay in place, so later changes still reach OnVconfCallBack and simply
        /// notify no one.
        /// </summary>
        public bool UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler)
        {
            FSLogger.DebugC("UnregisterConfigBoolChanged key: {0}", FSLogger.GetEnumName(key));

            if (!boolKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }
            else if (boolKeyNotifier[key] == null)
            {
                FSLogger.DebugC("boolKeyNotifier already null!!");
                return false;
            }
            else
            {
                lock (autolock)
                {
                    // Entries are compared with handler by reference, and one call removes all of
                    // them. Example: entries A, A, B, unregistering A, leave only B.
                    boolKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                    // A second pass drops entries whose Get() yields null, so repeated register
                    // and unregister cycles do not leave emptied references piling up.
                    boolKeyNotifier[key].RemoveAll(item => item.Get() == null);
                }
                return true;
            }
        }

        /// <summary>
        /// Same pattern as GetConfigBool for int keys. It returns false with value 0 for an enum
        /// key outside the int table, false when Vconf.GetInt returns nonzero, and true otherwise.
        /// </summary>
        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            value = 0;

            if (!commonIntKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonIntKey: {0}", FSLogger.GetEnumName(key));
                return false;
            }

            int ret = Tizen.TV.System.Vconf.GetInt(commonIntKey[key], out value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.GetInt error. ret: {0} /key: {1}", ret, commonIntKey[key]);
                return false;
            }
            FSLogger.DebugC("GetConfigInt key: {0} / value: {1}", commonIntKey[key], value);
            return true;
        }

        /// <summary>
        /// Writes value under the int table's vconf name for key. When two enum keys share one
        /// name, a write through either is what both read. Example: after
        /// SetConfigInt(FirstScreenState, 1), GetConfigInt(CHECK_INPUT_MENU) reads 1, because both
        /// map to one vconf name.
        /// </summary>
        public bool SetConfigInt(FSConfigAdapter.IntKey key, int value)
        {
            if (!commonIntKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonIntKey: {0}", FSLogger.GetEnumName(key));
                return false;
            }

            int ret = Tizen.TV.System.Vconf.SetInt(commonIntKey[key], value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.SetInt error. ret: {0} /key: {1}", ret, commonIntKey[key]);
                return false;
            }
            FSLogger.DebugC("SetConfigInt key: {0} / value: {1}", commonIntKey[key], value);
            return true;
        }

        /// <summary>
        /// Same flow as RegisterConfigBoolChanged over the int tables. registeredIntKey is keyed by
        /// enum, so two enum keys that share one vconf name each make their own NotifyKeyChanged
        /// call with that same name.
        /// </summary>
        public bool RegisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler)
        {
            FSLogger.DebugC("RegisterConfigIntChanged key: {0}", FSLogger.GetEnumName(key));

            if (!intKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            lock (autolock)
            {
                if (intKeyNotifier[key] == null)
                {
                    lock (registeredIntKey)
                    {
                        FSLogger.DebugC("Register External Package Handler");
                        if (!registeredIntKey.Contains(key))
                        {
                            int ret = Tizen.TV.System.Vconf.NotifyKeyChanged(commonIntKey[key], OnVconfCallBack, IntPtr.Zero);
                            if (ret == 0)
                            {
                                registeredIntKey.Add(key);
                            }
                        }
                    }

                    intKeyNotifier[key] = new List<WeakReference<IConfigIntListener>>();
                }

                intKeyNotifier[key].Add(new WeakReference<IConfigIntListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Same rules as UnregisterConfigBoolChanged. It returns false for an unknown or
        /// never-registered key and true otherwise, and the vconf subscription stays.
        /// </summary>
        public bool UnregisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler)
        {
            FSLogger.DebugC("UnregisterConfigIntChanged key: {0}", FSLogger.GetEnumName(key));

            if (!intKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }
            else if (intKeyNotifier[key] == null)
            {
                FSLogger.DebugC("intKeyNotifier already null!!");
                return false;
            }
            else
            {
                lock (autolock)
                {
                    intKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                    intKeyNotifier[key].RemoveAll(item => item.Get() == null);
                }
                return true;
            }
        }

        /// <summary>
        /// Reads a string through the table's vconf name. There is no status code here, so a null
        /// from Vconf.GetString counts as failure. value is the empty string for an unknown enum
        /// key but null after a failed read, so callers should go by the return value rather than
        /// by value.
        /// </summary>
        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            value = "";

            if (!commonStrKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonStrKey: {0}", FSLogger.GetEnumName(key));
                return false;
            }

            value = Tizen.TV.System.Vconf.GetString(commonStrKey[key]);
            if (value == null)
            {
                FSLogger.DebugC("[GetString Fail] GetConfigStr key: {0}", commonStrKey[key]);
                return false;
            }
            FSLogger.DebugC("GetConfigStr key: {0} / value: {1}", commonStrKey[key], value);
            return true;
        }

        /// <summary>
        /// Writes the string under the table's vconf name. It returns false for an enum key outside
        /// the string table or for a nonzero Vconf.SetString result, and the failure log includes
        /// the value that was written.
        /// </summary>
        public bool SetConfigStr(FSConfigAdapter.StrKey key, string value)
        {
            if (!commonStrKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonStrKey: {0}", FSLogger.GetEnumName(key));
                return false;
            }

            int ret = Tizen.TV.System.Vconf.SetString(commonStrKey[key], value);

            if (ret != 0)
            {
                FSLogger.DebugC("Vconf.SetString error. ret: {0} /key: {1}, value:{2}", ret, commonStrKey[key], value);
                return false;
            }
            FSLogger.DebugC("SetConfigStr key: {0} / value: {1}", commonStrKey[key], value);
            return true;
        }

        /// <summary>
        /// Same flow as RegisterConfigBoolChanged over the string tables. String listeners are
        /// called only for vconf nodes whose type is string, because OnVconfCallBack tests the type
        /// before it reads the string pointer.
        /// </summary>
        public bool RegisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler)
        {
            FSLogger.DebugC("RegisterConfigStrChanged key: {0}", FSLogger.GetEnumName(key));

            if (!strKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            lock (autolock)
            {
                if (strKeyNotifier[key] == null)
                {
                    lock (registeredStrKey)
                    {
                        FSLogger.DebugC("Register External Package Handler");
                        if (!registeredStrKey.Contains(key))
                        {
                            int ret = Tizen.TV.System.Vconf.NotifyKeyChanged(commonStrKey[key], OnVconfCallBack, IntPtr.Zero);
                            if (ret == 0)
                            {
                                registeredStrKey.Add(key);
                            }
                        }
                    }

                    strKeyNotifier[key] = new List<WeakReference<IConfigStrListener>>();
                }

                strKeyNotifier[key].Add(new WeakReference<IConfigStrListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Same rules as UnregisterConfigBoolChanged for string listeners. It returns false for an
        /// unknown or never-registered key and true otherwise.
        /// </summary>
        public bool UnregisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler)
        {
            FSLogger.DebugC("UnregisterConfigStrChanged key: {0}", FSLogger.GetEnumName(key));

            if (!strKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }
            else if (strKeyNotifier[key] == null)
            {
                FSLogger.DebugC("strKeyNotifier already null!!");
                return false;
            }
            else
            {
                lock (autolock)
                {
                    strKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                    strKeyNotifier[key].RemoveAll(item => item.Get() == null);
                }
                return true;
            }
        }

        /// <summary>
        /// Receives vconf change notices for every name subscribed by the three enum-keyed Register
        /// methods. It copies the native key node, reads the key name, and then checks each table
        /// on its own rather than through else-if, so one event can reach bool, int and string
        /// listeners. Any exception, from marshaling or from a listener, is caught and logged, so
        /// none propagates back into vconf's callback path.
        /// </summary>
        public void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            FSLogger.DebugC("OnVconfCallBack");

            try
            {
                // node points at vconf's key node. PtrToStructure copies it into a managed
                // VconfKeyNode, and keyname is then read as an ANSI C string.
                Tizen.TV.System.VconfKeyNode keyNode = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);
                string changedKey = Marshal.PtrToStringAnsi(keyNode.keyname);

                FSLogger.DebugC("keyNode name: {0}", changedKey);

                // A store key listed in more than one table is routed to every table that holds
                // it, so its listeners in each of those tables receive the change.
                if (commonBoolKey.ContainsValue(changedKey))
                {
                    FSLogger.DebugC("commonBoolKey.ContainsValue");
                    // First cannot throw here, because ContainsValue has just found the name. Both
                    // calls are linear scans, so each event costs passes over the table that grow
                    // with its size.
                    FSConfigAdapter.BoolKey matchKey = commonBoolKey.First(pair => pair.Value == changedKey).Key;
                    FSLogger.DebugC("commonBoolKey.matchKey: {0}", FSLogger.GetEnumName(matchKey));
                    NotifyKeyChanged(matchKey, keyNode.boolValue);
                }
                if (commonIntKey.ContainsValue(changedKey))
                {
                    FSLogger.DebugC("commonIntKey.ContainsValue");
                    FSConfigAdapter.IntKey matchKey = commonIntKey.First(pair => pair.Value == changedKey).Key;
                    FSLogger.DebugC("commonIntKey.matchKey: {0}", FSLogger.GetEnumName(matchKey));
                    NotifyKeyChanged(matchKey, keyNode.intValue);
                }
                // Only a string node holds a pointer to read as a string.
                if (commonStrKey.ContainsValue(changedKey) && keyNode.type == Tizen.TV.System.VconfType.VCONF_TYPE_STRING)
                {
                    FSLogger.DebugC("commonStrKey.ContainsValue");
                    FSConfigAdapter.StrKey matchKey = commonStrKey.First(pair => pair.Value == changedKey).Key;
                    FSLogger.DebugC("commonIntKey.matchKey: {0}", FSLogger.GetEnumName(matchKey));
                    NotifyKeyChanged(matchKey, Marshal.PtrToStringAnsi(keyNode.strValue));
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Calls every live bool listener of changedKey with the value turned into a bool: any
        /// nonzero int gives true, so 1 and 2 both give true and 0 gives false. It returns at once
        /// while the list is still null. The indexer cannot throw, because changedKey came from
        /// commonBoolKey and every such key was placed in boolKeyNotifier at construction.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.BoolKey changedKey, int changedValue)
        {
            lock (autolock)
            {
                if (boolKeyNotifier[changedKey] == null)
                {
                    FSLogger.DebugC("There is no registered notifier. [{0}]", FSLogger.GetEnumName(changedKey));
                    return;
                }
            }

            FSLogger.DebugC("NotifyKeyChanged: changedValue {0}", changedValue);
            bool changedBoolValue = (changedValue != 0) ? true : false;

            // Live targets are copied into this local list under autolock and called after the
            // lock is released. A listener that registers or unregisters from inside OnChange then
            // does not change a list being enumerated, which would throw, and a slow listener does
            // not hold autolock while it runs.
            List<IConfigBoolListener> handlerList = new List<IConfigBoolListener>();
            lock (autolock)
            {
                foreach (var item in boolKeyNotifier[changedKey])
                {
                    IConfigBoolListener handler = null;
                    // TryGetTarget fails for a listener that has been collected. Such an entry is
                    // skipped here and removed only by a later Unregister call for this key.
                    item.TryGetTarget(out handler);
                    if (handler != null)
                    {
                        handlerList.Add(handler);
                    }
                }
            }
            foreach (var handler in handlerList)
            {
                // Each call runs inside a CheckTime scope labelled with the listener's type name
                // and module. Listeners run one after another on the thread that called
                // OnVconfCallBack, so one that blocks delays the rest.
                using (new CheckTime( string.Format("NotifyKeyChanged : {0}/ {1}", handler.GetType().Name, handler.GetType().Module)))
                {
                    handler.OnChange(changedKey, changedBoolValue);
                }
            }
        }

        /// <summary>
        /// Same steps as the bool overload, passing the int unchanged to each int listener of
        /// changedKey.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.IntKey changedKey, int changedValue)
        {
            lock (autolock)
            {
                if (intKeyNotifier[changedKey] == null)
                {
                    FSLogger.DebugC("There is no registered notifier. [{0}]", FSLogger.GetEnumName(changedKey));
                    return;
                }
            }

            FSLogger.DebugC("NotifyKeyChanged: changedValue {0}", changedValue);

            List<IConfigIntListener> handlerList = new List<IConfigIntListener>();
            lock (autolock)
            {
                foreach (var item in intKeyNotifier[changedKey])
                {
                    IConfigIntListener handler = null;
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
        /// Same steps as the bool overload, passing the string read from the node's string pointer
        /// to each string listener.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.StrKey changedKey, string changedValue)
        {
            lock (autolock)
            {
                if (strKeyNotifier[changedKey] == null)
                {
                    FSLogger.DebugC("There is no registered notifier. [{0}]", FSLogger.GetEnumName(changedKey));
                    return;
                }
            }

            FSLogger.DebugC("NotifyKeyChanged: changedValue {0}", changedValue);

            List<IConfigStrListener> handlerList = new List<IConfigStrListener>();
            lock (autolock)
            {
                foreach (var item in strKeyNotifier[changedKey])
                {
                    IConfigStrListener handler = null;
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
        /// Fills commonBoolKey on a thread-pool task, gives each of its enum keys a null entry in
        /// boolKeyNotifier, and then releases sem once. Each enum key may be added only once:
        /// Dictionary.Add throws on a duplicate key, the task would then stop before sem.Release,
        /// and the constructor would wait forever. Vconf names, by contrast, may repeat.
        /// </summary>
        private void InitializeBoolKey(Semaphore sem)
        {
            Task.Run(() =>
            {
                // The field is still null when the constructor makes this call, so the table is
                // built.
                if (commonBoolKey == null)
                {
                    {
                        commonBoolKey = new Dictionary<FSConfigAdapter.BoolKey, string>();

                        commonBoolKey.Add(FSConfigAdapter.BoolKey.PartnerRelease, "db/eden/partner_release");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.Tts, "db/setting/accessibility/tts");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.BrowserRecentUpdate, "memory/browser_service/is_browser_recent_updated");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.ChannelSearchActivate, "memory/channel-search/channel-search-activate");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.MemoryLack, "memory/preloading/lack_of_memory");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.BtSmartRcConnected, "memory/bluetooth/bt_smart_rc_connected");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.AppsPanelSupport, "memory/volt/support_apps_panel");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.ModifyChannelInfo, "memory/tv-viewer/modify_channel_info");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.ZiggoVodRunning, "memory/org.tizen.ug-mheg/running-ziggo-vod");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.AITechEnable, "db/aitech/enable");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.ChannelLock, "db/menu/broadcasting/channel_lock");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.RatingLock, "db/menu/broadcasting/program-rating-lock");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.ParentalLock, "db/menu/security/parental-lock");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.AdultContentLock, "db/menu/system/adult_content_lock");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.AutoInitializeDone, "memory/eden/hotel/cloning/auto_initialize_done");
                        commonBoolKey.Add(FSConfigAdapter.BoolKey.HotelFactoryMode, "memory/ephotel/hotelmenu/hotelfactorymode");

                        // The notifier gets exactly the table's enum keys. The Register,
                        // Unregister and Notify methods index it with keys that were checked
                        // against this table or taken from it.
                        foreach (var item in commonBoolKey)
                        {
                            boolKeyNotifier.Add(item.Key, null);
                        }
                    }
                }
                // Release is the task's last step and is reached only if nothing above threw.
                sem.Release();
            });
        }

        /// <summary>
        /// Same pattern as InitializeBoolKey for the int table. Here several vconf names are listed
        /// under two enum keys each, and each pair reads and writes one stored value.
        /// </summary>
        private void InitializeIntKey(Semaphore sem)
        {
            Task.Run(() =>
            {
                if (commonIntKey == null)
                {
                    {
                        commonIntKey = new Dictionary<FSConfigAdapter.IntKey, string>();

                        // The hotel first screen (031) writes and watches whether it is shown under this
                        // name; first, as a change goes to the first name of its key.
                        commonIntKey.Add(FSConfigAdapter.IntKey.CHECK_INPUT_MENU, "memory/volt/firstscreen_state");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenState, "memory/volt/firstscreen_state");
                        // 0 starts the hotel first screen's OOBE (its Smart Hub reset). The first commit
                        // names no vconf key for it: this name is the build's.
                        commonIntKey.Add(FSConfigAdapter.IntKey.FIRST_SCREEN_DIALOG, "memory/volt/firstscreen_dialog");
                        // How many TV Plus contents the live-TV row (013's OnNow) shows; 0 shows none. The
                        // first commit names no vconf key for it: this name is the build's.
                        commonIntKey.Add(FSConfigAdapter.IntKey.I_TVPLUS_NUMBER_OF_CONTENT, "db/eden/tvplus_number_of_content");
                        commonIntKey.Add(FSConfigAdapter.IntKey.OcmState, "memory/sysman/ocm");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi4, "memory/sysman/hdmi4");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi3, "memory/sysman/hdmi3");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi2, "memory/sysman/hdmi2");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi1, "memory/sysman/hdmi1");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ScheduleManagerState, "memory/schedule-manager/visible_state");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SleepTimerSaveTime, "memory/menu/system/time/sleeptimer/savetime");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SmsrcStatus, "memory/menu/network/screenmirroring/smsrc_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SmStatus, "memory/menu/network/screenmirroring/sm_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.HotplugStatus, "memory/mbr/hotplug_auto_detection_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FsWindowId, "memory/firstscreen/windowid");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ExtSpkHandShaking, "memory/externalspeaker/handshaking");
                        commonIntKey.Add(FSConfigAdapter.IntKey.CoreAppStatus, "memory/coreapp_service/status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.CurrentSbtLanguage, "memory/coreapp_service/current_subtitle_language");
                        commonIntKey.Add(FSConfigAdapter.IntKey.CurrentAudioLanguage, "memory/coreapp_service/current_audio_language");
                        commonIntKey.Add(FSConfigAdapter.IntKey.BrowserState, "memory/browser_service/browser_state");
                        commonIntKey.Add(FSConfigAdapter.IntKey.MultiRoomId, "memory/acm/multiroom-id");
                        commonIntKey.Add(FSConfigAdapter.IntKey.MultiRoomChange, "memory/acm/multiroom-change");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Country, "db/system/country");
                        // The string table lists this same name as StrKey.AnalogCountry. On a
                        // change, OnVconfCallBack always notifies the int listeners, and also the
                        // string listeners when the node's type is string.
                        commonIntKey.Add(FSConfigAdapter.IntKey.AnalogCountry, "db/system/analog_country");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SsoActivate, "db/sso/activated");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenResetReady, "db/smarthub/reset/firstscreen_reset_ready");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenReset, "db/smarthub/reset/firstscreen");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SdkEmulator, "db/sdk/emulator");
                        commonIntKey.Add(FSConfigAdapter.IntKey.NetflixAccShow, "db/netflix/acc_show_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.NumOfVirtualService, "db/mw/number_of_virtualservices");
                        commonIntKey.Add(FSConfigAdapter.IntKey.HighContrast, "db/menu/system/accessibility/highcontrast");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FocusZoom, "db/menu/system/accessibility/focuszoom");
                        commonIntKey.Add(FSConfigAdapter.IntKey.UseMode, "db/menu/support/use_mode");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleLanguage, "db/menu/subtitle/subtitlelanguage");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleMode, "db/menu/subtitle/subtitlemode");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleStatus, "db/menu/subtitle/subtitle");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SoundMirroring, "db/menu/sound/speakersettings/soundmirroring");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubAutoStart, "db/menu/smart_hub/ontvsetting/auto_start");
                        // The hotel first screen (031) reads the same auto start under this name.
                        commonIntKey.Add(FSConfigAdapter.IntKey.CSFSAutoStart, "db/menu/smart_hub/ontvsetting/auto_start");
                        commonIntKey.Add(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree");
                        // The lifestyle deep link (053) reads under this name whether the terms are agreed, as the art app (103) reads this key.
                        commonIntKey.Add(FSConfigAdapter.IntKey.StartUpState, "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree");
                        commonIntKey.Add(FSConfigAdapter.IntKey.PipSource, "db/menu/picture/pip/source");
                        commonIntKey.Add(FSConfigAdapter.IntKey.PipOnOff, "db/menu/picture/pip/onoff");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Caption, "db/menu/caption/caption");
                        commonIntKey.Add(FSConfigAdapter.IntKey.AppBooting, "db/menu/app_booting");
                        commonIntKey.Add(FSConfigAdapter.IntKey.MbrPnpSource, "db/mbr/pnpsource");
                        commonIntKey.Add(FSConfigAdapter.IntKey.RevisedListNum, "db/homedatacontrol/revised_list_number");
                        commonIntKey.Add(FSConfigAdapter.IntKey.DisclaimerRevise, "db/homedatacontrol/disclaimer_revised");
                        commonIntKey.Add(FSConfigAdapter.IntKey.WizardAutoDetectStart, "db/eden/source/auto_detection_wizard_support");
                        commonIntKey.Add(FSConfigAdapter.IntKey.AppDrmInstaller, "db/drm/appdrm_installer");
                        commonIntKey.Add(FSConfigAdapter.IntKey.CisBlock, "db/comss/cisblock");
                        commonIntKey.Add(FSConfigAdapter.IntKey.NeedSetupWizard, "db/boot/need_setup_wizard");
                        commonIntKey.Add(FSConfigAdapter.IntKey.WebAppChanged, "memory/was/app_change");
                        // The bool table also lists this name, as BoolKey.ZiggoVodRunning, so one
                        // change event notifies listeners of both enum keys: the bool ones with
                        // the node's bool field, the int ones with its int field.
                        commonIntKey.Add(FSConfigAdapter.IntKey.ZiggoVodRunning, "memory/org.tizen.ug-mheg/running-ziggo-vod");
                        commonIntKey.Add(FSConfigAdapter.IntKey.GuideShow, "memory/epg/guide_show");
                        commonIntKey.Add(FSConfigAdapter.IntKey.NotiCount, "db/notification/noti_count");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubResetEvent, "memory/volt/smarthub_reset_event");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Sso, "memory/sso/view_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SsoLoginStatus, "memory/sso/login_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.AngelConsole, "db/angel_console/mode");
                        commonIntKey.Add(FSConfigAdapter.IntKey.PmState, "memory/pm/state");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SubscalerStatus, "memory/rsc_mng/subscaler_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.LastInputKeyCode, "memory/window_system/pressed_keycode");
                        commonIntKey.Add(FSConfigAdapter.IntKey.GameClassifierEnable, "db/gvc-service/issupport");
                        commonIntKey.Add(FSConfigAdapter.IntKey.MMCurrentPictureSize, "db/video-player-tv/picture_size");
                        commonIntKey.Add(FSConfigAdapter.IntKey.RatingLockDvb, "db/menu/broadcasting/program-rating-lock-dvb");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SupportAtmos, "memory/cec-service/receiver_atmos_support");
                        commonIntKey.Add(FSConfigAdapter.IntKey.IotThingStatus, "memory/iot/thing/thing_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.RotationState, "db/sysman/rotation_state");
                        commonIntKey.Add(FSConfigAdapter.IntKey.AodReset, "db/smarthub/reset/aod");
                        commonIntKey.Add(FSConfigAdapter.IntKey.VoiceControlNumber, "memory/voice-app/voice_control_number");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FirstBootAfterOTM, "db/boot/firstboot_after_otm");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi5, "memory/sysman/hdmi5");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi6, "memory/sysman/hdmi6");
                        commonIntKey.Add(FSConfigAdapter.IntKey.AppSyncState, "memory/was/appsync");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Graphiczoom, "memory/menu/system/accessibility/graphiczoom");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVY, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVY7, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVG, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVPG, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTV14, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockTVMA, "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockMovie, "db/menu/broadcasting/program_rating_lock/movie_rating");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ProgramRatingLockMovieNR, "db/menu/broadcasting/program_rating_lock/movie_rating_nr");
                        commonIntKey.Add(FSConfigAdapter.IntKey.LowMemory, "memory/sysman/low_memory");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FsdmMemoryFull, "memory/eden/fsdm_memory_full");
                        commonIntKey.Add(FSConfigAdapter.IntKey.FactoryResetCount, "db/factory/factory_reset_count");
                        commonIntKey.Add(FSConfigAdapter.IntKey.ServiceResetCount, "db/factory/service_reset_count");
                        commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubResetCount, "db/smarthub/reset_count");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi7, "memory/sysman/hdmi7");
                        commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi8, "memory/sysman/hdmi8");
                        commonIntKey.Add(FSConfigAdapter.IntKey.DeletePrivateInfo, "memory/eden/hotel/delete_private_info");
                        commonIntKey.Add(FSConfigAdapter.IntKey.CheckInStatus, "db/htv/customer_status");
                        commonIntKey.Add(FSConfigAdapter.IntKey.AlarmMode, "db/epmenu/system/Alarm/Mode");
                        commonIntKey.Add(FSConfigAdapter.IntKey.OntimerManual, "db/menu/system/time/ontimer1/manual");
                        commonIntKey.Add(FSConfigAdapter.IntKey.OntimerId, "db/menu/system/time/ontimer1/timer_id");
                        // Which screen of the PIP is main and which sub (151 wipes its data when it goes to 0). The
                        // first commit names no vconf key for it: this name is the build's.
                        commonIntKey.Add(FSConfigAdapter.IntKey.MULTIVIEW_PIP_MAIN_SUB, "memory/multiscreen/pip_main_sub");

                        // Every int enum key gets its own notifier entry, including each of the
                        // two keys that share a name, so each is subscribed and registered on its
                        // own.
                        foreach (var item in commonIntKey)
                        {
                            intKeyNotifier.Add(item.Key, null);
                        }
                    }
                }
                sem.Release();
            });
        }

        /// <summary>
        /// Same pattern as InitializeBoolKey for the string table. This table holds the largest
        /// group of enum keys that share one vconf name: five keys map to the first screen type
        /// name.
        /// </summary>
        private void InitializeStrKey(Semaphore sem)
        {
            Task.Run(() =>
            {
                if (commonStrKey == null)
                {
                    {
                        commonStrKey = new Dictionary<FSConfigAdapter.StrKey, string>();

                        commonStrKey.Add(FSConfigAdapter.StrKey.YoutubeUrl, "rtc/memory/FSWebApp/9Ur5IzDKqV.TizenYouTube_URL");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MostRecentFg, "memory/wrt/most_recent_foreground");
                        commonStrKey.Add(FSConfigAdapter.StrKey.LastServiceAppResume, "memory/volt/last_service_app_resume");
                        commonStrKey.Add(FSConfigAdapter.StrKey.WizardMode, "memory/wizard/wizard_mode");
                        // The hotel first screen (031) reads the wizard's mode ("OFF": none runs) under this name.
                        commonStrKey.Add(FSConfigAdapter.StrKey.OOBEGuideFlag, "memory/wizard/wizard_mode");
                        commonStrKey.Add(FSConfigAdapter.StrKey.ReceiverDevice, "memory/volume-setting/receiver-device");
                        commonStrKey.Add(FSConfigAdapter.StrKey.BtDevice, "memory/volume-setting/bt-device");
                        commonStrKey.Add(FSConfigAdapter.StrKey.LastServiceAppBooting, "memory/volt/last_service_app_booting");
                        commonStrKey.Add(FSConfigAdapter.StrKey.LastService, "memory/volt/last_service");
                        commonStrKey.Add(FSConfigAdapter.StrKey.TvviewerStatus, "memory/tv-viewer/viewer_state");
                        // The screen-ratio component (022) reads the same TV viewer state under this name.
                        commonStrKey.Add(FSConfigAdapter.StrKey.SCREEN_SAVER_TVVIEWER_STATUS, "memory/tv-viewer/viewer_state");
                        commonStrKey.Add(FSConfigAdapter.StrKey.CurrentSource, "memory/eden/source/current_source");
                        commonStrKey.Add(FSConfigAdapter.StrKey.SourceType, "memory/tvs/sourcetype");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AtokenState, "db/volt/rest/atoken_state");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MakeYourSmartHub, "db/volt/make_your_smarthub");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AnalogCountry, "db/system/analog_country");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi4DetectState, "db/source-service/detection_state_HDMI4");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi3DetectState, "db/source-service/detection_state_HDMI3");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi2DetectState, "db/source-service/detection_state_HDMI2");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi1DetectState, "db/source-service/detection_state_HDMI1");
                        commonStrKey.Add(FSConfigAdapter.StrKey.OnTvSupport, "db/ontv/support_setting");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MsoConfig, "db/mw/mso_config");
                        commonStrKey.Add(FSConfigAdapter.StrKey.SelectedMvpd, "db/mvpd_list/selected_mvpd");
                        commonStrKey.Add(FSConfigAdapter.StrKey.LineupId, "db/mvpd_list/LineupID");
                        commonStrKey.Add(FSConfigAdapter.StrKey.IpControl, "db/mvpd_list/is_ipcontrol");
                        commonStrKey.Add(FSConfigAdapter.StrKey.SmarthubVersion, "db/volt/smarthub_version");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MenuLanguage, "db/menu_widget/language");
                        commonStrKey.Add(FSConfigAdapter.StrKey.SleepTimerTime, "db/menu/system/time/sleeptimer/time_t");
                        commonStrKey.Add(FSConfigAdapter.StrKey.OnTimerTime, "db/menu/system/time/ontimer1/external");
                        commonStrKey.Add(FSConfigAdapter.StrKey.PnpMsoName, "db/mbr/pnpmsoname");
                        commonStrKey.Add(FSConfigAdapter.StrKey.RevisedList, "db/homedatacontrol/revised_list");
                        commonStrKey.Add(FSConfigAdapter.StrKey.HdmiEditState, "db/eden/source/hdmi_edit_state");
                        commonStrKey.Add(FSConfigAdapter.StrKey.LauncherList, "db/eden/launcher/list");
                        commonStrKey.Add(FSConfigAdapter.StrKey.LastUsedLiveTv, "db/eden/last_used_livetv");
                        commonStrKey.Add(FSConfigAdapter.StrKey.ModelId, "db/comss/modelid");
                        commonStrKey.Add(FSConfigAdapter.StrKey.InfoLinkVersion, "db/comss/infolinkversion");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Duid, "db/comss/duid");
                        commonStrKey.Add(FSConfigAdapter.StrKey.CountryCode, "db/comss/countrycode");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Atoken, "db/comss/atoken");
                        commonStrKey.Add(FSConfigAdapter.StrKey.BrowserRecent, "db/browser_service/browser_recent");
                        commonStrKey.Add(FSConfigAdapter.StrKey.BrowserDeletedRecentInfo, "db/coba/browser/deleted_recent_info");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AdMoniker, "db/adagent/ad-moniker");
                        commonStrKey.Add(FSConfigAdapter.StrKey.DevelopeIp, "db/sdk/develop/ip");
                        commonStrKey.Add(FSConfigAdapter.StrKey.SupportAutoDetect, "db/device-detector-service/spd_aksv_2");
                        // The core's disclaimer (197) reads and watches the same agreement under this name;
                        // first, as a change goes to the first name of its key.
                        commonStrKey.Add(FSConfigAdapter.StrKey.DISCLAIMER_AGREE_NEW, "db/homedatacontrol/disclaimeragrees");
                        commonStrKey.Add(FSConfigAdapter.StrKey.DisclaimerAgree, "db/homedatacontrol/disclaimeragrees");
                        commonStrKey.Add(FSConfigAdapter.StrKey.BtMessage, "memory/org.tizen.btapp/btapp_message");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AppInstall, "memory/was/app_install");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AppUnInstall, "memory/was/app_uninstall");
                        // This key and the four enum keys after it map to one name, so a string
                        // written through any of the five is what all five read.
                        commonStrKey.Add(FSConfigAdapter.StrKey.FirstScreenType, "db/first_screen/type");
                        // The sidebar (142) and the media home (141) launch the home app, whose id is the first screen type, under these names
                        // (the core's AddToHomeManager, 197, under FIRST_SCREEN_APP).
                        commonStrKey.Add(FSConfigAdapter.StrKey.MAIN_LAUNCHER_APPID, "db/first_screen/type");
                        commonStrKey.Add(FSConfigAdapter.StrKey.FIRST_SCREEN_APP, "db/first_screen/type");
                        // This key keeps no value of its own: it reads and writes the first screen
                        // type name, as the keys around it do.
                        commonStrKey.Add(FSConfigAdapter.StrKey.AppIdChangeHistory, "db/first_screen/type");
                        // The home's own app id (the first screen's), against which the Edenview plug-in's (116)
                        // video tile tells whether the home is the full-screen app.
                        commonStrKey.Add(FSConfigAdapter.StrKey.HOME_BPI_ID, "db/first_screen/type");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AppRecentChanged, "memory/eden/apps/apps_recent_changed");
                        commonStrKey.Add(FSConfigAdapter.StrKey.KindOfTVPlus, "db/mw/kind-of-tvplus");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MusicInfo, "db/music_service/info");
                        commonStrKey.Add(FSConfigAdapter.StrKey.SpeakerID, "db/voice_engine/speaker_ID");
                        commonStrKey.Add(FSConfigAdapter.StrKey.TvPlusCaller, "memory/applications/setservice_caller");
                        commonStrKey.Add(FSConfigAdapter.StrKey.FirstScreenStatus, "db/csfs/status");
                        commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenState, "db/wallscreen/state");
                        commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenSwitchMode, "db/wallscreen/switch_mode");
                        commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenDim, "db/wallscreen/dim");
                        commonStrKey.Add(FSConfigAdapter.StrKey.TizenApiPath, "db/dotnet-tv/tizen_api_path");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MMPictureSizeList, "memory/video-player/supported_picture_size_list");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MMPictureSizeControl, "memory/video-player/picture_size_control");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MMPlayerStatus, "memory/video-player/player_status");
                        commonStrKey.Add(FSConfigAdapter.StrKey.PortlandStatus, "db/portland/status");
                        commonStrKey.Add(FSConfigAdapter.StrKey.IotSigninInfo, "memory/iot/thing/signin_info");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AutoConnectMobileList, "db/btapp/auto_connect_mobile_list");
                        commonStrKey.Add(FSConfigAdapter.StrKey.VoiceControlAction, "memory/voice-app/voice_control_action");
                        commonStrKey.Add(FSConfigAdapter.StrKey.AssistantAppID, "db/multi-assistant/default_assistant_appid");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MultiScreenInfo, "memory/multiscreen/info");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MultiScreenStateInfo, "memory/multiscreen/state");
                        commonStrKey.Add(FSConfigAdapter.StrKey.EdenShowStatus, "memory/eden/show_status");
                        // The launcher manager (197) reads the home's show status ("full" or "partial") under this name.
                        commonStrKey.Add(FSConfigAdapter.StrKey.CLOUD_SOURCE, "memory/eden/show_status");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi5DetectState, "db/source-service/detection_state_HDMI5");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi6DetectState, "db/source-service/detection_state_HDMI6");
                        commonStrKey.Add(FSConfigAdapter.StrKey.ServiceProviderInfo, "db/ontv/menu_entry_support");
                        commonStrKey.Add(FSConfigAdapter.StrKey.CommlibPolicyDatetime, "db/comss/commlib_policy_datetime");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MledMultiViewStatus, "memory/mledmultiview/status");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MultiViewSetupStatus, "memory/mledmultiview/makemyown_status");
                        commonStrKey.Add(FSConfigAdapter.StrKey.MultiViewEntryPoint, "memory/multiview/entry_point");
                        commonStrKey.Add(FSConfigAdapter.StrKey.EdenSystemLayer, "memory/eden/system_layer");
                        commonStrKey.Add(FSConfigAdapter.StrKey.CurrentPage, "memory/eden/current_page");
                        // The launcher manager (197) reads the category the home shows now under this name.
                        commonStrKey.Add(FSConfigAdapter.StrKey.CLOUD_ROW, "memory/eden/current_page");
                        commonStrKey.Add(FSConfigAdapter.StrKey.GameLauncherList, "db/gamehome/launcher/list");
                        commonStrKey.Add(FSConfigAdapter.StrKey.ProviderSetupStatus, "db/provider_setup/status");
                        commonStrKey.Add(FSConfigAdapter.StrKey.NetworkType, "db/menu/network/network_type");
                        commonStrKey.Add(FSConfigAdapter.StrKey.FullscreenAppId, "memory/appfw/current_fullscreen_appid");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi7DetectState, "db/source-service/detection_state_HDMI7");
                        commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi8DetectState, "db/source-service/detection_state_HDMI8");
                        commonStrKey.Add(FSConfigAdapter.StrKey.PartialscreenAppId, "memory/appfw/current_partial_appid");
                        commonStrKey.Add(FSConfigAdapter.StrKey.EdenOnSelect, "memory/boot/dyboost/eden_onselect");
                        commonStrKey.Add(FSConfigAdapter.StrKey.EdenOnFocus, "memory/boot/dyboost/eden_onfocus");
                        commonStrKey.Add(FSConfigAdapter.StrKey.CloneResult, "db/eden/hotel/cloning/result");

                        // As in the other tables, each string enum key gets a null notifier entry,
                        // so RegisterConfigStrChanged accepts exactly these keys.
                        foreach (var item in commonStrKey)
                        {
                            strKeyNotifier.Add(item.Key, null);
                        }
                    }
                }
                sem.Release();
            });
        }
    }
}
