/*
 * Shows a top banner with a title and a subtitle stacked over a background image, sized to the
 * window width minus a side bar. Create builds a tree of layouts: bgLayout holds bannerLayout,
 * which holds textLayout, which holds the two text boxes. It then forces a first sizing pass and
 * fills in the text. Create and Update both go through UpdateView, which resizes only when the
 * orientation has changed since the last sizing, picks the background image, and reads the title
 * and subtitle from the entity's UI JSON. Each size comes as a landscape value and a portrait
 * value, chosen by currentPortraitMode.
 */
using System.Linq;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// @brief Displays a text of title and subtitle with an image in top banner.
    /// This class helps to feature the topbanner_workmode ViewPlugin.
    /// </summary>
    /// <b>Required element</b> - %unfocused_bg_icon, %title, %subtitle
    /// <b>Extension element</b> - none
    /// Uses the VP_TopBanner_Common.json scheme.
    ///
    /// @image html topbanner_workmode.png "Top Banner Workmode"
    ///
    public class VPTopBannerWorkmode : ViewPluginBase
    {
        /// <summary>
        /// ClassID for PluginManager
        /// </summary>
        public static readonly string CLASS_ID = "TopBannerWorkmode";
        /// <summary>
        /// Text returned by Doxygen() to describe this plugin.
        /// </summary>
        public static readonly string DOXYGEN_TOPBANNER_WORKMODE = 
            "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n"
            + "@Required Item : unfocused_bg_icon, title, subtitle"
            + "\n@Extension : btn_text";

        /// <summary>
        /// The layout and text box fields are created in Create and CreateParts, resized in
        /// UpdateSize, and disposed in Destroy.
        /// </summary>
        private Layout bgLayout = null;
        private Layout bannerLayout = null;
        private Layout textLayout = null;
        private TextBox guideMain = null;
        private TextBox subtitle = null;

        /// <summary>
        /// Static, so it is shared by all instances; it is re-read from the window in Create and
        /// whenever UpdateSize applies sizes.
        /// </summary>
        private static UnitSize window_size = null;

        /// <summary>
        /// Landscape values in units. totalSizeHeight is the height applied to the view and to
        /// bgLayout, and the width is the window width less SideBarWidth; a window 240 units wide
        /// gives a banner of 240 - 12 = 228 units.
        /// </summary>
        private readonly UnitSize totalSize = new UnitSize(228, 52);
        private readonly int totalSizeHeight = 52;
        private readonly int SideBarWidth = 12;

        private readonly UnitSize bannerLayoutSize = new UnitSize(155, 16);
        private readonly UnitSize textLayoutSize = new UnitSize(155, 16);
        private readonly UnitSize mainTextSize = new UnitSize(155, 9);
        private readonly UnitSize subtitleSize = new UnitSize(155, 6);
        private readonly int textTopFont = Constant.T48;
        private readonly int textBottomFont = Constant.T28;
        private readonly int textBoxGap = 2;
        private readonly int bannerLayoutTopPadding = 0;
        private readonly int bannerLayoutRightPadding = 0;

        /// <summary>
        /// Portrait counterparts of the landscape values above, picked in UpdateSize when
        /// currentPortraitMode is true.
        /// </summary>
        private readonly UnitSize totalSize_Portrait = new UnitSize(123, 38);
        private readonly int totalSizeHeight_Portrait = 38;
        private readonly int SideBarWidth_Portrait = 12;

        private readonly UnitSize bannerLayoutSize_Portrait = new UnitSize(100, 11);
        private readonly UnitSize textLayoutSize_Portrait = new UnitSize(100, 11);
        private readonly UnitSize mainTextSize_Portrait = new UnitSize(100, 6);
        private readonly UnitSize subtitleSize_Portrait = new UnitSize(100, 4);
        private readonly int textTopFont_Portrait = Constant.T28;
        private readonly int textBottomFont_Portrait = Constant.T20;
        private readonly int textBoxGap_Portrait = 1;
        private readonly int bannerLayoutTopPadding_Portrait = 0;
        private readonly int bannerLayoutRightPadding_Portrait = 0;
        /// <summary>
        /// Orientation the sizes were last applied for; UpdateSize compares it with PortraitMode so
        /// it can skip re-sizing when nothing changed.
        /// </summary>
        private bool currentPortraitMode = false;

        public VPTopBannerWorkmode(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// Factory that stamps the new instance with CLASS_ID as its class id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPTopBannerWorkmode(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN_TOPBANNER_WORKMODE;
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            base.Create(myView, entity);
            UpdateByRotation = true;

            bgLayout = new Layout(LayoutTypes.Linear) { Name = "bgLayout" };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // Starts from the landscape width and height; UpdateSize(true) below overwrites them
            // with the values for the actual orientation.
            window_size = TVWindow.GetWindowUnitSize(Window.Instance);
            bgLayout.UnitSizeWidth = window_size.Width - SideBarWidth;
            bgLayout.UnitSizeHeight = totalSizeHeight;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.LayoutParam.Align = Aligns.CenterLeft;
            myView.Add(bgLayout);

            bannerLayout = new Layout(LayoutTypes.Vertical) { Name = "bannerLayout",
                UnitSize = bannerLayoutSize};
            bannerLayout.LayoutParam.Align = Aligns.CenterLeft;
            bgLayout.Add(bannerLayout);
            bgLayout.DispatchParentGestureEvents = false;
            // Each container lays itself out after its child is added, and bgLayout lays out last
            // so it sees the sizes of the nested layouts.
            bannerLayout.UpdateLayout();

            textLayout = new Layout(LayoutTypes.Vertical){ Name = "textLayout", UnitSize = textLayoutSize };
            textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            textLayout.LayoutParam.ItemGap = textBoxGap;
            textLayout.LayoutParam.Align = Aligns.CenterLeft;
            bannerLayout.Add(textLayout);
            textLayout.UpdateLayout();
            bgLayout.UpdateLayout();


            // Must run before UpdateSize, which writes to guideMain and subtitle.
            CreateParts();

            // Forced, so sizes are applied even when PortraitMode equals the starting
            // currentPortraitMode of false; the UpdateSize inside UpdateView then does nothing
            // unless the orientation has changed.
            UpdateSize(true);
            UpdateView(entity);
        }

        /// <summary>
        /// Chooses one of three images: wide horizontal for landscape with the TABLE_PC_AI feature,
        /// standard horizontal for other landscape, and vertical for portrait. It runs on every
        /// UpdateView, not only when the orientation changes.
        /// </summary>
        private void SetBackgroundImage()
        {
            FSLogger.Debug(string.Format("SetBackgroundImage: PortraitMode {0}, SystemProperty.Instance.UIDirection {1}",
                PortraitMode, SystemProperty.Instance.UIDirection));
            if (!PortraitMode)//Common VP using landscape background image
            {
                if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.TABLE_PC_AI)) //supports increased width
                {
                    bgLayout.BackgroundImage = ResourcePConScreen.GetImageResource("img_banner_workmain_219_horizontal.png");
                }
                else
                {
                    bgLayout.BackgroundImage = ResourcePConScreen.GetImageResource("img_banner_workmain_horizontal.png");
                }
            }
            else
            {
                bgLayout.BackgroundImage = ResourcePConScreen.GetImageResource("img_banner_workmain_vertical.png");
            }
        }

        private void CreateParts()
        {
            // The title is centred with the bolder 700 weight, and its point size starts at the
            // landscape value until UpdateSize sets the size for the current orientation.
            guideMain = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = mainTextSize,
                TextWeight = "QuavilorOneUI_700",
                PointSize = textTopFont,
                HorizontalAlign = HorizontalAlignment.Center
            };
            guideMain.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            textLayout.Add(guideMain);

            // The subtitle uses the 600 weight, its own colour chip and OverflowOption 3, and is
            // added below the title in textLayout.
            subtitle = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = subtitleSize,
                TextWeight = "QuavilorOneUI_600",
                PointSize = textBottomFont,
                OverflowOption = 3,
                HorizontalAlign = HorizontalAlignment.Center
            };
            subtitle.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            textLayout.Add(subtitle);

            bgLayout.UpdateLayout();
        }

        /// <summary>
        /// It will be called to delete and release the ViewPlugin instance.
        /// </summary>
        public override void Destroy()
        {
            // Disposes from the inner text boxes out to the root layout, then lets the base class
            // finish its own teardown.
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            //Erase all resources here.
            EraseUtil.DisposeAndErase(ref subtitle);
            EraseUtil.DisposeAndErase(ref guideMain);
            EraseUtil.DisposeAndErase(ref textLayout);
            EraseUtil.DisposeAndErase(ref bannerLayout);
            EraseUtil.DisposeAndErase(ref bgLayout);
            base.Destroy();
        }

        /// <summary>
        /// It will be called when the ViewPlugin becomes the focus.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// It will be called when the ViewPlugin loses the focus.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Update size for TopBanner workmode
        /// </summary>
        private void UpdateSize(bool forced = false)
        {
            FSLogger.Debug(string.Format("UpdateSize VPTopBannerWorkmode currentPortraitMode : {0} PortraitMode : {1}", currentPortraitMode, PortraitMode));
            // Example: after a rotation from landscape to portrait, currentPortraitMode is false
            // and PortraitMode is true, so every size is switched to the portrait set; a second
            // call without a rotation skips the whole block.
            if (forced || currentPortraitMode != PortraitMode)
            {
                currentPortraitMode = PortraitMode;
                // Read again because rotating the window changes its width.
                window_size = TVWindow.GetWindowUnitSize(Window.Instance);
                // MyFluxView and bgLayout get the same width and height, so the size reported by
                // UnfocusedUnitSize matches the drawn background.
                MyFluxView.UnitSizeWidth = currentPortraitMode ? window_size.Width - SideBarWidth_Portrait : window_size.Width - SideBarWidth;
                MyFluxView.UnitSizeHeight = currentPortraitMode ? totalSizeHeight_Portrait : totalSizeHeight;
                bgLayout.UnitSizeWidth = currentPortraitMode ? window_size.Width - SideBarWidth_Portrait : window_size.Width - SideBarWidth;
                bgLayout.UnitSizeHeight = currentPortraitMode ? totalSizeHeight_Portrait : totalSizeHeight;
                bannerLayout.UnitSize = currentPortraitMode ? bannerLayoutSize_Portrait : bannerLayoutSize;
                bannerLayout.LayoutParam.Padding.Top = currentPortraitMode ? bannerLayoutTopPadding_Portrait : bannerLayoutTopPadding;
                bannerLayout.LayoutParam.Padding.Right = currentPortraitMode ? bannerLayoutRightPadding_Portrait : bannerLayoutRightPadding;
                textLayout.UnitSize = currentPortraitMode ? textLayoutSize_Portrait : textLayoutSize;
                textLayout.LayoutParam.ItemGap = currentPortraitMode ? textBoxGap_Portrait : textBoxGap;

                guideMain.UnitSize = currentPortraitMode ? mainTextSize_Portrait : mainTextSize;
                subtitle.UnitSize = currentPortraitMode ? subtitleSize_Portrait : subtitleSize;
                guideMain.PointSize = currentPortraitMode ? textTopFont_Portrait : textTopFont;
                subtitle.PointSize = currentPortraitMode ? textBottomFont_Portrait : textBottomFont;

                // Updates run from the inside out, so each container lays out only after its
                // children have their new sizes.
                guideMain.Update();
                subtitle.Update();
                textLayout.UpdateLayout();
                bannerLayout.UpdateLayout();
                bgLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Extracts the each element data from entity, parses it, then updates the ViewPlugin UI.
        /// </summary>
        /// <param name="entity"> TV Information</param>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            // The base class handles the entity first; UpdateView then refreshes sizes, the image
            // and the text.
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            // Not forced, so sizes change only when the orientation differs from the last applied
            // one.
            UpdateSize();
            SetBackgroundImage();

            // The UI JSON must parse as a JSON object; a missing title or subtitle key gives null
            // text through ?. instead of an exception.
            JObject skeleton = JObject.Parse(entity?.CurrentElement?.UIJson);
            NoScale = true;

            // Text is set before the layouts are refreshed, so multi-line text sizes itself within
            // the box sizes set above.
            guideMain.Text = skeleton["title"]?.ToString();
            guideMain.UpdateLayout();
            subtitle.Text = skeleton["subtitle"]?.ToString();
            subtitle.UpdateLayout();
            // The banner is set non-focusable on each update, so focus passes over it.
            Focusable = false;
            bgLayout.UpdateLayout();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Returns the view size UpdateSize last set, which gives the same value whether or not
            // the plugin is focused.
            return MyFluxView.UnitSize;
        }
    }
}
