/*
 * Builds a web-app tile component whose data comes from the preview store, keyed by the
 * component's instance ID. It owns a single TileElement, which turns that data into UI JSON
 * through WebAppCommon. The constructor reads the data, hides the tile if the data is empty, and
 * deserializes the launch data. It then queues a first UpdateTimer(true) on a parallel task.
 * UpdateTimer reads the display window from the data's "extension" object. Progress tiles are
 * handed to the parent layer's progress timer; other tiles arm a Timeout whose callback re-runs
 * UpdateTimer(false), which reloads the parent layer once the window has passed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    class CompWebAppTile : Component
    {
        public class MenuUrl
        {
            public string Menu;

            public MenuUrl()
            {
            }
        }

        public class MenuData
        {
            public string title;
            public MenuUrl extra_data = new MenuUrl();

            public MenuData()
            {

            }
        }

        public static readonly string CLASS_ID = "d/webapp.layer.tile";
        /// <summary>
        /// Each of the three fields is optional, and an absent field leaves its ref argument as it
        /// was. Returns true only when "extension" exists and every present field parses. It
        /// returns false when "extension" is missing or anything throws, and fields assigned before
        /// the throw stay assigned. Example: {"extension":{"is_progress":"2"}} sets is_progress to
        /// true, leaves both times unchanged and returns true.
        /// </summary>
        public static bool GetExtension(string json, ref long display_from, ref long display_until, ref bool is_progress)
        {
            FSLogger.DebugC("current Time:%d1", FSLogger.CurrentUTCLong());
            try
            {
                var data = JObject.Parse(json);
                if (data["extension"] != null)
                {
                    if (data["extension"]["display_from"] != null)
                    {
                        display_from = Int64.Parse(data["extension"]["display_from"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        FSLogger.DebugC("extension.display_from :%d1", display_from);
                    }
                    if (data["extension"]["display_until"] != null)
                    {
                        display_until = Int64.Parse(data["extension"]["display_until"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        FSLogger.DebugC("extension.display_until:%d1", display_until);
                    }
                    if (data["extension"]["is_progress"] != null)
                    {
                        is_progress = Int32.Parse(data["extension"]["is_progress"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture) == 0 ? false : true;
                        FSLogger.DebugC("extension.is_progress:%s1", (is_progress ? "T" : "F"));
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            return false;
        }

        class TileElement : Element
        {
            public TileElement(Entity parent) : base(parent)
            {
            }

            /// <summary>
            /// UIJson is rebuilt only when the preview data for the parent's instance ID is
            /// non-empty; otherwise the previous UIJson is kept.
            /// </summary>
            public override void Update()
            {
                var comp = Parent as Component;
                if (comp == null)
                {
                    FSLogger.ErrorC("comp is null");
                    return;
                }

                string json = PreviewManager.GetInstance().Data(comp.InstanceID);
                if (!string.IsNullOrEmpty(json))
                    UIJson = Singleton<WebAppCommon>.GetInstance().ReconstructExtraData(json, comp);
            }
        }


        /// <summary>
        /// The display window and the progress flag are filled in by GetExtension during
        /// UpdateTimer and stay 0/false until the first successful read.
        /// </summary>
        private CompWebAppTile.TileElement element = null;
        private bool IsProgress = false;
        private long DisplayFrom = 0;
        private long DisplayUntil = 0;
        /// <summary>
        /// Arms a library timer for remain_sec seconds when constructed; its callback runs the
        /// parent's UpdateTimer(false), which may arm the next Timeout.
        /// </summary>
        class Timeout : ITimer
        {
            CompWebAppTile Parent = null;
            CSTimer updateTimer = null;
            public Timeout(CompWebAppTile parent, uint remain_sec)
            {
                FSLogger.DebugC("Timeout:%d1", remain_sec);
                Parent = parent;
                // remain_sec is at most 89999 here because of the clamp in UpdateTimer, so the
                // uint product (89,999,000) does not overflow.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(remain_sec * 1000);
                updateTimer.SetHandler(this);
                updateTimer.Start();
            }
            ~Timeout()
            {
            }

            public bool OnTimer()
            {
                FSLogger.DebugC("OnTimer");
                Parent.UpdateTimer(false);
                return false;
            }
        }
        /// <summary>
        /// Holds the most recently armed Timeout; each rearm replaces it.
        /// </summary>
        Timeout timerTimeout = null;
        /// <summary>
        /// firstUpdate is true only for the call queued by the constructor, so a tile whose window
        /// has already passed is not reloaded immediately after being built.
        /// </summary>
        private void UpdateTimer(bool firstUpdate)
        {
            FSLogger.DebugC("UpdateTimer:%s1", InstanceID);
            string json = PreviewManager.GetInstance().Data(InstanceID);
            if (string.IsNullOrEmpty(json))
            {
                FSLogger.DebugC("data is null or empty");
                return;
            }
            // The result is ignored; if parsing fails, the fields keep their earlier values and
            // the checks below use those.
            GetExtension(json, ref DisplayFrom, ref DisplayUntil, ref IsProgress);
            if (IsProgress)
            {
                (Parent as CompWebAppLayer)?.ResetProgressTimer();
                return;
            }
            /* for timer */
            long currentTime = FSLogger.CurrentUTCLong();
            FSLogger.DebugC("curr:%d1, DisplayUntil:%d2", currentTime, DisplayUntil);
            if (currentTime > DisplayUntil)
            {
                /* timer missed. */
                if (!firstUpdate)
                {
                    FSLogger.DebugC("ReloadChild");
                    (Parent as CompWebAppLayer)?.ReloadChild();
                }
            }
            else
            {
                // The +1 places the timer just past DisplayUntil, so the follow-up call finds
                // currentTime beyond it. Example: current 1000, DisplayUntil 1500 gives remain
                // 501.
                long remain = DisplayUntil - currentTime + 1;
                FSLogger.DebugC("Remain: %d1, cur:%d2", remain, currentTime);
                // A remaining time of 90000 or more is treated as a time error and replaced by
                // 3600.
                if (remain >= 90000)
                {
                    FSLogger.ErrorC("Time Error[cur:%d1]. Set Remain: %d2 -> 3600", currentTime, remain);
                    remain = 3600;
                }
                // The Timeout is created inside the FSEventManager.Send callback rather than
                // directly on the calling task.
                FSEventManager.Send(delegate(FSEventManager.Object o)
                {
                    FSLogger.DebugC("EventManager Remain: %d1, cur:%d2, from:%d3,  Until:%d4", remain, currentTime, DisplayFrom, DisplayUntil);
                    /* when time is remain */
                    timerTimeout = new CompWebAppTile.Timeout(this, (uint)remain);
                }, new FSEventManager.Object(null));
            }
        }

        public bool HasProgressBar()
        {
            return IsProgress;
        }

        /// <summary>
        /// Returns true only for progress tiles whose current time is outside [DisplayFrom,
        /// DisplayUntil]. Before any extension is read, both bounds are 0, so any positive current
        /// time counts as timed out.
        /// </summary>
        public bool IsProgressBarTimeOut()
        {
            if (HasProgressBar())
            {
                long current = FSLogger.CurrentUTCLong();
                FSLogger.DebugC(" -> %d1, From:%d2, Until:%d3", current, DisplayFrom, DisplayUntil);
                if (current < DisplayFrom || current > DisplayUntil)
                {
                    return true;
                }
            }
            return false;
        }


        internal WebAppTileLaunchData launchData = null;
        public CompWebAppTile(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            // The element is created and registered before the data is read, so even a hidden tile
            // has its element. With empty data the tile is hidden and launchData stays null. No
            // timer is queued and CurrentElement is not set. Exceptions are logged, and the object
            // is still constructed.
            using (new CheckTime("CompWebAppTile:" + instanceId))
            {
                element = new TileElement(this);
                this.Elements = new Element[] { element };
                try
                {
                    string data = PreviewManager.GetInstance().Data(instanceId);
                    if (String.IsNullOrEmpty(data))
                    {
                        Visible = false;
                        return;
                    }

                    launchData = LaunchData(data);

                    FSLogger.DebugC("  DATA:%s1", data);

                    // The first UpdateTimer runs on a parallel task that is started from an
                    // event-manager callback, not inside the constructor itself.
                    FSEventManager.Send(delegate (FSEventManager.Object o) {
                        FSParallelThread.Task(delegate(object ob) 
                        {
                            UpdateTimer(true);
                            return null;
                        }, null, false, 5000);
                    });

                    this.CurrentElement = element;
                    FSLogger.DebugC("CompWebAppTile %s1  org data : %s2", instanceId, data);

                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }
        ~CompWebAppTile()
        {
            FSLogger.DebugC("Destructor");
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebAppTile(parent, instanceId);
        }

        /// <summary>
        /// The uninstall prompt takes priority over launching. An empty stored_id falls back to the
        /// grandparent's InstanceID. The click KPI is sent only after a successful launch.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if (launchData == null)
            {
                FSLogger.ErrorC("LaunchData is null");
                return;
            }

            if (Message.ShowNeedToUninstallMessage(launchData?.stored_id, OnUnInstallHandler))
                return;

            if (string.IsNullOrEmpty(launchData.stored_id))
            {
                FSLogger.DebugC("launchData.stored_id is empty");
                launchData.stored_id = Parent.Parent.InstanceID;
            }

            WebAppTileLauncher launcher = new WebAppTileLauncher(launchData, this);
            if (!launcher.Launch())
            {
                FSLogger.DebugC("Launch Failed!!!");
                return;
            }
            Singleton<ContentKPIManager>.GetInstance().SendClickContent(this);
        }

        public override string ContentInfo()
        {
            try
            {
                // Produces "title,stored_id"; any exception yields an empty string.
                return FSWebApp.Title(launchData?.stored_id) + "," + launchData?.stored_id;
            }
            catch (Exception) { return ""; }
        }

        public override string ContentType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            return launchData?.section_title;
        }
        public override string AcceleratorInfo()
        {
            // Example: tile_id 7 and title "News" give "[7]News"; with null launchData the result
            // is "[]".
            return "[" + launchData?.tile_id.ToString() + "]" + launchData?.title?.ToString();
        }
        public override string AcceleratorType()
        {
            return "content";
        }

        public override bool WantToMaintainLastFocus()
        {
            // A present "need_return" value is cast to bool; if the key is absent, the method
            // returns false.
            object needReturn = Singleton<Vdb>.GetInstance().DataCustomKey("need_return");
            if (needReturn != null)
            {
                FSLogger.DebugC("needReturn: %s1", (bool)needReturn ? "T" : "F");
                return (bool)needReturn;
            }
            else
                return false;
        }

        public override void OnShow()
        {
            base.OnShow();
            Singleton<ContentKPIManager>.GetInstance().SetContent(this.ID, Parent?.ID, Parent?.Parent?.ID);
        }

        /// <summary>
        /// Uninstalls the app first, then detaches the grandparent from its own parent, then
        /// removes the grandparent's node from the BPI layer.
        /// </summary>
        void OnUnInstallHandler()
        {
            FSLogger.DebugC("OnUnInstallHandler");
            FSWebApp.Uninstall(launchData?.stored_id);

            Parent.Parent.Parent.RemoveChild(this.Parent.Parent);
            BPIFactory.GetInstance().RemoveItem(Parent.Parent.Node);
        }

        /// <summary>
        /// Returns null for null input or when Json.NET throws a JsonException; other exceptions
        /// propagate to the constructor's catch.
        /// </summary>
        WebAppTileLaunchData LaunchData(string data)
        {
            if (data != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<WebAppTileLaunchData>(data);
                }
                catch (JsonException e)
                {
                    FSLogger.ErrorC(" Json could not be deserialized: %s1", data);
                    FSLogger.Exception(e);
                }
            }

            return null;
        }
    }
}
