/*
 * Extension methods that convert the payload's raw states into the enums the card components take,
 * with a fallback for values that are not listed.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.System;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;

namespace ViewPluginDigitalButlerPreview.Enum
{
    public static class EnumExtension
    {
        /// <summary>
        /// Any DeviceCloudState other than the three listed maps to UnKnown.
        /// </summary>
        public static CloudDeviceStatus GetCloudDeviceStatus(this DeviceCloudState state) => state switch
        {
            DeviceCloudState.Connected => CloudDeviceStatus.Connected,
            DeviceCloudState.Disconnected => CloudDeviceStatus.Disconnected,
            DeviceCloudState.Inactive => CloudDeviceStatus.InActive,
            _ => CloudDeviceStatus.UnKnown,
        };

        /// <summary>
        /// Only 1 means active; 0, 2 or -1 all map to InActive, and Unknown is never returned.
        /// </summary>
        public static ActiveState GetActiveState(this int state) => state switch
        {
            1 => ActiveState.Active,
            _ => ActiveState.InActive,
        };
    }
}
