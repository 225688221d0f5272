/*
 * Keeps the ordered row of launcher tiles in m_control.listComponent and repeats every add,
 * insert, move, rename and remove on the shared AppLayerCache and on the BPI view. The constructor
 * starts a timer whose handler, on a parallel task, asks for Make Your Smart Hub data when the
 * default disclaimer is agreed, the network is up and the wizard mode is "OFF". OnComplete
 * compares that data with the tiles marked with contentId "QUAVILOR_SERVICE1" and posts the
 * differences to cbCheckSS1App through FSEventManager. That callback demotes dropped tiles, and it
 * places or inserts pinned tiles by their order. Run registers the config and disclaimer listeners
 * and starts app sync, and OnExit unregisters the config listener.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentAppLayer : ComponentAppLayerBase, IConfigStrListener, MakeYourSmarthub.ISmartHubListener, ITimer, IDisclaimerChangedListener
    {
        // Attributes
        private AppLayerCache layerApp = null;

        // Functions
        public ComponentAppLayer(Component parent, string instanceId)
            : base(parent, ComponentAppLayerBase.CLASS_ID, instanceId)
        {
            layerApp = new AppLayerCache(this);
            // The control wraps the same layerApp instance, so the control and this class work on
            // one cache. The control must exist before the timer fires, because OnComplete reads
            // m_control.listComponent.
            m_control = new CompAppLayerControl(this, new CompAppLayerCache(layerApp));

            // The timer uses TIMER_DELAY and calls OnTimer on this object. OnTimer hands the real
            // work to a parallel task, so the timer callback returns at once.
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
            timer.Start();
        }

        //
        public static Component Alloc(Component parent, string instanceId)
        {
            return new ComponentAppLayer(parent, instanceId);
        }

        public override void OnExit() // override
        {
            base.OnExit();

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.DATA_SERVICE_MAKEYOURSMARTHUB, this);
        }

        public override void Run(int syncCount = 0) // override
        {
            base.Run(syncCount);

            // Registration happens in Run, not in the constructor, so OnChange gets config changes
            // only once the layer is running.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.DATA_SERVICE_MAKEYOURSMARTHUB, this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            Singleton<AppSyncManager>.GetInstance().SyncStart();
        }

        // Change Item
        public override void OnMove(int from, int to) // override
        {
            // The tile's position, id and slot are read before base.OnMove reorders anything,
            // because the KPI report needs the old position. Setting the status to Normal replaces
            // a WaitingForUserResponse status that AddComponent sets when move is true.
            FSLogger.DebugC("OnMove from:%d1 , to;%d2", from, to);
            AppListManager appListManager = new AppListManager(null);
            int prevPosition = 0;
            string prevId = "";
            int prevSlot = 0;
            // from must be a valid list index, otherwise the List indexer throws
            // ArgumentOutOfRangeException.
            Component component = m_control.listComponent[from];
            component.SetStatus(Component.Status.Normal);
            component.PositionIndex(ref prevPosition, ref prevId, ref prevSlot);
            base.OnMove(from, to);
            appListManager.MoveComponent(from, to);
            KPIManager.SendMoveLauncher(component, prevPosition);
        }
        public override void OnRemove(Tizen.TV.Service.CoBA.BPI.Entity entity) // override
        {
        }

        // Item Update
        public override int LauncherTileCount() // override
        {
            return m_control.listComponent.Count;
        }

        public override bool AddComponent(string id, bool move, object userdata) // override
        {
            // When CheckMax reports the limit for id, the method returns false before anything is
            // created. After that the tile is created, run, appended to the list and the cache,
            // and given a menu. Any exception is logged and returned as false, and steps done
            // before the throw are not undone.
            if (LauncherCommon.CheckMax(id))
            {
                return false;
            }
            try
            {
                FSLogger.DebugC("AddComponent ID:%s1", id);
                ComponentManager componentManager = Singleton<ComponentManager>.GetInstance();

                Component retcomp = componentManager.Instance(id, this);
                if (retcomp == null)
                {
                    FSLogger.ErrorC("ComponentMangaer doesn't component such as %s1", id);
                    return false;
                }

                if (move)
                {
                    // With move true the tile is not drawn here. RequestMove below hands its
                    // placement to the BPI layer, and the tile waits for the user to place it.
                    retcomp.SetStatus(Component.Status.WaitingForUserResponse);
                }

                if (userdata != null)
                {
                    retcomp.SetUserData(userdata);
                }

                retcomp.Run();

                m_control.listComponent.Add(retcomp);
                layerApp.AddComponent(id);

                LauncherCommon.AttachMenu(retcomp);

                if (move)
                {
                    // isHotplug is true only when userdata is a string equal to
                    // Globals.HOTPLUG_POSTFIX. Userdata that is not a string gives null from the
                    // as cast, so the flag is false.
                    bool isHotplug = Globals.HOTPLUG_POSTFIX == userdata as string;
                    BPIFactory.GetInstance().RequestMove(retcomp.Node, isHotplug);
                }
                else
                {
                    retcomp.UpdateElements();
                    retcomp.UpdateItem();
                }

                // Register Voice command
                Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(retcomp.VoiceName(), VCAction.CompSelect, retcomp, true);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }
        public override Component InsertComponent(string previous, string id, bool move, object userdata) // override
        {
            // Returns null when the limit is reached, when previous is not in the list, when id is
            // unknown, or when any step throws.
            if (LauncherCommon.CheckMax(id))
            {
                return null;
            }

            Component retcomp = null;
            try
            {
                FSLogger.DebugC("InsertComponent // PreviousID:%s1, ID:%s2", previous, id);
                // For a null or empty previous, previousIndex stays 0. The tile then normally goes
                // to index 1, or to index 0 when the list is empty.
                int previousIndex = 0;
                // if previous is not exist, use 0th index.
                if (!String.IsNullOrEmpty(previous))
                {
                    previousIndex = m_control.listComponent.FindIndex((Component _comp) => _comp.ID == previous);
                    FSLogger.DebugC("previousIndex:%d1", previousIndex);
                    if (previousIndex == -1)
                    {
                        // This throw is caught below, so an unknown previous id gives a null
                        // return.
                        throw new Exception("previousIndex should not -1");
                    }
                }

                int lastQuavilorService1Index = 0;
                string lastQuavilorService1Id = "";
                bool drabetroLauncherFlag = false;
                PreviewManager previewManager = new PreviewManager();
                foreach (Component item in m_control.listComponent)
                {
                    string itemContentId = "";
                    // The content id comes from PreviewManager first. When it is empty, the store
                    // info from FSWebApp is used instead.
                    previewManager.Get(item.InstanceID, "contentId", ref itemContentId);
                    FSLogger.DebugC(" ID:%s1 / instanceID:%s2 / contentId:%s3", item.ID, item.InstanceID, itemContentId);

                    if (string.IsNullOrEmpty(itemContentId))
                    {
                        DownloadableApp downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(item.InstanceID);

                        if (downloadableApp != null)
                        {
                            itemContentId = downloadableApp.ContentID;
                        }
                        else
                        {
                            FSLogger.ErrorC("downloadableApp info is null. %s1", item.InstanceID);
                        }
                    }

                    // The counter only ever increases, so after the loop lastQuavilorService1Index
                    // is the number of matching tiles, not a position. It works as "index just
                    // after the pinned block" only if all matching tiles sit at the front of the
                    // row.
                    if (itemContentId == "QUAVILOR_SERVICE1") // Content Id of DRABETRO Launcher
                    {
                        lastQuavilorService1Index++;
                        lastQuavilorService1Id = item.ID;
                        drabetroLauncherFlag = true;
                    }
                }

                int insertIndex = 0;
                FSLogger.DebugC("previousIndex:%d1, lastQuavilorService1Index:%d2", previousIndex, lastQuavilorService1Index);
                // Example: two pinned tiles give lastQuavilorService1Index = 2. With previous at
                // index 0, the condition 2 > 0 holds, so insertIndex is 2 and previous becomes the
                // last pinned tile's id. With previous at index 3, the condition fails and
                // insertIndex is 4.
                if (drabetroLauncherFlag && (lastQuavilorService1Index > previousIndex))
                {
                    insertIndex = lastQuavilorService1Index;  // Because the space of W small is removed between the items.
                    previous = lastQuavilorService1Id;
                }
                else
                {
                    insertIndex = previousIndex + 1;
                    int itemCnt = m_control.listComponent.Count;
                    // Keeps the index no larger than Count, because List.Insert accepts at most
                    // Count.
                    if (itemCnt < insertIndex)
                    {
                        FSLogger.DebugC("Insert Index [%d1] is greater than total count [%d2]", insertIndex, itemCnt);
                        insertIndex = itemCnt;
                    }
                }

                FSLogger.DebugC("Coordinated Insert Index:%d1, Previous ID:%s1", insertIndex, previous);

                // Find Previoues Component
                Component previousComp = Child(previous);

                ComponentManager componentManager = Singleton<ComponentManager>.GetInstance();

                retcomp = componentManager.Instance(id, this);
                if (retcomp == null)
                {
                    throw new Exception(id + " component is not exist in ComponentManager");
                }

                if (userdata != null)
                {
                    retcomp.SetUserData(userdata);
                }

                // Unlike AddComponent, Run here is given the component found for the adjusted
                // previous id.
                retcomp.Run(previousComp);

                // The list and the cache both use the adjusted insertIndex and previous, so they
                // record the same neighbour.
                m_control.listComponent.Insert(insertIndex, retcomp);
                layerApp.InsertComponent(previous, id);

                LauncherCommon.AttachMenu(retcomp);

                if (move)
                {
                    // RequestMove here always passes false for hotplug, and the status is not set
                    // to WaitingForUserResponse as it is in AddComponent.
                    BPIFactory.GetInstance().RequestMove(retcomp.Node, false);
                }
                else
                {
                    retcomp.UpdateElements();
                    retcomp.UpdateItem();
                }

                // Register Voice command
                Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(retcomp.VoiceName(), VCAction.CompSelect, retcomp, true);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                retcomp = null;
            }
            return retcomp;
        }
        public override void RemoveComponent(string id) // override
        {
            using (new CheckTime("RemoveComponent id: " + id))
            {
                // comp is null when id has no child. Then the null-conditional calls pass null to
                // voice unregistration and RemoveItem, while layerApp.RemoveComponent still runs.
                Component comp = Child(id);

                // Unregister Voice Command
                Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommand(comp?.VoiceName(), VCAction.CompSelect, comp, true);

                layerApp.RemoveComponent(id);
                comp?.Parent.RemoveChild(comp);
                BPIFactory.GetInstance().RemoveItem(comp?.Node);
            }
        }
        public override void RenameComponent(string oldname, string newname) // override
        {
            try
            {
                FSLogger.DebugC("RenameComponent From:%s1, To:%s2", oldname, newname);
                // oldname is matched against the full component ID. Only the instance part of
                // newname goes to SetID, while the cache gets both full names.
                Component check = m_control.listComponent.Find(it => it.ID == oldname);
                if (check != null)
                {
                    Component.SeperateComponentID(newname, out string classId, out string instanceId);
                    check.SetID(instanceId);

                    layerApp.RenameComponent(oldname, newname);

                    check.UpdateElements();
                    check.UpdateItem();
                }
                else
                {
                    // When oldname is not found, every current ID is logged and nothing else
                    // changes.
                    foreach (Component c in m_control.listComponent)
                    {
                        FSLogger.DebugC("ID:%s1", c.ID);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        public override void MoveComponent(int from, int to) // override
        {
            // Example: the list [A,B,C] with from 0 and to 2 becomes [B,C] after RemoveAt, and
            // then [B,C,A] after Insert. to counts positions in the shortened list, so it must be
            // in 0..Count-1.
            Component comp = m_control.listComponent[from];    // copy

            m_control.listComponent.RemoveAt(from);      // 1st: erase
            m_control.listComponent.Insert(to, comp);    // 2nd: insert

            // UpdateAll is called only on the moved tile, and the tiles it passed are not
            // refreshed here.
            m_control.listComponent[to].UpdateAll();     // update only for length

            layerApp.MoveComponent(from, to);
        }

        public override void ReloadSmartHub(bool force = false) // override
        {
            layerApp.ReloadSmartHub(force);
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Any key other than DATA_SERVICE_MAKEYOURSMARTHUB throws. That is the only key
            // registered in Run.
            switch (key)
            {
                case FSConfigAdapter.StrKey.DATA_SERVICE_MAKEYOURSMARTHUB:
                    OnMakeYourSmartHub(key, changedValue);
                    break;

                default:
                    throw new Exception($"Unknown key:{key}");
            }
        }

        private void OnMakeYourSmartHub(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (!FSSystemProperty.IsEdenProfile)
            {
                FSLogger.DebugC("It is not Eden profile, ignore it");
                return;
            }
            FSLogger.DebugC("OnMakeYourSmartHub : %s1", changedValue);

            string value;
            // The value is read back from config instead of using changedValue, and only "done"
            // starts the rebuild.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DATA_SERVICE_MAKEYOURSMARTHUB, out value);

            if (value == "done")
            {
                using (new CheckTime("OnMakeYourSmartHub done"))
                {
                    BPIBase bpiFactory = BPIFactory.GetInstance();
                    // Inside one bulk operation, the voice commands of all children are
                    // unregistered before RemoveChildAll drops them. The layer node is removed,
                    // and LoadApp then builds the tiles again from the app list.
                    using (bpiFactory.NewBulkOperation())
                    {
                        Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommandList(ChildAll(), VCAction.CompSelect, false);
                        ReloadSmartHub();
                        bpiFactory.RemoveItem(Node);
                        RemoveChildAll();

                        var appListManger = new AppListManager(null);
                        appListManger.LoadApp();
                    }
                }
            }
        }

        // Request - MYSH
        private void m_CheckSS1()
        {
            string wizardMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out wizardMode);
            FSLogger.DebugC("wizardMode:%s1", wizardMode);
            // All three checks must pass. Otherwise no request is made, and OnComplete is not
            // reached from the timer path.
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() &&
               FSNetworkUtil.FlagNetworkConnected() &&
               wizardMode == "OFF")
            {
                FSLogger.DebugC("m_CheckSS1");
                // The request passes this as the listener, so OnComplete receives the result.
                mysh.RequestMakeYourSmartHub(this);
            }
        }

        MakeYourSmarthub mysh = new MakeYourSmarthub();

        public void OnComplete(bool success)
        {
            if (success)
            {
                List<MakeYourSmarthub.Data> dataList = mysh.GetMakeYourSmartHubCache();

                if (dataList == null || dataList.Count == 0)
                {
                    FSLogger.ErrorC("list is null or empty");
                    return;
                }

                List<MakeYourSmarthub.Data> ss1AppList = new List<MakeYourSmarthub.Data>();
                foreach (MakeYourSmarthub.Data item in dataList)
                {
                    // An item matches by contentId "QUAVILOR_SERVICE1" or by launcherAppType
                    // "SS1". contentId is then set to "QUAVILOR_SERVICE1", so later steps compare
                    // only one value.
                    if (string.Equals(item.contentId, "QUAVILOR_SERVICE1") || string.Equals(item.launcherAppType, "SS1"))
                    {
                        FSLogger.DebugC("QUAVILOR_SERVICE1 app is found! appId[%s1] title[%s2]", item.appId, item.title);
                        item.contentId = "QUAVILOR_SERVICE1";
                        ss1AppList.Add(item);
                    }
                }

                PreviewManager previewManager = new PreviewManager();
                AppListManager appListManager = new AppListManager(null);
                List<Component> removeList = new List<Component>();
                foreach (Component component in m_control.listComponent)
                {
                    // Only CompWebApp tiles with a stored contentId of "QUAVILOR_SERVICE1" are
                    // checked. Those whose InstanceID is not an appId in ss1AppList are collected
                    // for demotion to ordinary launcher apps.
                    if (component.ClassID != CompWebApp.CLASS_ID)
                        continue;

                    string contentId = "";
                    previewManager.Get(component.InstanceID, "contentId", ref contentId);
                    if (!string.Equals(contentId, "QUAVILOR_SERVICE1"))
                        continue;

                    bool exist = ss1AppList.Where(item => item.appId == component.InstanceID).FirstOrDefault() != null;
                    if (exist == false)
                    {
                        FSLogger.DebugC("%s1 SS1 -> Launcher App", component.ID);
                        removeList.Add(component);
                    }
                }

                // When both lists are empty, nothing is posted and no tiles change.
                if (removeList.Count != 0 || ss1AppList.Count != 0)
                {
                    if (ss1AppList.Count != 0)
                    {
                        // Sorting by order makes each list index the target row position used in
                        // cbCheckSS1App. Example: orders 5 and 1 give [1, 5], placed at indexes 0
                        // and 1.
                        ss1AppList.Sort((data1, data2) => data1.order.CompareTo(data2.order));
                    }

                    // Both lists are posted through FSEventManager as param[0] and param[1], and
                    // cbCheckSS1App casts them back in the same order.
                    FSEventManager.Send((param) => cbCheckSS1App(param), new FSEventManager.Object(null, new object[] { removeList, ss1AppList }));
                }
            }
            else
            {
                FSLogger.ErrorC("Failed to get mysh data");
            }
        }

        private void cbCheckSS1App(FSEventManager.Object o)
        {
            List<Component> removeList = (List<Component>)o.param[0];
            List<MakeYourSmarthub.Data> ss1AppList = (List<MakeYourSmarthub.Data>)o.param[1];
            FSLogger.DebugC("removeList: %d1, ss1AppList: %d2", removeList.Count, ss1AppList.Count);

            AppListManager appListManager = new AppListManager(null);
            PreviewManager previewManager = new PreviewManager();
            foreach (Component component in removeList)
            {
                FSLogger.DebugC("Remove Component: %s1",component.ID);
                // A demoted tile loses its contentId and fixed_position entries before it is
                // removed from the app list, so it no longer counts as pinned.
                previewManager.Set(component.InstanceID, "contentId", "", false);
                previewManager.Set(component.InstanceID, "fixed_position", "false", true);
                appListManager.RemoveComponent(component.ID);
            }

            // The id list is read after the removals, so it reflects the demotions.
            List<string> idList = new AppListManager(null).Components();
            for (int i = 0; i < ss1AppList.Count; i++)
            {
                FSLogger.DebugC("SS1 App %s1, %s2, %s3", ss1AppList[i].appId, ss1AppList[i].title, ss1AppList[i].order);
                string storeId = ss1AppList[i].appId;
                string componentId = Component.ComponentID(CompWebApp.CLASS_ID, storeId);
                // The preview metadata for each pinned app is written under its storeId whether or
                // not the tile exists yet.
                previewManager.Set(storeId, "focused_icon", ss1AppList[i].focusedIcon, false);
                previewManager.Set(storeId, "unfocused_icon", ss1AppList[i].normalIcon, false);
                previewManager.Set(storeId, "title", ss1AppList[i].title, false);
                previewManager.Set(storeId, "stored_id", ss1AppList[i].appId, false);
                previewManager.Set(storeId, "contentId", ss1AppList[i].contentId, false);
                previewManager.Set(storeId, "type", "WebAppLauncher", true);
                previewManager.Set(storeId, "fixed_position", "true", true);

                // SS1 app already exist
                bool alreadyExistFlag = (idList?.Where(id => id.Contains(storeId)).FirstOrDefault() != null);
                // The existence test matches any id that contains storeId as a substring. First
                // below needs a tile whose ID equals componentId exactly, and it throws when there
                // is none.
                if (alreadyExistFlag)
                {
                    Component component = m_control.listComponent.Where(id => id.ID == componentId).First();
                    int oldIndex = Position(component, false);
                    FSLogger.DebugC("oldIndex: %d1, newIndex: %d2", oldIndex, i);
                    if (oldIndex != i)
                    {
                        object oldNode = m_control.listComponent[oldIndex].Node;
                        // Example: moving from oldIndex 3 to i 1 uses listComponent[0] as the new
                        // previous node. Moving from oldIndex 0 to i 2 uses listComponent[2],
                        // because removing the tile shifts the later tiles down. i 0 gives null,
                        // which places the tile at the front.
                        object newPreviousNode = i == 0 ? null : (i < oldIndex) ? m_control.listComponent[i - 1].Node : m_control.listComponent[i].Node;
                        BPIFactory.GetInstance().MoveItem(null, newPreviousNode, oldNode);
                    }
                    previewManager.Save();
                    LauncherCommon.AttachMenu(component);
                    component.UpdateElements();
                    component.UpdateItem();
                }
                else
                {
                    // A missing tile is inserted through AppListManager with a null previous id,
                    // unless CheckComponent already knows componentId.
                    if (!appListManager.CheckComponent(componentId))
                    {
                        FSLogger.DebugC("InsertComponent: %s1", componentId);
                        appListManager.InsertComponent(null, componentId, false);
                    }
                }
            }
        }

        public bool OnTimer()
        {
            // The checks run on FSParallelThread, so config, network and server work stay off the
            // timer callback. Any exception is logged and stops the remaining step.
            FSParallelThread.Task((o) =>
            {
                try
                {
                    using (new CheckTime("m_CheckSS1"))
                    {
                        m_CheckSS1();
                    }

                    using (new CheckTime("AddUsbCB"))
                    {
                        // The DemoChecker instance is obtained only for the side effects of
                        // creating it, and its value is discarded.
                        Singleton<DemoChecker>.GetInstance();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }, null);

            // The return value is always false.
            return false;
        }

        private static readonly uint TIMER_DELAY = 15000;  // 15s delay for DRABETRO Server

        CSTimer timer = null;

        Semaphore semCheckSS1 = new Semaphore(initialCount: 0, maximumCount: 50);

        public void OnDisclaimerChanged(object arg)
        {
            // The method reacts only when the default disclaimer is agreed and the stored Make
            // Your Smart Hub value is "NotAgree". It then forces a reload of the cache.
            bool defaultDisclaimerAgree = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            if (!defaultDisclaimerAgree)
            {
                return;
            }

            using (new CheckTime($"DefaultDisclaimerAgree: {defaultDisclaimerAgree}"))
            {
                string value;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DATA_SERVICE_MAKEYOURSMARTHUB, out value);
                if (value == "NotAgree")
                {
                    layerApp.ReloadSmartHub(true);
                }
            }
        }
    }
}
