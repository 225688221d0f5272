/*
 * Provides the root Art/Ambient lifestyle home category. The constructor decides whether the
 * category is visible and which data and KPI singletons start. Run registers for a config key, for
 * the "LifestyleHomeUpdateCommand" service command and, in sidebar mode, for Bixby handlers and an
 * agent task; OnExit removes them under the same conditions. Commands that carry a DataUpdateEvent
 * value are queued on FSEventManager, where children are reloaded and the list from CacheList is
 * compared with componentCache, a private copy of row IDs, to refresh changed rows or all rows.
 * WantToFocus, OnSelected and OnBixbyAction decide focus priority, selection handling and
 * voice-driven switching to the Art home.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.BS;
using Tizen.TV.Service.CoBA.Components.LifeStyle;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Components.LifeStyle.KPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.System.DeviceTracker;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifeStyleHome : Component, IHandleService, IConfigIntListener, IBixbyHandler
    {
        /// <summary>
        /// The same string is also written out literally as the child ID searched for in
        /// OnBixbyAction and as the switch_page target, so changing it here does not change those.
        /// </summary>
        public static readonly string CLASS_ID = "d/art.category";

        /// <summary>
        /// Retry counter for RequestBoostLaunch. It starts at 0 and gains one per lookup that
        /// misses the art app, up to 5. It is set to -1 once the app is found and boosted, which
        /// stops further retries.
        /// </summary>
        private int BoostLaunchCalledFlag;

        /// <summary>
        /// Row IDs from the last CacheList result. Its count is compared with fresh results, and
        /// indices returned by DiffRowData are used as positions in this older list.
        /// </summary>
        private List<string> componentCache = new List<string>();

        /// <summary>
        /// These are const because they serve as case labels in OnBixbyAction's switch on the
        /// action string.
        /// </summary>
        private const string bixbyOpen = "open";
        private const string bixbyClose = "close";

        /// <summary>
        /// Both IDs are registered for "Art" and "Ambient" in Run and unregistered as the same
        /// pairs in OnExit.
        /// </summary>
        private string bixbyActionIdOpen = "tvLauncher.OpenHomeCategory";
        private string bixbyActionIdClose = "tvLauncher.CloseHomeCategory";

        public CompLifeStyleHome(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // m_control.listComponent is the row list that OnCommand and UpdateAllComponentsChilds
            // search and refresh.
            m_control = new ComponentControl(this, new CompHomeCache());

            // There is a single element, and CurrentElement points at it before any early return
            // below, so it is set even when the category is hidden.
            Elements = new Element[1]
            {
                new CompLifestyleHomeElement(this)
            };

            CurrentElement = Elements[0];
            

            // On models without lifestyle support the component is hidden and returns here.
            // LaunchAppOnSelect stays unchanged and no data, lifecycle or KPI singleton is
            // created.
            if (!ProductUtil.lazyLifestyleSupport.Value)
            {
                FSLogger.ErrorC("Current TV Model Not Support Lifestyle Page!");
                Visible = false;
                return;
            }

            LaunchAppOnSelect = false;

            // In sidebar mode only the LifestyleLifeCycle singleton is created, because
            // GetInstance is called for its side effect. The data manager and the KPI manager are
            // skipped.
            if (CommonUtil.IsSidebarMode)
            {
                FSLogger.ErrorC("Current Running Process was SideBar, block data logic!");
                Singleton<LifestyleLifeCycle>.GetInstance();
                return;
            }

            //Control the sequence of data logic initialize!
            if(!Singleton<ProductUtil>.GetInstance().IsHotelTVEditableOff)
            {
                //  Init data resource from the sever!
                Singleton<LifestyleHomeDataManager>.GetInstance();
            }

            //KPI logic create
            if(Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.LIFE_STYLE_ART_ONLY)
            {
                // The KPI manager is created only for art-only products, and only after the data
                // manager, which keeps the order of initialization.
                Singleton<LifestyleFrameKPIManager>.GetInstance();
            }
        }

        /// <summary>
        /// Only a non-null values map with a "DataUpdateEvent" entry does anything; otherwise the
        /// call is ignored. Each branch posts its work to FSEventManager instead of running it in
        /// the caller's context.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            if (values != null)
            {
                string ev_type;
                if(values.TryGetValue("DataUpdateEvent", out ev_type))
                {
                    switch(ev_type)
                    {
                        // A server sync reloads the children, refreshes every row except the
                        // welrolor bottom row, and then resynchronizes componentCache. The work is
                        // queued at high priority.
                        case "ServerSyncUpdate":
                        {
                            FSEventManager.Send(delegate (FSEventManager.Object o)
                            {
                                FSLogger.ErrorC("Lifestyle E: %s1   BEGIN", ev_type);

                                //When TC revoke previous, SyncUP, need to reload child
                                //Query values, it may changed(App changed), reload child from XML
                                ReloadChild();
                                UpdateAllComponentsChilds();

                                // A null CacheList result leaves componentCache holding the
                                // previous snapshot.
                                var list = CacheList();
                                if(list != null)
                                {
                                    UpdateHomeComponentCache(list);
                                }

                                FSLogger.ErrorC("Lifestyle E: %s1   END", ev_type);
                            }, null, FSEventManager.Priority.High);
                            break;
                        }
                        // When the process is in sidebar mode, the reset flag is updated at once,
                        // before UpdateAll is queued.
                        case "FTELaunched":
                        {
                            // Life style update T&C from server, so update art reset flag when product is sidebar model
                            if (CommonUtil.IsSidebarMode)
                            {
                                if (TVCommonUtil.CheckReset())
                                {
                                   TVCommonUtil.UpdateResetFlag();
                                }
                            }
                            FSEventManager.Send(delegate (FSEventManager.Object o)
                            {
                                FSLogger.ErrorC("Attributes.DataEvent.FTELaunched  >> UpdateAll");
                                UpdateAll();
                            }, null, FSEventManager.Priority.High);
                            break;
                        }
                        default:
                        {
                            // Every other event value lands here and is posted without the
                            // high-priority argument. Nothing is refreshed unless the row count
                            // changed. A change that keeps the same count leaves componentCache as
                            // it was.
                            FSEventManager.Send(delegate
                            {
                                ReloadChild();
                                var newCache = CacheList(); //Latest data's cache which cached before & re-cache list after this flow.
                                if (newCache != null && componentCache.Count != newCache.Count)
                                {
                                    //Get diff rows between componentCache & newCache
                                    FSLogger.ErrorC("Lifestyle E: %s1, Rows Changed, Diff Row Data and updateAll its elements!", ev_type);
                                    if (m_control?.listComponent != null)
                                    {
                                        // A null diff refreshes all rows. Otherwise each index is
                                        // checked against the old cache. For example, with an old
                                        // cache of [A,B,C] and a diff of {1}, the row with ID B is
                                        // refreshed, and an index of 3 would be skipped.
                                        var diff = CommonUtil.DiffRowData(newCache, componentCache);
                                        if (diff == null)
                                        {
                                            UpdateAllComponentsChilds();
                                        }
                                        else
                                        {
                                            foreach (var index in diff)
                                            {
                                                if (index >= 0 && index < componentCache.Count)
                                                {
                                                    var rowId = componentCache[index];

                                                    // Find returns null when no current row has that ID,
                                                    // and the null-conditional call then skips it.
                                                    var row = m_control.listComponent.Find(oo=> oo.ID == rowId);
                                                    row?.UpdateAll();
                                                    FSLogger.ErrorC("updateAll for Index : %d1 | RowID : %s1", index, rowId);
                                                }
                                            }
                                        }
                                    }
                                    //Update cache
                                    UpdateHomeComponentCache(newCache);
                                }
                            });
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the items into componentCache's own list rather than keeping the caller's list.
        /// Later changes to the list CacheList returned therefore do not affect the snapshot.
        /// Callers check for null before calling.
        /// </summary>
        private void UpdateHomeComponentCache(List<string> latestCache)
        {
            componentCache.Clear();
            for (var i = 0; i < latestCache.Count; i++)
            {
                componentCache.Add(latestCache[i]);
            }
        }

        private void UpdateAllComponentsChilds()
        {
            // Each row's UpdateAll is queued as its own event rather than run inline, so this loop
            // only schedules the work. The welrolor bottom row is never refreshed here.
            foreach (var item in m_control.listComponent)
            {
                //Exception logic for [welrolor bottom]
                if (item.ClassID == "s/welrolor.bottom")
                {
                    continue;
                }
                FSEventManager.Send(delegate (FSEventManager.Object param) {
                    item.UpdateAll();
                });
                FSLogger.ErrorC("updateAll for %s1@%s2", item.ClassID, item.InstanceID);
            }
        }

        /// <summary>
        /// Registered in Run for eCompLifestyleHomeSelectStatus. The key and value are only logged;
        /// any change queues a full UpdateAll at high priority.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                FSLogger.ErrorC("Lifestyle E: T&C state Update Value >> %d1", changedValue);
                UpdateAll();
            }, null, FSEventManager.Priority.High);
        }

        /// <summary>
        /// Checks run in order and the first match wins. Hotel editable-off, a non-art-only product
        /// that is not RUNNING, or a pending reset give Null and defer to the base. Normal and
        /// ColdBoot types return true directly with Normal or Highest. For example, an art-only set
        /// on cold boot with no reset gets Highest.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            if (Singleton<ProductUtil>.GetInstance().IsHotelTVEditableOff)
            {
                priority = (int)LifestylePriority.Null;
                return base.WantToFocus(ref priority);
            }

            // The power-state test applies only to non-art-only products, so an art-only set can
            // still claim focus while not RUNNING.
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType != LifeStyleTypes.LIFE_STYLE_ART_ONLY
                && Singleton<LifestyleLifeCycle>.GetInstance().GetPowerState() != FSPowerManager.State.RUNNING)
            {
                priority = (int)LifestylePriority.Null;
                FSLogger.ErrorC("CompLifeStyleHome  ClassID : %s1 FocusPriority : %d1", priority, CLASS_ID);
                return base.WantToFocus(ref priority);
            }

            //After reset and before OOBE, don't launch Art/Ambient
            if(TVCommonUtil.CheckReset())
            {
                FSLogger.ErrorC("Do not show Ambient/Art Home before after OOBE, so for this case, the value of Focus Priority is default kind!");
                priority = (int)LifestylePriority.Null;
                return base.WantToFocus(ref priority);
            }

            var type = CommonUtil.GetFocusPriorityType();

            if(type == FocusPriorityType.Normal)
            {
                FSLogger.ErrorC("CompLifeStyleHome  ClassID : %s1 FocusPriority : %d1", (int)LifestylePriority.Normal, CLASS_ID);
                priority = (int)LifestylePriority.Normal;
                return true;
            }
            else if(type == FocusPriorityType.ColdBoot)
            {
                FSLogger.ErrorC("CompLifeStyleHome  ClassID : %s1 FocusPriority : %d1", (int)LifestylePriority.Highest, CLASS_ID);
                priority = (int)LifestylePriority.Highest;
                return true;
            }
            else
            {
                FSLogger.ErrorC("CompLifeStyleHome  ClassID : %s1 FocusPriority : %d1", (int)LifestylePriority.Null, CLASS_ID);
                priority = (int)LifestylePriority.Null;
                return base.WantToFocus(ref priority);
            }
        }

        /// <summary>
        /// base.Run runs first, and then the registrations that OnExit reverses under the same
        /// conditions.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            //Register API for T&C 
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.eCompLifestyleHomeSelectStatus, this);

            if(CommonUtil.IsLifestyleHomeEnable)
            {
                Singleton<LifestyleUIRotationManager>.GetInstance().RegisterRotationStateEvent();
            }
            
            Singleton<ServiceManager>.GetInstance().RegisterCommand("LifestyleHomeUpdateCommand", "Lifestyle Root Component", this);
            
            //Art - Agent Call Thread!
            if (CommonUtil.IsSidebarMode)
            {
                // The CPU boost is requested only for art-only products in sidebar mode.
                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.LIFE_STYLE_ART_ONLY)
                {
                    //Cpu boost
                    RequestBoostLaunch();
                }

                //Start agent task
                Singleton<LifestyleHomeAgentTaskManager>.GetInstance().StartTask();

                //Art - Bixby Setup
                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.LIFE_STYLE_ART_ONLY)
                {
                    // The Art pair is registered only on art-only products, while the Ambient pair
                    // is always registered in sidebar mode. All of them route to this object, and
                    // OnBixbyAction filters by item.
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, "Art", this);
                    Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, "Art", this);
                }

                //In Art Or Ambient, bixby available
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, "Ambient", this);
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, "Ambient", this);
            }
        }

        /// <summary>
        /// CPU Boost for X time interval!
        /// </summary>
        private void RequestBoostLaunch()
        {
            // Runs on FSParallelThread and queries running applications asynchronously. The
            // continuation searches for the art package, boosts its process, and otherwise
            // schedules another attempt.
            FSParallelThread.Task(delegate (object unused)
            {
                FSLogger.ErrorC("ResourceSetCpuBoosting Start");
                ApplicationManager.GetRunningApplicationsAsync().ContinueWith(result =>
                {
                    foreach (ApplicationRunningContext e in result.Result)
                    {
                        if (e.PackageId == "org.tizen.art-app")
                        {
                            // Set before boosting so that the check after the loop stops the retry
                            // chain.
                            BoostLaunchCalledFlag = -1;

                            ResourcePidInfo resplan;
                            resplan.Pid = e.ProcessId;
                            resplan.Tid = IntPtr.Zero;
                            resplan.TidCount = 0;

                            FSLogger.ErrorC("Call ResourceSetCpuBoosting Api %d1", e.ProcessId);
                            Resource.ResourceSetCpuBoosting(resplan, CpuBoostingLevel.Medium, CpuBoostingFlag.None, -1);
                            break;
                        }
                    }

                    // Trace: a first miss with a count of 0 raises it to 1 and retries after 2 s.
                    // The fifth miss raises it to 5. The sixth lookup then fails the < 5 test and
                    // stops, so there are at most six lookups about 2 s apart.
                    if (BoostLaunchCalledFlag == -1)
                    {
                        FSLogger.ErrorC("ResourceSetCpuBoosting End");
                        return;
                    }
                    else if(BoostLaunchCalledFlag < 5)
                    {
                        BoostLaunchCalledFlag++; //Retry count increased 1
                        //If app is not running now, retry after 2s!
                        FSLogger.ErrorC("ResourceSetCpuBoosting ArtApp is not running now , retry after 2s , BoostLaunchCalledFlag %d1", BoostLaunchCalledFlag);
                        // Each retry calls RequestBoostLaunch again, which starts a new parallel
                        // task, so the counter field is the only state shared between attempts.
                        Task.Delay(2000).ContinueWith((o) =>
                        {
                            RequestBoostLaunch();
                        });
                    }
                });

                return null;
            }, null);
        }

        /// <summary>
        /// Mirrors Run. The conditions on sidebar mode and art-only type must match those in Run so
        /// each handler registered there is removed here.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.eCompLifestyleHomeSelectStatus, this);
            if(CommonUtil.IsLifestyleHomeEnable)
            {
                Singleton<LifestyleUIRotationManager>.GetInstance().UnregisterRotationStateEvent();
            }
            Singleton<ServiceManager>.GetInstance().UnregisterServiceReady("LifestyleHomeUpdateCommand", this);

            //Art - Agent Call Thread!
            if (CommonUtil.IsSidebarMode)
            {
                //Art - Terminate Task
                Singleton<LifestyleHomeAgentTaskManager>.GetInstance().EndTask();

                if (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.LIFE_STYLE_ART_ONLY)
                {
                    Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, "Art");
                    Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, "Art");
                }
                Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, "Ambient");
                Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, "Ambient");
            }
        }

        /// <summary>
        /// Static factory with the constructor's parameters, returning a new instance for each
        /// call.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifeStyleHome(parent, instanceId);
        }

        
        /// <summary>
        /// The ST call always happens first. Hotel editable-off products return before
        /// base.OnSelected and deep-link the Art app only when the stored selection is
        /// ExpressCategory.
        /// </summary>
        public override void OnSelected(Element element)
        {
            FSLogger.ErrorC("Call ST API Start!");
            STApi.StartCall("AMBIENT_SELECTED");
            FSLogger.ErrorC("Call ST API End!");

            int homeSelection;

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.eCompLifestyleHomeSelectStatus, out homeSelection);

            //To resolve Hotel TV issue and to meet the requirement of swtiching to Art 
            // for home touch or startup / Deep Link
            if (Singleton<ProductUtil>.GetInstance().IsHotelTVEditableOff)
            {
                if (homeSelection == (int)LifestyleTaxonomySelectState.ExpressCategory)
                {
                    FSLogger.ErrorC("CompLifeStyleHome  Hotel TV editable Off, deeplink Art App with no params!");
                    Singleton<DeepLinkControl>.GetInstance().LaunchArtAppWithNoParams();
                }

                return;
            }

            // Non-art-only products check the disclaimer agreement before the base selection runs.
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType != LifeStyleTypes.LIFE_STYLE_ART_ONLY)
            {
                //[Ambient] Show DisclaimerPopup after clicking Ambient button
                MessageBoxGUIUtil.CheckDefaultDisclaimerAgree();
            }
            base.OnSelected(element);
        }

        /// <summary>
        /// Item "Art" is accepted only on art-only products, while "Ambient" is accepted on any
        /// product. An unknown item or action completes no Bixby request.
        /// </summary>
        public void OnBixbyAction(BixbyActionRequestEventArgs param)
        {
            var strItem = param.Parameters.GetItem<string>("item");
            var strAction = param.Parameters.GetItem<string>("action");

            FSLogger.DebugC("item: %s1 action: %s2", strItem, strAction);

            if((Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.LIFE_STYLE_ART_ONLY && strItem == "Art")
                || strItem == "Ambient")
            {
                switch (strAction)
                {
                    case bixbyOpen:
                        {
                            // SUCCESS is reported before the tree is searched, so the reply does
                            // not depend on whether the switch below takes place.
                            JObject success = new JObject();
                            success["result_code"] = "SUCCESS";
                            Singleton<BixbyManager>.GetInstance().CompleteExecutionRequestHandler(param.ActionHandlerKey, success.ToString());

                            var firstscreens = new List<Component>();
                            // Only the first "s/firstscreen" component is searched, and only among
                            // its direct children from ChildAll.
                            AppListManager.GetInstance().GetComponents("s/firstscreen", ref firstscreens);

                            //Fail to find art category!
                            if (firstscreens.Count == 0 || (firstscreens[0].ChildAll() == null || firstscreens[0].ChildAll().Count == 0))
                            {
                                FSLogger.ErrorC("Fail to find Art, FS Root tree is empty!");
                                break;
                            }

                            Component artCategory = null;
                            if (firstscreens.Count > 0 && firstscreens[0].ChildAll() != null)
                            {
                                foreach (Component component in firstscreens[0].ChildAll())
                                {
                                    if (component.ID == "d/art.category")
                                    {
                                        artCategory = component;
                                        break;
                                    }
                                }
                            }
                           
                            if (artCategory == null)
                            {
                                FSLogger.ErrorC("Fail to find Art, FS not contain Art Category!");
                                break;
                            }

                            // When ArtHomeShowTag is true no launch is made. Otherwise the first
                            // screen is deep-linked with switch_page pointing at the art category.
                            if(!CommonUtil.ArtHomeShowTag())
                            {
                                FSLogger.ErrorC("Switch to Art home.");

                                Dictionary<string, string> appControlData = new Dictionary<string, string>();
                                appControlData.Add("switch_page", "d/art.category");
                                Singleton<DeepLinkUtil>.GetInstance().LaunchApp(TVCommonUtil.FirstScreenType, appControlData);
                            }
                            break;
                        }
                    // Close is always answered with UNSUPPORTED, and nothing else is done.
                    case bixbyClose:
                        {
                            JObject unsupported = new JObject();
                            unsupported["result_code"] = "UNSUPPORTED";
                            Singleton<BixbyManager>.GetInstance().CompleteExecutionRequestHandler(param.ActionHandlerKey, unsupported.ToString());
                            break;
                        }
                    default:
                        {
                            FSLogger.Debug("invalid bixby parameters action:" + strAction);
                            break;
                        }
                }
            }
            else
            {
                FSLogger.ErrorC("invalid bixby parameters item: %s1", strItem);
                return;
            }
        }
    }
}
