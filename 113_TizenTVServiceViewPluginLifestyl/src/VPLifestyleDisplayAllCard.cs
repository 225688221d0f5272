/*
 * Builds a "display all" card: a vertical, top-centered layout holding an image tile with a
 * centered icon image, plus a single-line centered title below it. Create assembles the
 * components, UpdateView applies the title and icon, and UpdateSize sizes everything for the
 * current orientation. Update repeats those steps on new data. Focus changes pass to each of the
 * three components after the base handling.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.LifestyleHome.Util;
using static Tizen.TV.Service.ViewPlugin.Common.EraseUtil;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class VPLifestyleDisplayAllCard : LifestyleViewPluginBase
    {
        public static readonly string CLASS_ID = "VPLifestyleDisplayAllCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle background theme UI Element";

        #region Variable

        protected Layout rootLayout;
        protected ImageTileBasic imgTile;
        protected ImageBox imgBox;
        protected TextBox txtBox;

        #endregion

        #region Property

        /// <summary>
        /// The card has one size per orientation. Unlike the content card, it does not vary by row.
        /// </summary>
        protected UnitSize unfocusedSize
        {
            get
            {
                return GUICommonDef.FRAME_DISPLAY_ALL_CARD_SIZE(PortraitMode);
            }
        }
        #endregion

        #region Method
        public VPLifestyleDisplayAllCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleDisplayAllCard", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0);
        }

        /// <summary>
        /// Hides the inherited Alloc with new, so callers going through this type get a display-all
        /// card with its own class id.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleDisplayAllCard(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            FocusLine = FocusLineEffect.Alpha;

            rootLayout = new Layout(LayoutTypes.Vertical);
            rootLayout.LayoutParam.Align = Aligns.TopCenter;

            imgTile = new ImageTileBasic(@"C_ImageTileBasic_03");
            imgTile.EnableTouch();
            // The tile's Focused state scale is set to 1 on every axis, so focus leaves the tile's
            // size unchanged.
            imgTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(1, 1, 1));

            rootLayout.Add(imgTile);

            imgBox = new ImageBox
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
            };

            imgBox.EnableTouch();
            imgBox.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
            imgTile.Add(imgBox);

            txtBox = new TextBox(@"C_TextBoxSingleLine_01");
            txtBox.EnableTouch();
            txtBox.TextWeight = "QuavilorOneUI_600";
            txtBox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            txtBox.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            txtBox.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            txtBox.OverflowOption = 4;
            rootLayout.Add(txtBox);

            myView.Add(rootLayout);

            // UpdateView comes before UpdateSize, and the final UpdateLayout applies both to the
            // tree just added to the view.
            UpdateView(entity);

            UpdateSize();

            rootLayout.UpdateLayout();
        }

        #endregion

        #region Override method
        /// <summary>
        /// The base teardown runs first. Then children are released before their containers: the
        /// image box before the tile that holds it, and the tile and text box before the root
        /// layout.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            DisposeAndEraseComponent(ref imgBox);
            DisposeAndEraseComponent(ref imgTile);
            DisposeAndEraseComponent(ref txtBox);
            DisposeAndEraseLayout(ref rootLayout);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);

            // The rootLayout check stops an update that arrives before Create. Unlike the content
            // card, every update here also re-applies sizes.
            if (rootLayout == null)
                return;

            UpdateView(entity);

            UpdateSize();

            rootLayout.UpdateLayout();
        }

        private void UpdateView(Entity entity)
        {
            // The title is read by indexer, not Value. A missing "title" key gives null text.
            var title = UIJson["title"]?.ToString();

            txtBox.Text = title;
            UpdateImageBasedOnDummy();
        }

        /// <summary>
        /// The base focus handling runs before the components gain focus, the reverse of the
        /// content card. The null-conditional calls skip components that are not yet created.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);

            imgTile?.SetFocus();
            imgBox?.SetFocus();
            txtBox?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);

            imgTile?.KillFocus();
            imgBox?.KillFocus();
            txtBox?.KillFocus();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Only the unfocused icon is used, whatever the focus state, and there is no default
        /// thumbnail. An empty path from the download manager leaves the image box empty. The URL
        /// is assigned only when it changes.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                if (imgBox != null && imgBox.ResourceUrl != string.Empty)
                    imgBox.ResourceUrl = string.Empty;
            }
            else
            {
                string url = LifestyleDownloadManager.GetInstance().GetPath(unfocusedIcon);
                if (imgBox != null && imgBox.ResourceUrl != url)
                    imgBox.ResourceUrl = url;
            }
        }

        /// <summary>
        /// There are no null checks here, so this must run only after Create has built the root
        /// layout, image box, tile and text box. The gap, icon sizes, text size and point size all
        /// come from the orientation.
        /// </summary>
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            rootLayout.UnitSize = unfocusedSize;
            rootLayout.LayoutParam.ItemGap = GUICommonDef.FRAME_DISPLAY_ALL_CARD_GAP(PortraitMode);

            imgBox.UnitSize = GUICommonDef.FRAME_DISPLAY_ALL_ICON_IMG_SIZE(PortraitMode);
            imgTile.UnitSize = GUICommonDef.FRAME_DISPLAY_ALL_ICON_SIZE(PortraitMode);
            txtBox.UnitSize = GUICommonDef.FRAME_DISPLAY_ALL_TEXT_SIZE(PortraitMode);
            txtBox.PointSize = GUICommonDef.FRAME_DISPLAY_ALL_TEXT_POINT_SIZE(PortraitMode);
        }

        /// <summary>
        /// Builds its own list instead of extending the base list. The unfocused icon is requested
        /// as a thumbs icon only when CommonFunction.StringStartWithHttp accepts it, so an empty or
        /// local value yields an empty list.
        /// </summary>
        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            List<(string, LifeStyleIconTypes)> res = new List<(string, LifeStyleIconTypes)>();
            if (CommonFunction.StringStartWithHttp(unfocusedIcon))
                res.Add((unfocusedIcon, LifeStyleIconTypes.ThumbsIcon));
            return res;
        }
        #endregion
    }
}
