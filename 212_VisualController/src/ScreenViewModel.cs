/*
 * A lazily created singleton that tracks the display orientation, the current top application and
 * the requested screen output type. From these it picks one of eight preallocated screen-info
 * objects as the current one. Most getters and setters delegate to that object or edit its view
 * info in place, so edits made through ScreenViewInfo stay in that object until another is
 * selected. Orientation changes and SetScreenOutputType re-run the selection. The constructor also
 * subscribes to TV source changes in vconf, and Dispose removes that subscription.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.System.DisplayRotator;

using Tizen.TV.Application.Window;
using Tizen.TV.FLUX.Component;

namespace VisualController
{
    internal class ScreenViewModel : IScreenViewModel
    {
        /// <summary>
        /// Stays null until the constructor's SetCurrentScreenInfoBySelf call assigns it, which it
        /// does on every path; every member that dereferences it relies on that.
        /// </summary>
        private DefaultScreenInfo currentScreenInfo = null;
        /// <summary>
        /// Starts as Landscape, so during construction IsPortrait is false and a landscape-family
        /// screen info is selected.
        /// </summary>
        private OrientationType orientationType = OrientationType.Landscape;

        
        /// <summary>
        /// Backing field for Instance, created on first access.
        /// </summary>
        static ScreenViewModel instance;

        public RootLayout Rootlayout { get; set; } = null;
        public MultiscreenInfo LastMultiScreenInfo { get; set; } = null;

        public static ScreenViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    // The first access runs the constructor, which reads vconf and registers the
                    // source-change callback.
                    instance = new ScreenViewModel();
                }
                return instance;
            }
        }

        public RunningState CurrentMode
        {
            get; set;
        } = RunningState.done;

        public ScreenScaleMode CurrentScreenScaleMode
        {
            get; set;
        } = ScreenScaleMode.Normal;

        
        /// <summary>
        /// Each screen info is allocated once and reused, so switching back to a layout returns the
        /// same object with whatever view info was last left in it.
        /// </summary>
        DefaultScreenInfo landscapeScreen = new LandscapeScreenInfo();
        DefaultScreenInfo landscape329Screen = new Landscape329ScreenInfo();
        DefaultScreenInfo landscape219Screen = new Landscape219ScreenInfo();

        DefaultScreenInfo portraitScreen = new PortraitScreenInfo();

        DefaultScreenInfo semiPortraitScreen = new SemiPortraitScreenInfo();
        DefaultScreenInfo semiPortrait329Screen = new SemiPortrait329ScreenInfo();
        DefaultScreenInfo semiPortrait219Screen = new SemiPortrait219ScreenInfo();

        DefaultScreenInfo mixPortraitScreen = new MixPortraitScreenInfo();

        /// <summary>
        /// The last requested output type; the TV viewer branch of SetCurrentScreenInfoBySelf reads
        /// it to keep a Landscape_329 or Landscape_219 choice across orientation changes.
        /// </summary>
        ScreenOutputType screenOutputType = ScreenOutputType.Landscape;

        /// <summary>
        /// Empty until InitTopAppId runs, and InitTopAppId acts only while it is empty.
        /// </summary>
        private string topAppId = "";
        /// <summary>
        /// Unknown means not yet checked; GetInstalledBGApp replaces it with a cached result.
        /// </summary>
        private BackgroundApps backgroundApp = BackgroundApps.Unknown;

        private string currentTVSSource = "";

        private ScreenViewModel()
        {
            // Must run before InitTopAppId, which may read LastMultiScreenInfo.off_appid;
            // SetMultiscreenInfo guarantees that object is non-null.
            SetMultiscreenInfo();
            InitTopAppId();
            
            SetCurrentScreenInfoBySelf();

            UpdateTVSStatus();
            // The callback re-reads the source on every change of the key; Dispose unregisters it.
            Vconf.NotifyKeyChanged(VconfKeys.TVS_CURRENT_SOURCE, OnTVSStateChanged, IntPtr.Zero);
        }
        private void OnTVSStateChanged(IntPtr node, IntPtr userData)
        {
            UpdateTVSStatus();
        }
        private void UpdateTVSStatus()
        {
            // Any failure while reading or parsing is only logged, and currentTVSSource keeps its
            // previous value.
            try
            {
                JObject jObject = JsonUtil.GetJsonObjectFromString(Utils.GetVconfString(VconfKeys.TVS_CURRENT_SOURCE));
                currentTVSSource = JsonUtil.GetJsonValueStringByKey(jObject, "uuid");
            }
            catch (Exception e)
            {
                LOG.E("Exception: " + e.Message);
            }
        }

        public bool IsCurrentTVSource()
        {
            // An exact, case-sensitive comparison against the value stored by UpdateTVSStatus.
            if(currentTVSSource == "SOURCE_TYPE_TV")
            {
                return true;
            }
            return false;
        }

        private void SetMultiscreenInfo()
        {
            string multiscreen_info = Utils.GetVconfString(VconfKeys.MULTISCREEN_INFO);
            LastMultiScreenInfo = JsonConvert.DeserializeObject<MultiscreenInfo>(multiscreen_info);
            // When deserialization yields null, a default instance is substituted so later reads
            // of its fields do not fail.
            if (LastMultiScreenInfo == null)
            {
                LastMultiScreenInfo = new MultiscreenInfo();
            }
            LOG.E($"{LastMultiScreenInfo}");

        }

        /// <summary>
        /// Example: in portrait, a top app in AppList.Vertical gives Portrait and so
        /// portraitScreen; the TV viewer with a previous Landscape_219 keeps it, giving
        /// semiPortrait219Screen in portrait or landscape219Screen in landscape; any other app gets
        /// Portrait in portrait unless it is a forced-fullscreen app, which gets Landscape and so
        /// semiPortraitScreen.
        /// </summary>
        private void SetCurrentScreenInfoBySelf()
        {
            ScreenOutputType type;
            // Always false in landscape, because IsTopAppSupportPortraitScreen checks IsPortrait
            // first.
            if (IsTopAppSupportPortraitScreen())
            {
                type = ScreenOutputType.Portrait;
            }
            else if (topAppId == AppId.TV_VIEWER)
            {
                if (screenOutputType == ScreenOutputType.Landscape_329)
                    type = ScreenOutputType.Landscape_329;
                else if (screenOutputType == ScreenOutputType.Landscape_219)
                    type = ScreenOutputType.Landscape_219;
                else
                    type = ScreenOutputType.Landscape;
            }
            else
            {
                if (IsPortrait() && !IsForceFullscreenApp())
                {
                    type = ScreenOutputType.Portrait;
                }
                else
                {
                    type = ScreenOutputType.Landscape;
                }
            }
            SetScreenOutputType(type);

        }

        private bool IsForceFullscreenApp()
        {
            return VirtualScreenController.Instance.IsForceFullscreenApp(topAppId);
        }

        public BackgroundApps GetInstalledBGApp()
        {
            if (backgroundApp != BackgroundApps.Unknown)
                return backgroundApp;

            // PillarBox is checked first, so it wins when both are installed; None is cached too,
            // so a later install is not detected.
            if (Tizen.TV.Application.AppManagerExtension.IsApplicationInstalled(AppId.PILLAR_BOX))
                backgroundApp = BackgroundApps.PillarBox;
            else if (Tizen.TV.Application.AppManagerExtension.IsApplicationInstalled(AppId.ACTIVE_AMBIENT))
                backgroundApp = BackgroundApps.ActiveAmbient;
            else
                backgroundApp = BackgroundApps.None;

            LOG.E($"set backgroundAppId as {backgroundApp}");

            return backgroundApp;
        }

        /// <summary>
        /// topApp이 없을 경우 초기 세팅
        /// </summary>
        private void InitTopAppId()
        {
            if (String.IsNullOrEmpty(topAppId))
            {
                string fullscreenId = Tizen.TV.Application.AppContextExtension.GetFullscreenApplicationId();
                // A blacklisted fullscreen app is replaced by off_appid from the multiscreen info;
                // either way the chosen id is written to VS_TOP_APP_ID.
                if (AppList.BlackListMainVS.Contains(fullscreenId))
                {
                    topAppId = LastMultiScreenInfo.off_appid;
                    LOG.E("FullScreenId : " + fullscreenId + " -> Set TopApp to " + topAppId);
                }
                else
                {
                    LOG.E("Set TopApp to " + fullscreenId);
                    topAppId = fullscreenId;
                }
                Utils.SetVconfString(VconfKeys.VS_TOP_APP_ID, topAppId);
            }
        }

        public bool IsTopAppSupportPortraitScreen()
        {
            if(!IsPortrait())
            {
                return false;
            }
            return AppList.Vertical.Contains(GetTopAppId());
        }

        /// <summary>
        /// Returns the view info held by the current screen info, so the setters below modify that
        /// object directly.
        /// </summary>
        public ViewInfo ScreenViewInfo => currentScreenInfo.viewInfo;

        public void SetScreenOutputType(ScreenOutputType type)
        {
            LOG.E($"SetScreenOutputType: {type}");
            // Stored before selection because SetLandscapeScreenInfo and SetPortraitScreenInfo
            // switch on this field. The same type maps differently by orientation: Landscape gives
            // landscapeScreen in landscape but semiPortraitScreen in portrait.
            screenOutputType = type;
            if (IsPortrait())
            {
                SetPortraitScreenInfo();
            }
            else
            {
                SetLandscapeScreenInfo();
            }
        }

        private void SetLandscapeScreenInfo()
        {
            // Mix, Portrait and any other unlisted type fall to landscapeScreen.
            switch (screenOutputType)
            {
                case ScreenOutputType.Landscape_329:
                    currentScreenInfo = landscape329Screen;
                    break;
                case ScreenOutputType.Landscape_219:
                    currentScreenInfo = landscape219Screen;
                    break;
                default:
                    currentScreenInfo = landscapeScreen;
                    break;
            }
        }

        private void SetPortraitScreenInfo()
        {
            // Portrait and any other unlisted type fall to portraitScreen.
            switch (screenOutputType)
            {
                case ScreenOutputType.Mix:
                    currentScreenInfo = mixPortraitScreen;
                    break;
                case ScreenOutputType.Landscape:
                    currentScreenInfo = semiPortraitScreen;
                    break;
                case ScreenOutputType.Landscape_219:
                    currentScreenInfo = semiPortrait219Screen;
                    break;
                case ScreenOutputType.Landscape_329:
                    currentScreenInfo = semiPortrait329Screen;
                    break;
                default:
                    currentScreenInfo = portraitScreen;
                    break;
            }
        }

        public ScreenOutputType GetScreenOutputType()
        {
            return screenOutputType;
        }

        public ViewInfo GetDefaultViewInfo()
        {
            return currentScreenInfo.DefaultViewInfo();
        }

        /// <summary>
        /// Writes position and size but leaves the pivot unchanged, unlike SetViewPosition.
        /// </summary>
        public void SetViewInfo(int x, int y, int width, int height)
        {
            ScreenViewInfo.x = x;
            ScreenViewInfo.y = y;
            ScreenViewInfo.width = width;
            ScreenViewInfo.height = height;
        }
        public void SetViewInfo(ViewInfo viewInfo)
        {
            ScreenViewInfo.SetData(viewInfo);
        }
        public void SetViewPosition(int x, int y)
        {
            ScreenViewInfo.x = x;
            ScreenViewInfo.y = y;
            SetPivotPosition(x, y);
        }

        /// <summary>
        /// The pivot is the given position plus half the screen unit size, using integer division.
        /// Example: x = 100 and a unit width of 960 give pivotX = 100 + 480 = 580.
        /// </summary>
        public void SetPivotPosition(int x, int y)
        {
            UnitPosition pos = new UnitPosition(x, y);

            ScreenViewInfo.pivotX = pos.X + GetScreenUnitSize().Width / 2;
            ScreenViewInfo.pivotY = pos.Y + GetScreenUnitSize().Height / 2;
            LOG.E($"pivot X: {ScreenViewInfo.pivotX}, pivot Y: {ScreenViewInfo.pivotY}");
        }

        public UnitSize GetViewSizeByType(ScreenScaleType type)
        {
           return currentScreenInfo.GetScreenUnitSizeByType(type);
        }

        public void SaveCurrentViewInfo()
        {
            // In Loading and FullScreen modes nothing is saved, so the fixed layout does not
            // overwrite the stored view info.
            if (IsFixedScaleMode())
                return;

            currentScreenInfo.SaveViewInfo();
        }

        public ScreenScaleType GetScreenScaleType()
        {
            // In fixed modes the scale comes from the screen info for the mode; otherwise it is
            // the scaleType stored in the view info.
            if(IsFixedScaleMode())
            {
                return currentScreenInfo.GetScaleType(CurrentScreenScaleMode);
            }

            return ScreenViewInfo.scaleType;
        }

        public ScreenScaleType GetMaxScaleType()
        {
            return currentScreenInfo.GetMaxScaleType();
        }

        public ScreenScaleType GetMinScaleType()
        {
            return currentScreenInfo.GetMinScaleType();
        }

        public void SetScreenScaleType(ScreenScaleType type)
        {
            ScreenViewInfo.scaleType = type;
        }

        public UnitSize GetScaleMoveStep(ScreenScaleType? type = null)
        {
            // With no argument, the step for the current view's scaleType is returned.
            return ScreenScale.GetMoveStep(type ?? ScreenViewInfo.scaleType);
        }

        public bool IsCurrentMinScale()
        {
            return currentScreenInfo.IsCurrentMinScale();
        }

        public bool IsCurrentMaxScale()
        {
            return currentScreenInfo.IsCurrentMaxScale();
        }

        public bool IsCurrentFullScreen()
        {
            return CurrentScreenScaleMode == ScreenScaleMode.FullScreen;
        }

        public void SetOrientation(DisplayRotatorOrientation orientation)
        {
            switch (orientation)
            {
                case DisplayRotatorOrientation.Portrait:
                    orientationType = OrientationType.Portrait;
                    break;
                case DisplayRotatorOrientation.Landscape:
                    orientationType = OrientationType.Landscape;
                    break;
                case DisplayRotatorOrientation.PortraitInverse:
                    orientationType = OrientationType.PortraitInverse;
                    break;
                case DisplayRotatorOrientation.LandscapeInverse:
                    orientationType = OrientationType.LandscapeInverse;
                    break;
                default:
                    // For any other value the NUI window orientation decides: a name containing
                    // "Portrait", inverse included, maps to Portrait and everything else to
                    // Landscape.
                    Window.WindowOrientation nuiOrientation = Window.Instance.GetCurrentOrientation();
                    string strOrientation = nuiOrientation.ToString();
                    if (strOrientation.Contains("Portrait"))
                    {
                        orientationType = OrientationType.Portrait;
                    }
                    else
                    {
                        orientationType = OrientationType.Landscape;
                    }
                    break;
            }
            // Re-selects the screen info for the new orientation and the current top app.
            SetCurrentScreenInfoBySelf();
        }
        public void SetOrientation(float angle)
        {
            // Exact float comparisons: only 90, 180 and 270 are recognised; for example 89.9 or
            // 360 becomes Landscape.
            if (angle == 90f)
            {
                orientationType = OrientationType.Portrait;
            }
            else if (angle == 180f)
            {
                orientationType = OrientationType.LandscapeInverse;
            }
            else if (angle == 270f)
            {
                orientationType = OrientationType.PortraitInverse;
            }
            else
            {
                orientationType = OrientationType.Landscape;
            }
            SetCurrentScreenInfoBySelf();
        }

        public OrientationType GetOrientation()
        {
            return orientationType;
        }

        public bool IsPortrait()
        {
            // Inverse portrait counts as portrait for every layout decision.
            return (GetOrientation() == OrientationType.Portrait || GetOrientation() == OrientationType.PortraitInverse);
        }

        public UnitSize GetMaxScreenSize()
        {
            return new UnitSize(currentScreenInfo.MaxUnitWidth, currentScreenInfo.MaxUnitHeight);
        }

        public int GetMaxPixelWidth()
        {
            return currentScreenInfo.MaxPixelWidth;
        }

        public int GetMaxPixelHeight()
        {
            return currentScreenInfo.MaxPixelHeight;
        }

        public int GetMaxUnitWidth()
        {
            return currentScreenInfo.MaxUnitWidth;
        }

        public int GetMaxUnitHeight()
        {
            return currentScreenInfo.MaxUnitHeight;
        }

        public UnitSize GetScreenUnitSize()
        {
            return currentScreenInfo.GetScreenUnitSize();
        }

        public void Dispose()
        {
            LOG.E("Start!");
            // Only removes the vconf subscription; the static instance stays referenced.
            Vconf.IgnoreKeyChanged(VconfKeys.TVS_CURRENT_SOURCE, OnTVSStateChanged);
        }

        public bool SetTopAppId(VirtualScreenApplication app)
        {
            string appId = app.appId;

            // Only 24-bit windows can become the top app; other depths are rejected before the
            // blacklist check.
            if(!(DEFINE.WINDOW_24BIT == app.depth))
            {
                return false;
            }

            if (AppList.BlackListMainVS.Contains(appId))
            {
                return false;
            }

            // Returns true only when the id actually changes. Unlike InitTopAppId, this neither
            // writes vconf nor re-selects the screen info.
            if (topAppId == appId)
            {
                return false;
            }

            LOG.E($"Set TopApp to {appId} (pid: {app.pid})");
            topAppId = appId;
            return true;
        }

        public string GetTopAppId()
        {
            return topAppId;
        }

        public UnitPosition GetPivotPosition()
        {
            /** 
             * 바텀 고정 좌표계
             */
            if (CurrentScreenScaleMode == ScreenScaleMode.Oobe)
            {
                // Bottom-centre pivot; for example, a maximum unit size of 1920×1080 gives (960,
                // 1080).
                return new UnitPosition(GetMaxUnitWidth() / 2, GetMaxUnitHeight());
            }

            /** 
             * 전체화면에서는 DEFINE.ENABLE_BOTTOM_PIVOT에 따라 바텀 또는 화면 중심을 pivot으로 사용
             */
            if (CurrentScreenScaleMode == ScreenScaleMode.FullScreen)
            {
                if (DEFINE.ENABLE_BOTTOM_PIVOT)
                {
                    return new UnitPosition(GetMaxUnitWidth() / 2, GetMaxUnitHeight());
                }
                else
                {
                    return new UnitPosition(GetMaxUnitWidth() / 2, GetMaxUnitHeight() / 2);
                }
            }


            // In any other mode the pivot is the one last stored by SetPivotPosition or
            // SetViewPosition.
            return new UnitPosition(ScreenViewInfo.pivotX, ScreenViewInfo.pivotY);
        }

        public bool IsFixedScaleMode()
        {
            // Loading and FullScreen are the fixed modes: scale comes from the screen info, and
            // SaveCurrentViewInfo skips saving.
            switch (CurrentScreenScaleMode)
            {
                case ScreenScaleMode.Loading:
                case ScreenScaleMode.FullScreen:
                    return true;
                default:
                    break;
            }
            return false;
        }
    }
}
