/*
 * Holds a DeviceGeometry plus its resolved icon path, and turns the device's name, state and
 * energy values into tooltip strings. Use the two-argument constructor before anything else, since
 * every public method dereferences DeviceGeo and the parameterless constructor leaves it unset.
 * SetIcon and UpdateStatus copy fields from a newer DeviceGeometry into the held one rather than
 * replacing it, and TooltipText also rewrites the held StateText.
 */
using MimeVex.IRManager;
using RendaVan.Common;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.MapData;
using SmartThingsAppResources.TextResources;
using MimeVex.Utility;
using System;

namespace MimeVex.Scene3DMap.MapComponent
{
    public class MoreDeviceItemInfo
    {
        public DeviceGeometry DeviceGeo { get; set; }
        public string IconPath { get; internal set; }
        public TooltipDirectionType TooltipDirection { get; set; }
        private TooltipDirectionType tooltipDirection = TooltipDirectionType.Max;

        public MoreDeviceItemInfo()
        {
        }
        public MoreDeviceItemInfo(DeviceGeometry device, string defaultIcon)
        {
            DeviceGeo = device;
            IconPath = ExtractIcon(device, defaultIcon);
        }

        public void SetIcon(DeviceGeometry device, string defaultIcon)
        {
            // Only IconInfo is copied into the held geometry, and IconPath is then derived from
            // the same incoming device, so the two stay in step.
            DeviceGeo.IconInfo = device.IconInfo;
            IconPath = ExtractIcon(device, defaultIcon);
        }

        private String ExtractIcon(DeviceGeometry device, string defaultIcon)
        {
            // A null anywhere in this chain yields null, and that case or an empty string falls
            // back to defaultIcon.
            string iconJson = device?.IconInfo?.Icons?.AnimationIcon;
            Logger.InfoTag(Scene3DOption.LogTag, "icon url:" + iconJson);

            if (iconJson.IsNullOrEmpty())
            {
                return defaultIcon;
            }
            return iconJson;
        }

        public String TooltipText()
        {
            Logger.DebugTag(Scene3DOption.LogTag, DeviceGeo.Name + " and " + DeviceGeo.StateText);
            // An IR device with no companion device shows the not-supported text instead of its
            // state; both branches overwrite DeviceGeo.StateText, so the change persists after
            // this call.
            if (DeviceGeo.IsIR == true && IRDeviceManager.GetInstance().CompainonDevice(DeviceGeo.DeviceId) == null)
            {
                DeviceGeo.StateText = Resources.TV_SID_OOBE_NOT_SUPPORTED ?? string.Empty;
            }
            else
            {
                DeviceGeo.StateText = DeviceGeo.StateText.UpdateStateText();
            }
            // Name and state are each cut to 24 characters with "..." appended: a 30-character
            // name yields its first 24 characters plus "...", and a name of exactly 24 characters
            // stays whole but still gets "...".
            string dot = DeviceGeo.Name.Length >= 24 ? "..." : string.Empty;
            string firstLineStr = DeviceGeo.Name.Length >= 24 ? DeviceGeo.Name.Substring(0, 24) : DeviceGeo.Name;
            string dot2 = DeviceGeo.StateText?.Length >= 24 ? "..." : string.Empty;
            string secondLineStr = DeviceGeo.StateText?.Length >= 24 ? DeviceGeo.StateText?.Substring(0, 24) : DeviceGeo.StateText;

            // The line break is added only when there is state text, so a device without one gets
            // a single-line tooltip.
            return firstLineStr + dot + (DeviceGeo.StateText.IsNullOrEmpty() == true ? string.Empty : System.Environment.NewLine) + secondLineStr + dot2;
        }

        public string EnergyTooltipText()
        {
            if (DeviceGeo.ConsumedEnergyString.IsNullOrEmpty() == false)
            {
                Logger.DebugTag(Scene3DOption.LogTag, DeviceGeo.Name + " and " + DeviceGeo.ConsumedEnergyString);
                return (DeviceGeo.ConsumedEnergyString);
            }
            else
            {
                return string.Empty;
            }
        }

        public void UpdateStatus(DeviceGeometry device)
        {
            Logger.DebugTag(Scene3DOption.LogTag, string.Format("{0}: {1} and {2}", device.Name, device.ActiveState, device.StateText));

            DeviceGeo.ActiveState = device.ActiveState;
            // The incoming state text passes through UpdateStateText before it is stored.
            DeviceGeo.StateText = device.StateText.UpdateStateText();
        }
    }
}
