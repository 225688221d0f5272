/*
 * Draws one device as a round, focusable 11x11 plate whose icon is either a Lottie animation or a
 * still image. AlignTooltip builds a text tooltip on a chosen side of the icon. Focus gain shows
 * that tooltip and focus loss destroys it, so it must be rebuilt before a later focus can show
 * one. PlayDeviceAnimation picks a marker segment from the device's cloud, active and running
 * state, and CreateIconBadge adds a corner badge; both work on the animated icon. Dispose detaches
 * the handlers and tears down the children before releasing the plate.
 */
using MimeVex.Utility;
using ZenlaLix.Common;
using ZenlaLix.Enum.Things;
using ZenlaLix.MapData;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Scene3DMap.MapComponent
{
    public class MoreDeviceItemView : UIPlate
    {
        private Tooltip tooltip;
        private ImageBox iconBadge;
        /// <summary>
        /// Size caps in layout units for the tooltip: text wraps at 34 units wide, and the box is
        /// limited to at most 34 by 40.
        /// </summary>
        private static readonly int tooltipWidth = 34;
        private static readonly int tooltipHeight = 40;
        private Layout layout = null;
        /// <summary>
        /// Read and written through TooltipText; AlignTooltip builds its tooltip from its own
        /// parameter, not from this field.
        /// </summary>
        private string toolTipText = null;
        private FrameImageBox iconAnimationImageBox;
        private ImageBox iconImageBox;
        public Tooltip Tooltip
        {
            get { return tooltip; }
        }
        public string TooltipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        /// <summary>
        /// Focus handlers are detached first, so no focus event reaches the tooltip during
        /// teardown. Each child is taken out of layout before it is disposed. Then layout itself is
        /// removed from the plate and disposed, and only after that are the plate's own resources
        /// released with an explicit dispose.
        /// </summary>
        public void Dispose()
        {
            Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, "Call Dispose!!!");

            FocusGained -= OnFocusGained;
            FocusLost -= OnFocusLost;

            // remove & dispose alive children
            if (iconAnimationImageBox != null)
            {
                layout.Remove(iconAnimationImageBox);
                iconAnimationImageBox.Dispose();
            }

            if (iconImageBox != null)
            {
                layout.Remove(iconImageBox);
                iconImageBox.Dispose();
            }

            if (tooltip != null)
            {
                layout.Remove(tooltip);
                tooltip.Dispose();
            }

            if (iconBadge != null)
            {
                layout.Remove(iconBadge);
                iconBadge.Dispose();
            }

            Remove(layout);
            layout.Dispose();

            Dispose(DisposeTypes.Explicit);
        }

        /// <summary>
        /// Builds the 11x11 plate with a layout that fills it and holds one 9x9 icon.
        /// </summary>
        public MoreDeviceItemView(String iconPath)
        {
            Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, "more device item iconPath:" + iconPath);
            UnitSize = new UnitSize(11, 11);

            PlateType = "Round";
            Focusable = true;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_SmartThings_MapIconBG";
            layout = new Layout(LayoutTypes.XYLayout)
            {
                UnitSize = new UnitSize(11, 11)
            };
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.Align = Aligns.Center;
            Add(layout);

            string defaultIconPath = GlobalImageResourceManager.GetDefaultIconPath();
            // A path other than the default icon is loaded as an animation JSON into a
            // FrameImageBox, and the default path is shown as a still ImageBox. Only the animated
            // case has the box that PlayDeviceAnimation and CreateIconBadge use.
            if (iconPath != defaultIconPath)
            {
                iconAnimationImageBox = new FrameImageBox()
                {
                    UnitSize = new UnitSize(9, 9),
                    JsonFilePath = iconPath,
                    LiteAnimationOff = true,
                    LoopCount = -1,
                    BorderWidth = 0
                };

                layout.Add(iconAnimationImageBox);
            }
            else
            {
                iconImageBox = new ImageBox()
                {
                    UnitSize = new UnitSize(9, 9),
                    ResourceUrl = iconPath
                };
                layout.Add(iconImageBox);
            }

            layout.UpdateLayout();

            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            UpdateLayout();
        }

        /// <summary>
        /// Replaces any existing badge with a fresh 4x4 image pinned to the bottom-left corner of
        /// the animated icon, so repeated calls leave a single badge.
        /// </summary>
        public void CreateIconBadge()
        {
            if (iconBadge != null)
            {
                iconAnimationImageBox.Remove(iconBadge);
                iconBadge.Dispose();
                iconBadge = null;
            }
            iconBadge = new ImageBox()
            {
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_device_badge_ir_light.svg"),
                UnitSizeWidth = 4,
                UnitSizeHeight = 4,
                ParentOrigin = PivotPoint.BottomLeft,
                PivotPoint = PivotPoint.BottomLeft,
                PositionUsesPivotPoint = true,
            };

            iconAnimationImageBox.Add(iconBadge);

            if (iconBadge != null)
            {
                iconBadge.Show();
            }
        }

        /// <summary>
        /// Any previous tooltip is removed and disposed before a new one is built, so layout holds
        /// at most one tooltip. OnFocusLost destroys it again, so this must be called once more
        /// before the next focus can show a tooltip.
        /// </summary>
        public void AlignTooltip(Tooltip.ArrowImagePosition position, string tooltipText)
        {
            Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, "AlignTooltip " + toolTipText);

            if (tooltip != null)
            {
                layout.Remove(tooltip);
                tooltip.Dispose();
            }

            tooltip = new Tooltip("C_TooltipMultiLine_01", tooltipText.UpdateStateText())
            {
                MultiLineMaxWidth = tooltipWidth,
                HeightResizePolicy = ResizePolicyType.Fixed,
                MaximumUnitSize = new UnitSize(tooltipWidth, tooltipHeight),
            };

            // The label is looked up by element name; if the template has no TextBox under that
            // name, the centering and size caps are skipped.
            TextBox label = tooltip.GetElement("Label") as TextBox;
            if (label != null)
            {
                label.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
                label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                label.MaximumUnitSize = new UnitSize(tooltipWidth, tooltipHeight);
            }

            layout.Add(tooltip);

            tooltip.ArrowPosition = position;

            // Each case pins the tooltip's opposite edge to the matching edge of the icon and
            // moves it one unit outward. For example, Top puts the tooltip's bottom-center on the
            // icon's top-center and then shifts it one unit up (Y = -1), so it sits above the icon
            // with a one-unit gap. Positions with no case keep the tooltip's default placement.
            switch (position)
            {
                case Tooltip.ArrowImagePosition.Top:
                    tooltip.ParentOrigin = ParentOrigin.TopCenter;
                    tooltip.PivotPoint = PivotPoint.BottomCenter;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = 0;
                    tooltip.UnitPositionY = -1;
                    break;

                case Tooltip.ArrowImagePosition.Bottom:
                    tooltip.ParentOrigin = ParentOrigin.BottomCenter;
                    tooltip.PivotPoint = PivotPoint.TopCenter;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = 0;
                    tooltip.UnitPositionY = 1;
                    break;

                case Tooltip.ArrowImagePosition.TopLeft:
                    tooltip.ParentOrigin = ParentOrigin.TopLeft;
                    tooltip.PivotPoint = PivotPoint.BottomLeft;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = 0;
                    tooltip.UnitPositionY = -1;
                    break;

                case Tooltip.ArrowImagePosition.BottomLeft:
                    tooltip.ParentOrigin = ParentOrigin.BottomLeft;
                    tooltip.PivotPoint = PivotPoint.TopLeft;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = 0;
                    tooltip.UnitPositionY = 1;
                    break;

                // In the right-aligned cases the right edges line up and X = -1 shifts the tooltip
                // one unit left, while the left-aligned cases keep X = 0.
                case Tooltip.ArrowImagePosition.BottomRight:
                    tooltip.ParentOrigin = ParentOrigin.BottomRight;
                    tooltip.PivotPoint = PivotPoint.TopRight;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = -1;
                    tooltip.UnitPositionY = 1;
                    break;

                case Tooltip.ArrowImagePosition.TopRight:
                    tooltip.ParentOrigin = ParentOrigin.TopRight;
                    tooltip.PivotPoint = PivotPoint.BottomRight;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = -1;
                    tooltip.UnitPositionY = -1;
                    break;

                // The side cases stay vertically centered and are offset only horizontally, by one
                // unit.
                case Tooltip.ArrowImagePosition.Right:
                    tooltip.ParentOrigin = ParentOrigin.CenterRight;
                    tooltip.PivotPoint = PivotPoint.CenterLeft;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = 1;
                    tooltip.UnitPositionY = 0;
                    break;

                case Tooltip.ArrowImagePosition.Left:
                    tooltip.ParentOrigin = ParentOrigin.CenterLeft;
                    tooltip.PivotPoint = PivotPoint.CenterRight;
                    tooltip.PositionUsesPivotPoint = true;
                    tooltip.UnitPositionX = -1;
                    tooltip.UnitPositionY = 0;
                    break;
            }
        }

        // status animation change
        public void PlayDeviceAnimation(DeviceGeometry deviceGeo)
        {
            // Plays one marker segment of the icon's animation chosen from the device state; with
            // the still-image icon there is nothing to animate, so the call is logged and ignored.
            if (deviceGeo == null)
            {
                Logger.ErrorTag(Scene3DMap.Scene3DOption.LogTag, "deviceGeo is null");
                return;
            }
            if (iconAnimationImageBox == null)
            {
                Logger.ErrorTag(Scene3DMap.Scene3DOption.LogTag, "iconAnimationImageBox is null");
                return;
            }
            Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, $"More => {deviceGeo.Name}/{deviceGeo.DeviceId} : CloudStatus=[{deviceGeo.CloudStatus}], ActiveState=[{deviceGeo.ActiveState}], RunningState=[{deviceGeo.RunningState}]");

            // Branch order sets the priority: disconnect, then running, then activate, then
            // inactivate. For example, a disconnected device that is On and running still gets the
            // disconnect segment.
            if (deviceGeo.CloudStatus == CloudDeviceStatus.Disconnected)
            {
                Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, $"disconnect");
                iconAnimationImageBox.SetMinandMaxFrameByMarker("disconnect:start", "disconnect:end", false);
                iconAnimationImageBox.LoopCount = 1;
            }
            else if (deviceGeo.ActiveState == ActiveState.On && deviceGeo.RunningState && deviceGeo.IsIR == false && LottieTool.IsMarkerExist(iconAnimationImageBox.JsonFilePath, "running:end"))
            {
                // Running requires On, a running flag, a non-IR device and a "running:end" marker
                // in the JSON. This segment alone gets LoopCount -1, while the others are set to
                // 1.
                Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, $"running");
                iconAnimationImageBox.SetMinandMaxFrameByMarker("running:start", "running:end", false);
                iconAnimationImageBox.LoopCount = -1;
            }
            else if (deviceGeo.ActiveState == ActiveState.On && deviceGeo.RunningState == false || RendaVan.Common.CommonUtility.IsDeviceTypeTag(deviceGeo.DeviceType))
            {
                // && binds tighter than ||, so the test reads (On and not running) or a tag-type
                // device. A tag-type device therefore plays activate whatever its on state, unless
                // an earlier branch matched.
                Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, $"activate");
                iconAnimationImageBox.SetMinandMaxFrameByMarker("activate:start", "activate:end", false);
                iconAnimationImageBox.LoopCount = 1;
            }
            else
            {
                Logger.InfoTag(Scene3DMap.Scene3DOption.LogTag, $"inactivate");
                iconAnimationImageBox.SetMinandMaxFrameByMarker("inactivate:start", "inactivate:end", false);
                iconAnimationImageBox.LoopCount = 1;
            }

            iconAnimationImageBox.Play();
        }

        /// <summary>
        /// Shows the tooltip from the last AlignTooltip call if it still exists.
        /// </summary>
        void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();
            if (tooltip != null)
            {
                tooltip.Show();
            }
        }

        /// <summary>
        /// The tooltip is not only hidden but also removed, disposed and cleared from the field, so
        /// OnFocusGained and Dispose skip it until AlignTooltip creates another.
        /// </summary>
        void OnFocusLost(object sender, EventArgs e)
        {
            Logger.Start();

            if (tooltip != null)
            {
                tooltip.Hide();
                layout.Remove(tooltip);

                tooltip.Dispose();

                tooltip = null;
            }
        }
    }
}
