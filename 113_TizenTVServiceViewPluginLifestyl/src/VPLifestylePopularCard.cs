/*
 * Builds and maintains a card that shows a title, a subtitle, an optional marker icon and a
 * full-size background image over a rounded card. Create builds a fixed tree of layouts and
 * widgets, sizes it through UpdateSize and fills it through UpdateView, and Update repeats the
 * fill and relayout when new data arrives. UpdateView reads its values from UIJson, stores the
 * marker icon path in newIconPath and then calls UpdateImageBasedOnDummy. That method either
 * blanks the card as a placeholder or resolves the icon paths through the download manager.
 * GetRequiredImageUrls separately reports which http icon URLs the card uses, and all sizes come
 * from GUICommonDef keyed on PortraitMode.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// VPLifestylePopularCard
    /// </summary>
    internal class VPLifestylePopularCard : LifestyleViewPluginBase
    {
        /// <summary>
        /// This will be used in constructor and constructor will create instance of class
        /// </summary>
        public static readonly string CLASS_ID = "VPLifestylePopularCard";
        /// <summary>
        /// For documentation purpose.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle(Frame TV) popular UI Element";

        /// <summary>
        /// The card keeps this one size whether it is focused or not, and it is recomputed from
        /// PortraitMode on every read.
        /// </summary>
        protected UnitSize unfocusedSize {
            get {
                return GUICommonDef.FRAME_POPULAR_CARD_SIZE(PortraitMode);
            }
        }

        /// <summary>
        /// Define the layout to put things together
        /// </summary>
        private RoundedCard cardBase;
        /// <summary>
        /// Relative root that receives, in add order, the rounded card, the background image and
        /// the row layout holding the texts and marker icon.
        /// </summary>
        private Layout rootLayout;
        /// <summary>
        /// Horizontal row with two columns: layout1_1 stacks the title above the marker icon, and
        /// layout1_2 holds the subtitle.
        /// </summary>
        private Layout layout1;
        private Layout layout1_1;
        private Layout layout1_2;
        private Layout layout1_1_1;
        private Layout layout1_1_2;
        private TextBox textBox1_1_1_1;
        private TextBox textBox1_2_1;
        /// <summary>
        /// Shows the marker icon, which is set only when is_new is true in UIJson.
        /// </summary>
        private ImageBox imageBox1_1_2_1;

        /// <summary>
        /// Full-card image chosen from focusedIcon or unfocusedIcon in UpdateImageBasedOnDummy.
        /// </summary>
        private ImageBox backgrounImgBox;

        /// <summary>
        /// Written by UpdateView and read by UpdateImageBasedOnDummy, so UpdateView must set it
        /// before the image refresh runs.
        /// </summary>
        private string newIconPath = string.Empty;

        /// <summary>
        /// VPLifestylePopularCard constructor
        /// </summary>
        /// <param name="parent">Parent ViewPluginBase</param>
        /// <param name="classId">VP class ID</param>
        /// <param name="instanceId">Instance ID of VP</param>
        public VPLifestylePopularCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestylePopularCard");
        }

        /// <summary>
        /// Factory that always passes CLASS_ID, so every instance made here reports the same class
        /// ID.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestylePopularCard(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Reports the same preset name that cardBase is built with in Create.
        /// </summary>
        public override void GetPresetInfo(out string preset, out global::System.Type presetType)
        {
            preset = "LifestyleRoundedViewPreset";
            presetType = typeof(LifestyleRoundedViewPreset);
        }

        /// <summary>
        /// Creates a view
        /// </summary>
        /// <param name="entity">Spec to fill in the description</param>
        /// <param name="myView">FluxView</param>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {" + ClassID + "} - {" + InstanceID + "}");
            /// Always call base class first
            base.Create(myView, entity);
            // Turns off the focus line; OnFocused instead passes focus to the text boxes and the
            // card.
            FocusLine = FocusLineEffect.DISABLE;
            rootLayout = new Layout(LayoutTypes.RELATIVE);
            rootLayout.UnitSize = unfocusedSize;
            myView.Add(rootLayout);

            cardBase = new RoundedCard("LifestyleRoundedViewPreset", 2);
            cardBase.UnitSize = unfocusedSize;
            cardBase.EnableTouch();

            cardBase.UnitRadius = 1; // NOTE : 첫 좔영 배경 이미지 날개 끝이 둥근 디자인
            // A focused scale of 1 keeps the card from growing on focus, which matches the single
            // size from unfocusedSize.
            cardBase.UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(1.0f, 1.0f, 1.0f));


            // The as-cast yields null if the element is missing or of another type, and the color
            // override is then skipped.
            var bg = cardBase.GetElement("Background") as UIPlate;
            if (null != bg)
            {
                bg.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Lifestyle_Plane105";
            }

            rootLayout.Add(cardBase);

            backgrounImgBox = new ImageBox();
            backgrounImgBox.EnableTouch();
            rootLayout.Add(backgrounImgBox);

            layout1 = new Layout(LayoutTypes.HORIZONTAL);
            layout1.UnitSize = unfocusedSize;
            layout1.LayoutParam.ItemGap = 0;
            rootLayout.Add(layout1);

            layout1_1 = new Layout(LayoutTypes.VERTICAL);
            layout1_1.LayoutParam.Rearrange = RearrangeRules.SHARE;
            layout1_1.LayoutParam.ItemGap = 0;
            layout1.Add(layout1_1);

            layout1_1_1 = new Layout(LayoutTypes.VERTICAL);
            layout1_1_1.LayoutParam.Align = Aligns.MIDDLE;
            layout1_1.Add(layout1_1_1);

            // Multi-line title in bold weight, aligned to the start edge and the top.
            textBox1_1_1_1 = new TextBox("C_TextBoxMultiLine_01")
            {
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };

            textBox1_1_1_1.EnableTouch();
            textBox1_1_1_1.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            layout1_1_1.Add(textBox1_1_1_1);

            layout1_1_2 = new Layout(LayoutTypes.VERTICAL);
            layout1_1_2.LayoutParam.Align = Aligns.MIDDLE;
            layout1_1.Add(layout1_1_2);

            imageBox1_1_2_1 = new ImageBox();
            imageBox1_1_2_1.EnableTouch();
            layout1_1_2.Add(imageBox1_1_2_1);

            layout1_2 = new Layout(LayoutTypes.VERTICAL);
            layout1_2.LayoutParam.Rearrange = RearrangeRules.SHARE;
            layout1_2.LayoutParam.Align = Aligns.FILL;
            layout1.Add(layout1_2);

            textBox1_2_1 = new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                TextWeight = "QuavilorOneUI_400",
            };
            textBox1_2_1.EnableTouch();
            textBox1_2_1.ThemeColor["TextColor"].ColorPreset = "CP_Info180";
            layout1_2.Add(textBox1_2_1);

            // UpdateSize can only run after every widget above exists, because it assigns a size
            // to each of them.
            myView.UnitSize = unfocusedSize;
            UpdateSize();

            // Content is filled before the final layout pass, so the layout measures the real
            // texts and images.
            UpdateView(entity);
            rootLayout.UpdateLayout();

        }

        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {" + ClassID + "} - {" + InstanceID + "}");
            // Leaf widgets are erased first, then the layouts from innermost to outermost, and
            // base.Destroy runs last.
            EraseUtil.DisposeAndEraseComponent(ref textBox1_1_1_1);
            EraseUtil.DisposeAndEraseComponent(ref textBox1_2_1);
            EraseUtil.DisposeAndEraseComponent(ref imageBox1_1_2_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1_2);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_2);
            EraseUtil.DisposeAndEraseLayout(ref layout1);
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnFocused {" + ClassID + "} - {" + InstanceID + "}");
            base.OnFocused(notifyEvent);
            // The base handler runs first, then each text box and the card is told of the focus so
            // that they can switch to their focused state.
            textBox1_1_1_1.SetFocus();
            textBox1_2_1.SetFocus();
            cardBase.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnUnfocused {" + ClassID + "} - {" + InstanceID + "}");
            base.OnUnfocused(selected, notifyEvent);
            // Mirrors OnFocused, taking focus away from the same three widgets.
            textBox1_1_1_1.KillFocus();
            textBox1_2_1.KillFocus();
            cardBase.KillFocus();
        }


        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {" + ClassID + "} - {" + InstanceID + "}");
            // base.Update runs before UpdateView, which reads UIJson and the icon fields, and then
            // the card and the root are laid out again.
            base.Update(entity);
            UpdateView(entity);
            cardBase.UpdateLayout();
            rootLayout.UpdateLayout();
        }


        private void UpdateView(Entity entity)
        {
            var title = UIJson.Value<string>("title");
            var subTitle = UIJson.Value<string>("subtitle");
            // When is_new is false, newIconPath stays empty, and UpdateImageBasedOnDummy then
            // passes the empty path to GetPath.
            var isNew = UIJson.Value<bool>("is_new");
            newIconPath = "";
            if (isNew)
            {
                newIconPath = UIJson.Value<string>("new_icon_path");
            }
            else
            {
                newIconPath = string.Empty;
            }
            FSLogger.DebugC(" Lifestyle: Update Icon - " + this.focusedIcon + "  Title :" + title);

            // Frame의 Icon의 경우 Right To Left에서도 Icon이 뒤집어지지 않아야 함. 하얀 배경에 Back Arrow가 있는 상황임
            if (UIDirection.RIGHT_TO_LEFT == SystemProperty.Instance.UIDirection)
            {
                // A 180 degree turn about the Y axis flips the background image horizontally.
                backgrounImgBox.Orientation = new Tizen.NUI.Rotation(new Tizen.NUI.Radian(new Tizen.NUI.Degree(180.0f)), new Tizen.NUI.Vector3(0, 1, 0));
            }
            else
            {
                // The zero-degree rotation undoes any earlier flip if the UI direction changes
                // between updates.
                backgrounImgBox.Orientation = new Tizen.NUI.Rotation(new Tizen.NUI.Radian(new Tizen.NUI.Degree(0.0f)), new Tizen.NUI.Vector3(0, 0, 0));
            }
            // Images are refreshed before the texts are set, using the newIconPath that was just
            // assigned.
            UpdateImageBasedOnDummy();

            textBox1_1_1_1.Text = title;
            textBox1_2_1.Text = subTitle;
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override string Doxygen()
        {
            return VPLifestylePopularCard.DOXYGEN;
        }

        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                // A placeholder hides the row, the card and the background by opacity, clears both
                // image URLs and shows a plain themed background instead.
                this.layout1.Opacity = 0.0f;
                this.cardBase.Opacity = 0.0f;
                this.backgrounImgBox.Opacity = 0.0f;
                // Each URL is written only when it differs, so an unchanged source is not assigned
                // again.
                if (imageBox1_1_2_1.ResourceUrl != string.Empty)
                {
                    imageBox1_1_2_1.ResourceUrl = string.Empty;
                }
                if (string.Empty != backgrounImgBox.ResourceUrl)
                {
                    backgrounImgBox.ResourceUrl = string.Empty;
                }
                rootLayout.ThemeBackgroundColorChip = "CC_BG220";
                return;
            }

            this.layout1.Opacity = 1.0f;
            this.cardBase.Opacity = 1.0f;
            this.backgrounImgBox.Opacity = 1.0f;

            // The stored path is resolved through the download manager first, so the comparison
            // below is made against the value that was last assigned.
            var newIconSource = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(newIconPath);
            if (imageBox1_1_2_1.ResourceUrl != newIconSource)
            {
                imageBox1_1_2_1.ResourceUrl = newIconSource;
            }

            // Despite the variable name, the focused state selects focusedIcon; for example, when
            // Focused is true the background gets the resolved focusedIcon path.
            var unfocusedSource = Focused ? focusedIcon : unfocusedIcon;
            unfocusedSource = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(unfocusedSource);
            if (unfocusedSource != backgrounImgBox.ResourceUrl)
            {
                backgrounImgBox.ResourceUrl = unfocusedSource;
            }

            rootLayout.ThemeBackgroundColorChip = "CC_BG200";

        }

        public override void UpdateSize()
        {
            // Every size and text point size comes from GUICommonDef for the current PortraitMode,
            // so calling this again after an orientation change resizes the whole tree.
            MyFluxView.UnitSize = unfocusedSize;
            rootLayout.UnitSize = unfocusedSize;
            cardBase.UnitSize = unfocusedSize;
            backgrounImgBox.UnitSize = unfocusedSize;
            layout1.UnitSize = unfocusedSize;
            layout1_1.UnitSize = GUICommonDef.FRAME_POPULAR_LAYOUT_1_1_SIZE(PortraitMode);
            layout1_1_1.UnitSize = GUICommonDef.FRAME_POPULAR_LAYOUT_1_1_1_SIZE(PortraitMode);
            // Top paddings place the title and the marker icon vertically inside their
            // fixed-height rows.
            layout1_1_1.LayoutParam.Padding.Top = GUICommonDef.FRAME_POPULAR_LAYOUT_1_1_1_PADDING_TOP(PortraitMode);
            textBox1_1_1_1.UnitSize = GUICommonDef.FRAME_POPULAR_TEXTBOX_1_1_1_1_SIZE(PortraitMode);
            textBox1_1_1_1.PointSize = GUICommonDef.FRAME_POPULAR_TEXTBOX_1_1_1_1_POINTSIZE(PortraitMode);
            layout1_1_2.UnitSize = GUICommonDef.FRAME_POPULAR_LAYOUT_1_1_2_SIZE(PortraitMode);
            layout1_1_2.LayoutParam.Padding.Top = GUICommonDef.FRAME_POPULAR_LAYOUT_1_1_2_PADDING_TOP(PortraitMode);
            imageBox1_1_2_1.UnitSize = GUICommonDef.FRAME_POPULAR_IMAGEBOX_1_1_2_1_SIZE(PortraitMode);
            layout1_2.UnitSize = GUICommonDef.FRAME_POPULAR_LAYOUT_1_2_SIZE(PortraitMode);
            textBox1_2_1.UnitSize = GUICommonDef.FRAME_POPULAR_TEXTBOX_1_2_1_SIZE(PortraitMode);
            textBox1_2_1.PointSize = GUICommonDef.FRAME_POPULAR_TEXTBOX_1_2_1_POINTSIZE(PortraitMode);
        }

        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            var ret = new List<(string, LifeStyleIconTypes)>();
            // Reads UIJson rather than entity, and this local newIconPath shadows the field, which
            // this method leaves unchanged.
            var isNew = UIJson.Value<bool>("is_new");
            string newIconPath = "";
            if (isNew)
            {
                newIconPath = UIJson.Value<string>("new_icon_path");
            }
            // Only strings that start with http are added; an empty path fails this check and adds
            // nothing.
            if (LifestyleHome.Util.CommonFunction.StringStartWithHttp(newIconPath))
            {
                ret.Add((newIconPath, LifeStyleIconTypes.ThumbsIcon));
            }
            if (LifestyleHome.Util.CommonFunction.StringStartWithHttp(this.focusedIcon))
            {
                ret.Add((this.focusedIcon, LifeStyleIconTypes.ThumbsIcon));
            }
            // unfocusedIcon is skipped when it equals focusedIcon; for example, if both hold the
            // same http URL and is_new is false, the list has exactly one entry. The list holds at
            // most three entries, all tagged ThumbsIcon.
            if (unfocusedIcon != focusedIcon && Tizen.TV.Service.LifestyleHome.Util.CommonFunction.StringStartWithHttp(this.unfocusedIcon))
            {
                ret.Add((this.unfocusedIcon, LifeStyleIconTypes.ThumbsIcon));
            }
            return ret;
        }
    }
}
