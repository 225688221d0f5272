/*
 * Shows a compact device card whose preset decides its mode. "C_STMiniCard_Device2" makes a
 * non-focusable searching card with its own plane color, and any other preset makes a focusable
 * normal card. Callers fill the name and description through element-backed properties and choose
 * the icon by setting SubDeviceType and calling UpdateIconPathWithSubType. That method plays a
 * Lottie animation for mapped device types and shows the default image otherwise.
 */
using System;
using MimeVex.STComponent.CustomCard.Presets;
using Tizen.TV.FLUX.Component;
using MimeVex.Utility;
using MimeVex.ExtraService;
using static MimeVex.Style.MiniCard;

namespace MimeVex.STComponent.CustomCard
{
    internal class STDeviceMiniCard : RoundedCard
    {
        public string DeviceName
        {
            get => GetElement("deviceName") is TextBox deviceName ? deviceName.Text : string.Empty;
            set
            {
                if (GetElement("deviceName") is TextBox deviceName)
                {
                    deviceName.Text = value;
                }
            }
        }

        public string Description
        {
            get => GetElement("description") is TextBox description ? description.Text : string.Empty;
            set
            {
                if (GetElement("description") is TextBox description)
                {
                    description.Text = value;
                }
            }
        }

        public string IconPath
        {
            get => (GetElement("deviceIcon") as ImageBox)?.ResourceUrl ?? string.Empty;
            set
            {
                if (GetElement("deviceIcon") is ImageBox deviceIcon)
                {
                    deviceIcon.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// Looked up on each access, and null when the preset has no "deviceAni" FrameImageBox.
        /// </summary>
        public FrameImageBox AnimationIcon => GetElement("deviceAni") as FrameImageBox;

        /// <summary>
        /// Must be set before UpdateIconPathWithSubType. A null or unmapped value selects the
        /// default icon.
        /// </summary>
        public string SubDeviceType { get; set; }

        public bool IsSearching;

        /// <summary>
        /// Both presets are registered before any instance exists, because the constructor passes
        /// one of these names to the base class.
        /// </summary>
        static STDeviceMiniCard()
        {
            PresetManager.RegisterPreset("C_STMiniCard_Device1", typeof(STDeviceMiniCardPreset));
            PresetManager.RegisterPreset("C_STMiniCard_Device2", typeof(STDeviceMiniCardPreset2));
        }

        public STDeviceMiniCard(string preset = "C_STMiniCard_Device1") : base(preset, 2)
        {
            ZenlaLix.Common.Logger.Start();

            // Any preset name other than "C_STMiniCard_Device2", including the default, counts as
            // not searching.
            IsSearching = preset == "C_STMiniCard_Device2" ? true : false;
            if (IsSearching)
            {
                ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane230";
                Focusable = false;
            }
            else
            {
                ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";
                Focusable = true;
            }

            UnitSize = MimeVex.Style.MiniCard.Size;

            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;

            this.UpdateLayout();
        }

        /// <summary>
        /// A mapped SubDeviceType yields a Lottie JSON path, which goes to the animation element
        /// and is played. Otherwise the default icon path is set on the static "deviceIcon" image.
        /// </summary>
        public void UpdateIconPathWithSubType()
        {
            string iconPath = GetDeviceIconByDeviceType();
            if ((SubDeviceType != null) && GlobalImageResourceManager.DeviceTypeIconNameMap.ContainsKey(SubDeviceType))
            {
                AnimationIcon.JsonFilePath = iconPath;
                AnimationIconPlay();
            }
            else
            {
                IconPath = iconPath;
            }
        }

        private void AnimationIconPlay()
        {
            // Prefers the running segment when the file has a "running:end" marker and falls back
            // to the activate segment. LiteAnimationOff is set before Play.
            if (LottieTool.IsMarkerExist(AnimationIcon.JsonFilePath, "running:end"))
            {
                ZenlaLix.Common.Logger.Info("Found Running Marker");
                AnimationIcon.SetMinandMaxFrameByMarker("running:start", "running:end", false);
            }
            else
            {
                ZenlaLix.Common.Logger.Info("Not Found Running Marker");
                AnimationIcon.SetMinandMaxFrameByMarker("activate:start", "activate:end", false);
            }

            AnimationIcon.LiteAnimationOff = true;
            AnimationIcon.Play();
        }

        private string GetDeviceIconByDeviceType()
        {
            ZenlaLix.Common.Logger.Info("Device Type : " + SubDeviceType);
            if ((SubDeviceType != null) && GlobalImageResourceManager.DeviceTypeIconNameMap.ContainsKey(SubDeviceType))
            {
                // For example, if the map gave "light" for the sub type, the path would be
                // resolved from "deviceicon/ic_device_light.json".
                return GlobalImageResourceManager.GetImageResourcePath("deviceicon/ic_device_" + GlobalImageResourceManager.DeviceTypeIconNameMap[SubDeviceType] + ".json");

            }
            else
            {
                return GlobalImageResourceManager.GetDefaultIconPath();
            }
        }

        /// <summary>
        /// Raises the card to the top and speaks only the device name.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            ZenlaLix.Common.Logger.Start();
            RaiseToTop();

            TtsService.Instance.Play(DeviceName ?? "");
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            ZenlaLix.Common.Logger.Start();
        }
    }
}
