/*
 * Shows a web app's preview sections as one row of child tiles. SetID builds a fresh cache and
 * control for the store id, looks up the package name and registers for content status, web app
 * and app sync callbacks. OnUpdate reloads the control and calls UpdateAll on the event thread,
 * unless home is shown and the row already has tiles with children; then it sets delayedUpdate and
 * waits for BPIEvent.ALL_LOADED. The cache's GetItems turns the package's preview children into
 * component ids, ordered by each section's JSON "position". A section naming an
 * additional_section_id is replaced by that other component's cached items. OnExit drops the
 * listeners and any pending deferral.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class CompWebAppRow : Component, IContentStatusListener, IAppSync, IChangedWebAppListener, OnBPIListener, ITimer
    {
        /// <summary>
        /// Passed to the base constructor as the class id of every row.
        /// </summary>
        public static readonly string CLASS_ID = "d/webapp.row";

        /// <summary>
        /// Used for listener registration and Update; the cache's GetItems calls
        /// PreviewManager.GetInstance() instead of this field.
        /// </summary>
        private PreviewManager pm = new PreviewManager();
        /// <summary>
        /// Set to InstanceID at the end of SetID and used again by OnInstallcomplete to look up the
        /// package name.
        /// </summary>
        private string storeId = null;
        private bool flagSetup = false;
        private bool showState = false;
        /// <summary>
        /// Each web app row keeps its own flag. It is set when the row defers a reload, and is
        /// cleared when that row sees ALL_LOADED or exits.
        /// </summary>
        private bool delayedUpdate = false;

        private CSTimer usbAppCheckTimer = null;
        /// <summary>
        /// Replaced on every SetID; OnUpdate, OnExit and OnUpdatePreview read its packageName.
        /// </summary>
        private ComponentCacheWebApp cache = null;

        public class ComponentCacheWebApp : ComponentCache
        {
            /// <summary>
            /// Filled through a ref argument to GetPackageName2 in SetID and OnInstallcomplete;
            /// stays empty until a lookup succeeds.
            /// </summary>
            public string packageName = "";            

            public ComponentCacheWebApp()
            {
            }
            public ComponentCacheWebApp(CompWebAppRow comp, string instanceId) : base(comp)
            {
                InstanceID = instanceId;
            }
            public string InstanceID { set; get; }

            /// <summary>
            /// Returns false and leaves items null when PreviewManager has no children for the
            /// package. Otherwise it replaces items with the ordered, expanded component ids and
            /// returns true, even when that list ends up empty.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                FSLogger.DebugC(" instanceID:" + InstanceID + ", " + packageName);
                items = PreviewManager.GetInstance().Childs(packageName);
                if (items != null)
                {
                    List<string> returnItemList = new List<string>();
                    List<ItemPosition> itmePositionList = new List<ItemPosition>();

                    FSLogger.DebugC("Count : " + items.Length);
                    for (int i = 0; i < items.Length; i++)
                    {
                        // Entries with null or empty section data are dropped completely rather
                        // than given a default position.
                        string sectionData = PreviewManager.GetInstance().DataWithPreloading(items[i]);
                        //Json 파싱 전에 null 체크 해주어야 함
                        if (string.IsNullOrEmpty(sectionData))
                        {
                            FSLogger.ErrorC("sectionData cannot be null. item:" + items[i]);
                            continue;
                        }
                        JObject obj = null;
                        // Stays 0 when the JSON fails to parse or "position" is missing or not
                        // numeric; the entry is still kept.
                        int pos = 0;
                        try
                        {
                            obj = JObject.Parse(sectionData);
                            int.TryParse(obj["position"]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out pos);
                        }
                        catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }

                        itmePositionList.Add(new ItemPosition(pos, items[i], sectionData));

                    }
                    // OrderBy is a stable sort, so equal positions keep PreviewManager's order.
                    // For example, items a, b, c with positions 2, 0, 0 come out as b, c, a.
                    itmePositionList = itmePositionList.OrderBy(x => x.Position).ToList();

                    foreach (var item in itmePositionList)
                    {
                        // This is a plain substring test on the raw JSON text. If the text has
                        // that name but no "extra" object, the deserialized extra is null, the
                        // exception is caught inside, and the entry adds nothing.
                        if (item.SectionData.Contains("additional_section_id"))
                        {
                            AddAdditionalSectionList(item.SectionData, ref returnItemList);
                        }
                        else
                        {
                            // Each ordinary section becomes a child id under the web app layer's
                            // class id.
                            string itemId = Component.ComponentID(CompWebAppLayer.CLASS_ID, item.Item);
                            returnItemList.Add(itemId);
                            FSLogger.DebugC("item: " + itemId);
                        }

                    }//for끝
                    items = returnItemList.ToArray();
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Keeps the parsed position together with the item id and its raw JSON, so the list
            /// can be sorted and then branched on the JSON.
            /// </summary>
            class ItemPosition
            {
                public ItemPosition(int pos, string item, string sectionData)
                {
                    Position = pos;
                    Item = item;
                    SectionData = sectionData;
                }

                public int Position;
                public string Item;
                public string SectionData;
            }

            /// <summary>
            /// Gives Json.NET the minimum shape needed to read extra.additional_section_id; all
            /// other fields are ignored.
            /// </summary>
            class SectionData
            {
                public class Extra
                {
                    public string additional_section_id = null;
                }

                public Extra extra;
            }

            /// <summary>
            /// Reuses the first component AppListManager returns for the section id. Only when
            /// there is none does it create one through ComponentManager under the owning
            /// component's parent. Then it appends that component's cached item ids in their order.
            /// Any exception is logged and swallowed, so a failed lookup adds no items.
            /// </summary>
            private void AddAdditionalSectionList(string section, ref List<string> itemList)
            {
                try
                {
                    var sectionDataObj = JsonConvert.DeserializeObject<SectionData>(section);

                    string additionalSectionId = sectionDataObj.extra.additional_section_id;

                    Component para = null;
                    List<Component> coms = new List<Component>();

                    AppListManager.GetInstance().GetComponents(additionalSectionId, ref coms);
                    para = coms.FirstOrDefault();
                    if (para == null)
                    {
                        para = Singleton<ComponentManager>.GetInstance().Instance(additionalSectionId, this.m_component.Parent);
                    }

                    FSLogger.DebugC("---Target---- [" + para?.ID + "]");

                    if (para.CacheList() != null)
                    {
                        foreach (string item in para.CacheList())
                        {
                            itemList.Add(item);
                            FSLogger.DebugC("  Additional Section : [" + additionalSectionId + "] ==>> [" + item + "]");

                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }

        }

        /// <summary>
        /// All setup happens in SetID. BPI registration lets ALL_LOADED flush a reload that was
        /// deferred.
        /// </summary>
        public CompWebAppRow(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (CheckTime ct = new CheckTime("CompWebApp:" + this.ID))
            {
                SetID(instanceId);
                BPIFactory.GetInstance().RegisterEvent(this);
            }
        }

        public override void OnExit()
        {
            // The base exit runs before the listeners are removed. Clearing delayedUpdate here
            // cancels this row's pending deferral.
            FSLogger.DebugC("OnExit:%s1", InstanceID);
            base.OnExit();
            pm.UnregisterContentStatusListener(this, cache.packageName);
            Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(InstanceID, this);
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(InstanceID, this);
            delayedUpdate = false;
            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        ~CompWebAppRow()
        {
            FSLogger.DebugC("Destructor CompWebApp:%s1", ID);
        }

        /// <summary>
        /// When the row is re-pointed at another store id, the listeners for the old id are removed
        /// later on the event thread, while the new ones are registered at once below. The old id
        /// is read before base.SetID changes it, since the lambda runs later.
        /// </summary>
        public override void SetID(string instanceID)
        {
            // On the constructor's first call there is no previous id, so nothing is unregistered.
            // The same id set again also unregisters nothing.
            if (!string.IsNullOrEmpty(InstanceID) && InstanceID != instanceID)
            {
                string oldInstanceID = InstanceID;
                FSEventManager.Send((FSEventManager.Object o) =>
                {
                    Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(oldInstanceID, this);
                    Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(oldInstanceID, this);
                });
            }
            base.SetID(instanceID);

            // A new cache starts with an empty packageName, so the lookup below must run again for
            // every id.
            cache = new ComponentCacheWebApp(this, instanceID);
            m_control = new ComponentControl(this, cache);

            // When the lookup fails, no content status listener is registered here;
            // OnInstallcomplete registers it once the name can be found.
            if (Singleton<WebAppCommon>.GetInstance().GetPackageName2(instanceID, ref cache.packageName)) //If the packageName is assigned in advance, packageName is immediately set.
            {
                pm.RegisterContentStatusListener(this, cache.packageName);
            }

            Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(instanceID, this); //For the case that Metadata was not ready. 
            Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(instanceID, this);
            FSLogger.DebugC("ID:%s1", ID);
            storeId = InstanceID;
            // ContentInfo and VoiceName cast CurrentElement to WebAppRowElement, so this element
            // must stay first.
            Elements = new Element[1]
            {
        new WebAppRowElement(this, storeId)
            };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Reacts to either the store id or the package name and ignores all other ids.
        /// </summary>
        public void OnUpdate(string id)
        {
            FSLogger.DebugC("OnUpdate %s1 vs %s2 / %s3", id, this.InstanceID, this.cache?.packageName);
            if (id != InstanceID && id != cache.packageName)
            {
                return;
            }

            // This call may set delayedUpdate itself; the reload then waits for ALL_LOADED.
            if (NeedToDelayUpdate())
            {
                return;
            }

            using (CheckTime ct = new CheckTime("OnUpdate : " + id + ", InstanceID:" + this.InstanceID))
            {
                ct.Check();
                // Reloads the control from index 0 before UpdateAll, so the refresh draws the
                // newly loaded items.
                FSEventManager.Send((FSEventManager.Object obj) =>
                {
                    m_control.Load(0);
                    UpdateAll();
                }, new FSEventManager.Object());
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebAppRow(parent, instanceId);
        }

        public override string ContentInfo()
        {
            return ((WebAppRowElement)CurrentElement).WebAppTitle();
        }

        public override string ContentType()
        {
            return "content";
        }

        /// <summary>
        /// After the base run, a preview refresh for the package is queued on the event thread.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSEventManager.Send(OnUpdatePreview, new FSEventManager.Object());
        }

        public void OnUpdatePreview(FSEventManager.Object obj)
        {
            FSLogger.DebugC("CompWebApp::OnUpdatePreview : %s1", this.InstanceID);
            // Skipped while the package name is still unknown, for example before installation
            // completes.
            if (!string.IsNullOrEmpty(cache.packageName))
            {
                pm.Update(cache.packageName);
            }
        }

        public override string VoiceName()
        {
            return ((WebAppRowElement)CurrentElement).WebAppTitle();
        }

        public override void OnShow()
        {
            base.OnShow();
            Singleton<ContentKPIManager>.GetInstance().SetGroup(ID);
        }

        public void OnProgress(bool dim, int percent, string progress_img)
        {
        }

        /// <summary>
        /// Drops the listener for the old package name and looks the name up again from storeId. It
        /// registers again and queues a preview refresh only when the new lookup succeeds.
        /// </summary>
        public void OnInstallcomplete()
        {
            FSLogger.DebugC("Install Complete:%s1", storeId);
            pm.UnregisterContentStatusListener(this, cache.packageName);
            if (Singleton<WebAppCommon>.GetInstance().GetPackageName2(storeId, ref cache.packageName))
            {
                FSLogger.DebugC(".");
                pm.RegisterContentStatusListener(this, cache.packageName);
                FSEventManager.Send(OnUpdatePreview, new FSEventManager.Object());
            }
            FSLogger.DebugC(".");
        }

        public void OnChangedUSBApp(string storedId, bool isExist)
        {
        }
        public void OnChangedLockApp(string storedId, bool islocked) { }


        /// <summary>
        /// Ignores store ids other than this row's own. Unlike OnUpdate, it calls UpdateAll without
        /// reloading the control or checking for deferral.
        /// </summary>
        public void OnChangedSetupPreview(string storeId)
        {
            FSLogger.DebugC("InstanceID:%s1 / storeId:%s2", InstanceID, storeId);
            if (InstanceID != storeId)
                return;
            FSLogger.DebugC("OnChangedSetupPreview : %s1", storeId);
            UpdateAll();
        }

        public void OnWASIconUpdated()
        {
        }

        /// <summary>
        /// Only ALL_LOADED is handled. The flag is cleared before the reload is queued, so a later
        /// OnUpdate can defer again.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.ALL_LOADED:
                    if (delayedUpdate)
                    {
                        delayedUpdate = false;
                        FSLogger.DebugC($"[{ID}] Delayed update");
                        FSEventManager.Send((FSEventManager.Object obj) =>
                        {
                            m_control.Load(0);
                            UpdateAll();
                        }, new FSEventManager.Object());
                    }
                    break;
            }
        }
        /// <summary>
        /// For example, with home status 1 and a child that has one grandchild, the first call sets
        /// the flag and returns true. Later calls return true at once without checking again, until
        /// ALL_LOADED or OnExit clears the flag.
        /// </summary>
        private bool NeedToDelayUpdate()
        {
            if (delayedUpdate)
            {
                FSLogger.InfoC($"[{ID}] will update child tiles on hide. Already set flag.");
                return true;
            }
            else if (IsShowStatus() && HasChildren())
            {
                FSLogger.InfoC($"[{ID}] has visible children and home is show status. Delay reload child");
                delayedUpdate = true;
                return true;
            }

            return false;
        }
        /// <summary>
        /// A home status of exactly 1 counts as shown; every other value counts as hidden.
        /// </summary>
        private bool IsShowStatus()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CSINFO_HOME_STATUS, out int homeStatus);
            if (homeStatus == 1)
            {
                FSLogger.DebugC("show status");
                return true;
            }
            else
            {
                FSLogger.DebugC("hide status");
                return false;
            }
        }
        /// <summary>
        /// Looks only two levels down. Children that have no children of their own do not count, so
        /// a row of empty tiles reloads at once.
        /// </summary>
        private bool HasChildren()
        {
            List<Component> children = ChildAll();
            if (children == null || children.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (Component component in children)
                {
                    List<Component> grandChildren = component.ChildAll();
                    if (grandChildren != null && grandChildren.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Refreshes without reloading the control, and returns false on every call.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("");
            UpdateAll();
            return false;

        }
    }
}
