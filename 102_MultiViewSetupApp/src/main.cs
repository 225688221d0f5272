/*
 * Startup, launch handling and shutdown for a TV multi-view setup app, plus a helper that reads
 * one metadata value from an installed app. Main sets up logging, event, thread, database and
 * download services, then runs Program. OnCreate marks the setup as running in vconf, starts the
 * shared singletons, reads device configuration into MMOConfig statics and MMOContext, and sets
 * the text culture. Each launch request passes through OnAppControlReceived, which parses the
 * Style, LayoutData and ReturnComponentID extras, picks MMO or PRESET, records the launch in
 * MMOContext, and either builds the UI on first use or returns to the layout select page.
 * OnTerminate undoes this and then kills the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application.Utility;
using Tizen.TV.Connectivity.TIM;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using Tizen.TV.Service.Rdm;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using MultiViewSetupApp.Controls;
using MultiViewSetupApp.Utils;

namespace MultiViewSetupApp
{
    /// <summary>
    /// Entry Point of "MultiViewSetupApp"
    /// </summary>
    class Program : FluxApplication
    {
        /// <summary>
        /// Launch options to determine View layout.
        /// </summary>
        public const string LAUNCH_STYLE_KEY           = "Style";
        /// <summary>
        /// Extra-data keys read by OnAppControlReceived. Any other key is logged and ignored.
        /// </summary>
        public const string LAUNCH_LAYOUTDATA_KEY      = "LayoutData";
        public const string LAUNCH_RETURN_COMPONENTID  = "ReturnComponentID";

        /// <summary>
        /// Only this exact Style value selects MMO. Any other Style, including an empty one, is
        /// treated as a preset launch and needs a nonempty LayoutData value.
        /// </summary>
        public const string LAUNCH_STYLE_MMO_VALUE     = "MMO";

        /// <summary>
        /// Get an UI Component
        /// </summary>
        private RootLayout rootLayout = null;

        /// <summary>
        /// Store the running type of instance
        /// </summary>
        private StartStyleEnum runningType = StartStyleEnum.NONE;

        /// <summary>
        /// Flag of the UI is destroyed
        /// </summary>
        private bool isDestroyUI = false;

        /// <summary>
        /// The base application is created with an opaque window.
        /// </summary>
        public Program() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        /// <summary>
        /// Initializes services and settings when the application is created.
        /// </summary>
        protected override void OnCreate()
        {
            FSLogger.Error("OnCreate START");

            try
            {
                // The status set on here is set off again in OnTerminate. A failed write is only
                // logged, so startup still continues.
                Vconf.SetString(MMOConfig.VCONF_MAKEMYOWN_STATUS, MMOConfig.MMO_STATUS_ON);
                Vconf.SetString(MMOConfig.MULTISCREEN_LAST_FOCUED_SOURCE, ""); // To reset the last focused source shared with Settings APP 
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }

            // Each singleton started here is terminated in OnTerminate, and ComponentEntry is
            // cleaned up there.
            ComponentEntry.Initialize();
            Singleton<PresetSaver>.GetInstance().Initailize();
            Singleton<SourceListData>.GetInstance().Initialize();
            Singleton<AutoRotationControl>.GetInstance().Initialize();

            // These reads fill MMOConfig and MMOContext before base.OnCreate and before any launch
            // request, so later code such as SetScreenNumber sees NUM_OF_VIEWS already set.
            GetNumOfViews();
            GetProducetb2bOptionSupport();
            SetSupport4HDMIMultiview();
            // The culture is set before any Resources text is formatted, for example the graphic
            // zoom toast in OnAppControlReceived.
            SetCultureInfo();

            // Cleared so that the first DestroyUI call does its work.
            isDestroyUI = false;

            base.OnCreate();
            FSLogger.Error("OnCreate END");            
        }
        /// <summary>
        /// Handle the received app control event and restart activity if need.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            // Invalid arguments are dropped without exiting, even when no UI exists yet.
            if(false == CheckParamValid(e))
                return;

            // While graphic zoom is on, the app shows a toast and exits on every launch request,
            // even one that arrives after the UI was built.
            if(IsGraphicZoomEnabled())
            {
                FSLogger.Error("GraphicZoom is on. Don't launch multiview");
                string text = string.Format(
                        Resources.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW, 
                        Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
                        Resources.TV_SID_SETTINGS_CCJUL_MAGNIFICATION
                        );
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(text, 3);
                Tizen.Applications.Application.Current.Exit();
                return;
            }

            FSLogger.CheckTime("OnAppControlReceived CallerId:" + e.ReceivedAppControl?.CallerApplicationId);

            // ExtraData has already been checked for null by CheckParamValid.
            AppControl.ExtraDataCollection recvAppControl = e.ReceivedAppControl.ExtraData;

            var style = string.Empty;
            var preset = string.Empty;
            // If TryGet fails, data stays null, and IsNullOrEmpty below treats that like an empty
            // value. The return component ID is stored even when this launch is later rejected.
            foreach (var key in recvAppControl.GetKeys())
            {
                string data;
                recvAppControl.TryGet(key, out data);

                FSLogger.CheckTime("KEY[ " + key + " ] : " + data);
                if (key == LAUNCH_STYLE_KEY)
                {
                    style = data;
                }
                else if (key == LAUNCH_LAYOUTDATA_KEY)
                {
                    preset = data;
                }
                else if (key == LAUNCH_RETURN_COMPONENTID)
                {
                    Singleton<MMOContext>.GetInstance().ReturnComponentID = data;
                }
            }

            // A request with neither Style nor LayoutData exits the app only if no earlier launch
            // was accepted. Otherwise the running UI is kept.
            if (string.IsNullOrEmpty(style) && string.IsNullOrEmpty(preset))
            {
                FSLogger.Error("Abnormal ExtraData received. Ignore.");
                if (this.runningType == StartStyleEnum.NONE)
                {
                    Tizen.Applications.Application.Current.Exit();
                }
                return;
            }

            StartStyleEnum newRunningType = StartStyleEnum.NONE;
            // Traced cases: Style=MMO gives MMO whatever LayoutData holds. Another Style with
            // empty LayoutData shows the server error popup and leaves all state unchanged.
            // Another Style with LayoutData set gives PRESET.
            if (style == LAUNCH_STYLE_MMO_VALUE)
            {
                newRunningType = StartStyleEnum.MMO;
            }
            else
            {
                if (string.IsNullOrEmpty(preset))
                {
                    ShowServerErrorPopup();
                    return;
                }
                else
                {
                    newRunningType = StartStyleEnum.PRESET;
                }
            }

            SetScreenNumber(Singleton<MMOContext>.GetInstance().StartStyle);

            Singleton<MMOContext>.GetInstance().StartStyle = newRunningType;
            Singleton<MMOContext>.GetInstance().PresetID = (newRunningType == StartStyleEnum.PRESET) ? (style) : string.Empty;
            Singleton<MMOContext>.GetInstance().StartLayoutData = preset;
            // The start time and caller are recorded again on every accepted launch.
            Singleton<MMOContext>.GetInstance().StartTime = FSLogger.CurrentUTC();
            Singleton<MMOContext>.GetInstance().CallerId = e.ReceivedAppControl?.CallerApplicationId;

            FSLogger.Error(string.Format("Prev RunningType : {0}, Curr RunningType {1}", this.runningType, newRunningType));

            // The UI is built only on the first valid launch. A later MMO launch while running in
            // MMO style leaves the current page as it is. Any other later launch returns to the
            // layout select page on the existing UI.
            if (this.runningType == StartStyleEnum.NONE)
            {
                CreateUI();
                Singleton<PageControl>.GetInstance().GoLayoutSelectPage();
            }
            else
            if (this.runningType == StartStyleEnum.MMO && newRunningType == StartStyleEnum.MMO)
            {
                FSLogger.Error("Same Type : do nothing");
            }
            else
            {
                Singleton<PageControl>.GetInstance().GoLayoutSelectPage();
            }

            // Updated last, so the branch above compares against the previous accepted launch.
            this.runningType = newRunningType;
        }

        /// <summary>
        /// Check if zoom in / out is set.
        /// </summary>
        /// <returns>true if on, false if off</returns>
        private bool IsGraphicZoomEnabled()
        {
            FSLogger.Error("CheckIfEnableGraphicZoom");
            try
            {
                // Any nonzero value means zoom is on. If the read throws, zoom counts as off and
                // the launch goes ahead.
                int isEnable = 0;
                Vconf.GetInt(MMOConfig.VCONF_GRAPHIC_ZOOM, out isEnable);
                if (isEnable == 0)
                {
                    FSLogger.Error(string.Format("GraphicZoom is Off. isEnable:[{0}]", isEnable));
                    return false;
                }
                else
                {
                    FSLogger.Error(string.Format("GraphicZoom is On. isEnable:[{0}]", isEnable));
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get " + MMOConfig.VCONF_GRAPHIC_ZOOM + ". error " + e.Message);
            }

            return false;
        }        

        /// <summary>
        /// Show Server error popup
        /// </summary>
        private void ShowServerErrorPopup()
        {
            FSLogger.Error("ShowServerErrorPopup");
            // A new popup view is created on each call.
            var popup = new ServerErrorPopupView();            
            popup.ShowPopup();
        }

        /// <summary>
        /// If the vconf language is null, Resources.Culture is left unchanged. A failure while
        /// converting the locale or building the CultureInfo is only logged.
        /// </summary>
        private void SetCultureInfo()
        {
            try
            {
                string menuLanguage = Vconf.GetString(MMOConfig.VCONF_MENU_LANGUAGE);
                if(menuLanguage != null)
                {
                    FSLogger.Error("VCONF_MENU_LANGUAGE: " + menuLanguage);
                    Resources.Culture = new System.Globalization.CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage));
                }
            } catch (Exception e)
            {
                FSLogger.Error("SetCultureInfo Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Only the MMO style sets RequestScreenNumber, to NUM_OF_VIEWS. Every other style leaves
        /// it unchanged.
        /// </summary>
        private void SetScreenNumber(StartStyleEnum startStyle)
        {
            switch (startStyle)
            {
                case StartStyleEnum.MMO:
                    Singleton<MMOContext>.GetInstance().RequestScreenNumber = MMOConfig.NUM_OF_VIEWS;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Traced cases: a custom value of 0 becomes 2. If the force-four file exists, the result
        /// is 4 whatever the custom value, and that file wins over the force-two file. If the
        /// two-screen file alone exists, the result is 2. Any exception also gives 2.
        /// </summary>
        private void GetNumOfViews()
        {
            try
            {
                MMOConfig.NUM_OF_VIEWS = Tizen.TV.System.Config.system_info.GetCustomInt(MMOConfig.FMS_MULTIVIEW_NUM_OF_VIEWS);
                if (MMOConfig.NUM_OF_VIEWS == 0)
                {
                    MMOConfig.NUM_OF_VIEWS = 2;
                }

                if (System.IO.File.Exists(MMOConfig.FORCE_FOURSCREEN))
                {
                    MMOConfig.NUM_OF_VIEWS = 4;
                }
                else if (System.IO.File.Exists(MMOConfig.FORCE_TWOSCREEN))
                {
                    MMOConfig.NUM_OF_VIEWS = 2;
                }

                FSLogger.CheckTime(string.Format("Get NUM_OF_VIEWS {0}", MMOConfig.NUM_OF_VIEWS));
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get NUM_OF_VIEWS FMS err = " + e.Message);
                MMOConfig.NUM_OF_VIEWS = 2;
            }
        }

        /// <summary>
        /// The flag falls back to false when the config read throws.
        /// </summary>
        private void GetProducetb2bOptionSupport()
        {
            try
            {
                MMOConfig.PRODUCT_B2B_OPTION_SUPPORT = Tizen.TV.System.Config.system_info.GetCustomBoolean(MMOConfig.FMS_PRODUCT_B2B_OPTION_SUPPORT);
                FSLogger.CheckTime(string.Format("Get PRODUCT_B2B_OPTION_SUPPORT {0}", MMOConfig.PRODUCT_B2B_OPTION_SUPPORT));
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get PRODUCT_B2B_OPTION_SUPPORT FMS err = " + e.Message);
                MMOConfig.PRODUCT_B2B_OPTION_SUPPORT = false;
            }
        }

        /// <summary>
        /// Runs only on the first accepted launch. The root layout is placed on the window's
        /// default layer before PageControl is initialized.
        /// </summary>
        private void CreateUI()
        {
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            Singleton<PageControl>.GetInstance().Initialize();
            EnableInputRegion();
        }

        /// <summary>
        /// The isDestroyUI flag makes repeated calls do nothing. Pages are terminated before the
        /// root layout is disposed.
        /// </summary>
        private void DestroyUI()
        {
            FSLogger.Error(string.Format("isDestroyUI = {0}", isDestroyUI));
            if (isDestroyUI == true)
            {
                return;
            }
            isDestroyUI = true;

            Singleton<PageControl>.GetInstance().Terminate();

            DisableInputRegion();

            EraseUtil.DisposeAndErase<RootLayout>(ref rootLayout);
        }

        private void EnableInputRegion()
        {
            // The region covers the whole window at its size at the time of the call.
            Rectangle inputRegion = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            Window.Instance.IncludeInputRegion(inputRegion);    // for Window touch event
            Window.Instance.GetCursor().Enable(false);
        }

        private void DisableInputRegion()
        {
            Window.Instance.GetCursor().Disable();
        }

        /// <summary>
        /// Returns false, with a log line, if the event args, the app control, its extra data or
        /// the extra data's key list is null.
        /// </summary>
        private bool CheckParamValid(AppControlReceivedEventArgs e)
        {
            if (e == null)
            {
                FSLogger.Error("AppControlReceivedEventArgs should not be null");
                return false;
            }

            if (e.ReceivedAppControl == null)
            {
                FSLogger.Error("e.ReceivedAppControl is null");
                return false;
            }

            AppControl.ExtraDataCollection recvAppControl = e.ReceivedAppControl.ExtraData;
            if (recvAppControl == null || recvAppControl.GetKeys() == null)
            {
                FSLogger.Error("data or keys are null");
                return false;
            }

            return true;
        }
                
        /// <summary>
        /// MLED support stays false when the config read throws.
        /// </summary>
        private void SetSupport4HDMIMultiview()
        {
            bool enable = false;
            try
            {
                enable = Tizen.TV.System.Config.system_info.GetCustomBoolean(MMOConfig.FMS_MLED_MULTIVIEW_SUPPORT);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get FMS_MULTIVIEW_CASTING_SUPPORT. " + e.Message);
            }
            Singleton<MMOContext>.GetInstance().IsMLEDSupport = enable;
        }

        /// <summary>
        /// Shutdown releases in order: the status flag, the UI, the singletons, ComponentEntry, and
        /// then the download, thread and debug services that Main started.
        /// </summary>
        protected override void OnTerminate()
        {
            FSLogger.Error("OnTerminate");
            Vconf.SetString(MMOConfig.VCONF_MAKEMYOWN_STATUS, MMOConfig.MMO_STATUS_OFF);

            DestroyUI();

            Singleton<PresetSaver>.GetInstance().Terminate();

            Singleton<SourceListData>.GetInstance().Terminate();
            Singleton<AutoRotationControl>.GetInstance().Terminate();

            ComponentEntry.CleanUp();
            FSDownloadManager.Finish();
            FSParallelThread.Finish();
            FSDebug.Finish();
            base.OnTerminate();

            // The current process is killed after base.OnTerminate returns.
            using (System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess())
            {
                p.Kill();
            }
        }

        protected override void OnPause()
        {
            FSLogger.Error("OnPause");
            base.OnPause();
        }

        static void Main(string[] args)
        {
            // This count is passed to FSParallelThread.Initialize.
            int numOfThread = 8;
            // The event manager and logger start first, and every service starts before Run,
            // because OnCreate and later handlers depend on them.
            FSEventManager.Initialize();
            FSLogger.Initialize("com.quavilor.tv.multiviewsetupapp", "MMOSetup", "/run/user/5001/mmosetuplog.txt", "maintainer@mail.example");
            FSDebug.Initialize();
            FSParallelThread.Initialize(numOfThread);
            DB.Initialize("com.quavilor.tv.multiviewsetupapp");
            FSDownloadManager.Initialize(useSemaphore: true);

            Program program = new Program();
            program.Run(args);
            // Dispose runs only if Run returns.
            program.Dispose();
        }
    }
    
    /// <summary>
    /// Reads the multiview minimum-resource value from an installed app's metadata in its
    /// constructor. MultiviewMinResource stays empty if the app, its metadata or the key is
    /// missing, or if anything throws.
    /// </summary>
    internal class AppMetaData
    {
        public string AppID
        {
            get; private set;
        } = string.Empty;

        public string MultiviewMinResource
        {
            get; private set;
        } = string.Empty;

        public AppMetaData(string appid)
        {
            AppID = appid;

            Init();
        }

        private void Init()
        {
            try
            {
                // For IDs with this prefix, AppID is replaced by the web app ID from GetWebAppID.
                // When none is found, AppID becomes empty and the lookup below runs with that
                // empty ID.
                if (AppID.StartsWith(MMOConfig.YOUTUBE_APPID_PREFIX))
                {
                    FSLogger.Error(AppID + " StartsWith " + MMOConfig.YOUTUBE_APPID_PREFIX);
                    AppID = GetWebAppID(AppID);
                }

                ApplicationInfo info = ApplicationManager.GetInstalledApplication(AppID);
                if (info == null)
                {
                    FSLogger.Exception(new Exception("Fail to get App Info"));
                    return;
                }

                // Once info has been obtained, it is disposed on every return path below. An
                // exception thrown after that point skips the Dispose and is only logged.
                if (info.Metadata == null)
                {
                    FSLogger.Error("Metadata is Null");
                    info.Dispose();
                    return;
                }

                FSLogger.Error("info parsing " + AppID);

                if (!info.Metadata.Keys.Contains(MMOConfig.META_MULTIVIEW_MIN_RESOURCE))
                {
                    FSLogger.Error("Metadata doesn't contain min resource");
                    info.Dispose();
                    return;
                }

                // The key was confirmed present above, so this indexer read finds a value.
                this.MultiviewMinResource = info.Metadata[MMOConfig.META_MULTIVIEW_MIN_RESOURCE];
                FSLogger.Error("min resource : " + this.MultiviewMinResource);
                info.Dispose();

            }
            catch (Exception e)
            {
                FSLogger.CheckTime("Error to get Metadata " + AppID + " err : " + e.Message);
            }
        }

        /// <summary>
        /// For youtube, ApplicationId from native app ID is not a real web ApplicationId
        /// To get a real one, we should search using another metadata value which is for web ApplicationId
        /// </summary>
        private string GetWebAppID(string appID)
        {
            // The filter matches installed apps whose metadata under this key equals the native
            // app ID passed in.
            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add("http://quavilor.com/tv/metadata/nativeID", appID);

            FSLogger.Error("Get Web ID Start");
            // The async query is run on the thread pool and blocked on with Result, so the caller
            // waits until the list arrives.
            IEnumerable<Tizen.Applications.ApplicationInfo> output = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
            FSLogger.Error("Get Web ID End");

            foreach (Tizen.Applications.ApplicationInfo info in output)
            {
                FSLogger.Error("Web ApplicationId: " + info.ApplicationId);
                // Only the first matching app is used. If there are no matches, the loop ends and
                // an empty string is returned.
                return info.ApplicationId;
            }

            FSLogger.Error("Failed to find Web ApplicationId");
            return "";
        }
    }
}
