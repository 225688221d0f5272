/*
 * Builds a focusable card from a background plate and a horizontal row holding an image and two
 * single-line texts, and keeps it filled from the plugin's UIJson. Create builds the component
 * tree once, sizes it through UpdateSize, then fills it through UpdateView before laying it out.
 * Update refills the same components only after Create has built rootLayout. The image shows the
 * download manager's path for focusedIcon unless the entity is a dummy, and GetRequiredImageUrls
 * asks for that icon only when it starts with http. Focus changes are forwarded to all four child
 * components, and Destroy disposes the children before the layouts that hold them.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle {
// This is lifestyle ArtistAllCard
    internal class VPLifestyleArtistAllCard : LifestyleViewPluginBase
    {
        public static readonly string CLASS_ID = "VPLifestyleArtistAllCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle Frame ArtistAll UI Element";

        private Layout rootLayout;
        private Layout layout1;
        private UIPlate uiPlate;
        private ImageBox imgbox1_1;
        private TextBox textBox1_2;
        private TextBox textBox1_3;

        /// <summary>
        /// Read again on each access, so the size follows the current PortraitMode whenever
        /// UpdateSize or UnfocusedUnitSize runs.
        /// </summary>
        protected UnitSize unfocusedSize => GUICommonDef.ART_FOLDERCARD_SIZE(PortraitMode);

        public VPLifestyleArtistAllCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleArtistAllCard");
        }

        /// <summary>
        /// Factory that always tags the new card with this class's CLASS_ID, so callers pass only
        /// the parent and the instance id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleArtistAllCard(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// When we get the Entiy it will call this interface to create the UI elements
        /// </summary>
        /// <param name="myview"></param>
        /// <param name="entity"></param>

        public override void Create(FluxView myview, Entity entity)
        {
            FSLogger.DebugC("Lifestyle : Create {%s1} - {%s2}", ClassID, InstanceID);
            base.Create(myview, entity);

            FocusLine = FocusLineEffect.Line;
            // The absolute layout places the plate and the horizontal row by their own positions
            // rather than side by side, so the row lies over the plate's area.
            rootLayout = new Layout(LayoutTypes.AbsoluteLayout);
            myview.Add(rootLayout);

            myview.UnitSize = unfocusedSize;
            uiPlate = new UIPlate();
            uiPlate.EnableTouch();
            // Holds the focused scale at 1,1,1 so the plate keeps its size when the card takes
            // focus.
            uiPlate.UpdateStateProperty(StateUtility.Focused,"Scale", new Vector3(1f, 1f, 1f));
            uiPlate.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Lifestyle_Plane105";
            rootLayout.Add(uiPlate);
            // The row shows its children in the order they are added: image first, then title,
            // then subtitle.
            layout1 = new Layout(LayoutTypes.LinearHorizontal);
            rootLayout.Add(layout1);

            // The image's resource URL is not set here; UpdateImageBasedOnDummy assigns it later
            // through UpdateView.
            imgbox1_1 = new ImageBox();
            imgbox1_1.EnableTouch();
            imgbox1_1.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
            layout1.Add(imgbox1_1);

            // Both text boxes share the same style and alignment and differ only in colour preset,
            // size and point size, which UpdateSize sets.
            textBox1_2 = new TextBox("C_TextBoxSingleLine_01"){
                Name = "textBox1_2",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 4
            };
            textBox1_2.EnableTouch();

            textBox1_2.ThemeColor["TextColor"].ColorPreset = "CP_Info190";
            layout1.Add(textBox1_2);
            textBox1_3 = new TextBox("C_TextBoxSingleLine_01"){
                Name = "textBox1_3",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 4
            };
            textBox1_3.EnableTouch();
            textBox1_3.ThemeColor["TextColor"].ColorPreset = "CP_Info160";
            layout1.Add(textBox1_3);

            // The order matters: UpdateSize and UpdateView dereference every child field, so they
            // can only run after all four components exist, and UpdateLayout runs last to apply
            // the sizes and paddings they set.
            UpdateSize();
            UpdateView(entity);
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Destroy Current UI elements
        /// </summary>

        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", ClassID, InstanceID);

            // Leaf components are disposed first, then layout1, then rootLayout, and base.Destroy
            // runs last, so no container is torn down while it still holds children.
            EraseUtil.DisposeAndEraseComponent(ref imgbox1_1);

            EraseUtil.DisposeAndEraseComponent(ref textBox1_2);

            EraseUtil.DisposeAndEraseComponent(ref textBox1_3);

            EraseUtil.DisposeAndEraseComponent(ref uiPlate);

            EraseUtil.DisposeAndEraseLayout(ref layout1);

            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            base.Destroy();
        }

        /// <summary>
        /// Called when the view plugin gets the focus.
        /// </summary>
        /// <param name="notifyEvent"> Notification of event generation.(True means generate event.) </param>

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnFocused {%s1} - {%s2}", ClassID, InstanceID);
            base.OnFocused(notifyEvent);

            // The null-conditional calls make focus changes do nothing for any child that has not
            // been created or is no longer set.
            uiPlate?.SetFocus();
            textBox1_2?.SetFocus();
            textBox1_3?.SetFocus();
            imgbox1_1?.SetFocus();
        }

        /// <summary>
        /// OnUnfocused
        /// </summary>
        /// <param name="selected"> Whether this component was selected or not. </param>
        /// <param name="notifyEvent"> Notification of event generation.(True means generate event.) </param>

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnUnfocused {%s1} - {%s2}", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);

            uiPlate?.KillFocus();
            textBox1_2?.KillFocus();
            textBox1_3?.KillFocus();
            imgbox1_1?.KillFocus();
        }

        /// <summary>
        /// Update the entity and refreh it.
        /// </summary>
        /// <param name="entity"> The entity object. </param>

        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", ClassID, InstanceID);
            base.Update(entity);
            // Without rootLayout, Create has not built the children, and UpdateView would
            // dereference null text boxes; base.Update still runs before this check.
            if (rootLayout == null)
            {
                return;
            }

            UpdateView(entity);
            rootLayout.UpdateLayout();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private void UpdateView(Entity entity)
        {
            // Newtonsoft's Value<string> returns null for a missing key, and a null UIJson also
            // yields null, so a missing title or subtitle clears that text.
            textBox1_2.Text = UIJson?.Value<string>("title");
            textBox1_3.Text = UIJson?.Value<string>("subtitle");
            UpdateImageBasedOnDummy();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        /// <summary>
        /// A dummy entity gets an empty URL, which clears the image; otherwise the path comes from
        /// the download manager for focusedIcon.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                imgbox1_1.ResourceUrl = string.Empty;
            }
            else
            {
                imgbox1_1.ResourceUrl = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(focusedIcon);
            }
        }

        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            rootLayout.UnitSize = unfocusedSize;
            uiPlate.UnitSize = unfocusedSize;

            layout1.UnitSize = unfocusedSize;
            // Left and right padding share one value, top padding uses another, and bottom padding
            // is not set here; all three depend on PortraitMode.
            layout1.LayoutParam.Padding.Left = layout1.LayoutParam.Padding.Right = GUICommonDef.FRAME_FOLDER_ITEM_PADDING(PortraitMode);
            layout1.LayoutParam.Padding.Top = GUICommonDef.FRAME_ARTISTALL_CARD_PADDING_TOP(PortraitMode);

            imgbox1_1.UnitSize = GUICommonDef.FRAME_ARTISTALL_IMAGEBOX_1_1_SIZE(PortraitMode);
            textBox1_2.UnitSize = GUICommonDef.FRAME_ARTISTALL_TEXTBOX_1_2_SIZE(PortraitMode);
            textBox1_2.PointSize = GUICommonDef.FRAME_ARTISTALL_TEXTBOX_1_2_FONTSIZE(PortraitMode);
            textBox1_3.UnitSize = GUICommonDef.FRAME_ARTISTALL_TEXTBOX_1_3_SIZE(PortraitMode);
            textBox1_3.PointSize = GUICommonDef.FRAME_ARTISTALL_TEXTBOX_1_3_FONTSIZE(PortraitMode);
        }

        /// <summary>
        /// Returns a list with one entry when focusedIcon starts with http, tagged as ThumbsIcon,
        /// and an empty list in every other case.
        /// </summary>
        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            List<(string, LifeStyleIconTypes)> images = new List<(string, LifeStyleIconTypes)> ();
            if (CommonFunction.StringStartWithHttp(focusedIcon))
            {
                images.Add((focusedIcon, LifeStyleIconTypes.ThumbsIcon));
            }
            return images;
        }
    }
}
