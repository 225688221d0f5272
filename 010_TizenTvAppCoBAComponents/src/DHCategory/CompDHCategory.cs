/*
 * Shows one home-screen category: it loads preview JSON for its instance ID into a single element
 * and builds its child list through CompDHCategoryList. Run registers content and BPI listeners
 * and OnExit unregisters them and clears the elements and control. A content update for this
 * instance reloads the children at once, unless home is in show status and the subtree reaches a
 * leaf. In that case the reload waits for the next OnHomeShow event, which extension.force_update
 * in the preview data can override. When an ONNOW category resolves no children, a hidden dummy
 * layer is listed instead.
 */
namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using global::System;
    using global::System.Collections.Generic;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.Settings;

    using global::System.Linq;
    using Newtonsoft.Json.Linq;

    public class CompDHCategory : Component, IContentStatusListener, OnBPIListener
    {
        public static readonly string CLASS_ID = "d/dhcategory";
        /// <summary>
        /// This instance is created here, while CompDHCategoryList reads through
        /// PreviewManager.GetInstance().
        /// </summary>
        private PreviewManager pm = new PreviewManager();
        /// <summary>
        /// Set when a reload was postponed; OnBPIEvent consumes it on OnHomeShow.
        /// </summary>
        private bool delayedUpdate = false;
        /// <summary>
        /// Read from the preview data in Run; when true, NeedToDelayUpdate never postpones a
        /// reload.
        /// </summary>
        private bool forceUpdate = false;

        public CompDHCategory (Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompDHCategory : %s1", InstanceID);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategory (parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // The match ignores case, so any instance ID containing "onnow" runs with syncCount 1
            // whatever the caller passed.
            if (InstanceID.ToUpperInvariant().Contains("ONNOW")) {
                syncCount = 1;
            }
            FSLogger.DebugC("Run : %s1 / %d1", syncCount, InstanceID);
            try
            {
                // This one string feeds the element, UIJson and the force-update flag.
                var previewData = pm.DataWithPreloading(InstanceID);

                this.Elements = new Element[]
                {
                    new CompDHCategoryElement(this, previewData),
                };
                this.CurrentElement = this.Elements[0];

                // The control's cache decides which child components this category holds;
                // HasVisibleChildren walks it.
                m_control = new ComponentControl(this,
                    new CompDHCategoryList(this, InstanceID));

                //  Listen to content change event
                pm.RegisterContentStatusListener(this, InstanceID);

                // Set preinitialized preview data
                CurrentElement.UIJson = previewData;
                // Must follow the UIJson assignment because it parses that value.
                SetForceUpdateFlag(CurrentElement.UIJson);

                BPIFactory.GetInstance().RegisterEvent(this);
            }
            catch(Exception e)
            {
                // A failure anywhere above is only logged, and base.Run still runs, possibly
                // without elements or control.
                FSLogger.Exception(e);
            }
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            FSLogger.DebugC("OnExit:%s1", InstanceID);
            base.OnExit();

            // Drops any reload that was still waiting for OnHomeShow.
            delayedUpdate = false;

            Elements = null;
            CurrentElement = null;
            m_control = null;
            pm.UnregisterContentStatusListener(this, InstanceID);
            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        //  IContentStatusListener
        public void OnUpdate(string id)
        {
            FSLogger.DebugC("OnUpdate %s1 vs %s2", id, InstanceID);
            // Only notifications for this instance's ID trigger a reload.
            if (id != InstanceID)
                return;

            UpdateChild();
        }

        public override string VoiceName()
        {
            // Returns null when there is no current element, for example after OnExit.
            return ((CompDHCategoryElement)CurrentElement)?.CategoryTitle();
        }
        public override bool WantToFocus(ref int priority)
        {
            // A missing element or a negative priority declines focus with priority 0; Priority()
            // returning 3 sets priority to 3 and returns true.
            int p = ((CompDHCategoryElement)CurrentElement)?.Priority() ?? -1;
            if (p < 0)
            {
                priority = 0;
                return false;
            }
            priority = p;
            return true;
        }

        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.OnHomeShow:
                    // The flag is cleared before posting, so a second OnHomeShow does not queue
                    // the reload again.
                    if(delayedUpdate)
                    {
                        delayedUpdate = false;
                        FSLogger.DebugC("[%s1] Delayed update", ID);
                        FSEventManager.Send(o =>
                        {
                            ReloadChild();
                            UpdateAll();
                        }, priority: FSEventManager.Priority.HIGH);
                    }
                    break;
            }
        }

        public void SetForceUpdateFlag(string previewData)
        {
            if (string.IsNullOrEmpty(previewData))
                forceUpdate = false;
            else 
            {
                // A missing token yields null and becomes false; for example
                // {"extension":{"force_update":true}} gives true.
                bool? res = JObject.Parse(previewData)?.SelectToken("extension.force_update")?.Value<bool>();
                forceUpdate = res == null ? false : (bool)res;
                FSLogger.DebugC("[%s1] forceUpdate: %s2", InstanceID, forceUpdate ? "T" : "F");
            }
        }

        /// <summary>
        /// The order matters: force_update wins and discards a pending delay, an existing delay is
        /// kept without rechecking, and a new delay is set only when home is shown and
        /// HasVisibleChildren returns true.
        /// </summary>
        private bool NeedToDelayUpdate()
        {
            if (forceUpdate) 
                {
                delayedUpdate = false;
                return false;
            }
            else if (delayedUpdate) 
            {
                FSLogger.InfoC("[%s1] will update child tiles on hide. Already set flag.", ID);
                return true;
            }
            else if (IsShowStatus() && HasVisibleChildren(this)) 
            {
                FSLogger.InfoC("[%s1] has visible children and home is show status. Delay reload child", ID);
                delayedUpdate = true;
                return true;
            }
            return false;
        }

        private bool IsShowStatus() 
        {
            // The status is taken from the out value; any value other than SHOW counts as hide.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HOME_MODE_STATUS, out int status);
            if (status == (int)FSConfigAdapter.HomeModeStatus.SHOW) 
            {
                FSLogger.DebugC("show status");
                return true;
            }
            FSLogger.DebugC("hide status");
            return false;
        }

        private bool HasVisibleChildren(Component comp)
        {
            //  Check child
            FSLogger.DebugC("Check child of %s1", comp.ID);
            // A component without a control counts as a leaf and returns true. Category, then
            // layer with control, then tile without control, therefore returns true.
            if (comp.m_control == null)
            {
                FSLogger.DebugC("   [Found leaf node] %s1", comp.ID);
                return true;
            } 
            // Copies the cached children before recursing; an empty list or all-null children
            // returns false.
            var lists = comp.m_control.listComponent.ToList();
            foreach (var child in lists)
            {
                FSLogger.DebugC(" ...%s1", child?.ID);
                //  Check the status of each child
                if(child != null && HasVisibleChildren(child))
                {
                    return true;
                }
            }
            return false;
        }

        private void UpdateChild()
        {
            // When delayed, the reload happens later in OnBPIEvent rather than here.
            if (NeedToDelayUpdate())
                return;

            //  Send child reload/update request
            FSEventManager.Send(o =>
            {
                ReloadChild();
                UpdateAll();
            }, priority: FSEventManager.Priority.HIGH);
        }
    }

    internal class CompDHCategoryList : ComponentCache
    {
        public string InstanceID { get; set; }

        private Component parent = null;
        public CompDHCategoryList(Component component, string instanceId) : base(component) {
            InstanceID = instanceId;
            parent = component;
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("GetItems for %s1", InstanceID);
            // A null child array fails the fetch; an empty array continues and yields no IDs, or
            // the dummy layer for ONNOW.
            items = PreviewManager.GetInstance().Childs(InstanceID);
            if (items == null)
            {
                //  Nothing to box
                FSLogger.ErrorC("%s1 has no child", InstanceID);
                return false;
            }

            //  Check preview data for additional_section_id
            List<string> cids = new List<string>();
            int count = items.Length;
            FSLogger.DebugC("Count : %d1" ,count);

            CompDHCategory category = parent as CompDHCategory;
            for (int n = 0; n < count; ++n)
            {
                // Children without preview data are skipped and produce no component.
                var data = PreviewManager.GetInstance().DataWithPreloading(items[n]);
                if (string.IsNullOrEmpty(data))
                {
                    FSLogger.ErrorC("%s1 has no data", items[n]);
                    continue;
                }

                string cid = "";
                // The raw text is checked for the key first; a parse failure or missing value
                // gives an empty or null ID, so that child is skipped.
                if (data.Contains("additional_section_id"))
                    cid = ParseAdditionalSection(data);
                else
                    cid = Component.ComponentID(CompDHCategoryLayer.CLASS_ID, items[n]);

                if (!string.IsNullOrEmpty(cid))
                {
                    cids.Add(cid);
                    FSLogger.DebugC("item: %s1", cid);
                }
            }
            // Only ONNOW instances get the dummy fallback; other categories return an empty list
            // with true.
            if (InstanceID.ToUpperInvariant().Contains("ONNOW") && cids.Count == 0)
            {
                var data = PreviewManager.GetInstance().Data(InstanceID);
                FSLogger.ErrorC("[%s1] %s2", InstanceID, data);
                FSLogger.ErrorC("[%s1] No Child. Add Dummy layer! Child Count: %d1", items.Length, InstanceID);
                cids.Clear();
                // The dummy's class ID is used alone, not combined with an instance ID through
                // ComponentID.
                cids.Add(CompDHCategoryDummyLayer.CLASS_ID);
            }

            // The out array now holds component IDs, not the raw child IDs read from the preview
            // manager.
            items = cids.ToArray();
            return true;
        }

        private string ParseAdditionalSection(string json)
        {
            string result = "";
            try
            {
                JObject o = JObject.Parse(json);
                // A missing key gives null through the null-conditional, which the caller treats
                // as empty.
                result = o["additional_section_id"]?.ToString();
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
            return result;
        }
    } 

    public class CompDHCategoryDummyLayer : Component
    {
        public static readonly string CLASS_ID = "d/dhcategory.dummy_layer";

        public CompDHCategoryDummyLayer(Component parent, string instanceID) :
            base(parent, CLASS_ID, instanceID)
        {
            FSLogger.DebugC("CompDHCategoryDummyLayer");
            // The dummy stays hidden, and its element is given null data.
            Visible = false;

            this.Elements = new Element[]
            {
                new CompDHCategoryDummyLayerElement(this, null),
            };

            this.CurrentElement = this.Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryDummyLayer(parent, instanceId);
        }
    }

}
