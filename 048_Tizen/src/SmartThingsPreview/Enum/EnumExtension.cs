/*
 * Maps a control type name to DeviceControlType by exact, case-sensitive match. The empty string
 * gives Empty.
 */
using System;

namespace SmartThingsPreview.Enum
{
    public static class EnumExtension
    {
        public static DeviceControlType GetDeviceControlType(this string name)
        {
            switch (name)
            {
                case "":
                    return DeviceControlType.Empty;
                case "StandbyPowerSwitch":
                    return DeviceControlType.StandbyPowerSwitch;
                case "OffPowerSwitch":
                    return DeviceControlType.OffPowerSwitch;
                case "ToggleSwitch":
                    return DeviceControlType.ToggleSwitch;
                case "PlayPause":
                    return DeviceControlType.PlayPause;
                case "PlayStop":
                    return DeviceControlType.PlayStop;
                case "PushButton":
                    return DeviceControlType.PushButton;
                // Any other name, including a different casing or null, falls through to
                // UnknownType.
                default:
                    return DeviceControlType.UnknownType;
            }
        }
    }
}
