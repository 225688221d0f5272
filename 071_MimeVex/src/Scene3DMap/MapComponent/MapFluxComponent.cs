/*
 * Builds the tooltip and badge components shown over devices on the 3D map, speaks tooltip text
 * through the TTS service, and hides or disposes those components again. CreateAndShowTooltip
 * picks the text from the device geometry and the current map filter, calls one of the two
 * CreateTooltip overloads, stores the result in the device's Tooltip property and shows it.
 * HideTooltip and HideTooltips hide and dispose that stored tooltip and clear the property, so the
 * next CreateAndShowTooltip starts from an empty property.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using ZenlaLix.MapData;
using String = MimeVex.Utility.TextTool;

using MimeVex.ExtraService;

namespace MimeVex.Scene3DMap.MapComponent
{
    class MapFluxComponent
    {
        /// <summary>
        /// Name length, in characters, at which the multi-line tooltip cuts the device name and
        /// appends an ellipsis.
        /// </summary>
        static readonly int maxDeviceNameLength = 50;
        /// <summary>
        /// The width and height limits are in FLUX UnitSize units, not characters: the minimum and
        /// maximum widths bound the tooltip and its label, and the height is fixed.
        /// </summary>
        static readonly int tooltipMinWidth = 25;
        static readonly int tooltipMaxWidth = 55;
        static readonly int tooltipHeight = 40;

        /// <summary>
        /// Returns null when the name is null or empty, so callers must check the result; otherwise
        /// the name and state are spoken in full and then shortened for display.
        /// </summary>
        public static Component CreateTooltip(string tooltipTextName, string tooltipTextState)
        {

            Logger.StartTag(Scene3DOption.LogTag);

            if (tooltipTextName.IsNullOrEmpty())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "no tooltip name " + (tooltipTextName ?? "no tooltipTextName"));
                return null;
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"tooltip name length:{tooltipTextName.Length}, state length:{tooltipTextState.Length}");
            if (tooltipTextState.IsNullOrEmpty())
            {
                Logger.InfoTag(Scene3DOption.LogTag, "no tooltip state " + (tooltipTextState ?? "no tooltipTextState"));
            }
            else
            {
                Logger.InfoTag(Scene3DOption.LogTag, "tooltip state " + tooltipTextState);
            }

            // Speech uses the full name and state joined by a space, so the cut-offs applied below
            // change only what is drawn.
            string ttsText = tooltipTextName + " " + tooltipTextState;
            TtsService.Instance.Play(ttsText);

            // A 60-character name shows its first 50 characters followed by "..."; a name of
            // exactly 50 keeps all 50 and still gets the ellipsis, because the test includes the
            // limit itself.
            string moreNameText = tooltipTextName.Length >= maxDeviceNameLength ? "..." : string.Empty;
            string nameText = tooltipTextName.Length >= maxDeviceNameLength
                ? tooltipTextName.Substring(0, maxDeviceNameLength)
                : tooltipTextName;

            // The state line is cut at 25 characters in the same way, so a 30-character state
            // shows 25 characters plus "...".
            string moreStateText = tooltipTextState.Length >= 25 ? "..." : string.Empty;
            string stateText = tooltipTextState.Length >= 25
                ? tooltipTextState.Substring(0, 25)
                : tooltipTextState;

            // The line break is added only when there is a state, so ("Lamp", "On") becomes
            // "Lamp", a newline, then "On", while an empty state leaves the single line "Lamp".
            string tooltipText = nameText + moreNameText + (tooltipTextState.IsNullOrEmpty() ? string.Empty : Environment.NewLine) + stateText + moreStateText;

            Logger.InfoTag(Scene3DOption.LogTag, "tooltip Text " + tooltipText);

            // The height is fixed and the minimum and maximum sizes share tooltipHeight, so only
            // the width varies, between 25 and 55 units, as the text grows.
            Tooltip tooltip = new Tooltip("C_TooltipMultiLine_01", tooltipText)
            {
                ArrowPosition = Tooltip.ArrowImagePosition.Down,
                MultiLineMaxWidth = tooltipMaxWidth,
                HeightResizePolicy = ResizePolicyType.Fixed,
                MinimumUnitSize = new UnitSize(tooltipMinWidth, tooltipHeight),
                MaximumUnitSize = new UnitSize(tooltipMaxWidth, tooltipHeight)
            };

            // The Label element is looked up by name; if the style has none, or it is not a
            // TextBox, the tooltip is returned without the centring and size limits.
            var tooltipLabel = tooltip.GetElement("Label") as TextBox;
            if (tooltipLabel != null)
            {
                tooltipLabel.HorizontalAlign = HorizontalAlignment.Center;
                tooltipLabel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
                tooltipLabel.MinimumUnitSize = new UnitSize(tooltipMinWidth, tooltipHeight);
                tooltipLabel.MaximumUnitSize = new UnitSize(tooltipMaxWidth, tooltipHeight);
            }

            return tooltip;
        }

        /// <summary>
        /// Single-line variant for when no name is shown: it speaks the state text, or an empty
        /// string when that is null, and displays it without truncation or size limits.
        /// </summary>
        public static Component CreateTooltip(string tooltipTextState)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            TtsService.Instance.Play(tooltipTextState ?? "");

            Tooltip tooltip = new Tooltip("C_TooltipSingleLine_01", tooltipTextState)
            {
                ArrowPosition = Tooltip.ArrowImagePosition.Down
            };

            var tooltipLabel = tooltip.GetElement("Label") as TextBox;
            if (tooltipLabel != null)
            {
                tooltipLabel.HorizontalAlign = HorizontalAlignment.Center;
            }
            return tooltip;
        }

        /// <summary>
        /// Exactly one branch runs, tested in this order: energy usage when the Energy filter is
        /// active and the geometry has a consumed-energy string, then the no-room-assigned message,
        /// then the more-devices message when the device id equals the room id, and otherwise the
        /// device's own state.
        /// </summary>
        public static void CreateAndShowTooltip(DeviceItemInfo device, DeviceGeometry deviceGeo, bool basicColor, bool showDeviceName, MapFilterOption currentMapFilterOption)
        {
            if (device == null || deviceGeo == null)
            {
                Logger.Error(Scene3DOption.LogTag, "device or deviceGeo is null");
                return;
            }

            Logger.DebugTag(Scene3DOption.LogTag, "Create " + (deviceGeo.StateText ?? "No StateText") + " as a Tooltip of " + (deviceGeo.Name ?? "No Name"));

            if ((currentMapFilterOption == MapFilterOption.Energy) && (!deviceGeo.ConsumedEnergyString.IsNullOrEmpty()))
            {
                if (showDeviceName == true)
                {
                    // With showDeviceName, the energy string becomes the state line under the
                    // name; without it, only the energy string appears in a single-line tooltip.
                    device.Tooltip = CreateTooltip(deviceGeo.Name, String.UpdateStateText(deviceGeo.ConsumedEnergyString));
                }
                else
                {
                    device.Tooltip = CreateTooltip(String.UpdateStateText(deviceGeo.ConsumedEnergyString));
                }

                // Only the multi-line overload can return null, for an empty name, and this check
                // keeps the badge and colour code from running without a tooltip.
                if (device.Tooltip == null)
                {
                    Logger.ErrorTag(Scene3DOption.LogTag, "Fail to create tooltip");
                    return;
                }

                if (deviceGeo.EnergySavingMode)
                {
                    // The badge is added as a child of the tooltip and shown after it; its 4 by 4
                    // unit image sits at the tooltip's top-right corner.
                    Component energySavingIconBadge = MapFluxComponent.CreateBadge(GUIProperty.energySavingIconBadge);
                    device.Tooltip?.Add(energySavingIconBadge);

                    // When basicColor is true, the style's default plane colour is kept; otherwise
                    // a colour chip marks energy-saving tooltips apart from plain energy tooltips.
                    if (!basicColor)
                    {
                        device.Tooltip.ThemeColor["PlaneColorInternal"].ColorChip = "CC_GarvoTix_tooltip_energysaving";
                    }
                    device.Tooltip?.Show();
                    energySavingIconBadge?.Show();
                }
                else
                {
                    if (!basicColor)
                    {
                        device.Tooltip.ThemeColor["PlaneColorInternal"].ColorChip = "CC_GarvoTix_tooltip_energy";
                    }
                    device.Tooltip?.Show();
                }

                Logger.InfoTag(Scene3DOption.LogTag, string.Format("Show Energy Usage {0} as a Tooltip of {1}, isEnergySavingMode : {2}", deviceGeo.ConsumedEnergyString, deviceGeo.Name, deviceGeo.EnergySavingMode));
            }
            else if (deviceGeo.IsNoRoomAssigned)
            {
                device.Tooltip = CreateTooltip(String.UpdateStateText(SmartThingsAppResources.TextResources.Resources.TV_SID_DEVICEGRAPH_CAOCT_NO_ROOM_ASSIGNED ?? string.Empty));

                device.Tooltip?.Show();
                Logger.InfoTag(Scene3DOption.LogTag, "Show No Room Assigned Tooltip");
            }
            else if (device.DeviceId.Equals(deviceGeo.RoomId))
            {
                device.Tooltip = CreateTooltip(String.UpdateStateText(SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCDEC_MORE_DEVICES ?? string.Empty));

                device.Tooltip?.Show();
                Logger.InfoTag(Scene3DOption.LogTag, "Show More Device Tooltip");
            }
            else
            {
                // An IR device with no companion device in the IR manager is shown as not
                // supported instead of its state; either way the result is written back to
                // deviceGeo.StateText, so it stays on the geometry object after this call.
                if (deviceGeo.IsIR && MimeVex.IRManager.IRDeviceManager.GetInstance().CompainonDevice(deviceGeo.DeviceId) == null)
                {
                    deviceGeo.StateText = SmartThingsAppResources.TextResources.Resources.TV_SID_OOBE_NOT_SUPPORTED;
                }
                else
                {
                    deviceGeo.StateText = String.UpdateStateText(deviceGeo.StateText);
                }
                device.Tooltip = CreateTooltip(deviceGeo.Name ?? string.Empty, String.UpdateStateText(deviceGeo.StateText ?? string.Empty));

                device.Tooltip?.Show();
                Logger.InfoTag(Scene3DOption.LogTag, "Show " + (deviceGeo.StateText ?? "No StateText") + " as a Tooltip of " + (deviceGeo.Name ?? "No Name"));
            }

        }

        public static void HideTooltips(List<DeviceItemInfo> deviceItem)
        {
            // The list must not be null; null elements reach HideTooltip, which logs them and
            // skips them.
            deviceItem.ForEach(device =>
            {
                MapFluxComponent.HideTooltip(device);
            });
        }

        public static void HideTooltip(DeviceItemInfo device)
        {
            if (device == null)
            {
                Logger.Error(Scene3DOption.LogTag, "device is null");
                return;
            }

            // Hide and Dispose are both null-conditional, and clearing the property afterwards
            // means later calls on this device find no tooltip.
            Logger.DebugTag(Scene3DOption.LogTag, "Hide a Tooltip of " + device.Name);
            device.Tooltip?.Hide();
            device.Tooltip?.Dispose();
            device.Tooltip = null;
        }

        /// <summary>
        /// Anything that is not a Tooltip, including null, is ignored; the caller keeps its own
        /// reference, which afterwards points at a disposed component.
        /// </summary>
        public static void DeleteTooltip(Component fluxComponent)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            if (fluxComponent != null && fluxComponent is Tooltip)
            {
                Tooltip tooltip = fluxComponent as Tooltip;
                tooltip.Hide();
                tooltip.Dispose();
            }
        }

        /// <summary>
        /// The image fills a 4 by 4 unit box, and a TopRight parent origin with a TopRight pivot
        /// pins the badge's corner to the parent's top-right corner.
        /// </summary>
        public static Component CreateBadge(string badgeFileName)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            return new ImageBox()
            {
                UnitSize = new UnitSize(4, 4),
                ResourceUrl = badgeFileName,
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = PivotPoint.TopRight,
                PositionUsesPivotPoint = true,
                ScaleType = ImageBox.ScaleTypes.ScaleToFill
            };
        }

        public static void DeleteBadge(Component fluxComponent)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            // Only ImageBox components, as made by CreateBadge, are hidden and disposed; other
            // types and null are ignored.
            if (fluxComponent is ImageBox)
            {
                ImageBox badge = fluxComponent as ImageBox;
                badge.Hide();
                badge.Dispose();
            }
        }
    }

}
