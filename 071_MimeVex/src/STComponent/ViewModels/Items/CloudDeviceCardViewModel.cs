/*
 * Presents a cloud Device as a card, with extra handling for IR devices detected by IsIR. The
 * DeviceData setter replaces the backing device and compares old and new fields to decide which
 * bound properties to notify, including derived ones such as ActiveIconPath, the colour presets
 * and the progress animation flag. The computed properties read the current device on every
 * access, so they rely on the setter raising the matching notification. For IR devices with no
 * companion entry in IRDeviceManager, the state text is overwritten with a not-supported resource
 * string.
 */
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum.Things;
using MimeVex.IRManager;
using MimeVex.STComponent.Utility;
using System.Collections.Generic;
using System.Linq;

namespace MimeVex.STComponent.ViewModels.Items
{
    internal class CloudDeviceCardViewModel : CommonDeviceViewModel
    {
        private Device deviceData;

        public override ICommonDevice Data => deviceData;

        public virtual Device DeviceData
        {
            get => deviceData;
            set
            {
                // Comparisons go through the null-conditional old value, so the first device, or a
                // null assignment, treats each differing field as changed.
                var oldValue = deviceData;
                deviceData = value;
                if (oldValue?.DeviceId != deviceData?.DeviceId)
                {
                    NotifyPropertyChanged(nameof(DeviceId));
                }

                if (oldValue?.Name != deviceData?.Name)
                {
                    NotifyPropertyChanged(nameof(Name));
                }

                if (oldValue?.StateText != deviceData?.StateText)
                {
                    // OOCF devices which are not supported scene
                    if (IsIR() && deviceData != null &&
                        IRDeviceManager.GetInstance().CompainonDevice(deviceData.DeviceId) == null)
                    {
                        deviceData.StateText = SmartThingsAppResources.TextResources.Resources.TV_SID_OOBE_NOT_SUPPORTED;
                    }

                    NotifyPropertyChanged(nameof(StateText));
                }

                if (oldValue?.RoomName != deviceData?.RoomName)
                {
                    NotifyPropertyChanged(nameof(RoomName));
                }

                if (oldValue?.IconInfo != deviceData?.IconInfo)
                {
                    NotifyPropertyChanged(nameof(EnableProgressAnimation));
                    NotifyPropertyChanged(nameof(Icon));
                    // An icon change on IR devices also raises IconDecorations, and raises
                    // ActiveIconPath only when no companion exists; non-IR devices always get
                    // ActiveIconPath.
                    if (IsIR())
                    {
                        NotifyPropertyChanged(nameof(IconDecorations));
                        // OOCF devices which are not supported scene
                        if (IRDeviceManager.GetInstance().CompainonDevice(deviceData?.DeviceId) == null)
                        {
                            NotifyPropertyChanged(nameof(ActiveIconPath));
                        }
                    }
                    else
                    {
                        NotifyPropertyChanged(nameof(ActiveIconPath));
                    }
                }

                if (oldValue?.DeviceControlType != deviceData?.DeviceControlType)
                {
                    NotifyPropertyChanged(nameof(ActiveIconPath));
                }

                if (oldValue?.ActiveState != deviceData?.ActiveState)
                {
                    NotifyPropertyChanged(nameof(PlaneThemeColorPreset));
                    NotifyPropertyChanged(nameof(ActiveIconPath));
                }

                // IsDisconnected maps null to false, so setting or clearing the device counts as a
                // change only when the other side is disconnected.
                if (IsDisconnected(oldValue) != IsDisconnected(deviceData))
                {
                    if (!IsIR())
                    {
                        NotifyPropertyChanged(nameof(ActiveIconPath));
                    }
                    NotifyPropertyChanged(nameof(EnableProgressAnimation));
                    NotifyPropertyChanged(nameof(StateTextColorPreset));
                    NotifyPropertyChanged(nameof(PlaneThemeColorPreset));
                }
            }
        }

        public override string StateTextColorPreset => IsDisconnected(deviceData) ? "CP_SmartThings_offline2100" : base.StateTextColorPreset;

        public override string PlaneThemeColorPreset =>
            deviceData?.ActiveState == ActiveState.Inactive || IsDisconnected(deviceData)
            ? "CP_SmartThings_PlaneCard_Off" : base.PlaneThemeColorPreset;

        /// <summary>
        /// IR devices take the base path, which is empty; other devices use their own active icon
        /// path and fall back to empty when the device or that path is null.
        /// </summary>
        public override string ActiveIconPath => IsIR() ? base.ActiveIconPath : deviceData?.GetDeviceActiveIconPath() ?? base.ActiveIconPath;

        /// <summary>
        /// IR devices and a null device both give an empty ActiveIconPath, so they never animate.
        /// </summary>
        public override bool EnableProgressAnimation =>
            IsDisconnected(deviceData) == false && !ActiveIconPath.IsNullOrEmpty();

        public override string RoomName => deviceData?.RoomName ?? base.RoomName;

        public override DeviceIcon Icon
        {
            get => deviceData?.IconInfo;
            // Setting the icon with no device is ignored; otherwise it changes the device's
            // IconInfo and raises only Icon and ActiveIconPath, not the other notifications the
            // DeviceData setter sends.
            set
            {
                if (deviceData != null)
                {
                    deviceData.IconInfo = value;
                    NotifyPropertyChanged(nameof(ActiveIconPath));
                    NotifyPropertyChanged(nameof(Icon));
                }
            }
        }
        /// <summary>
        /// Returns false when deviceData is null, so the setter may call it while setting null.
        /// </summary>
        public bool IsIR() => deviceData != null && deviceData.IsIROCFDevice();

        private bool IsDisconnected(Device device) => device == null ? false : device.CloudDeviceStatus == CloudDeviceStatus.Disconnected;

        /// <summary>
        /// Shared by every IR card: one badge image anchored top-right, 4 by 4 units.
        /// </summary>
        private static readonly List<IconDecoration> decorations = new List<IconDecoration>
        {
            new IconDecoration
            {
                Path = MimeVex.Utility.GlobalImageResourceManager.GetImageResourcePath("st_device_badge_ir_light.svg"),
                Aligns = Tizen.TV.FLUX.Component.Aligns.AlignTopRight,
                UnitSizeWidth = 4,
                UnitSizeHeight = 4,
            }
        };

        public override IEnumerable<IconDecoration> IconDecorations => IsIR() ? decorations : Enumerable.Empty<IconDecoration>();
    }
}
