using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This class provides your own view for displaying home launcher edit view home tile.
    /// </summary>
    internal class VPSystemEditView : VPHomeImageTileBasic03
    {
        /// <summary>
        /// [Required] Item : focused_icon
        /// extension : tooltip_msg
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPHomeLauncherEditView in Home.\n" +
                                                "@Required Item : focused_icon extension : tooltip_msg\n";

        public class ToolTipExtension
        {
            public string tooltip_msg { get; set; } = null;
        }

        /// <summary>
        /// Canonical class programming representation (ex. SystemApplistPreview)
        /// </summary>
        public static readonly string CLASS_ID = "SystemEditPreview";

        private Tooltip tooltip = null;
        private string tooltipText = null;
        private Layout tooltipLayout = null;

        public VPSystemEditView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            // This is the size UpdateView enforces on the view and background layout.
            viewSize = new UnitSize(30, 26);
            base.Create(myView, entity);

            ImageBox imgBox = imageTile.GetElement("MainImage") as ImageBox;
            if (imgBox != null)
            {
                imgBox.UseOverlayColor = true;
                imgBox.ThemeOverlayColorPreset = "CP_Info1100";
            }
            imageTile.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane110";
            UpdateView(entity);
        }

        /// <summary>
        /// Implement this method to create and return a new instance of your view.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPSystemEditView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Called by the framework when a UI component of the instance of your class has been selected by the user.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
        }

        /// <summary>
        /// Called by the framework when the view object of your class has gained focus on the screen.
        /// </summary>
        /// <param name="notifyEvent">if true, this method triggers the OnEvent() method of your HC with the event type ON_FLUXVIEW_FOCUSED</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused %s1 - %s2", ClassID, InstanceID);
            base.OnFocused(notifyEvent);
            UpdateToolTip();
        }

        /// <summary>
        /// Called by the framework when the view object of your class has lost focus on the screen.
        /// </summary>
        /// <param name="selected">if true, this method can be called when this is selected</param>
        /// <param name="notifyEvent">if true, this method triggers the OnEvent() method of your HC with the event type ON_FLUXVIEW_UNFOCUSED</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            DestroyTooltip();
        }

        /// <summary>
        /// Called by the framework when the view object is requested to update its view with what it contains.
        /// </summary>
        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Shows the tooltip for tooltipText above the tile, or removes it when the text is null,
        /// empty or whitespace.
        /// </summary>
        private void UpdateToolTip()
        {
            if (string.IsNullOrWhiteSpace(tooltipText))
                DestroyTooltip();
            else
            {
                // The toast suppression flag is set each time a non-blank tooltip is shown, before
                // the tooltip is built.
                Singleton<Vdb>.GetInstance().SetCustomKey("hide_toast", true);
                // The layout and the tooltip are each built only once and reused on later focus
                // events until DestroyTooltip releases them.
                if (tooltipLayout == null)
                {
                    // The bottom-center pivot placed at the tile's top-center puts the tooltip
                    // directly above the tile, and the 0.833 scale shrinks it.
                    tooltipLayout = new Layout(LayoutTypes.AnchorLayout)
                    {
                        PivotPoint = Tizen.NUI.PivotPoint.BottomCenter,
                        ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                        PositionUsesPivotPoint = true,
                        Scale = new Vector3(0.833f, 0.833f, 1.0f),
                    };
                    tooltipLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
                    tooltipLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent;
                    // The bottom padding leaves a small gap between the tooltip arrow and the
                    // tile.
                    tooltipLayout.LayoutParam.Padding.Bottom = 2;
                    imageTile.Attach(tooltipLayout);
                }
                if (tooltip == null)
                {
                    tooltip = new Tooltip("C_TooltipMultiLine_02", tooltipText)
                    {
                        ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter
                    };
                    // Touch and tap are turned off so the tooltip does not take input meant for
                    // the tile.
                    tooltip.InputEnabler["Touch"] = false;
                    tooltip.InputEnabler["Tap"] = false;
                    // NOTE : When using AnchorLayout, setting MaxWidth to TextView of Tooltip will cause layout's resize policy gets into circular dependancy.
                    tooltip.MultiLineMaxWidth = 29;
                    tooltipLayout.Add(tooltip);
                    // The layout is refreshed after the child is added, so the wrap-content policy
                    // measures the tooltip.
                    tooltipLayout.UpdateLayout();
                }

                // The background layout is refreshed so the newly attached tooltip layout is
                // placed.
                bgLayout.UpdateLayout();
            }
        }

        private void UpdateView(Entity entity)
        {
            // The view is resized only when its size differs from viewSize, so repeated updates
            // skip the relayout.
            if (MyFluxView.UnitSize != viewSize)
            {
                MyFluxView.UnitSize = viewSize;
                bgLayout.UnitSize = viewSize;

                // The image tile keeps a fixed 10x10 unit size inside the 30x26 view.
                imageTile.UnitSize = new UnitSize(10, 10);
                imageTile.UpdateLayout();
                bgLayout.UpdateLayout();
            }

            string uiJson = entity?.CurrentElement?.UIJson;
            JObject jObjectUIJson = string.IsNullOrEmpty(uiJson) ? null : JObject.Parse(uiJson);

            var toolTipExtension =
                jObjectUIJson?["extension"]?.ToObject<ToolTipExtension>();

            // This is null when the UI JSON has no "extension" object or no tooltip_msg, and
            // UpdateToolTip then removes any tooltip.
            tooltipText = toolTipExtension?.tooltip_msg;
            // The tooltip is only shown while the tile has focus. An update on an unfocused tile
            // removes it.
            if (Focused == true)
            {
                UpdateToolTip();
            }
            else
            {
                DestroyTooltip();
            }
        }

        /// <summary>
        /// The tooltip is released before its layout, child before parent. Both calls take the
        /// field by ref.
        /// </summary>
        private void DestroyTooltip()
        {
            EraseUtil.DisposeAndErase(ref tooltip);
            EraseUtil.DisposeAndErase(ref tooltipLayout);
        }

        public override void Destroy()
        {
            // The tooltip layout is attached to imageTile, so it is released before the base class
            // tears down the tile.
            DestroyTooltip();
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
