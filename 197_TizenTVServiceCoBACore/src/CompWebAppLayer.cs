/*
 * Represents a layer of web-app tiles whose children and JSON data come from PreviewManager by
 * instance ID. The nested cache lists child tile IDs whose validity window covers the current UTC
 * time, capped at AppListManager.MAX_TILE and cut short in partial mode, and the ComponentControl
 * built in the constructor draws its children from that cache. The constructor also hides the
 * layer when a "universalguide" entry in section_property sets visibility to false.
 * ResetProgressTimer queues a periodic UpdateTimer whose ticks post OnUpdateTiles, which either
 * reloads all children or refreshes them; OnExit destroys that timer.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CompWebAppLayer : Component , ITimer
    {
        public static readonly string CLASS_ID = "d/webapp.layer";
        private PreviewManager pm = new PreviewManager();

        /// <summary>
        /// Stays null until ResetProgressTimer runs; each reset replaces it, and OnExit destroys it
        /// and clears it.
        /// </summary>
        private UpdateTimer tileUpdateTimer = null;

        /// <summary>
        /// Starts its CSTimer in the constructor and, on each tick, posts the parent's
        /// OnUpdateTiles through FSEventManager instead of calling it directly, so tile refreshes
        /// run as queued events.
        /// </summary>
        class UpdateTimer : ITimer
        {
            public const int CHANNEL_UPDATE_INTERVAL = 60000;

            /* member variables */
            private CompWebAppLayer parent = null;
            private CSTimer updateTimer = null;

            public UpdateTimer(CompWebAppLayer parentComp)
            {
                parent = parentComp;

                FSLogger.InfoC("Starting webapptile update timer [%s1] Inverval: %d1", CHANNEL_UPDATE_INTERVAL, parent?.ID);
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(CHANNEL_UPDATE_INTERVAL);
                // The handler is set before Start so that every tick already has a handler.
                updateTimer.SetHandler(this);// SetHandler on the update timer.
                updateTimer.Start();

            }

            ~UpdateTimer()
            {
                FSLogger.InfoC("Stop webapptile update timer [%s1]", parent?.ID);
            }

            /// <summary>
            /// Stops the timer and drops the reference; a second call does nothing because of the
            /// null-conditional call.
            /// </summary>
            public void Destroy()
            {
                updateTimer?.Stop(true);
                updateTimer = null;
            }

            public bool OnTimer()
            {
                FSLogger.InfoC("Send Event to update the progress bar on the preivew channel [%s1].", parent?.ID);
                FSEventManager.Send(parent.OnUpdateTiles, new FSEventManager.Object(), FSEventManager.Priority.FS_EVENT_PRIORITY_DEFAULT);
                return true;
            }
        }

        protected class ComponentCacheWebAppLayer : ComponentCache
        {
            public string InstanceID { get; set; }

            private Component parent = null;

            private PreviewManager pm = new PreviewManager();

            /// <summary>
            /// Toggled between 1 and 0 by the layer's OnTimer; in the code shown it is read only
            /// for logging.
            /// </summary>
            public int value = 1;

            /// <summary>
            /// When partialMode is true, GetItems stops collecting once partialCount IDs (3) have
            /// been gathered.
            /// </summary>
            private bool partialMode = false;
            private int partialCount = 3;

            public ComponentCacheWebAppLayer(Component parent) 
            {
                this.parent = parent;
            }

            public void SetPartialMode(bool mode)
            {
                FSLogger.DebugC("SetPartialMode : %s1 / %s2", mode?"T":"F", InstanceID);

                partialMode = mode;
            }

            public bool GetPartialMode()
            {
                return partialMode;
            }

            /// <summary>
            /// Returns false with null items only when PreviewManager has no child list; otherwise
            /// it returns true, even with an empty array.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                FSLogger.DebugC("parent:%s1, InstanceID:%s2", parent?.Parent?.InstanceID, InstanceID);

                List<string> idList = new List<string>();

                int totalAppCnt = 0;
                string comlist = "";
                long curdate = FSLogger.CurrentUTCLong();
                string[] compList = pm.Childs(InstanceID);

                if (compList == null)
                {
                    FSLogger.DebugC("item null");

                    items = null;
                    return false;
                }

                FSLogger.ErrorC("CompWebAppLayer CompList Count: %d1", compList.Length);

                for (int i = 0; i < compList.Length; i++)
                {
                    long s = 0;
                    long u = 0;
                    bool v = false;
                    // GetExtension fills s with the start time and u with the end time of the
                    // child's validity window; v is not used here.
                    CompWebAppTile.GetExtension(pm.Data(compList[i]), ref s, ref u, ref v);
                    FSLogger.DebugC("cur:%d1, from:%d2, until:%d3", curdate, s, u);

                    // Because && binds tighter than ||, the test reads (s <= cur && cur <= u) || u
                    // == 0. An end time of 0 therefore keeps the tile whatever its start, for
                    // example s=100, u=0, cur=50 is kept.
                    if (s <= curdate && curdate <= u || u == 0)
                    {
                        FSLogger.DebugC("Add Item, CompWebAppTile ID: %s1", compList[i]);
                        // Tiles past the cap are left out of the items, but totalAppCnt and
                        // comlist still count them, so the check below reports every valid child.
                        if (idList.Count < AppListManager.MAX_TILE)
                        {
                            idList.Add(Component.ComponentID(CompWebAppTile.CLASS_ID, compList[i]));
                        }
                        totalAppCnt++;
                        comlist += compList[i] + " ";
                    }
                    else
                    {
                        FSLogger.DebugC("Delete Item, CompWebAppTile ID: %s1", compList[i]);
                    }
                    // Checked after every child, skipped ones included, so partial mode returns as
                    // soon as the third ID is added.
                    if (partialMode && idList.Count == partialCount) // 임의의 partial number
                        break;
                }

                items = idList.ToArray();

                // An over-limit layer is only logged; in develop mode a toast also shows the
                // parent's instance ID and the full count.
                if (totalAppCnt > AppListManager.MAX_TILE)
                {
                    FSLogger.ErrorC("Added ChildList : %d1, %s1", totalAppCnt, comlist);
                    if (FSSystemProperty.IsDevelopMode)
                    {
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(string.Format("{0} has {1} of child", parent?.Parent?.InstanceID, totalAppCnt)));
                    }
                }
                return true;
            }
        }

        private ComponentCacheWebAppLayer layerList = null;
        public CompWebAppLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {

            layerList = new ComponentCacheWebAppLayer(this);
            layerList.InstanceID = instanceId;

            // The control takes its child list from layerList; partial mode starts off, so the
            // first GetItems call returns every valid child up to the cap.
            m_control = new ComponentControl(this, layerList);
            layerList.SetPartialMode(false);

            string json = pm.Data(instanceId);

            Elements = new Element[] { new WebAppLayerElement(this, json) };
            CurrentElement = Elements[0];

            if (!string.IsNullOrEmpty(json))
            {
                // A cheap text check that skips JSON parsing for layers that have no
                // target_service key anywhere.
                if (json.Contains("target_service")) // inserted section
                {
                    try
                    {
                        JObject Data = JObject.Parse(json);
                        // The text form of section_property is parsed again as an array of
                        // per-service entries.
                        string json2 = Data["section_property"]?.ToString();

                        // check whether only for webapplication.
                        if(!string.IsNullOrEmpty(json2))
                        {
                            JArray array = JArray.Parse(json2);

                            foreach (JToken o in array)
                            {
                                string target_service = o["target_service"]?.ToString();
                                if (target_service == "universalguide")
                                {
                                    if (o["visibility"] != null)
                                    {
                                        // Only an explicit false hides the layer; a missing
                                        // visibility key leaves Visible unchanged. A value that
                                        // cannot convert to bool throws, and the catch below logs
                                        // it.
                                        if (o["visibility"].ToObject<bool>() == false)
                                        {
                                            FSLogger.InfoC("Do not display %s1", ID);
                                            Visible = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Factory with the same arguments as the constructor.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebAppLayer(parent, instanceId);
        }

        public override void OnShow()
        {
            try
            {
                FSLogger.DebugC("OnShow %s1", ID);

                base.OnShow();

                // Leaving partial mode before reloading means the queued LoadAndUpdateAsync sees
                // the full child list instead of the first three.
                if (layerList.GetPartialMode())
                {
                    layerList.SetPartialMode(false);

                    // try to update content
                    FSEventManager.Send((o) =>
                    {
                        m_control?.LoadAndUpdateAsync();
                    });
                }
                
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (tileUpdateTimer != null)
            {
                tileUpdateTimer.Destroy();
            }
            tileUpdateTimer = null;
        }
        /// <summary>
        /// The destroy and re-create run inside a queued event, in the same queue as the
        /// OnUpdateTiles events. The old timer is stopped before the new one starts, so only one
        /// tile timer ticks at a time.
        /// </summary>
        public void ResetProgressTimer()
        {
            FSEventManager.Send((obj) =>
            {
                /* destory timer instance */
                if (tileUpdateTimer != null)
                {
                    tileUpdateTimer.Destroy();
                }
                /* reset timer */
                tileUpdateTimer = new UpdateTimer(this);

            }, new FSEventManager.Object(), FSEventManager.Priority.FS_EVENT_PRIORITY_DEFAULT);

        }

        /// <summary>
        /// ITimer callback for the layer itself: it flips layerList.value and reloads all children
        /// on every call.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.InfoC("%d1", layerList?.value ?? -1);
            //test contents

            layerList.value = (layerList.value == 1) ? 0 : 1;

            ReloadChild();

            return true;
        }

        CSTimer testTimer = null;

        /// <summary>
        /// Runs on each UpdateTimer tick. A single timed-out tile takes precedence and reloads all
        /// children. Otherwise, any tile with a progress bar causes every CompWebAppTile child to
        /// be refreshed. For example, 2 progress tiles and 0 timeouts refresh all tiles, while 2
        /// progress tiles and 1 timeout only reload.
        /// </summary>
        private void OnUpdateTiles(FSEventManager.Object obj)
        {
            int progrssCount = 0;
            int timeoutCount = 0;

            // m_control is assigned in the constructor, so this only guards against a control
            // cleared later.
            if (m_control == null)
            {
                FSLogger.DebugC("m_conitrol of %s1 is null", ID);
                return;
            }

            foreach (Component comp in m_control.listComponent)
            {
                if (comp is CompWebAppTile)
                {
                    var tileComp = (CompWebAppTile)comp;

                    // to update the progress timer.
                    if (tileComp.HasProgressBar())
                    {
                        progrssCount++;
                    }

                    if (tileComp.IsProgressBarTimeOut())
                    {
                        timeoutCount++;
                    }
                }
            }

            FSLogger.DebugC("[%s1] ProgressTile %d1, TimeoutTile %d2", progrssCount, timeoutCount, ID);
            if (timeoutCount > 0)
            {
                FSLogger.DebugC("[%s1] Reload children tiles.", ID);
                ReloadChild();
            }
            else if (progrssCount > 0)
            {
                FSLogger.DebugC("[%s1] Update children tiles.", ID);
                // to update the time bar always from xml definition.
                foreach (Component comp in m_control.listComponent)
                {
                    // The refresh covers every web-app tile, not only those counted as having a
                    // progress bar.
                    if (comp is CompWebAppTile)
                    {
                        // WSD-22947, update the progress bar which needs update repeately.
                       comp.UpdateElements();
                       comp.UpdateItem();
                    }
                }
            }
        }

        /// <summary>
        /// Update does nothing, so the element keeps the JSON it was given at construction.
        /// </summary>
        class WebAppLayerElement : Element
        {
            public WebAppLayerElement(Entity parent, string json = null) : base(parent, json)
            {
            }

            public override void Update()
            {
               
            }
        }
    }


}
