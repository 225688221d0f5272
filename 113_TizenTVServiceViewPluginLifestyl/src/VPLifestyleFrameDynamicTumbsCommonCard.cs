/*
 * Builds one lifestyle home card from the entity's UI JSON: a title, an optional subtitle, an
 * optional tag icon, a thumbnail image and an optional video URL. Create assembles a relative root
 * layout that holds a plate and a bottom-left info banner. For non-dummy cards it also adds a
 * thumbnail layer, created lazily and kept beneath the banner. Update reruns the same UpdateView
 * path on new data. Focus shows the banner, scales the whole view through one shared animation and
 * plays the video into the thumbnail image when a URL is present; unfocus and selection stop the
 * video.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using static Tizen.TV.Service.LifestyleHome.Util.CommonFunction;
using static Tizen.TV.Service.ViewPlugin.Common.EraseUtil;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal class VPLifestyleFrameDynamicTumbsCommonCard : LifestyleViewPluginBase
    {
        /// <summary>
        /// Identifier that Alloc passes to the base class, also used as the log tag.
        /// </summary>
        public static readonly string CLASS_ID = "VPLifestyleFrameDynamicTumbsCommonCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle Frame Common Dynamic Thumbnails UI Element";

        #region Unit Sizes

        /// <summary>
        /// Always the fixed dynamic item size; OnFocused compares the root layout against this same
        /// constant to pick its zoom.
        /// </summary>
        protected UnitSize unfocusedSize { get { return GUICommonDef.DYNAMIC_ITEM_UNIT_SIZE; } }

        #endregion

        #region UI Element

        private UIPlate uiPlate;

        private Layout layout1_1_1;
        private Layout layout1_1_2;

        private ImageBox imgbox1_1_1_1;

        private TextBox textBox1_1_2_1;
        private TextBox textBox1_1_2_2;

        #endregion

        private string title;
        private string subtitle;
        /// <summary>
        /// Read from the extension JSON on each update; when null or empty, the focus, unfocus and
        /// selection handlers skip all video calls.
        /// </summary>
        protected string videoUrl;
        protected ImageBox img1;
        /// <summary>
        /// One animation instance is shared by OnFocused and OnUnfocused; each call sets a new
        /// Scale target on the view and plays it.
        /// </summary>
        private FluxAnimation scaleAnimation = new FluxAnimation(300);
        protected string layoutType;
        protected string tagIconUrl;

        //Root Layout
        protected Layout rootLayout;
        /// <summary>
        /// Null until the first non-dummy UpdateThumbsLayouts call creates it together with img1.
        /// </summary>
        protected Layout imgsLayerLayout;
        protected Layout infoLayerLayout1;
        protected Layout layout1_1;

        public VPLifestyleFrameDynamicTumbsCommonCard(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC(CLASS_ID);
        }

        /// <summary>
        /// Factory that creates an instance with the fixed CLASS_ID and the given instance id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleFrameDynamicTumbsCommonCard(parent, CLASS_ID, instanceId);
        }

        #region override functions

        /// <summary>
        /// The whole layout tree is built before UpdateView runs, because UpdateView writes into
        /// the text boxes and layouts created here: root, then plate and info banner, then
        /// layout1_1, then the tag icon area and the text column.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", ClassID, InstanceID);
            base.Create(myView, entity);

            //Initializing Focus Line
            FocusLine = FocusLineEffect.UpperRight;

            //Createing root layout for the UI Compositions
            rootLayout = new Layout(LayoutTypes.Relative);
            // UnfocusedUnitSize reports this layout's unit size as the card's size.
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
            myView.Add(rootLayout);

            //Creating UIPlate to hide /display the thumbnails
            uiPlate = new UIPlate();
            uiPlate.EnableTouch();
            // The plate keeps scale 1 in its focused state; the zoom on focus comes from
            // scaleAnimation acting on the whole view.
            uiPlate.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
            uiPlate.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Lifestyle_Plane105";
            rootLayout.Add(uiPlate);

            //Creating layout which holds the title & Sub title
            infoLayerLayout1 = new Layout(LayoutTypes.Vertical);
            infoLayerLayout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
            infoLayerLayout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
            // Bottom-left alignment pins the title banner to the lower edge of the relative root.
            infoLayerLayout1.LayoutParam.Align = Aligns.BottomLeft;
            rootLayout.Add(infoLayerLayout1);

            //Creating UI Main Layout with the Background Image with 9 patch slicing.
            layout1_1 = new Layout(LayoutTypes.Horizontal) { UnitSizeHeight = GUICommonDef.DYNAMIC_LAYOUT1_1_HEIGHT };
            layout1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
            layout1_1.LayoutParam.ItemGap = 0;
            layout1_1.LayoutParam.Padding.Left = GUICommonDef.DYNAMIC_LAYOUT1_1_H_PANDDING;
            layout1_1.LayoutParam.Padding.Top = GUICommonDef.DYNAMIC_LAYOUT1_1_TOP_PANDDING;
            layout1_1.LayoutParam.Padding.Right = GUICommonDef.DYNAMIC_LAYOUT1_1_H_PANDDING;
            layout1_1.BackgroundImage = GUICommonDef.GetResourcePath("lifestyle_home_thumbnail_banner_text_bg.9.webp", "com.quavilor.tv.coba.art");
            infoLayerLayout1.Add(layout1_1);

            //Creating sublayout to hold the image .
            layout1_1_1 = new Layout(LayoutTypes.Horizontal) { UnitSize = GUICommonDef.DYNAMIC_LAYOUT1_1_1_SIZE };
            // Holds the tag icon; UpdateTagIconLayouts hides this whole area when no TagIconUrl is
            // given.
            layout1_1_1.LayoutParam.Align = Aligns.Right;
            layout1_1.Add(layout1_1_1);
            imgbox1_1_1_1 = new ImageBox { UnitSize = GUICommonDef.DYNAMIC_IMAGEBOX1_1_1_1 };
            imgbox1_1_1_1.EnableTouch();
            layout1_1_1.Add(imgbox1_1_1_1);

            //Creating sublayout to hold the title & subtitle
            layout1_1_2 = new Layout(LayoutTypes.Vertical) { UnitSizeHeight = GUICommonDef.DYNAMIC_LAYOUT1_1_2_HEIGHT };
            // The text column fills the width of layout1_1 that the icon area leaves over.
            layout1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout1_1_2.LayoutParam.Padding.Top = GUICommonDef.DYNAMIC_LAYOUT1_1__2TOP_PANDDING;
            layout1_1_2.LayoutParam.ItemGap = 0;
            layout1_1.Add(layout1_1_2);

            // Updating title
            textBox1_1_2_1 = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "textBox1_1_2_1",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = 4
            };
            textBox1_1_2_1.EnableTouch();
            textBox1_1_2_1.PointSize = Constant.T20;
            textBox1_1_2_1.ThemeColor["TextColor"].ColorPreset = "CP_Info1100A";
            textBox1_1_2_1.UnitSizeHeight = GUICommonDef.DYNAMIC_TEXTBOX1_1_2_1_HEIGHT;
            textBox1_1_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
            layout1_1_2.Add(textBox1_1_2_1);

            //Updating subtitle
            textBox1_1_2_2 = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "textBox1_1_2_1",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 4
            };
            textBox1_1_2_2.EnableTouch();
            textBox1_1_2_2.PointSize = Constant.T20;
            textBox1_1_2_2.ThemeColor["TextColor"].ColorPreset = "CP_Info180A";
            textBox1_1_2_2.UnitSizeHeight = GUICommonDef.DYNAMIC_TEXTBOX1_1_2_2_HEIGHT;
            textBox1_1_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
            layout1_1_2.Add(textBox1_1_2_2);
            // The banner starts invisible and becomes visible only while the card is focused.
            layout1_1.Opacity = 0.0f;

            // UpdateView must follow construction of the tree; UpdateSize does nothing in this
            // class but is called in the same order as in Update.
            UpdateView(entity);
            UpdateSize();
        }

        /// <summary>
        /// Destroy function for removing textBox, imageBox, Layout & Uiplate
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", ClassID, InstanceID);

            // Children are released before the layouts that contain them, rootLayout last, and the
            // base teardown after that.
            DisposeAndEraseComponent(ref textBox1_1_2_2);
            DisposeAndEraseComponent(ref textBox1_1_2_1);
            DisposeAndEraseComponent(ref imgbox1_1_1_1);

            DisposeAndEraseLayout(ref layout1_1_2);
            DisposeAndEraseLayout(ref layout1_1_1);
            DisposeAndEraseComponent(ref uiPlate);
            DisposeAndEraseComponent(ref img1);

            DisposeAndEraseLayout(ref layout1_1);
            DisposeAndEraseLayout(ref infoLayerLayout1);
            DisposeAndEraseLayout(ref imgsLayerLayout);
            DisposeAndEraseLayout(ref rootLayout);

            base.Destroy();
        }


        public override void OnFocused(bool notifyEvent = true)
        {
            // Playback is rendered into img1, the thumbnail image box.
            if (!string.IsNullOrEmpty(videoUrl))
            {
                VideoPlayUtilHW.GetInstance().Play(videoUrl, img1, Window.Instance.GetCurrentOrientation());
            }
            uiPlate.SetFocus();
            textBox1_1_2_1.SetFocus();
            textBox1_1_2_2.SetFocus();
            layout1_1.Opacity = 1.0f;

            // The zoom factor depends on the root's unit size. If it exactly matches the default
            // item size, the factor is 1.18. If its width or height equals the maximum area size,
            // the factor is 1.07. Anything else gets 1.08. For example, a card whose root matches
            // DYNAMIC_ITEM_UNIT_SIZE in both dimensions grows by 18 percent.
            float scale = 1.08f;
            if (rootLayout.UnitSizeWidth == GUICommonDef.DYNAMIC_ITEM_UNIT_SIZE.Width && rootLayout.UnitSizeHeight == GUICommonDef.DYNAMIC_ITEM_UNIT_SIZE.Height)
            {
                scale = 1.18f;
            }
            else if (rootLayout.UnitSizeWidth == GUICommonDef.DYNAMIC_AREA_MAX_UNIT_SIZE.Width || rootLayout.UnitSizeHeight == GUICommonDef.DYNAMIC_AREA_MAX_UNIT_SIZE.Height)
            {
                scale = 1.07f;
            }
            // z stays 1.0, so only width and height are scaled.
            scaleAnimation.AnimateTo(MyFluxView, "Scale", new Vector3(scale, scale, 1.0f),
                new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2));

            scaleAnimation.Play();
            // Base focus handling runs after the local visual changes.
            base.OnFocused(notifyEvent);
        }

        public override void OnSelected()
        {
            // Base selection handling runs first, and then the focus video is stopped.
            base.OnSelected();
            if (!string.IsNullOrEmpty(videoUrl))
            {
                VideoPlayUtilHW.GetInstance().Stop();
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            // The video stops before the banner hides and the view animates back to scale 1.
            if (!string.IsNullOrEmpty(videoUrl))
            {
                VideoPlayUtilHW.GetInstance().Stop();
            }
            uiPlate.KillFocus();
            textBox1_1_2_1.KillFocus();
            textBox1_1_2_2.KillFocus();
            layout1_1.Opacity = 0.0f;
            scaleAnimation.AnimateTo(MyFluxView, "Scale", new Vector3(1.0f, 1.0f, 1.0f),
                new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2));
            scaleAnimation.Play();
            base.OnUnfocused(selected, notifyEvent);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Re-reads the UI JSON and refreshes text, tag icon and thumbnail in place. The layout
        /// tree from Create is reused, and img1 is created only if it does not exist yet.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", ClassID, InstanceID);
            base.Update(entity);
            UpdateView(entity);
            UpdateSize();
        }

        private void UpdateTextLayouts()
        {
            // Two-line mode needs both strings to be non-empty. Otherwise the subtitle box is
            // hidden and the title box alone is shown with the alternate top padding. A subtitle
            // given without a title is therefore not displayed.
            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(subtitle))
            {
                layout1_1_2.LayoutParam.Padding.Top = GUICommonDef.DYNAMIC_LAYOUT1_1__2TOP_PANDDING;
                textBox1_1_2_1.Text = title;
                textBox1_1_2_2.Text = subtitle;
                textBox1_1_2_2.Show();
            }
            else
            {
                layout1_1_2.LayoutParam.Padding.Top = GUICommonDef.DYNAMIC_LAYOUT1_1__2TOP_PANDDING_S;
                textBox1_1_2_1.Text = title;
                textBox1_1_2_2.Hide();
            }
        }

        /// <summary>
        /// Shows the tag icon area only when a TagIconUrl was supplied. The URL is assigned
        /// directly, not resolved through the download manager that the thumbnail uses.
        /// </summary>
        private void UpdateTagIconLayouts()
        {
            if (!string.IsNullOrEmpty(tagIconUrl))
            {
                layout1_1_1.Show();
                imgbox1_1_1_1.ResourceUrl = tagIconUrl;
            }
            else
            {
                layout1_1_1.Hide();
            }
        }

        /// <summary>
        /// updating all the UI component content.
        /// </summary>
        /// <param name="entity"></param>
        private void UpdateView(Entity entity)
        {
            // UIJson comes from the base class. When it is null, every field read here becomes
            // null: this selects the single-line text mode and, on non-dummy cards, hides the tag
            // icon.
            title = UIJson?.Value<string>("title");
            subtitle = UIJson?.Value<string>("subtitle");
            try
            {
                // An exception part way through is logged and swallowed. Fields not yet assigned
                // keep their values from the previous update, and the text and image refresh below
                // still runs.
                var extensionObject = UIJson?.Value<JObject>("extension");
                layoutType = extensionObject?.Value<string>("LayoutType");
                videoUrl = extensionObject?.Value<string>("VideoUrl");
                tagIconUrl = extensionObject?.Value<string>("TagIconUrl");
                FSLogger.DebugC($"Lifestyle {ClassID}  videoUrl : {videoUrl} ");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Lifestyle {ClassID} {e.Message}");
            }
            UpdateTextLayouts();
            UpdateImageBasedOnDummy();
        }

        /// <summary>
        /// Overridable. The default builds one image layer on the first call and afterwards only
        /// swaps its source.
        /// </summary>
        protected virtual void UpdateThumbsLayouts()
        {
            // Because the layer is created only once, later updates never add duplicate layers to
            // rootLayout.
            if (img1 == null)
            {
                //thumbnails layout
                imgsLayerLayout = new Layout(LayoutTypes.Horizontal);
                imgsLayerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
                imgsLayerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
                imgsLayerLayout.LayoutParam.ItemGap = 0;
                imgsLayerLayout.LayoutParam.Rearrange = RearrangeRules.SupportRecycle;
                rootLayout.Add(imgsLayerLayout);

                // The new layer is added after the banner, so the banner is raised again to stay
                // drawn above the thumbnail.
                infoLayerLayout1.RaiseToTop();

                //Image
                img1 = new ImageBox();
                img1.EnableTouch();
                img1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
                img1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFitAllCellsWithSize;
                img1.ScaleType = ImageBox.ScaleTypes.MarginFitInside;
                imgsLayerLayout.Add(img1);
            }
            // focusedIcon goes through the download manager's GetPath. It is the same URL that
            // GetRequiredImageUrls asks to have fetched when it starts with http.
            img1.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(focusedIcon);

        }

        /// <summary>
        /// Returns unfocused size for current layout
        /// </summary>
        /// <returns>UnitSize</returns>
        public override UnitSize UnfocusedUnitSize()
        {
            // Returns null when rootLayout is null.
            return (rootLayout as FluxView)?.UnitSize;
        }

        /// <summary>
        /// Dummy cards get text only; the thumbnail and tag icon are skipped, so a card that has
        /// always been dummy has no img1.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (!isDummy)
            {
                UpdateThumbsLayouts();
                UpdateTagIconLayouts();
            }
        }

        public override void UpdateSize()
        {
            // no need to update the size specifically, so keeping empty.
        }

        /// <summary>
        /// Only an http-prefixed focusedIcon is requested, as a BannerIcon. A focusedIcon beginning
        /// with "http" yields one entry, while an empty or non-http value yields an empty list.
        /// </summary>
        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            var retList = new List<(string, LifeStyleIconTypes)>();

            if (StringStartWithHttp(focusedIcon))
            {
                retList.Add((focusedIcon, LifeStyleIconTypes.BannerIcon));
            }

            return retList;
        }

        #endregion
    }
}
