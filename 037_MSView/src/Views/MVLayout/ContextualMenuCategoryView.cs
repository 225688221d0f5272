/*
 * Builds a focusable contextual-menu category tile from a themed image-tile template and reports
 * taps on it as an event that carries the tile's category id. The constructor looks up the
 * template's main image, loads the icon, and wires the tap and focus handlers, which Dispose later
 * detaches. On focus, the background stroke or plane colour is restyled depending on which icon is
 * showing. Two plain types sit beside the tile: ContentData, which pairs an image with a
 * layout-change action, and a set of static tables that map contextual-menu icon paths to text
 * resources and picture-in-picture actions to icon paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MultiScreen.Views;
using MSView.Common;
using MSView.TextResource;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MSView.Views.MVLayout
{
    /// <summary>
    /// Both SetCategoryImage and SetContentCategoryImage write to the same template image, so
    /// whichever is called last decides what the tile shows and whether it is tinted.
    /// </summary>
    internal class ContextualMenuCategoryView : ImageTileBasic
    {
        /// <summary>
        /// Kept as a field so Dispose can unhook the handler and detach the detector from this
        /// view.
        /// </summary>
        private TapGestureDetector tapGestureDetector;
        public string CategoryID { get; set; }

        /// <summary>
        /// Listeners receive only CategoryID, not the tile itself.
        /// </summary>
        public delegate void DelegateTouchEvent(string categoryId);

        public event DelegateTouchEvent OnCategoryTouchEvent;

        /// <summary>
        /// Null when the template has no "MainImage" ImageBox; both image setters then do nothing.
        /// </summary>
        private ImageBox imageBox = null;

        /// <summary>
        /// A category tile: its id, and its icon (a path in the multiscreen package without the
        /// extension, see SetCategoryImage). Taps and the focus are handled as described above.
        /// </summary>
        public ContextualMenuCategoryView(string categoryId, string categoryImage) : base("C_ImageTileBasic_ContextualCategory")
        {
            CategoryID = categoryId;
            // The view name is set to the id as well, so the tile can be found by its category id.
            Name = categoryId;
            Focusable = true;
            // Must run before SetCategoryImage, which writes to imageBox.
            imageBox = GetElement("MainImage") as ImageBox;
            SetCategoryImage(categoryImage);

            tapGestureDetector = new TapGestureDetector();
            tapGestureDetector.Attach(this);
            tapGestureDetector.Detected += OnButtonExecute;

            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
        }
         
        private void OnButtonExecute(object source, TapGestureDetector.DetectedEventArgs e)
        {
            FSLogger.Error("OnButtonExecute " + CategoryID, "OnButtonExecute");

            View view = e.View;

            if (view != null)
            {
                FSLogger.Error(string.Format("[{0}", e.TapGesture.NumberOfTaps), "OnButtonExecute");

                // Because && binds tighter than ||, the event fires for a single tap from any
                // source other than IR, or for a double tap from any source; a single IR tap is
                // ignored.
                int numberOfTaps = (int)e.TapGesture.NumberOfTaps;
                if (numberOfTaps == 1 && e.TapGesture.SourceData != Gesture.SourceDataType.IR ||
                    numberOfTaps == 2)
                {
                    OnCategoryTouchEvent?.Invoke(CategoryID);
                }
            }
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            FSLogger.Error("OnFocusGained", "OnFocusGained");

            var background = GetElement("Background") as UIPlate;
            // Read before the null check on the background, so imageBox must be set; the icon URL
            // decides which colour is restyled.
            var path = imageBox.ResourceUrl;
            if (background != null)
            {
                // Custom을 통해서, 캔버니스트 ContextualCategory Off일땐, 디밍 상태의 Stroke가 변경되지 않도록 수정.
                if (CheckIsCanalysisSourceIcon(path))
                {
                    background.ThemeColor["BackgroundStrokeColor"].ColorPreset = "CP_Stroke210";
                }
                else
                {
                    background.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200";
                }
            }
        }

        /// <summary>
        /// True when at least one configured icon path occurs inside imagePath and the part of
        /// imagePath left after removing that path is not listed in CanalysisSourceOnlyIcons. Any
        /// matching entry is enough, and an empty path list gives false.
        /// </summary>
        private bool CheckIsCanalysisSourceIcon(string imagePath)
        {
            return MVConfig.CanalysisSourceIconPaths.Where(path => imagePath.Contains(path) &&
                !MVConfig.CanalysisSourceOnlyIcons.Contains(imagePath.Replace(path, ""))).Count() > 0;
        }

        /// <summary>
        /// Sets the plane preset only, so a stroke colour changed on focus gain is not reset here.
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e)
        {
            FSLogger.Error(string.Format("OnFocusLost {0}", Selected), "OnFocusLost");

            var background = GetElement("Background") as UIPlate;

            if (background != null)
            {
                background.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200";
            }
        }

        /// <summary>
        /// Calls the base Dispose directly, so the override below, and with it the tap-detector
        /// cleanup, does not run through this path.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            FSLogger.Error(string.Format("DisposeAll {0}", type), "DisposeAll");
            base.Dispose(type);
        }

        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error(string.Format("Dispose {0}", type), "Dispose");

            // The handler is removed before DetachAll so that no tap is delivered to a tile that
            // is being torn down.
            tapGestureDetector.Detected -= OnButtonExecute;
 
            tapGestureDetector.DetachAll();

            base.Dispose(type);
        }

        /// <summary>
        /// categoryImage is a package-relative path without an extension; the file is resolved
        /// inside the multiscreen package, and the icon is tinted with the CP_Info1100 overlay.
        /// </summary>
        public void SetCategoryImage(string categoryImage)
        {
            if (imageBox != null)
            {
                // Tizen Lite devices load the PNG version of an icon, and all other devices load
                // the SVG, so both files must exist under the same base name.
                imageBox.ResourceUrl = ResourceUtility.GetResourcePath(
                    "com.quavilor.tv.multiscreen",
                    categoryImage + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

                imageBox.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
                imageBox.UseOverlayColor = true;
            }
        }

        /// <summary>
        /// Takes a ready-made URL used as is, with no extension or package lookup, and crops it
        /// with the app-icon mask.
        /// </summary>
        public void SetContentCategoryImage(string categoryImage)
        {
            if (imageBox != null)
            {
                FSLogger.Error(categoryImage ?? "", "SetContentCategoryImage");

                imageBox.ResourceUrl = categoryImage;

                imageBox.AlphaMaskUrl = ResourceUtility.GetResourcePath(
                    "com.quavilor.tv.multiscreen",
                                "appicon_masking/multiview_appicon_masking_448.png");

                // Overlay tinting is switched off so that the content image keeps its own colours,
                // unlike category icons.
                imageBox.UseOverlayColor = false;
            }
        }
    }

    // 2021.04.12 : 콘텐츠 리스트 재활용 뷰 제작
    // UIImage 컴포넌트는 리스너를 달거나, OveralyColor를 컨트롤할 수 없으므로 ImageTileBasic 컴포넌트에 리스너를 추가해서 재활용하도록 하자.
    // ContentData.cs
    internal class ContentData
    {
        /// <summary>
        /// Both properties are set again by the constructor, so the initializers only matter if the
        /// object is created some other way.
        /// </summary>
        public string ContentImage {get; set;} = string.Empty;
        public Models.MVLayout.LayoutChangeAction ScreenSizeAction {get; set;} = Models.MVLayout.LayoutChangeAction.Invalid;

        /// <summary>
        /// ScreenSizeAction is Invalid when no layout-change action is given.
        /// </summary>
        public ContentData(string contentImage, Models.MVLayout.LayoutChangeAction layoutChangeAction = Models.MVLayout.LayoutChangeAction.Invalid)
        {
            ContentImage = contentImage;
            ScreenSizeAction = layoutChangeAction;
        }
    }

    internal class ContextualMenuContentConstants
    {
        /// <summary>
        /// Keys are icon paths without an extension, in the same form SetCategoryImage takes.
        /// Several medium-screen variants share one text. The sound-distribution entries append a
        /// digit to the screen text, so the "_3" icon maps to that text followed by "3".
        /// </summary>
        public static readonly Dictionary<string, string> ContentIdConvertSID = new Dictionary<string, string>()
        {
            { "contextual_menu/multiview_icon_screen_enlarge", TextResource.TextResource.Resources.COM_SID_LARGE },
            { "contextual_menu/multiview_icon_screen_medium", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_EQUAL },
            { "contextual_menu/multiview_icon_screen_reduce", TextResource.TextResource.Resources.COM_SID_SMALL },
            { "contextual_menu/multiview_icon_screen_medium_3screen", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_EQUAL },
            { "contextual_menu/multiview_icon_screen_medium_4screen", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_EQUAL },
            { "contextual_menu/multiview_icon_screen_medium_5screen", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_EQUAL },
            { "contextual_menu/multiview_icon_screen_switch", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_PIP_SCRN_SWITCH },

            { "contextual_menu/multiview_icon_pipsettings_on", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_MAKE_THIS_SCRN_SMALL },
            { "contextual_menu/multiview_icon_pipposition", TextResource.TextResource.Resources.COM_TV_SID_PIP_POSITION },
            { "contextual_menu/multiview_icon_pipswitch", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_PIP_SCRN_SWITCH },
            { "contextual_menu/multiview_icon_pipsettings_off", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_PIP_OFF },

            { "contextual_menu/multiview_icon_soundadjust", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAOCT_LEVEL_MODIFICATION },
            { "contextual_menu/multiview_icon_sounddistribution_1", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN + "1" },
            { "contextual_menu/multiview_icon_sounddistribution_2", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN + "2" },
            { "contextual_menu/multiview_icon_sounddistribution_3", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN + "3" },
            { "contextual_menu/multiview_icon_sounddistribution_4", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN + "4" },
            { "contextual_menu/multiview_icon_sounddistribution_5", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_SCRN + "5" },
            { "contextual_menu/multiview_icon_sounddistribution_off", TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_SND_DISTRIBUTION_OFF}
        };

        /// <summary>
        /// Keys are the enum member names produced by ToString. Every value is also a key of
        /// ContentIdConvertSID, so an action can be turned into an icon and then into its text.
        /// </summary>
        public static readonly Dictionary<string, string> PIPActionMap = new Dictionary<string, string>()
        {
            {MSView.Controls.ContextualMenu.PIPAction.ToPIP.ToString(), "contextual_menu/multiview_icon_pipsettings_on" },
            {MSView.Controls.ContextualMenu.PIPAction.Switch.ToString(), "contextual_menu/multiview_icon_pipswitch" },
            {MSView.Controls.ContextualMenu.PIPAction.ChangePosition.ToString(), "contextual_menu/multiview_icon_pipposition" },
            {MSView.Controls.ContextualMenu.PIPAction.Off.ToString(), "contextual_menu/multiview_icon_pipsettings_off" }
        };

        /// <summary>
        /// Holds a single class id.
        /// </summary>
        public static readonly List<string> ToolTipCaseClassIdList =
        new List<string>()
        {
            "d/smartthings.preview"
        };
    }
}
