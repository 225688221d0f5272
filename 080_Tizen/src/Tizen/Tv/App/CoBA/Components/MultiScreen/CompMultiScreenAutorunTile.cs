/*
 * Implements the autorun tile inside the autorun layer; selecting it opens a settings menu app at
 * a specific menu item. Run subscribes to source-list changes through SourceManager and calls
 * UpdateVisibility, and OnExit removes that subscription using the stored delegate. Whether the
 * tile accepts focus comes from a shared per-layer flag in MVPreviewData, not from the tile
 * itself. The remaining overrides return fixed strings, or the instance ID, that describe the tile
 * as app content.
 */
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenAutorunTile : Component
    {
        public static readonly string CLASS_ID = "s/multiscreen.autorun.layer.tile";

        /// <summary>
        /// Kept so OnExit unregisters the same delegate that Run registered. It is null before Run
        /// and after OnExit.
        /// </summary>
        private SourceManager.SourceListChangedEvent sourceListEventCallback;

        public CompMultiScreenAutorunTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[MVP] Construct CompMultiScreenAutorunTile");

            Elements = new Element[] {new CompMultiScreenAutorunTileElement(this)};
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenAutorunTile(parent, instanceId);
        }

        public override void Run(int syncCount=0)
        {
            base.Run(syncCount);

            sourceListEventCallback = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(sourceListEventCallback);

            UpdateVisibility();
        }

        public override void OnExit()
        {
            // The subscription is removed before base teardown, mirroring Run, which subscribes
            // after base.Run.
            SourceManager.GetInstance().UnregisterEventHandler(sourceListEventCallback);
            sourceListEventCallback = null;

            base.OnExit();
        }

        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            // Priority is forced to 0. Whether the tile accepts focus depends only on the shared
            // flag for the autorun layer type.
            priority = 0;
            return MVPreviewData.MVPreviewWantToFocusManager.GetValue(MVPreviewData.PreviewLayerType.MV_LAYER_AUTORUN);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When Valsalin.ShowPopup returns true, selection stops here, with no menu launch and
            // no KPI report.
            if (Valsalin.ShowPopup())
            {
                return;
            }
            LaunchAutoRunSetupMenu();
            FSLogger.Error("[MVP] com.quavilor.tv.multiscreen auto run done");
            // KPI selection is reported only after the launch call returns, so a selection stopped
            // by the popup is never counted.
            KPIManager.SendSelect(this);
        }   
 
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Error("OnSourceListChangedEvent");
            // Every source-list change re-runs the same visibility step that Run performs at
            // start.
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
        }

        void LaunchAutoRunSetupMenu()
        {
            FSLogger.Error("[MVP] LaunchAutoRunSetupMenu");
            // The launch data carries a single menuitem key that tells the menu app which entry to
            // open.
            var _launch_data = new Dictionary<string, string>()
            {
                {"menuitem", "autorun-multiview-rotating" }
            };
            AppLauncher.LaunchApp("org.tizen.menu", _launch_data);
        }

        public override string ContentInfo()
        {
            return "AutoRun";
        }

        public override string ContentType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            return "AutoRun";
        }
        /// <summary>
        /// ContentInfo and AcceleratorSectionInfo return a fixed label, while AcceleratorInfo
        /// returns the instance ID, so accelerator entries differ per instance.
        /// </summary>
        public override string AcceleratorInfo()
        {
            return InstanceID;
        }
        public override string AcceleratorType()
        {
            return "app";
        }
    };
}
