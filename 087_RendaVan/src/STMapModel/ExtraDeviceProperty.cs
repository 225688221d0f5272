/*
 * Holds display and state values for one device, starting from Unknown enum values and empty
 * strings until something sets them. Assign copies a full snapshot from a DeviceGeometry. SetState
 * updates only the state-related subset and leaves the icon, energy, favourite and IR values as
 * they were.
 */
using System;

using ZenlaLix.MapData;
using ZenlaLix.Enum.Things;

using CoreEnum = ZenlaLix.Enum.Things;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;

namespace RendaVan.STMapModel
{
    internal class ExtraDeviceProperty
    {
        public DeviceIcon Icon { get; set; }
        public EnergyData Energy { get; set; }
        public ActiveState ActiveState { get; set; } = CoreEnum.ActiveState.Unknown;
        public CloudDeviceStatus CloudStatus { get; set; } = CoreEnum.CloudDeviceStatus.UnKnown;
        public DeviceControlType DeviceControlType { get; set; } = CoreEnum.DeviceControlType.UnknownType;
        public string StateText { get; set; } = string.Empty;
        public bool IsFavorite { get; set; }
        public bool RunningState { get; set; }
        public string ServerDpUri { get; set; } = string.Empty;
        public bool IsIR { get; set; }

        public void Assign(DeviceGeometry deviceGeo)
        {
            // A null IconInfo keeps the previous icon instead of clearing it.
            if (deviceGeo.IconInfo != null)
                Icon = deviceGeo.IconInfo;

            Energy = deviceGeo.EnergyData;
            ActiveState = deviceGeo.ActiveState;
            CloudStatus = deviceGeo.CloudStatus;
            DeviceControlType = deviceGeo.DeviceControlType;
            StateText = deviceGeo.StateText;
            IsFavorite = deviceGeo.IsFavorite;
            RunningState = deviceGeo.RunningState;
            // A null or empty incoming URI keeps the stored one, so a known URI survives updates
            // that lack it.
            if (!deviceGeo.ServerDpUri.IsNullOrEmpty())
                ServerDpUri = deviceGeo.ServerDpUri;

            // IsIR only goes from false to true here; a later geometry with IsIR false never
            // resets it.
            if (deviceGeo.IsIR)
            {
                Logger.Info("[MAP MODEL] IsIR of " + deviceGeo.DeviceId + " is true ");
                IsIR = true;
            }
        }

        public void SetState(ActiveState activeState, CloudDeviceStatus cloudStatus, string stateText, bool runningState,
                            DeviceControlType deviceControlType, string serverDPUri)
        {
            ActiveState = activeState;
            CloudStatus = cloudStatus;
            StateText = stateText;
            RunningState = runningState;
            DeviceControlType = deviceControlType;
            // As in Assign, an empty URI does not overwrite a stored one.
            if (!serverDPUri.IsNullOrEmpty())
                ServerDpUri = serverDPUri;
        }
    };
}
