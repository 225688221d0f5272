/*
 * Represents one app tile in the multiscreen apps layer, keyed by its instance id (a store id).
 * The constructor reads that id's preview data from the PreviewManager singleton, taking the title
 * from it and deserializing the same string into launch data, and hides Android apps.
 * TileElement.Update turns the preview data into UIJson, rebuilding it from web-app or package
 * info when fields are missing. OnSelected runs a series of checks and then launches the app. A
 * successful launch sets a flag that the next OnUnfocused consumes to queue a recent-app update.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Android.Utils;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Newtonsoft.Json.Linq;
using CompMultiScreen.CompMultiScreen.Common;
using MSView.Controls;
using Tizen.TV.ScreenOnScreen.AppData.RecentApps;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    class CompMultiScreenAppTile : Component
    {
        /// <summary>
        /// The layer list passes this id to ComponentID together with each supported app's store id
        /// to build child entries.
        /// </summary>
        public static readonly string CLASS_ID = "s/multiscreen.apps.layer.tile";

        private PreviewManager pm = null;
        /// <summary>
        /// Stays null when the preview data is null or cannot be deserialized, so
        /// AcceleratorSectionInfo then returns null.
        /// </summary>
        private WebAppTileLaunchData launchData = null;
        /// <summary>
        /// Stays null when the data is empty, unparsable or has no "title" key; ContentInfo then
        /// falls back to InstanceID.
        /// </summary>
        private string title = null;
        /// <summary>
        /// Set by a successful launch in OnSelected and cleared by the next OnUnfocused, so each
        /// launch queues only one recent-app update.
        /// </summary>
        private bool needToUpdateAfterHide = false;

        public CompMultiScreenAppTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("[MVP] ");
            pm = PreviewManager.GetInstance();
            Elements = new Element[]
            {
                new TileElement(this)
            };
            CurrentElement = Elements[0];
            // This one preview string feeds both the title and launchData.
            string appData = PreviewManager.GetInstance().Data(instanceId);
            if (!string.IsNullOrEmpty(appData))
            {
                // A parse failure is only logged, and construction continues with title still
                // null.
                try
                {
                    JObject appDataJson = JObject.Parse(appData);
                    JToken value;
                    if (appDataJson.TryGetValue("title", out value))
                    {
                        title = value.ToString();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Exception: " + e.Message);
                }
            }
            launchData = LaunchData(appData);

            // Android-type apps start hidden, and this class never sets Visible back to true.
            DownloadableApp appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(instanceId);
            if (appInfo != null && appInfo.AppType == DownloadableApp.AppsType.Android)
            {
                FSLogger.Info("[MVP] " + ID + " is an android app tile and changed to visible FALSE."
                              + " Only if it should be shown, change the visible directly from PreviewEvent class." );
                Visible = false;
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenAppTile(parent, instanceId);
        }

        /// <summary>
        /// On each Update, rebuilds the tile's UIJson from the parent component's current preview
        /// data.
        /// </summary>
        class TileElement : Element
        {
            public TileElement(Entity parent) : base(parent, null)
            {

            }

            public override void Update()
            {
                // If the parent is not a Component, there is no instance id to look up, so the
                // method does nothing.
                Component parent = Parent as Component;
                if (parent == null)
                {
                    FSLogger.Debug("[MVP] Parent is null.");
                    return;
                }

                try
                {
                    bool fallback = false;
                    JObject json = null;
                    string appData = PreviewManager.GetInstance().Data(parent.InstanceID);
                    FSLogger.Debug("[MVP] " + parent.InstanceID + " --- " + appData);
                    if (!string.IsNullOrEmpty(appData))
                    {
                        json = JObject.Parse(appData);
                        // The type is forced to MVAddPreview. select_loading_time is set to 20
                        // only when graphic zoom is disabled, and default_focus is removed from
                        // the data.
                        json["type"] = "MVAddPreview";
                        if (!Common.IsGraphicZoomEnabled())
                        {
                            json["select_loading_time"] = 20;
                        }
                        json.Remove("default_focus");
                        // A missing key yields null through ?., which counts as empty. For
                        // example, data with a title and focused_icon but no unfocused_icon gives
                        // fallback true.
                        fallback = string.IsNullOrEmpty(json["title"]?.ToString())
                                   || string.IsNullOrEmpty(json["focused_icon"]?.ToString())
                                   || string.IsNullOrEmpty(json["unfocused_icon"]?.ToString());
                        if (fallback)
                        {
                            FSLogger.Error("[" + parent.InstanceID + "] No title|focused_icon|unfocused_icon -> update from FSWebApp!!!");
                        }
                    }
                    // In both the no-data and the fallback case the whole object is replaced, so
                    // any other fields from the preview data are dropped.
                    if (json == null || fallback)
                    {
                        string title, focusedIcon, defaultIcon, version;
                        // The first source is FSWebApp.AddToHome, which supplies the title and
                        // both icons; the version it returns is not used.
                        if (FSWebApp.AddToHome(parent.InstanceID, out title, out focusedIcon, out defaultIcon, out version))
                        {
                            json = new JObject();
                            json.Add("type", "MVAddPreview");
                            if (!Common.IsGraphicZoomEnabled())
                            {
                                json.Add("select_loading_time", 20);
                            }
                            json.Add("focused_icon", focusedIcon);
                            json.Add("unfocused_icon", defaultIcon);
                            json.Add("title", title);
                        }
                        else
                        {
                            FSLogger.Error("Fail to get FSWebAppInfo. instanceID:[" + parent.InstanceID + "]");
                            // The second source is the installed package. If GetPackage gives
                            // null, the icons and title are added with null values.
                            Package package = PackageManager.GetPackage(parent.InstanceID);
                            json = new JObject();
                            json.Add("type", "MVAddPreview");
                            if (!Common.IsGraphicZoomEnabled())
                            {
                                json.Add("select_loading_time", 20);
                            }
                            json.Add("focused_icon", package?.IconPath);
                            json.Add("unfocused_icon", package?.IconPath);
                            json.Add("title", package?.Label);
                        }
                    }
                    // Every path appends the same extension settings. The preview data is added to
                    // with Add rather than assigned by index, so if it already holds an
                    // "extension" key, Add throws and the catch leaves UIJson unchanged.
                    JObject extJson = new JObject();
                    extJson.Add("width", 18);
                    extJson.Add("masking", true);
                    extJson.Add("icon_fit", true);
                    json.Add("extension", extJson);
                    UIJson = json.ToString();
                    FSLogger.Debug("[MVP] UIJson: " + UIJson);
                }
                catch (Exception e)
                {
                    // Any failure here is only logged, and UIJson keeps its previous value.
                    FSLogger.Error("[MVP] parse error - [" + parent.InstanceID + "|" + e.Message + "]");
                }
            }
        }

        public override void OnExit()
        {
            FSLogger.Error("[MVP] OnExit => " + InstanceID);
            base.OnExit();
            // The preview manager reference is dropped after base.OnExit has run.
            pm = null;
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            // Priority is always 0. Whether the tile wants focus is decided by
            // MVPreviewWantToFocusManager for the apps-tile layer type.
            priority = 0;

            return MVPreviewWantToFocusManager.GetValue(PreviewLayerType.MultiScreenAppsTile);
        }

        public override void OnUnfocused(Element element)
        {
            FSLogger.Error("[MVP] OnUnfocused " + InstanceID);
            base.OnUnfocused(element);

            if(needToUpdateAfterHide)
            {
                // The flag is cleared before the update is sent, so the update is queued once per
                // launch. The update is posted at medium priority rather than run inline.
                needToUpdateAfterHide = false;
                FSEventManager.Send<FSEventManager.Object>((_) => Singleton<RecentAppsManager>.GetInstance().SetRecentApp(InstanceID, null), null, FSEventManager.Priority.Medium);
            }
        }

        public override void OnSelected(Element element)
        {
            // Four checks run in order: the popup, the network message, the disclaimer warning and
            // the rotation state. The first one that applies stops the launch.
            base.OnSelected(element);

            if (Ziggo.ShowPopup())
            {
                return;
            }

            if (Message.Show(Message.Type.Network, DB.PACKAGE_NAME, true))
            {
                FSLogger.Debug("[MVP] NetworkDisable return");
                return;
            }
            FSLogger.Debug("[MVP] Network OK!!");

            if (Message.Show(Message.Type.DisclaimerWarning, DB.PACKAGE_NAME, true))
            {
                FSLogger.Debug("[MVP] DisclaimerWarning return");
                return;
            }

            if (Singleton<MVKeyControl>.GetInstance().IsPressedRotationKey
                || Singleton<AutoRotationControl>.GetInstance().CheckRotatingState())
            {
                FSLogger.Error("Do not run multiview while rotating");
                return;
            }

            // The launch request carries this tile's store id and is_grahic_app as the string
            // "false", and it names the apps layer as the launch source.
            JObject jsonData = new JObject();
            jsonData.Add("store_id", InstanceID);
            jsonData.Add("is_grahic_app", "false");
            CompMultiScreenAppLaunchFacade appRunner = new CompMultiScreenAppLaunchFacade(jsonData.ToString(), MVLaunchBy.AppsLayer, this);
            bool ret = appRunner.Launch(PostOnLaunch);

            if (ret)
            {
                // The flag is set only when Launch reports success, so a failed launch does not
                // trigger the recent-app update.
                needToUpdateAfterHide = true;
            }
        }

        /// <summary>
        /// Passed to Launch as its completion callback; it only logs.
        /// </summary>
        private void PostOnLaunch()
        {
            FSLogger.Error("[MVP] PostOnLaunch");
        }

        public override string ContentInfo()
        {
            return title ?? InstanceID;
        }

        public override string ContentType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            // Comes from the section_title of the deserialized preview data, or null when there is
            // no launch data.
            return launchData?.section_title;
        }

        public override string AcceleratorInfo()
        {
            return InstanceID;
        }

        public override string AcceleratorType()
        {
            return "app";
        }

        /// <summary>
        /// Returns null for null input or a JsonException; other exception types pass to the
        /// caller, which here is the constructor.
        /// </summary>
        private WebAppTileLaunchData LaunchData(string data)
        {
            if (data != null)
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<WebAppTileLaunchData>(data);
                }
                catch (Newtonsoft.Json.JsonException e)
                {
                    FSLogger.Error("[MVP]  Json could not be deserialized: " + data);
                    FSLogger.Exception(e);
                }
            }

            return null;
        }
    }
}
