/*
 * Defines a tile component for one recommended multiview preset, plus the element that draws it.
 * The constructor looks up the preset record by instance id in the shared preset data control and
 * wraps it in a single element that renders its title, subtitle and thumbnail. UpdateIfChanged
 * re-reads that record and either asks for the thumbnail to be downloaded or redraws once the
 * downloaded URL matches this preset. Selecting the tile runs a network check and then a
 * disclaimer check before launching the setup app. The launch sends a payload with the style, the
 * layout data and the component to return to; PostOnLaunch asks for the layout data to be cached
 * if it was missing.
 */
namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    using global::System.Collections.Generic;
    using Tizen.NUI;
    using Tizen.TV.ScreenOnScreen.MVLaunchData;
    using Tizen.TV.ScreenOnScreen.MVPreviewData;
    using Tizen.TV.Service.CoBA.BPI;
    using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Core.Util;

    internal class CompMultiScreenPresetTile : Component
    {
        public static readonly string CLASS_ID = "d/multiscreen.recommended.tile";

        private const string TEXT_STYLE = "Style";
        private const string TEXT_LAYOUT_DATA = "LayoutData";
        private const string RETURN_COMPONENT_ID = "ReturnComponentID";

        /// <summary>
        /// Preset record for this tile. UpdateIfChanged replaces it with the data control's current
        /// copy, and the element keeps and refreshes its own reference separately.
        /// </summary>
        private global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl.PresetData.Rsp.Presets myData;
        private string instanceId;

        private Timer timer = null;

        /// <summary>
        /// Built again on each launch in LaunchMultiviewSetupApp.
        /// </summary>
        private Dictionary<string, string> payLoad = null;
        /// <summary>
        /// Layout string from the most recent launch. PostOnLaunch reads it after the launch to
        /// decide whether to request the layout cache.
        /// </summary>
        private string data = string.Empty;

        public CompMultiScreenPresetTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Error("[MVP] Construct CompMultiScreenPresetTile");
            // The instance id is the preset key. The same id is used later for the accelerator
            // info and the layout lookup.
            myData = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().GetDataById(instanceId);
            Elements = new Element[]
                    {
                        new CompMultiScreenPresetTileElement(this, myData)
                    };
            CurrentElement = Elements[0];

            this.instanceId = instanceId;
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            // Priority is fixed at 0. Whether the tile takes focus depends only on the shared flag
            // for the Recommend preview layer.
            priority = 0;
            return MVPreviewWantToFocusManager.GetValue(PreviewLayerType.Recommend);
        }

        public override string ContentType()
        {
            return "multiview";
        }

        public override string ContentInfo()
        {
            return "com.quavilor.tv.multiviewsetupapp";
        }

        public override string AcceleratorType()
        {
            return "Preset";
        }

        public override string AcceleratorInfo()
        {
            // For example, instance id "p1" gives "Preset,p1".
            return "Preset," + instanceId;
        }

        public override string AcceleratorSectionInfo()
        {
            return "Preset";
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenPresetTile(parent, instanceId);
        }

        public void UpdateIfChanged(string srcUrl = "")
        {
            FSLogger.Error("[MVP] UpdateIfChanged srcUrl:[" + srcUrl + "]");
            // An empty srcUrl means a general refresh. A missing or absent thumbnail triggers a
            // download request. If the file already exists, only myData is refreshed and no redraw
            // happens here.
            if (string.IsNullOrEmpty(srcUrl))
            {
                // update all and request download
                myData = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().GetDataById(myData.id);
                string path = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().GetThumbnailPath(myData.thumbnail);
                if (string.IsNullOrEmpty(path) || Common.CheckIfExistImage(path) == false)
                {
                    // request download
                    Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().RequestToDownloadImage(myData.thumbnail);
                    // Drawing waits for a later call that carries the downloaded thumbnail URL.
                    return;
                }
            }
            else
            {
                myData = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().GetDataById(myData.id);
                // Downloads finish for all tiles. Only a URL equal to this preset's thumbnail
                // causes a redraw, and other URLs are ignored.
                if (myData.thumbnail.Equals(srcUrl))
                {
                    FSLogger.Error("[MVP] Need to Update. [" + instanceId + "]");
                    UpdateElements();
                }
            }
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.Error("[MVP] OnSelected CompMultiScreen Tile");

            // A true result from Message.Show stops the launch. The network check runs first and
            // the disclaimer check runs second.
            if (Message.Show(Message.Type.NetworkDisable, DB.PACKAGE_NAME))
            {
                FSLogger.Debug("[MVP] NetworkDisable return");
            }
            else
            {
                FSLogger.Debug("[MVP] Network OK!!");
                if (Message.Show(Message.Type.DisclaimerWarning, DB.PACKAGE_NAME))
                {
                    FSLogger.Debug("[MVP] DisclaimerWarning return");
                }
                else
                {
                    LaunchMultiviewSetupApp();
                    FSLogger.Error("[MVP] com.quavilor.tv.multiscreen launch setup app done");
                }
            }
        }

        private void LaunchMultiviewSetupApp()
        {
            FSLogger.Error("[MVP] LaunchMultiviewSetupApp");
            // A fresh dictionary is needed because Dictionary.Add throws on duplicate keys, which
            // would happen if the keys from an earlier launch were still present.
            payLoad = new Dictionary<string, string>();
            payLoad.Add(TEXT_STYLE, myData.id);
            data = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().GetLayoutDataByPresetId(instanceId);

            // When no layout data exists, the LayoutData key is left out. PostOnLaunch then
            // requests that the layout be cached.
            if (string.IsNullOrEmpty(data))
            {
                FSLogger.Error("[MVP] Fail to get LayoutData:[" + myData.id + "]");
            }
            else
            {
                payLoad.Add(TEXT_LAYOUT_DATA, data);
            }

            // The component to return to is optional. The key is added only when the ancestor
            // search finds one.
            Component retComponent = GetReturnComponentId();
            if (retComponent != null)
            {
                payLoad.Add(RETURN_COMPONENT_ID, retComponent.ID);
            }

            payLoad.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            var facade = new CompMultiScreenAppLaunchFacade(payLoad, MVLaunchBy.RecommendFA, this);
            // PostOnLaunch is passed as the callback to run after the launch.
            facade.LaunchMVSetupApp(this.PostOnLaunch);
        }

        private Component GetReturnComponentId()
        {
            // Walks up from the parent. The first ancestor whose class id is "d/multiscreen" is
            // used, and the result is null if there is none.
            for (Component ret = Parent; ret != null; ret = ret.Parent)
            {
                FSLogger.Error("GetReturnComponentId [" + ret.ID + "]");
                if (ret.ClassID == "d/multiscreen")
                {
                    return GetChildComponent(ret);
                }
            }
            return null;
        }

        /// <summary>
        /// Descends through the first visible child at each level until it reaches a component with
        /// no children. For example, a multiscreen root with children [hidden A, visible B having
        /// no children] returns B. A level whose children are all hidden gives null.
        /// </summary>
        private Component GetChildComponent(Component component)
        {
            FSLogger.Error("GetChildComponent [" + component.ID + "]");
            if (component.ChildAll() == null ||
                component.ChildAll().Count == 0)
            {
                FSLogger.Error("Find! GetChildComponent [" + component.ID + "]");
                return component;
            }

            foreach (Component child in component.ChildAll().OrEmptyIfNull())
            {
                if (child.Visible)
                    return GetChildComponent(child);
            }
            return null;
        }

        private void PostOnLaunch()
        {
            FSLogger.Error("[MVP] PostOnLaunch");
            // Checks the layout string saved by the launch that triggered this callback.
            if (string.IsNullOrEmpty(data))
            {
                FSLogger.Error("[MVP] LayoutData is empty. RequestMVPresetLayout");
                Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().RequestMVPresetLayoutDataCache(myData.id);
            }
        }
    }

    /// <summary>
    /// Renders one preset tile. It re-reads the preset record from the data control on every
    /// Update, so the title and thumbnail follow the cache rather than the record passed to the
    /// constructor.
    /// </summary>
    internal class CompMultiScreenPresetTileElement : Element
    {
        private string PreviewId
        {
            get;
            set;
        }

        private global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl.PresetData.Rsp.Presets myData
        {
            get;
            set;
        }

        public CompMultiScreenPresetTileElement(Entity parent, global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl.PresetData.Rsp.Presets myData)
            : base(parent, null)
        {
            // The parent's instance id is used only in log output.
            PreviewId = parent.InstanceID;
            this.myData = myData;
        }

        public override void Update()
        {
            FSLogger.Error("[MVP] Update " + PreviewId);
            // The UI JSON is rebuilt from the current cache each time Update runs.
            UIJson = UIData();
        }

        private string UIData()
        {
            var resource = new ResourceMultiScreen();

            // get latest title from cache
            myData = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().GetDataById(myData.id);

            // get latest thumbnail
            string image = Singleton<global::CompMultiScreen.CompMultiScreen.Control.MVPresetDataControl>.GetInstance().GetThumbnailPath(myData.thumbnail);

            // The thumbnail is passed as a local path resolved from the record's thumbnail URL.
            return resource.RecommendedData(myData.title, myData.subTitle, image);
        }
    }
}
