/*
 * Shows a full-width banner image with a title and subtitle laid out vertically at its start side.
 * Create builds the image box and a vertical text layout on the tile's view, then UpdateView fills
 * them from the entity's UI JSON; Update repeats that fill for new data. The resolved icon paths
 * are kept in fields, so a focus change only re-picks the image URL through UpdateResource without
 * reparsing JSON. The size follows orientation: 240×46 units in landscape and 135×46 in portrait,
 * set on the tile, the image and the text layout together.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Top banner tile: a banner image across the top of the home (the focused icon while focused,
    /// else the unfocused icon) with its title and subtitle at the start side.
    /// </summary>
    internal class VPTopBannerImageView : VPViewBase
    {
        public static new readonly string CLASS_ID = "TopBannerImageView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display an image top banner in EdenView.\n" +
                "@Required Item : focused_icon, unfocused_icon\n@Optional Item : title, subtitle";

        // 배너 전체 사이즈 (Landscape / Portrait)
        private readonly UnitSize totalSize = new UnitSize(240, 46);
        /// <summary>
        /// Portrait keeps the banner height of 46 and narrows it to 135; UpdateView and
        /// UnfocusedUnitSize pick between the two sizes by PortraitMode.
        /// </summary>
        private readonly UnitSize totalSize_Portrait = new UnitSize(135, 46);
        private readonly UnitSize titleSize = new UnitSize(120, 7);
        private readonly UnitSize subtitleSize = new UnitSize(120, 10);

        protected ImageBox bannerImage = null;
        protected Layout textLayout = null;
        protected TextBox title = null;
        protected TextBox subtitle = null;
        /// <summary>
        /// Local paths from the last UpdateView; UpdateResource chooses between them on every focus
        /// change.
        /// </summary>
        protected string focusedBGURL = null;
        protected string unfocusedBGURL = null;

        public VPTopBannerImageView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTopBannerImageView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            // Set before base.Create so a rotation updates the tile to the portrait width.
            UpdateByRotation = true;
            base.Create(myView, entity);
            NoScale = true;
            FocusLine = FocusLineEffect.TRANSLUCENT_CURVE;

            // The image and the text layout are separate children of the tile's view at the same
            // size, and touch and tap are turned off on the image and on both texts.
            bannerImage = new ImageBox
            {
                Name = "bannerImage",
                UnitSize = totalSize
            };
            bannerImage.ScaleType = ImageBox.ScaleTypes.Fill;
            bannerImage.InputEnabler["Touch"] = false;
            bannerImage.InputEnabler["Tap"] = false;
            myView.Add(bannerImage);

            // The texts sit on the banner, 10 units from its start side.
            textLayout = new Layout(LayoutTypes.VerticalBox)
            {
                Name = "bannerText",
                UnitSize = totalSize
            };
            // Besides the start inset, the texts begin 12 units down from the top with one unit
            // between title and subtitle.
            textLayout.LayoutParam.Padding.Left = 10;
            textLayout.LayoutParam.Padding.Top = 12;
            textLayout.LayoutParam.ItemGap = 1;
            myView.Add(textLayout);

            title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = titleSize,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T40,
                OverflowOption = 2,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin
            };
            title.InputEnabler[InputType.Touch.ToString()] = false;
            title.InputEnabler[InputType.Tap.ToString()] = false;
            textLayout.Add(title);

            subtitle = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = subtitleSize,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_500",
                PointSize = Constant.T24,
                OverflowOption = 2,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };
            subtitle.InputEnabler[InputType.Touch.ToString()] = false;
            subtitle.InputEnabler[InputType.Tap.ToString()] = false;
            textLayout.Add(subtitle);

            // Fills the images and texts right away, so a new tile shows its data without waiting
            // for Update.
            UpdateView(entity);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Focus and unfocus only re-pick the image; texts and sizes stay as the last UpdateView
        /// set them.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            UpdateResource();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            UpdateResource();
        }

        /// <summary>Reads the banner's images and texts from the tile's UI JSON (which must be valid).</summary>
        protected virtual void UpdateView(Entity entity)
        {
            // JObject.Parse throws on a null or malformed string, so an entity with no current
            // element or no UI JSON fails here and nothing below runs.
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            // A missing icon key passes null; because they are out parameters, both URL fields are
            // overwritten on every update.
            rmInstance.GetLocalPath(entity, uiJson["focused_icon"]?.ToString(), uiJson["unfocused_icon"]?.ToString(),
                out focusedBGURL, out unfocusedBGURL);

            UnitSize size = PortraitMode ? totalSize_Portrait : totalSize;
            MyFluxView.UnitSize = size;
            bannerImage.UnitSize = size;
            textLayout.UnitSize = size;

            // A missing title or subtitle key gives empty text, so both stay optional.
            title.Text = uiJson["title"]?.ToString() ?? "";
            subtitle.Text = uiJson["subtitle"]?.ToString() ?? "";
            title.UpdateLayout();
            subtitle.UpdateLayout();

            // The image is re-picked after the new URLs are stored, so an update that arrives
            // while focused shows the new focused image at once.
            UpdateResource();
            textLayout.UpdateLayout();
        }

        /// <summary>The focused image while focused (the unfocused one when there is none), else the unfocused image.</summary>
        internal override void UpdateResource()
        {
            base.UpdateResource();
            // UpdateResource can be reached before Create has built the image box, so it stops
            // after the base work when there is none.
            if (bannerImage == null)
            {
                return;
            }
            // Example: focused with focusedBGURL empty gives unfocusedBGURL; unfocused always
            // gives unfocusedBGURL, even when that is null.
            string url = Focused && !string.IsNullOrEmpty(focusedBGURL) ? focusedBGURL : unfocusedBGURL;
            // Assigns only on a change, so repeated focus events with the same URL leave the image
            // as it is.
            if (bannerImage.ResourceUrl != url)
            {
                bannerImage.ResourceUrl = url;
            }
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Matches the size UpdateView applies, so anything sizing the unfocused tile gets 135
            // or 240 units wide by orientation.
            return PortraitMode ? totalSize_Portrait : totalSize;
        }

        public override void Destroy()
        {
            // The texts go before the layout that holds them and the image last, all before the
            // base teardown runs.
            EraseUtil.DisposeAndEraseComponent(ref subtitle);
            EraseUtil.DisposeAndEraseComponent(ref title);
            EraseUtil.DisposeAndEraseLayout(ref textLayout);
            EraseUtil.DisposeAndEraseComponent(ref bannerImage);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
