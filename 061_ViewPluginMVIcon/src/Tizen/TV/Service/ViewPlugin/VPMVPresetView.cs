/*
 * Builds a 40x28 multi-view preview tile: a focusable plate holding a horizontal row of a text
 * column (a bold title over a multi-line subtitle) and an icon, with all values taken from the
 * entity's UI JSON. Create builds each widget, nests them in AddLayouts and then fills them. The
 * focus handlers, Update and Destroy all use those widgets, so Create must run first. Update
 * re-reads the JSON into the same widgets. Destroy unfocuses and then disposes children before
 * their containers.
 */
using Newtonsoft.Json.Linq;
using System.Resources;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.NUI;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using SystemProperty = Tizen.TV.FLUX.SystemProperty;
using UIDirection = Tizen.TV.FLUX.UIDirection;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPMVPresetView : VPTileView
    {
        /// <summary>
        /// Passed to the base constructor by Alloc as this view's class id.
        /// </summary>
        public static readonly string CLASS_ID = "MVPresetPreview";
        /// <summary>
        /// Returned verbatim by Doxygen.
        /// </summary>
        public static readonly string DOXYGEN =
@"This ViewPlugin is used to display icon style Preview in MultiView.
@Required Item : focused_icon, unfocused_icon, title, subtitle
";
        private string CLASS_NAME { get; set; } = "MVPreset";
        private UIPlate component;
        private Layout mainLayout;
        private Layout textLayout;
        private TextBox mainText;
        private TextBox subText;
        private ImageBox image;
        /// <summary>
        /// Holds the JSON parsed on the latest Create or Update and is set to null in Destroy.
        /// </summary>
        private JObject uiJson;

        public VPMVPresetView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Error("Create VPMVPresetView");
        }

        /// <summary>
        /// Factory that always binds CLASS_ID, so callers only supply the parent and instance id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Error("VPMVPresetView Alloc : " + instanceId + " " + CLASS_ID);
            return new VPMVPresetView(parent, CLASS_ID, instanceId);
        }

        public override void Destroy()
        {
            FSLogger.Error("Destroy " + ClassID + " - " + InstanceID);
            // Runs KillFocusAll while the widgets still exist, with selected false and notifyEvent
            // true passed to the base handler.
            OnUnfocused(false, true);

            // Disposal goes from inner to outer: the text boxes before textLayout, then textLayout
            // and image before mainLayout, and mainLayout before the plate.
            EraseUtil.DisposeAndErase(ref subText);
            EraseUtil.DisposeAndErase(ref mainText);
            EraseUtil.DisposeAndErase(ref textLayout);
            EraseUtil.DisposeAndErase(ref image);
            EraseUtil.DisposeAndErase(ref mainLayout);
            EraseUtil.DisposeAndErase(ref component);
            uiJson = null;

            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Error("Create VPMVPresetView : " + entity.ID);
            base.Create(myView, entity);

            // Matches the plate and mainLayout size, so the tile fills its view exactly.
            MyFluxView.UnitSize = new UnitSize(40, 28);

            CreateUIPlate();
            CreateMainLayout();
            CreateTextLayout();
            CreateImageBox();
            CreateMainTextBox();
            CreateSubTextBox();

            AddLayouts();

            UpdateViewByEntityData(entity);

            MyFluxView.Add(component);
        }

        private void CreateUIPlate()
        {
            FSLogger.Info("CreateUIPlate");
            component = new UIPlate();
            component.UnitSize = new UnitSize(40, 28);
            component.Focusable = true;
            component.PlateType = "Rect";
            component.ThemeBackgroundPlaneColorPreset = "CP_Plane110";
        }

        private void CreateMainLayout()
        {
            FSLogger.Info("CreateMainLayout");
            // The row's widths add up exactly: textLayout 25 plus image 15 equals 40, with no gap
            // between them.
            mainLayout = new Layout(LayoutTypes.HBox);
            mainLayout.Name = "R_MainLayout";
            mainLayout.UnitSize = new UnitSize(40,28);
            mainLayout.LayoutParam.ItemGap = 0;
            mainLayout.LayoutParam.Align = Aligns.CENTER_HORIZONTAL;
        }

        private void CreateTextLayout()
        {
            FSLogger.Info("CreateTextLayout");
            textLayout = new Layout(LayoutTypes.VBox);
            textLayout.Name = "R_TextLayout";
            // The 2-unit top and leading padding leaves 23 by 26 inside, which the text boxes fill
            // exactly (23 wide, heights 6 + 20 = 26).
            textLayout.UnitSize = new UnitSize(25, 28);
            textLayout.LayoutParam.Padding.Top = 2;

            // Under Mirror the padding goes on the right, so it stays on the side facing the icon,
            // matching the child order chosen in AddLayouts.
            if(SystemProperty.Instance.UIDirection == UIDirection.Mirror)
            {
                textLayout.LayoutParam.Padding.Right = 2;
            }
            else
            {
                textLayout.LayoutParam.Padding.Left = 2;
            }

            textLayout.LayoutParam.ItemGap = 0;
            textLayout.LayoutParam.Align = Aligns.LEFT;
        }

        private void CreateImageBox()
        {
            FSLogger.Info("CreateImageBox");
            image = new ImageBox();
            image.Name = "R_ImageBox";
            image.UnitSize = new UnitSize(15, 28);

            // Loads the icon as soon as ResourceUrl is set rather than in the background.
            image.SynchronousLoading = true;
            image.ScaleType = ImageBox.ScaleTypes.FitInside;
        }

        private void CreateMainTextBox()
        {
            FSLogger.Info("CreateMainTextBox");
            // Single-line title, a bold weight at size T28, vertically centred in its 6-unit row.
            mainText = new TextBox("C_TextBoxSingleLine_01");
            mainText.Name = "R_MainText";
            mainText.UnitSize = new UnitSize(23, 6);
            mainText.Text = "Main Text";
            mainText.ThemeTextColorPreset = "CP_Info1100";
            mainText.TextWeight = "QuavilorOneUI_700";
            mainText.PointSize = Constant.T28;
            mainText.VerticalAlign = VerticalAlignment.Center;
            mainText.HorizontalAlign = HorizontalAlignment.Begin;
            mainText.OverflowOption = 4;

        }

        private void CreateSubTextBox()
        {
            FSLogger.Info("CreateSubTextBox");
            // Multi-line subtitle at size T20, aligned to the top so its lines run down from just
            // under the title.
            subText = new TextBox("C_TextBoxMultiLine_01");
            subText.Name = "R_SubText";
            subText.UnitSize = new UnitSize(23, 20);
            subText.Text = "Sub Text";
            subText.ThemeTextColorPreset = "CP_Info1100";
            subText.TextWeight = "QuavilorOneUI_400";
            subText.PointSize = Constant.T20;
            subText.VerticalAlign = VerticalAlignment.Top;
            subText.HorizontalAlign = HorizontalAlignment.Begin;
            subText.OverflowOption = 1;
        }

        private void AddLayouts()
        {
            FSLogger.Info("AddLayouts");
            textLayout.Add(mainText);
            textLayout.Add(subText);

            // Under Mirror the children are added in the opposite order, which swaps the sides of
            // the icon and the text column.
            if(SystemProperty.Instance.UIDirection == UIDirection.Mirror)
            {
                mainLayout.Add(image);
                mainLayout.Add(textLayout);
            }
            else
            {
                mainLayout.Add(textLayout);
                mainLayout.Add(image);
            }

            component.Add(mainLayout);

            // The inner layout is arranged first, so the plate lays out children that are already
            // placed.
            mainLayout.UpdateLayout();
            component.UpdateLayout();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Error("Update");
            base.Update(entity);
            // The base update runs first, then the widgets are refilled from the entity's current
            // element.
            UpdateViewByEntityData(entity);
        }

        public override void UpdateAttribute(JObject json)
        {
            FSLogger.Info("UpdateAttribute");
            base.UpdateAttribute(json);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // Highlights the plate and both text boxes together before the base focus handling
            // runs.
            SetFocusAll();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            // Clears the highlight on the plate and both text boxes before the base handler runs;
            // Destroy also relies on this.
            KillFocusAll();
            base.OnUnfocused(selected, notifyEvent);
        }

        private void SetFocusAll()
        {
            FSLogger.Error("SetFocusAll");
            component.SetFocus();
            mainText.SetFocus();
            subText.SetFocus();
        }

        private void KillFocusAll()
        {
            FSLogger.Error("KillFocusAll");
            component.KillFocus();
            mainText.KillFocus();
            subText.KillFocus();
        }

        /// <summary>
        /// Returns the view's current size, the 40x28 set in Create, since nothing here resizes it
        /// on focus.
        /// </summary>
        public override UnitSize UnfocusedUnitSize(){
            FSLogger.Info(string.Format("UnfocusedUnitSize Width:[{0}], Height:[{1}]", MyFluxView.UnitSize.Width, MyFluxView.UnitSize.Height));
            return MyFluxView.UnitSize;
        }

        private void UpdateViewByEntityData(Entity entity)
        {
            FSLogger.Error("UpdateViewByEntityData");
            // The whole UI JSON string is parsed again on every call.
            uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);

            // A missing key yields null text. For example, JSON with only "title":"News" sets the
            // title to "News" and the subtitle to null.
            mainText.Text = uiJson["title"]?.ToString();
            subText.Text = uiJson["subtitle"]?.ToString();
            // The URL is reassigned only when it changes, so an unchanged icon is not reloaded
            // synchronously on each update.
            if(image.ResourceUrl != uiJson["unfocused_icon"]?.ToString())
            {
                image.ResourceUrl = uiJson["unfocused_icon"]?.ToString();
            }
        }

        /// <summary>
        /// Only logs; the base Hide is not called.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Error("Hide " + ClassID + " - " + InstanceID + " ");
        }

        /// <summary>
        /// Only logs; the base Show is not called.
        /// </summary>
        public override void Show()
        {
            FSLogger.Error("Show " + ClassID + " - " + InstanceID);
        }

        public override void OnSelected()
        {
            // The base selection handling runs first, and the log entry follows.
            base.OnSelected();
            FSLogger.Error("OnSelected " + ClassID + " - " + InstanceID + " ");
        }
    }
}
