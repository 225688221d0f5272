/*
 * Shows one saved multiview layout as a home-screen tile and, when the tile is selected, launches
 * the multiview app with that layout. The tile component looks up its saved data by instance id
 * when it is built. On Run it works out whether to show the tile from the rotation state, the
 * Android provider check and the apps in the layout, and it subscribes to rotation and config
 * changes that repeat that check. Selection goes through network, disclaimer, graphic zoom and
 * rotation gates. If auto rotation is on and the screen orientation differs from the layout's, it
 * asks for a rotation and launches only when the rotation-done event reports success. The element
 * class builds the tile's context menu and UI JSON from the same saved data, which it reads again
 * by instance id on every update.
 */
using System;
using System.Collections.Generic;
using CompMultiScreen.CompMultiScreen.Common;
using CompMultiScreen.CompMultiScreen.Control;
using MSView.Controls;
using ResourceMultiScreen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using Tizen.TV.DownloadableApplications;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /// <summary>
    /// Tile component for one saved layout; as an IAdditionalConfigStrListener it receives config
    /// string changes through OnChange.
    /// </summary>
    class CompMultiScreenSavedTile : Component, IAdditionalConfigStrListener
    {
        public static readonly string CLASS_ID = "d/multiscreen.saved.tile";
        private const string SOURCE_TYPE_KEY = "sourcetype";
        private const string SERVICE_ID_KEY = "serviceid";
        private const string MAJOR_CH_KEY = "major";
        private const string MINOR_CH_KEY = "minor";
        /// <summary>
        /// Saved layout fetched once in the constructor; null when no saved entry matches the
        /// instance id, which hides the tile and makes the layout checks return false.
        /// </summary>
        private MMOSaveData myData = null;
        private string instanceId;

        /// <summary>
        /// Set by UpdateNetworkConnectionCheckFlag and read by OnSelected to decide whether the
        /// network warning check runs.
        /// </summary>
        bool needToCheckNetworkConnection = false;
        bool isFocused = false;

        /// <summary>
        /// Cached copy of Common.IsAndroidServiceProviderPass, so OnChange recomputes visibility
        /// only when the value actually flips.
        /// </summary>
        bool isAndroidServiceProviderPass = true;
        public CompMultiScreenSavedTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[MVP] Construct CompMultiScreenSavedTile");
            // The tile has exactly one element, which also becomes the current element.
            this.Elements = new Element[] { new CompMultiScreenSavedTileElement(this) };
            this.CurrentElement = this.Elements[0];
            this.instanceId = instanceId;
            myData = MMODataControl.GetInstance().GetDataByName(instanceId);
            isAndroidServiceProviderPass = Common.IsAndroidServiceProviderPass;
            FSLogger.Error("[MVP] " + instanceId + "'s Data : " + myData);
        }

        /// <summary>
        /// Visibility and the network flag are computed from the current state first; later
        /// rotation changes arrive through the event until OnExit removes the handler.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            UpdateVisibility(AutoRotationControl.GetInstance().GetRotationState());
            UpdateNetworkConnectionCheckFlag();
            AutoRotationControl.GetInstance().OnChangeRotationState += OnChangeRotationState;
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged("db/cncontentbrowser/mango_register", this);
        }

        /// <summary>
        /// Ignores every key except the mango_register config; for that key it recomputes
        /// visibility only if the provider flag differs from the cached value.
        /// </summary>
        public void OnChange(String key, String changedValue)
        {
            FSLogger.Error("[MVP] OnChange Key:" + key + " value:" + changedValue);
            if (!"db/cncontentbrowser/mango_register".Equals(key))
            {
                return;
            }
            if (!(isAndroidServiceProviderPass == Common.IsAndroidServiceProviderPass))
            {
                isAndroidServiceProviderPass = Common.IsAndroidServiceProviderPass;
                UpdateVisibility(AutoRotationControl.GetInstance().GetRotationState());
            }
        }

        private void OnChangeRotationState(MSView.Controls.RotationState rotationState)
        {
            UpdateVisibility(rotationState);
        }

        /// <summary>
        /// Hidden when there is no saved data, when the layout holds an Android app and the
        /// provider check fails, or when the screen is portrait, the model lacks multi-HDMI
        /// portrait support and the layout uses two or more viewer sub-apps; otherwise visible.
        /// UpdateAll runs only when data exists.
        /// </summary>
        private void UpdateVisibility(RotationState rotationState)
        {
            FSLogger.Error(String.Format("[MVP] UpdateVisibility rotationState:[{0}]", rotationState));
            if (myData == null)
            {
                this.Visible = false;
            }
            else
            {
                if (IsMyDataIncludeAndroidApp() && !Common.IsAndroidServiceProviderPass)
                {
                    this.Visible = false;
                }
                else if(rotationState == RotationState.Portrait && !Common.IsMultiHDMISupportOnPortrait() && IsMyDataIncludeMultiSource())
                {
                    FSLogger.Error("This model does not support MultiSource in Portrait screen. Change to visible FALSE");
                    this.Visible = false;
                }
                else
                {
                    this.Visible = true;
                }
                UpdateAll();
            }
        }

        /// <summary>
        /// Returns true at the first app whose store or app id lookup reports the Android app type;
        /// apps with no lookup result count as non-Android.
        /// </summary>
        private bool IsMyDataIncludeAndroidApp()
        {
            if (myData == null)
            {
                return false;
            }
            foreach (MMOSaveItem item in myData.applist)
            {
                FSLogger.Info(item.appid != null ? item.appid : "");
                DownloadableApp downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(item.appid);
                if (downloadableApp != null && downloadableApp.AppType == DownloadableApp.AppsType.ANDROIDAPP)
                {
                    FSLogger.Info("Android app is included");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts apps whose id is in the TVViewerSubAppList and returns true as soon as the count
        /// passes one; e.g. [viewerA, other, viewerB] gives 1 after the first item and 2 after the
        /// third, so true, while a single viewer app gives false.
        /// </summary>
        private bool IsMyDataIncludeMultiSource()
        {
            if (myData == null)
            {
                FSLogger.Error("MyData is null.");
                return false;
            }
            int viewerAppcount = 0;
            foreach (MMOSaveItem item in myData.applist)
            {
                if (Globals.TVViewerSubAppList.Contains(item.appid))
                {
                    viewerAppcount = viewerAppcount + 1;
                }
                if (viewerAppcount > 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the layout's app ids, drops those that need no network, and sets the flag when
        /// any remain; e.g. [x, y] with only x listed as no-network leaves [y], so the flag is
        /// true.
        /// </summary>
        private void UpdateNetworkConnectionCheckFlag()
        {
            // With no data or app list the flag keeps its previous value, which starts out false.
            if (myData != null && myData.applist != null)
            {
                try
                {
                    List<string> tmpListAppIdList = new List<string>();
                    
                    foreach (MMOSaveItem item in myData.applist)
                    {
                        tmpListAppIdList.Add(item.appid);
                        FSLogger.Error("[MVP] [" + InstanceID + "]: " + item.appid);
                    }
                    
                    tmpListAppIdList.RemoveAll(appid => Globals.NoNetworkCompositionAppIDList.Contains(appid));

                    needToCheckNetworkConnection = tmpListAppIdList.Count > 0;
                    FSLogger.Error(String.Format("[MVP] [{0}] Need to check Network:[{1}]", InstanceID, needToCheckNetworkConnection));
                }
                catch (Exception e)
                {
                    // On an exception the flag also keeps its previous value.
                    FSLogger.Error("Exception: " + e.Message);
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Removes the rotation handler added in Run.
            AutoRotationControl.GetInstance().OnChangeRotationState -= OnChangeRotationState;
        }

        /// <summary>
        /// Priority is always 0; whether the tile wants focus depends only on the shared
        /// want-to-focus value for the saved layer.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            priority = 0;
            return MVPreviewWantToFocusManager.GetValue(PreviewLayerType.SAVED_LAYER);
        }

        public override string ContentType()
        {
            return "multiview";
        }

        public override string ContentInfo()
        {
            return "com.quavilor.tv.multiscreen";
        }

        public override string AcceleratorType()
        {
            return "Saved";
        }

        public override string AcceleratorInfo()
        {
            // E.g. instance id "3" gives "Saved,3".
            return "Saved," + instanceId;
        }

        public override string AcceleratorSectionInfo()
        {
            return "Saved";
        }

        /// <summary>
        /// Factory that builds a tile for the given instance id.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenSavedTile(parent, instanceId);
        }

        public override void OnUnfocused(Element element)
        {
            FSLogger.Error("OnUnfocused");
            isFocused = false;
            base.OnUnfocused(element);
        }

        public override void OnFocused(Element element)
        {
            FSLogger.Error("OnFocused");
            isFocused = true;
            base.OnFocused(element);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.Info("[MVP] OnSelected CompMultiScreen Tile");
            // A true result from Message.Show is taken as a shown warning, and selection stops
            // there; the network warning is checked only when the layout has apps that need a
            // network.
            if (needToCheckNetworkConnection && Message.Show(Message.Type.NETWORK_WARINING, DB.PACKAGE_NAME, true))
            {
                FSLogger.Debug("[MVP] NetworkDisable return");
                return;
            }

            FSLogger.Debug("[MVP] Network OK!!");
            // The disclaimer check runs on every selection that gets past the network check.
            if (Message.Show(Message.Type.NETWORK_DISCLAIMER_WARNING, DB.PACKAGE_NAME, true))
            {
                FSLogger.Debug("[MVP] DisclaimerWarning return");
                return;
            }

            // With graphic zoom on, only a toast is shown; nothing is launched, and no pause or
            // KPI is sent.
            if (IsGraphicZoomEnabled())
            {
                string msg = ResourceMultiScreen.Text(ResourceMultiScreen.ToastPopupType.UNSUPPORTED_ZOOM);
                ToastPopupControl.GetInstance().ShowToastPopup(msg, 3);
            }
            else if (MVKeyControl.GetInstance().IsPressedRotationKey || AutoRotationControl.GetInstance().CheckRotatingState())
            {
                FSLogger.Error("Do not run multiview while rotating");
            }
            else
            {
                // With auto rotation off, the layout launches directly, whatever the screen
                // orientation is.
                if (!AutoRotationControl.GetInstance().IsAutoRotaionEnabled())
                {
                    LaunchMultiview();
                }
                else
                {
                    // Orientation mismatch, either a portrait screen with a landscape layout or a
                    // landscape screen with a vertical layout: request rotation toward the
                    // layout's orientation and defer the launch to OnChangeDone.
                    if ((AutoRotationControl.GetInstance().GetRotationState() == RotationState.Portrait && !myData.isVerticalState)
                        || (AutoRotationControl.GetInstance().GetRotationState() == RotationState.Landscape && myData.isVerticalState))
                    {
                        AutoRotationControl.GetInstance().SendRotationVirtualKey(myData.isVerticalState);
                        AutoRotationControl.GetInstance().OnChangeRotationStateDone += OnChangeDone;
                    }
                    else
                    {
                        LaunchMultiview();
                    }
                }
                // The pause request and the KPI select are sent as soon as the launch or rotation
                // request has been made, even when the launch itself is deferred.
                FSLogger.Error("[MVP] com.quavilor.tv.multiscreen launchapp done");
                Common.RequestPauseByMVState(this);
                KPIManager.SendSelect(this);
            }
        }

        private static bool IsGraphicZoomEnabled()
        {
            int isEnable = 0;
            FSConfigAdapter.GetInstance().GetConfigInt("memory/menu/system/accessibility/graphiczoom", out isEnable);
            FSLogger.Error(String.Format("[MVP] IsGraphicZoomEnabled isEnable:{0}", isEnable));
            // Any nonzero config value counts as enabled.
            return isEnable == 0 ? false : true;
        }

        /// <summary>
        /// Launches only if the rotation succeeded; the handler removes itself either way, so a
        /// later rotation-done event does not launch again.
        /// </summary>
        private void OnChangeDone(Boolean rotateSuccess)
        {
            FSLogger.Error(String.Format("[MVP] OnChangeDone {0}", rotateSuccess));
            if (rotateSuccess)
            {
                LaunchMultiview();
            }
            AutoRotationControl.GetInstance().OnChangeRotationStateDone -= OnChangeDone;
        }

        /// <summary>
        /// Shape serialized into LaunchData; e.g. index 2 becomes {"index":"2"}.
        /// </summary>
        private class Saved
        {
            public string index { get; set; }
        }

        private void LaunchMultiview()
        {
            FSLogger.Error("[MVP] LaunchMultiview");
            Dictionary<string, string> payLoad = new Dictionary<string, string>();
            // The launch data carries the layout's position in the saved list, so the launch is
            // abandoned when the data is no longer found (-1).
            int DataIndex = MMODataControl.GetInstance().GetDataIndex(myData);
            if (DataIndex == -1)
            {
                FSLogger.Error("[MVP] Fail to get mydata's index");
                return;
            }
            FSLogger.Error(String.Format("[MVP] Data index:[{0}]", DataIndex));
            Saved saved = new Saved();
            saved.index = DataIndex.ToString();
            payLoad.Add("LaunchBy", "SavedPreview");
            payLoad.Add("LaunchData", Newtonsoft.Json.JsonConvert.SerializeObject(saved));
            payLoad.Add("__K_EX_FORCE_BOOST", "enable");
            payLoad.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");

            FSLogger.Error("=====================================================");
            // The boost request is sent before the launch call is scheduled.
            LaunchBooster.BoostRequestByAppId("com.quavilor.tv.multiscreen");
            FSLogger.Error("=====================================================");

            try
            {
                // The launch is handed to FSParallelThread.Task; the catch below logs exceptions
                // raised by that call.
                FSParallelThread.Task((o) =>
                {
                    AppLauncher.LaunchApp("com.quavilor.tv.multiscreen", payLoad, false);
                    return null;
                },
                 null, false, 5000);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Fail to launch Multiscren. Error : " + e.Message);
            }
        }

        /// <summary>
        /// Returns true only when the multiscreen info JSON has mode "off"; a null string, a parse
        /// error or a missing "mode" field (its ToString throws inside the inner try) all end in
        /// false.
        /// </summary>
        private bool m_IsMultiViewOff()
        {
            FSLogger.Error("[MVP] m_IsMultiViewOff");
            try
            {
                string result = Vconf.GetString("memory/multiscreen/info");

                if (result == null)
                {
                    FSLogger.Error("[MVP] Fail to get memory/multiscreen/info");
                    return false;
                }
                try
                {
                    JObject jobject = JObject.Parse(result);
                    string mode = jobject["mode"].ToString();
                    FSLogger.Error("[MVP] mode : " + mode);

                    if (mode != null && mode.Equals("off"))
                        return true;
                    else
                        return false;
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Fail to parse json. error " + e.Message);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Fail to get memory/multiscreen/info. error " + e.Message);
            }
            return false;
        }
    }

    /// <summary>
    /// Element for the saved tile; it supplies the context menu and the UI JSON.
    /// </summary>
    class CompMultiScreenSavedTileElement : Element
    {
        /// <summary>
        /// Declared with new, so it hides an inherited member named JsonData.
        /// </summary>
        new private class JsonData
        {
            public string title { get; set; }

            public string subtitle { get; set; }

            public string focused_icon { get; set; }

            public string unfocused_icon { get; set; }

            public string type { get; set; }

            public JObject extension { get; set; }
        }

        /// <summary>
        /// Created once in the constructor and added back to the menu on every update.
        /// </summary>
        private DeleteMenuItem deleteMenuItem;
        private DeleteAllMenuItem deleteAllMenuItem;

        private string PreviewId { get; set; }

        public CompMultiScreenSavedTileElement(Entity parent) : base(parent, null)
        {
            // Uses the parent's instance id, the same key the tile uses to find its saved data.
            PreviewId = parent.InstanceID;
            this.Menu = new List<MenuItem>();
            deleteMenuItem = new DeleteMenuItem(PreviewId);
            deleteAllMenuItem = new DeleteAllMenuItem();
        }

        /// <summary>
        /// The menu is rebuilt before the UI JSON is regenerated.
        /// </summary>
        public override void Update()
        {
            UpdateMenuItems();
            UIJson = UIData();
        }

        /// <summary>
        /// Clears and rebuilds the menu; delete-all is offered only when more than one layout is
        /// saved, e.g. a count of 1 gives [delete] and a count of 3 gives [deleteAll, delete].
        /// </summary>
        private void UpdateMenuItems()
        {
            FSLogger.Error("UpdateMenuItems id:[" + PreviewId + "]");
            if (this.Menu == null)
            {
                FSLogger.Error("Menu is null.");
                this.Menu = new List<MenuItem>();
            }
            this.Menu?.Clear();
            if (MMODataControl.GetInstance().GetSavedDataCount() > 1)
            {
                this.Menu?.Add(deleteAllMenuItem);
            }
            this.Menu?.Add(deleteMenuItem);
        }

        private string UIData()
        {
            ResourceMultiScreen res = new ResourceMultiScreen();
            // Read again by name on each update, so the tile reflects the current saved data
            // rather than the tile's cached copy.
            MMOSaveData mmoRecentData = MMODataControl.GetInstance().GetDataByName(PreviewId);
            if (mmoRecentData != null)
            {
                string mmodata = Newtonsoft.Json.JsonConvert.SerializeObject(mmoRecentData);
                // A vertical layout selects the portrait saved layer; otherwise the landscape one.
                ResourceMultiScreen.UIType UIType = mmoRecentData.isVerticalState ? ResourceMultiScreen.UIType.SAVED_LAYER_PORTRAIT : ResourceMultiScreen.UIType.SAVED_LAYER_LANDSCAPE;
                ResourceMultiScreen.TitleShowType title = ResourceMultiScreen.TitleShowType.ALWAYS_DYNAMIC;
                return res.Data(UIType, PreviewId, mmodata, title);
            }
            else
            {
                FSLogger.Error("GetRecentData fail.");
                // With no saved data, the landscape layer is used with an empty id and null data.
                return res.Data(ResourceMultiScreen.UIType.SAVED_LAYER_LANDSCAPE, string.Empty, null, ResourceMultiScreen.TitleShowType.ALWAYS_DYNAMIC);
            }
        }
    }
}
