/*
 * Draws a 13x13 home tile from the inherited image tile, tints its main image and plane, and shows
 * an optional tooltip hanging below it. Create sets viewSize before the base builds imageTile and
 * bgLayout, then calls UpdateView, which Update also calls. UpdateView resizes the tile when
 * needed and reads tooltip_msg from the "extension" object in the entity's UIJson. It then
 * destroys, rebuilds or keeps the tooltip, and shows it only while the tile is focused. The
 * tooltip and its layout are created and destroyed together, so the focus handlers reach them only
 * through null-conditional calls.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;

/**
 * @file VPLauncherEditView.cs
 * @brief This file declares VPLauncherEditView class.
 * @version 1.0
 */
namespace Tizen.TV.Service.ViewPlugin
{
    /**
     * @brief This class defines the layout for VPplugin Home.
     */
    internal class VPLauncherEditView : VPHomeImageTileBasic03
    {
        /// <summary>
        /// Identifier passed to the constructor by Alloc.
        /// </summary>
        public static readonly string CLASS_ID = "HomeEditView";

        /// <summary>
        /// Text returned by Doxygen().
        /// </summary>
        public static readonly string DOXYGEN =
                       "This ViewPlugin is used to display VPHomeLauncherEditView in Home.\n" +
                       "@Required Item : focused_icon " +
                       "extension : tooltip_msg\n";
        /// <summary>
        /// Shape of the "extension" JSON object that ToObject fills; the property name must match
        /// the JSON key tooltip_msg for the text to be read.
        /// </summary>
        public class ToolTipExtension
        {
            public string tooltip_msg
            {
                get;
                set;
            }
        }
        private FLUX.Component.Tooltip tooltip = null;
        /// <summary>
        /// Last tooltip text applied. It is not cleared when an empty text destroys the tooltip, so
        /// if the same text comes back, the last branch of UpdateView recreates the tooltip with
        /// it.
        /// </summary>
        private string currentTooltipText = null;
        private FLUX.Component.Layout tooltipLayout = null;

        public VPLauncherEditView(ViewPluginBase parent, string classId, string instanceId)
               : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            // Assigned before base.Create so the size is in place when the base runs; UpdateView
            // later compares the view's UnitSize against it.
            viewSize = new UnitSize(13, 13);
            base.Create(myView, entity);

            // The cast yields null when the element is missing or is not an ImageBox, and then the
            // overlay tint is skipped.
            var imageBox = imageTile.GetElement("MainImage") as FLUX.Component.ImageBox;
            if (imageBox != null)
            {
                imageBox.UseOverlayColor = true;
                imageBox.ThemeOverlayColorPreset = "CP_Info1100";
            }
            imageTile.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane110";

            // Applies the size and tooltip from the creating entity right away, not only on a
            // later Update.
            UpdateView(entity);
        }

        /*
         * @brief Static function for VPLauncherEditView object creation.
         * @param[in] parent parent ViewPlugin object
         * @param[in] instanceId id of object
         * @return ViewPlugin base type object
         */
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherEditView(parent, CLASS_ID, instanceId);
        }

        public override void OnSelected()
        {
            base.OnSelected();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            base.OnFocused(notifyEvent);
            // The null-conditional call is needed because no tooltip layout exists while there is
            // no tooltip text.
            tooltipLayout?.Show();
            FSLogger.DebugC("OnFocused - end %s1 - %s2", ClassID, InstanceID);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            tooltipLayout?.Hide();
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        private void CreateTooltip()
        {
            if (tooltipLayout == null)
            {
                // The layout's top center is pinned to the background's bottom center, so the
                // tooltip sits just under the tile. It is scaled to 0.5 in portrait and 0.724
                // otherwise.
                tooltipLayout = new FLUX.Component.Layout(LayoutTypes.LAYOUT_BOX_VERTICAL) { PivotPoint = PivotPoint.TopCenter,
                                                              ParentOrigin = ParentOrigin.BottomCenter,
                                                              PositionUsesPivotPoint = true,
                                                              Scale = PortraitMode ? new Tizen.NUI.Vector3(0.5f, 0.5f, 1f) : new Tizen.NUI.Vector3(0.724f, 0.724f, 1f) };
                tooltipLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                tooltipLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                tooltipLayout.LayoutParam.Padding.Top = 1;
                bgLayout.Attach(tooltipLayout);
            }
            else
            {
                // An existing layout is only rescaled, so an orientation change takes effect on
                // the next update.
                tooltipLayout.Scale = PortraitMode ? new Tizen.NUI.Vector3(0.5f, 0.5f, 1f) : new Tizen.NUI.Vector3(0.724f, 0.724f, 1f);
            }
            // The text is given only when the tooltip is constructed, so UpdateView handles a text
            // change by destroying the tooltip first, which makes this branch run again.
            if (tooltip == null)
            {
                tooltip = new FLUX.Component.Tooltip("C_TooltipMultiLine_02", currentTooltipText) { ArrowPosition = FLUX.Component.Tooltip.ArrowImagePosition.Bottom };
                tooltip.InputEnabler["Touch"] = false;
                tooltip.InputEnabler["Tap"] = false;
                tooltip.MultiLineMaxWidth = 25;
                tooltipLayout.Add(tooltip);
                // Both layouts are refreshed so the background takes the new child into account.
                tooltipLayout.UpdateLayout();
                bgLayout.UpdateLayout();
            }
        }

        private void UpdateView(Entity entity)
        {
            if (MyFluxView.UnitSize != viewSize)
            {
                MyFluxView.UnitSize = viewSize;
                bgLayout.UnitSize = viewSize;
                // The image tile is inset from the view: 13x13 gives 11x11 in portrait and 10x10
                // otherwise.
                imageTile.UnitSize = new UnitSize(viewSize.Width - (PortraitMode ? 2 : 3), viewSize.Height - (PortraitMode ? 2 : 3));
                imageTile.UpdateLayout();
                bgLayout.UpdateLayout();
            }

            // UIJson must hold a JSON object when present; a missing element or empty string
            // leaves no tooltip text, so the tooltip is hidden.
            string uiJson = entity?.CurrentElement?.UIJson;
            JObject data = string.IsNullOrEmpty(uiJson) ? null : JObject.Parse(uiJson);
            ToolTipExtension extension = data?["extension"]?.ToObject<ToolTipExtension>();
            var tooltipText = extension?.tooltip_msg;
            // Empty or whitespace text removes the tooltip. New text is recorded, and the tooltip
            // is destroyed and then recreated. Unchanged text only calls CreateTooltip, which
            // rescales an existing layout or rebuilds a destroyed one.
            if (string.IsNullOrWhiteSpace(tooltipText))
            {
                DestroyTooltip();
            }
            else if (tooltipText != currentTooltipText)
            {
                currentTooltipText = tooltipText;
                DestroyTooltip();
                CreateTooltip();
            }
            else
            {
                CreateTooltip();
            }

            // Visibility is synced to the current focus, because a freshly built layout does not
            // go through OnFocused.
            if (Focused)
            {
                tooltipLayout?.Show();
            }
            else
            {
                tooltipLayout?.Hide();
            }
        }

        private void DestroyTooltip()
        {
            // The tooltip is disposed before the layout that contains it.
            EraseUtil.DisposeAndErase(ref tooltip);
            EraseUtil.DisposeAndErase(ref tooltipLayout);
        }

        public override void Destroy()
        {
            // The tooltip is torn down before base.Destroy, since it is attached to bgLayout.
            DestroyTooltip();
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
