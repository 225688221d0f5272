/*
 * Defines the Make My Own tile of the multi-view preview. Its element takes UI JSON from the MMO
 * resource. Run subscribes to source list changes through SourceManager and calls
 * UpdateVisibility, both at start and on each change. OnExit removes the same delegate before
 * calling base.OnExit. Focus is decided by MVPreviewWantToFocusManager for LAYER_MMO. Selecting
 * the tile hands the launch of the setup app to a parallel worker, then logs and sends a KPI
 * select.
 */
using Tizen.TV.System.DeviceTracker;
using Json = Newtonsoft.Json;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using ScreenOnScreen = Tizen.TV.ScreenOnScreen;
using System;
using System.Collections.Generic;

/******************************************
 * Make My Own button is for going to MVU App
 ******************************************/
namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    using Log = Tizen.TV.Service.CoBA.Common.FSLogger;
    internal class CompMultiScreenMMOTile : Core.Component
    {
        public static readonly string CLASS_ID = "s/multiscreen.mmo.layer.tile";

        /// <summary>
        /// Holds the exact delegate registered in Run, so OnExit can unregister that same instance.
        /// It is cleared afterwards.
        /// </summary>
        private Core.Manager.SourceManager.SourceListChangedEvent sourceListEventCallback;

        public CompMultiScreenMMOTile(Core.Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Log.Info("[MVP] Construct CompMultiScreenMMOTile");
            Elements = new BPI.Element[] { new CompMultiScreenMMOTileElement(this) };
            CurrentElement = Elements[0];
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompMultiScreenMMOTile(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            sourceListEventCallback = new Core.Manager.SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            Core.Manager.SourceManager.GetInstance().RegisterEventHandler(sourceListEventCallback);
            UpdateVisibility();
        }

        public override void OnExit()
        {
            Core.Manager.SourceManager.GetInstance().UnregisterEventHandler(sourceListEventCallback);
            sourceListEventCallback = null;
            base.OnExit();
        }

        public override bool WantToFocus(ref int priority)
        {
            Log.Error("[MVP] WantToFocus");
            priority = 0;
            // Priority is always 0; whether the tile wants focus comes only from the shared
            // LAYER_MMO value.
            return MVPreviewWantToFocusManager.GetValue(PreviewLayerType.LAYER_MMO);
        }

        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);

            // When ShowPopup returns true the selection ends there. Otherwise the launch is handed
            // off, logged and reported to KPIManager.
            if (Core.Util.Ziggo.ShowPopup())
            {
            }
            else
            {
                LaunchMultiviewSetupApp();
                Log.Error("[MVP] com.quavilor.tv.multiscreen launchapp done");
                Core.KPIManager.SendSelect(this);
            }
        }

        private void OnSourceListChangedEvent(object sender, Core.Manager.SourceListChangedEventArgs e)
        {
            Log.Error("OnSourceListChangedEvent");
            UpdateVisibility();
        }
        private void UpdateVisibility()
        {

        }

        private void LaunchMultiviewSetupApp()
        {
            Log.Error("[MVP] LaunchMultiviewSetupApp");
            // A new payload is built on every call, so the Add of __K_RELOCATE_BELOW inside the
            // worker meets no existing key. Example: the final payload holds Style=MMO plus
            // __K_RELOCATE_BELOW set to DB.PACKAGE_NAME.
            var payLoad = new Dictionary<string, string>()
            {
                { "Style", "MMO" },
            };

            try
            {
                // The worker launches the app with the payload and returns null. The remaining
                // arguments are passed as they stand.
                Tizen.TV.Service.CoBA.Common.FSParallelThread.Task(new Tizen.TV.Service.CoBA.Common.WorkerTask(_ =>
                {
                    payLoad.Add("__K_RELOCATE_BELOW", Tizen.TV.Service.CoBA.Common.DB.PACKAGE_NAME);
                    Core.Util.AppLauncher.LaunchApp("com.quavilor.tv.multiviewsetupapp", payLoad, false);
                    return null;
                }), null, false, 5000);
            }
            catch (Exception ex)
            {
                // Logs any exception that escapes the FSParallelThread.Task call; the selection
                // handler then continues.
                Log.Error("[MVP] Fail to launch Multiview SetupApp. Error : " + ex.Message);
            }
        }

        /// <summary>
        /// ContentInfo and AcceleratorSectionInfo give "Make My Own", ContentType and
        /// AcceleratorType give "app", and AcceleratorInfo gives the instance ID.
        /// </summary>
        public override string ContentInfo()
        {
            return "Make My Own";
        }

        public override string ContentType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Make My Own";
        }

        public override string AcceleratorInfo()
        {
            return this.InstanceID;
        }

        public override string AcceleratorType()
        {
            return "app";
        }

    }
}
