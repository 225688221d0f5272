/*
 * Builds and maintains a lifestyle content card: one image tile whose root layout carries the card
 * image as its background, with a title text tile that is hidden until focus and an optional
 * corner tag image. Create builds the tile, then UpdateContentView reads the card's UI JSON
 * (title, subtitle, top-row flag, title switch, extra info icon, dim), and UpdateSize applies
 * sizes. Update reruns the content step on new data. The focus handlers show or hide the title
 * depending on the title switch, and the dummy flag decides whether background images are set or
 * cleared.
 */
using System;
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
    class VPLifestyleContentCard : LifestyleViewPluginBase
    {
        public const string DOXYGEN = "This ViewPlugin is for lifestyle Content UI Element";
        public const string CLASS_ID = "VPLifestyleContentCard";

        #region Variable

        private ImageTileOverlay imageTile;
        private Layout additionalLayout, tileTag;
        private bool titleOSDEnable;
        private bool isTopRow;
        private string extraInfoIcon = string.Empty;
        #endregion
        #region Property
        /// <summary>
        /// Picks the card size for the current orientation: the first-row size when the UI JSON
        /// marks the card as top row, otherwise the normal size. Because isTopRow is re-read on
        /// every content update, the size can change between updates.
        /// </summary>
        private UnitSize unfocusedSize
        {
            get
            {
                if (!isTopRow)
                    return GUICommonDef.CONTENT_CARD_NORMAL_SIZE(PortraitMode);
                return GUICommonDef.CONTENT_CARD_FIRSTROW_SIZE(PortraitMode);
            }
        }
        #endregion

        #region Method
        public VPLifestyleContentCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("", 9999999, 9999999, 9999999, 9999999, 9999999,
                 null,
                 null,
                 null,
                 null,
                 null,
                 9999999.0,
                 9999999.0,
                 9999999.0,
                 9999999.0,
                 9999999.0);
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleContentCard(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Order matters here: the tile is added to the view before the content is applied, and the
        /// content is applied before UpdateSize. UpdateSize then sees the final isTopRow value and
        /// any tag layouts that the content step created.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            FocusLine = FocusLineEffect.Forced;

            var extension = UIJson?.Value<JObject>("extension");
            isTopRow = UIJson?.Value<bool>("is_top_row") ?? false;
            var titleOSD = extension?.Value<string>("titleswitch");
            var subTitle = UIJson?.Value<string>("subtitle");
            // Only the exact string "on" enables the title overlay. A missing extension, a missing
            // key, "off" or "ON" all leave it disabled.
            titleOSDEnable = ((titleOSD == "on") ? true : false);
            imageTile = new ImageTileOverlay(@"C_ImageTileOverlay_03")
            {
                Name = "ImageTileBase",
                Focusable = false,
                CheckBoxVisibility = false,
            };
            imageTile.EnableTouch();

            imageTile.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane110";

            myView.Add(imageTile);

            var textTile = imageTile.GetElement("TextTile") as TextTileBase;
            if (textTile != null)
            {
                textTile.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane230";
                // The text tile starts hidden. OnFocused shows it only while the title overlay is
                // enabled.
                textTile.Hide();
            }

            UpdateContentView(entity);

            UpdateSize();
            imageTile.UpdateLayout();
        }

        #endregion

        #region Override method

        /// <summary>
        /// The two tag layouts and the image tile are released inside a callback handed to
        /// FSEventManager.Send, not directly. The tag layouts go before the image tile, whose root
        /// layout holds them.
        /// </summary>
        public override void Destroy()
        {
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((o) =>
            {
                DisposeAndEraseLayout(ref tileTag);
                DisposeAndEraseLayout(ref additionalLayout);

                DisposeAndEraseComponent(ref imageTile);
            }));

            base.Destroy();

            FSLogger.DebugC(" Perf Destroy: {%s1} - {%s2}", 9999999, 9999999, 9999999, 9999999, 9999999,
                ClassID,
                InstanceID,
                null,
                null,
                null,
                9999999.0,
                9999999.0,
                9999999.0,
                9999999.0,
                9999999.0);
        }

        /// <summary>
        /// Nothing happens, not even the base focus handling, when no image tile exists. With the
        /// overlay enabled, the title and subtitle boxes get overflow option 4 each time focus
        /// arrives.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            if (imageTile == null)
                return;

            imageTile.SetFocus();

            if (titleOSDEnable)
            {
                var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    textTile.Show();
                    var mainText = textTile.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.OverflowOption = 4;
                    }
                    var subText1 = textTile.GetElement("SubText1") as TextBox;
                    if (subText1 != null)
                    {
                        subText1.OverflowOption = 4;
                    }
                }
            }
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// Mirrors OnFocused: the title text tile is hidden again only when the overlay is enabled,
        /// and the method exits early without an image tile.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            if (imageTile == null)
                return;

            imageTile.KillFocus();

            if (titleOSDEnable)
            {
                var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    textTile.Hide();
                }
            }
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// The base update runs first so UIJson holds the new data before UpdateContentView reads
        /// it. The image tile check keeps an update that arrives before Create from touching
        /// missing elements.
        /// </summary>
        public override void Update(Entity entity)
        {
            base.Update(entity);

            if (imageTile == null)
                return;

            UpdateContentView(entity);
            imageTile.UpdateLayout();
        }

        public override String Doxygen()
        {
            return DOXYGEN;
        }
        #endregion

        #region Private method
        /// <summary>
        /// Re-reads every UI JSON field on each call, so an update can turn the title overlay, the
        /// top-row size, the tag and the dim state on or off.
        /// </summary>
        private void UpdateContentView(Entity entity)
        {
            var title = UIJson?.Value<string>("title");
            var subtitle = UIJson?.Value<string>("subtitle");

            isTopRow = UIJson?.Value<bool>("is_top_row") ?? false;

            var extension = UIJson?.Value<JObject>("extension");
            extraInfoIcon = extension?.Value<string>("extra_info_icon");
            var titleOSD = extension?.Value<string>("titleswitch");
            var isDim = extension?.Value<bool?>("dim");

            titleOSDEnable = ((titleOSD == "on") ? true : false);
            // When the card is already focused, the text tile is shown or hidden at once to match
            // the new title switch, since the focus handlers will not run again.
            if (Focused == true)
            {
                var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    if (titleOSDEnable == true)
                    {
                        textTile.Show();
                    }
                    else
                    {
                        textTile.Hide();
                    }
                }
            }

            // With no focused icon, the method returns here. Text, tag, dim state, background
            // images and view size then keep their previous values.
            if (string.IsNullOrEmpty(focusedIcon))
                return;

            var mainImage = imageTile.GetElement("MainImage") as ImageBox;
            if (mainImage != null)
            {
                // The image is cropped to fill (AspectFill) only when an extra info icon exists
                // and its tag layout was already built. Otherwise it is fitted. On the first call
                // with an icon the layout is still null, so Fit is set here and
                // CreateExtraInfoIcon switches it to AspectFill.
                mainImage.ScaleType = (!string.IsNullOrEmpty(extraInfoIcon) && additionalLayout != null) ? ImageBox.ScaleTypes.AspectFill : ImageBox.ScaleTypes.Fit;
                imageTile.UnitSize = unfocusedSize;
            }
            if (titleOSDEnable)
            {
                imageTile.MainText = title;
                imageTile.SubText1 = subtitle;

                var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    var subTxtLayout = textTile.GetElement("SubTextLayout") as Layout;
                    if (subTxtLayout != null)
                    {
                        // An empty or missing subtitle collapses the subtitle row to height 0, so
                        // it takes no space. Otherwise it gets height 4.
                        if (string.IsNullOrEmpty(subtitle))
                        {
                            subTxtLayout.UnitSizeHeight = 0;
                        }
                        else
                        {
                            subTxtLayout.UnitSizeHeight = 4;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(extraInfoIcon))
            {
                CreateExtraInfoIcon();
            }
            else
            {
                // Without an extra info icon, any tag layouts left from an earlier update are
                // removed, so a later icon makes CreateExtraInfoIcon build them fresh.
                DisposeAndEraseLayout(ref tileTag);
                DisposeAndEraseLayout(ref additionalLayout);
            }

            // Only an explicit true "dim" value dims the card. A null, a false or a missing key
            // restores normal opacity.
            if (isDim != null && isDim == true)
            {
                imageTile.Opacity = GUICommonDef.DIM_OPACITY;
            }
            else
            {
                imageTile.Opacity = GUICommonDef.NORMAL_OPACITY;
            }
            // This runs after the tag is created or removed, so the tag image is applied to the
            // current tileTag, or skipped when there is none.
            UpdateImageBasedOnDummy();

            MyFluxView.UnitSize = unfocusedSize;
        }
        /// <summary>
        /// Builds the tag once. It returns while additionalLayout exists, so repeated updates with
        /// an icon do not stack layouts. If the image tile has no RootLayout element, nothing is
        /// built and the next update tries again.
        /// </summary>
        void CreateExtraInfoIcon()
        {
            if (additionalLayout != null)
                return;

            var rootLayout = imageTile.GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {
                // A horizontal layout sized to the first-row card, right-aligned with one unit of
                // padding at top and right. It holds the absolute tag layout and places it against
                // the right edge.
                additionalLayout = new Layout(LayoutTypes.Horizon);
                additionalLayout.UnitSize = GUICommonDef.CONTENT_CARD_FIRSTROW_SIZE(PortraitMode);
                additionalLayout.LayoutParam.Padding.Top = 1;
                additionalLayout.LayoutParam.Padding.Right = 1;
                additionalLayout.LayoutParam.Align = Aligns.Right;

                tileTag = new Layout(LayoutTypes.Absolute);
                tileTag.UnitSize = GUICommonDef.CUSTOM_BG_TAG_SIZE(PortraitMode);
                additionalLayout.Add(tileTag);

                rootLayout.Add(additionalLayout);

                var mainImage = imageTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.ScaleType = ImageBox.ScaleTypes.AspectFill;
                }
                additionalLayout.UpdateLayout();
            }
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }
        /// <summary>
        /// Dummy cards get their root background and tag images cleared. The properties are
        /// assigned only when they differ, so repeated calls cost nothing.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                if (tileTag != null && tileTag.BackgroundImage != string.Empty)
                    tileTag.BackgroundImage = string.Empty;
                var rootLayout = imageTile.GetElement("RootLayout") as Layout;
                if (rootLayout != null && rootLayout.BackgroundImage != string.Empty)
                {
                    rootLayout.BackgroundImage = string.Empty;
                }
            }
            else
            {
                // The focused icon is used while focused, otherwise the unfocused one. Either way
                // it is mapped to a local path by the download manager. An empty result falls back
                // to the default thumbnail.
                var url = Focused ? focusedIcon : unfocusedIcon;
                url = LifestyleDownloadManager.GetInstance().GetPath(url);
                if (string.IsNullOrEmpty(url))
                    url = GUICommonDef.DefaultThumb;
                var rootLayout = imageTile.GetElement("RootLayout") as Layout;
                if (rootLayout != null && rootLayout.BackgroundImage != url)
                {
                    rootLayout.BackgroundImage = url;
                }

                // The tag image has no fallback. Whatever path the download manager returns, empty
                // included, is applied when a tag exists.
                var extraInfoUrl = LifestyleDownloadManager.GetInstance().GetPath(extraInfoIcon);
                if (tileTag != null && tileTag.BackgroundImage != extraInfoUrl)
                    tileTag.BackgroundImage = extraInfoUrl;
            }
        }
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            if (imageTile != null)
            {
                imageTile.UnitSize = unfocusedSize;

                var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    // The text tile height depends on orientation and on whether the lifestyle
                    // type differs from NoLogoDefault. Title and subtitle point sizes use the
                    // first-row constants whether or not the card is in the top row.
                    textTile.UnitSizeHeight = GUICommonDef.CONTENT_CARD_FIRSTROW_TITLE_HEIGHT(PortraitMode, TVCommonUtil.TVLifestyleType != LifeStyleTypes.NoLogoDefault);

                    var mainText = textTile.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.PointSize = GUICommonDef.CONTENT_CARD_FIRSTROW_MAINTEXT_POINTSIZE(PortraitMode);
                    }
                    var subText1 = textTile.GetElement("SubText1") as TextBox;
                    if (subText1 != null)
                    {
                        subText1.PointSize = GUICommonDef.CONTENT_CARD_FIRSTROW_SUBTEXT_POINTSIZE(PortraitMode);
                    }
                }
            }
            // The tag layouts are sized only when they exist, so this is safe to call before or
            // after CreateExtraInfoIcon.
            if (additionalLayout != null)
            {
                additionalLayout.UnitSize = GUICommonDef.CONTENT_CARD_FIRSTROW_SIZE(PortraitMode);
            }
            if (tileTag != null)
            {
                tileTag.UnitSize = GUICommonDef.CUSTOM_BG_TAG_SIZE(PortraitMode);
            }
        }
        /// <summary>
        /// Adds the extra info icon, read straight from the UI JSON, to the base list of URLs to
        /// fetch. It is added only when CommonFunction.StringStartWithHttp accepts it, and it is
        /// tagged as a thumbs icon.
        /// </summary>
        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            List<(string, LifeStyleIconTypes)> res = base.GetRequiredImageUrls(entity);

            var extension = UIJson?.Value<JObject>("extension");
            var extraInfoUrl = extension?.Value<string>("extra_info_icon");
            if (CommonFunction.StringStartWithHttp(extraInfoUrl))
                res.Add((extraInfoUrl, LifeStyleIconTypes.ThumbsIcon));

            return res;
        }
        #endregion
    }
}
