/*
 * Builds a square 26 by 26 unit card for multi-view: a focusable plate holding a vertical stack of
 * an 8 by 8 icon over a one-line title. Create builds the plate, layout, image and text, nests
 * them, fills them from the entity's UI JSON, and adds the plate to the view, with timing checks
 * between the steps. Update refreshes only the icon and the title. Focus changes swap the icon's
 * overlay colour chip and move focus on the plate and the text.
 */
using System;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using FluxView = Tizen.TV.FLUX.FluxView;

using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display icon style Preview in MultiView.
    /// @Required Item : focused_icon, unfocused_icon, title, subtitle
    /// </summary>
    internal class VPMVMMOView : ViewPluginBase
    {
        public static readonly string CLASS_ID = "MVMMOPreview";
        public static readonly string DOXYGEN = @"This ViewPlugin is used to display icon style Preview in MultiView.
@Required Item : focused_icon, unfocused_icon, title, subtitle
";

        private string CLASS_NAME { get; set; } = "MVMMO";

        private UIPlate component;
        private Layout mainLayout;
        private ImageBox image;
        private TextBox text;

        private JObject uiJson;

        /// <summary>
        /// All sizes are in layout units; the view, the plate and the main layout share the same 26
        /// by 26 size.
        /// </summary>
        private static readonly int CARD_W = 26;
        private static readonly int CARD_H = 26;

        private static readonly int IMAGE_W = 8;
        private static readonly int IMAGE_H = 8;

        private static readonly int TEXT_W = 22;
        private static readonly int TEXT_H = 5;

        public VPMVMMOView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Info("Create VPMVMMOView");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Error($"VPMVMMOView Alloc : {instanceId} {CLASS_ID}");
            return new VPMVMMOView(parent, CLASS_ID, instanceId);
        }

        public override void Destroy()
        {
            FSLogger.Error($"Destroy {ClassID} - {InstanceID}");
            // Clears focus first, because OnUnfocused touches image, component and text, which
            // must still exist. Disposal then goes from the leaves out to the plate.
            OnUnfocused(false, true);

            EraseUtil.DisposeAndErase(ref text);
            EraseUtil.DisposeAndErase(ref image);
            EraseUtil.DisposeAndErase(ref mainLayout);
            EraseUtil.DisposeAndErase(ref component);

            base.Destroy();
        }

        #region Implement ViewPluginBase interfaces

        public override string Doxygen() { return DOXYGEN; }

        public override void Create(FluxView myView, Entity entity)
        {
            // The CheckTime scope wraps the whole build, and each Check call marks the point after
            // one step. MyFluxView is used only after the base call.
            using (CheckTime time = new CheckTime($"Create VPMVMMOView : {entity.ID}"))
            {
                base.Create(myView, entity);
                time.Check();
                MyFluxView.UnitSize = new UnitSize(CARD_W, CARD_H);
                time.Check();
                CreateUIPlate();
                time.Check();
                CreateMainLayout();
                time.Check();
                CreateImageBox();
                time.Check();
                CreateTextBox();
                time.Check();
                AddLayouts();
                time.Check();
                UpdateViewByEntityData(entity);
                time.Check();
                // The plate is added to the view last, once its content and data are set.
                MyFluxView.Add(component);
            }
        }

        private void CreateUIPlate()
        {
            FSLogger.Info("CreateUIPlate");
            component = new UIPlate();
            component.UnitSize = new UnitSize(CARD_W, CARD_H);
            component.Focusable = true;
            component.PlateType = "Rect";
            component.ThemeBackgroundPlaneColorPreset = "CP_Plane110";
        }

        private void CreateMainLayout()
        {
            FSLogger.Info("CreateMainLayout");
            mainLayout = new Layout(LayoutTypes.VerticalBox);
            mainLayout.UnitSize = new UnitSize(CARD_W, CARD_H);
            // The stacked content takes 8 + 3 + 5 = 16 units of the 26-unit height, plus the
            // 2-unit top padding.
            mainLayout.LayoutParam.ItemGap = 3;
            mainLayout.LayoutParam.Align = Aligns.Center;
            mainLayout.LayoutParam.Padding.Top = 2;
        }

        private void CreateImageBox()
        {
            FSLogger.Info("CreateImageBox");
            image = new ImageBox();
            image.UnitSize = new UnitSize(IMAGE_W, IMAGE_H);
            image.SynchronousLoading = true;
        }

        private void CreateTextBox()
        {
            FSLogger.Info("CreateTextBox");
            // The text starts empty and gets the title in UpdateViewByEntityData. At 22 units wide
            // it leaves 4 units of the 26-unit card width.
            text = new TextBox("C_TextBoxSingleLine_01");
            text.UnitSize = new UnitSize(TEXT_W, TEXT_H);
            text.Text = string.Empty;
            text.PointSize = Constant.T20;
            text.ThemeTextColorPreset = "CP_Info180";
            text.TextWeight = "QuavilorOneUI_600";
            text.VerticalAlign = VerticalAlignment.Center;
            text.HorizontalAlign = HorizontalAlignment.Center;
            text.OverflowOption = 4;
        }

        private void AddLayouts()
        {
            FSLogger.Info("AddLayouts");
            mainLayout.Add(image);
            mainLayout.Add(text);
            component.Add(mainLayout);
            mainLayout.UpdateLayout();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Error("Update");
            base.Update(entity);
            UpdateViewByEntityData(entity);
        }

        public override void UpdateAttribute(JObject json)
        {
            FSLogger.Debug("IconPreview can set attributes (disable_tileview)");
            base.UpdateAttribute(json);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // Unlike the add-app tile, this view runs the base handler first. The icon overlay
            // then switches to the focused chip, and focus moves to the plate and the text.
            base.OnFocused(notifyEvent);
            image.ThemeOverlayColorChip = "CC_Basic2100";
            component.SetFocus();
            text.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            // Restores the unfocused overlay chip and removes focus, undoing OnFocused step by
            // step.
            image.ThemeOverlayColorChip = "CC_Basic1100";
            component.KillFocus();
            text.KillFocus();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            FSLogger.Info(String.Format("UnfocusedUnitSize Width:[{0}], Height:[{1}]", MyFluxView.UnitSize.Width, MyFluxView.UnitSize.Height));
            // Returns the 26 by 26 size set in Create unless MyFluxView.UnitSize is changed
            // elsewhere.
            return MyFluxView.UnitSize;
        }

        #endregion

        private void UpdateViewByEntityData(Entity entity)
        {
            FSLogger.Error("UpdateViewByEntityData");

            // Runs again on each Update, so both values are replaced each time rather than merged.
            // A missing unfocused_icon or title key yields null for that widget's value.
            uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);

            image.ResourceUrl = uiJson["unfocused_icon"]?.ToString();

            text.Text = uiJson["title"]?.ToString();
        }

        #region Life Cycle

        public override void Hide()
        {
            // Hide and Show only log and do not call the base class.
            FSLogger.Error($"Hide {ClassID} - {InstanceID} ");
        }

        public override void Show()
        {
            FSLogger.Error($"Show {ClassID} - {InstanceID}");
        }

        public override void OnSelected()
        {
            base.OnSelected();

            FSLogger.Error($"OnSelected {ClassID} - {InstanceID} ");
        }

        #endregion
    }
}
