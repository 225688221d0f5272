/*
 * Routes launcher list operations to managers registered per type string and removes uninstalled
 * web apps from every list. LauncherObject pairs a LauncherManagerBase with a category id, and
 * RegisterManager stores it under a type and initializes its manager. Each public operation looks
 * up the type and forwards to the manager's matching method, throwing NotSupportedException for an
 * unregistered type, except IsExist, which logs and returns false. The constructor subscribes to
 * the uninstalled-app config string, so OnChange receives that key and, when CheckUninstallState
 * allows, removes the matching component from each registered launcher.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// When new Launcher is added, Use below comments for guideline.
    ///
    ///        add : Add a component on the launcher list (Ready to select)
    ///     insert : Add a component on the launcher list with specific index
    ///     remove : remove a component on the launcher list
    ///    rename : change the id name
    ///       init : Initialize launcher list
    ///       move : Move a launcher to new position
    ///      clear : remove all launcher on the list
    /// </summary>

    public class LauncherObject
    {
        public LauncherManagerBase Manager = null;
        public string CategoryId = "";
        public LauncherObject(LauncherManagerBase manager, string categoryId = "")
        {
            // The privilege check is made on every construction, before the manager and category
            // are stored.
            FSPrivilegeUtil.PrivilegeChecker();
            Manager = manager;
            CategoryId = categoryId;
        }
    }

    public class LauncherListManager : Singleton<LauncherListManager>, IConfigStrListener
    {
        /// <summary>
        /// Maps launcher type strings to their registered LauncherObject; every forwarding method
        /// needs an entry here first.
        /// </summary>
        Dictionary<string, LauncherObject> managerList = new Dictionary<string, LauncherObject>();
        private LauncherListManager()
        {
            // Subscribing here ties uninstall handling to the creation of this instance; OnChange
            // must have a case for this key or it throws.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.REQUEST_URL_UNINSTALLED_APPID, this);
        }

        public void RegisterManager(string type, LauncherObject obj)
        {
            FSLogger.DebugC(type);
            // Registering a type again replaces the earlier object instead of failing.
            if (!managerList.ContainsKey(type))
            {
                managerList.Add(type, obj);
            }
            else
            {
                managerList[type] = obj;
            }
            // Initialize runs on every call, including when an existing type is replaced.
            obj.Manager.Initialize();
        }

        public void RegisterListener(string type, ILauncherChanged listener)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.RegisterListener(listener);
        }

        public void UnregisterListener(string type, ILauncherChanged listener)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.UnregisterListener(listener);
        }

        public List<string> GetCurrentList(string type)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            return managerList[type].Manager.GetCurrentList();
        }

        /// <summary>
        /// Unlike the other lookups, an unknown type counts as absence: it is logged and false is
        /// returned instead of throwing.
        /// </summary>
        public bool IsExist(string type, string id)
        {
            if (!managerList.ContainsKey(type))
            {
                FSLogger.ErrorC("%s1launcher is not registered", type);
                return false;
            }
            return managerList[type].Manager.IsExist(id);
        }

        public void Add(string type, string id, bool move, object userdata = null)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.Add(id, move, userdata);
        }

        public void Insert(string type, string previous, string id)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.Insert(previous, id);
        }

        public void Remove(string type, string id)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.Remove(id);
        }

        public void Rename(string type, string oldname, string newname)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.Rename(oldname, newname);
        }

        public string Move(string type, int from, int to)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            return managerList[type].Manager.Move(from, to);
        }

        public void ClearLauncherList(string type)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.ClearLauncherList();
        }

        public int GetMax(string type)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            // NumOfMax is passed back from the manager as it is; no range is checked here.
            return managerList[type].Manager.NumOfMax;
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.REQUEST_URL_UNINSTALLED_APPID:
                    OnAppUnInstallChange(key, changedValue);
                    break;
                default:
                    // Any key other than the subscribed one throws, so subscribing to more keys
                    // needs a matching case here.
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        public void SetLauncherList(string type, string[] ids)
        {
            if (!managerList.ContainsKey(type))
            {
                throw new NotSupportedException(type + "launcher is not registered");
            }
            managerList[type].Manager.SetLauncherList(ids);
        }

        /// <summary>
        /// Lets internal callers test registration without the NotSupportedException that the
        /// public methods throw.
        /// </summary>
        internal bool IsLauncherExist(string type)
        {
            return managerList.ContainsKey(type);
        }

        private void OnAppUnInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            FSLogger.DebugC("changedValue:%s1", storeId);

            if (string.IsNullOrEmpty(storeId))
            {
                // storeid value is empty
                return;
            }
            bool isAppUninstall = CheckUninstallState();
            if (isAppUninstall)
            {
                foreach (KeyValuePair<string, LauncherObject> keyValue in managerList)
                {
                    // The component id is built from the fixed "d/webapp" prefix and the store id,
                    // and Remove is called on every registered manager whether or not its list
                    // holds that id.
                    keyValue.Value.Manager.Remove(Component.ComponentID("d/webapp", storeId));
                }
            }
        }

        /// <summary>
        /// Decides whether an uninstall notice may change the lists. When IsDisclaimerAgreeDefault
        /// is false, the case logged as the setup page, it refuses. While app sync is unfinished, a
        /// non-emulator refuses, and an emulator refuses unless FOR_CP is set. Example: sync false,
        /// emulator true, FOR_CP true gives true; sync false, emulator false gives false; sync true
        /// gives true whatever the other two are.
        /// </summary>
        private bool CheckUninstallState()
        {
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                FSLogger.DebugC("This is setup page, return!");
                return false;
            }

            bool appsSyncState = AppSyncManager.CheckAppsSyncState();
            bool isEmul = FSSystemProperty.IsSdkEmulator;
            bool isForCp;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.FOR_CP, out isForCp);
            FSLogger.DebugC("appsSyncState:%s1 / isEmul:%s2 / isForCP:%s3", appsSyncState ? "T" : "F", isEmul ? "T" : "F", isForCp ? "T" : "F");

            if (!appsSyncState)
            {
                if (!isEmul)
                {
                    FSLogger.DebugC("AppsSync ~ing, uninstall return!");
                    return false;
                }
                else if (!isForCp)
                {
                    FSLogger.DebugC("Emulator, uninstall return");
                    return false;
                }
            }

            return true;
        }
    }
}
