/*
 * Static helpers that turn a device's cloud model into icon paths and query TV settings to decide
 * whether movie and game scenes can be offered. GetIconPath and GetDeviceActiveIconPath read the
 * device's downloaded icon info and return an empty string when it is missing.
 * GetDeviceActiveIconPath then picks an image resource by control type and by on/off or running
 * state. IsMovieSceneAvailable and IsGameSceneAvailable check one picture-menu item's enable and
 * visible flags, and both also require IsAmplifyModeAvailable, which reads the sound menu. The
 * string fields hold the menu keys and item values these settings queries share.
 */
using ZenlaLix.AppCoreData;
using System;
using System.Collections.Generic;
using ZenlaLix.Common;
using ZenlaLix.Enum.Things;
using MimeVex.Utility;

namespace MimeVex.STComponent.Utility
{
    /// <summary>
    /// Helper class for CoreData Model
    /// </summary>
    static class STModelHelper
    {
        public static string menuPicture = "picturemode";
        public static string menuSound = "sound-mode";
        public static string externalSoundMode = "external-sound-mode";
        /// <summary>
        /// movieMode and dynamicMode are item values inside the picture menu; amplifyMode is an
        /// item value inside the sound menu.
        /// </summary>
        public static string movieMode = "65537";
        public static string dynamicMode = "65536";
        public static string amplifyMode = "5";

        /// <summary>
        /// Get the local path of the device's animation icon.
        /// Returns an empty string if the icon is not downloaded yet.
        /// </summary>
        public static string GetIconPath(this DeviceIcon iconInfo)
        {
            // A null iconInfo, Icons or AnimationIcon all collapse to an empty string, so callers
            // never receive null; the branch below only logs.
            string iconPath = iconInfo?.Icons?.AnimationIcon ?? string.Empty;
            if (iconPath.IsNullOrEmpty())
            {
                Logger.Error("Icon is not downloaded yet.");
            }
            else
            {
                Logger.Info("downloaded icon animation path : " + iconPath);
            }
            return iconPath;
        }

        /// <summary>
        /// Get the device's active icon path
        /// Returning the control action icon matching the device's control type and state
        /// </summary>
        public static string GetDeviceActiveIconPath(this Device device)
        {
            // This guard also covers a null device, so the device is known to be non-null when it
            // is dereferenced in the log line below.
            DeviceIconInfo icons = device?.IconInfo?.Icons;
            if (icons == null)
            {
                Logger.Error("Icon is not downloaded yet.");
                return string.Empty;
            }

            Logger.Info($"Device : [{device.Name}({device.DeviceId})] - [{device.DeviceControlType}] - [{device.CloudDeviceStatus}] - [{icons.AnimationIcon}]");

            // A device whose cloud status is Failure gets no active icon, even when its control
            // type is handled below.
            if (device.CloudDeviceStatus == CloudDeviceStatus.Failure)
            {
                return string.Empty;
            }

            // Only a Switch uses this set: a Switch whose SubDeviceType is not listed keeps the
            // empty path.
            HashSet<string> monitorAndTVDeviceTypeSet = new HashSet<string>() { "oic.d.tv", "x.com.st.d.monitor", "x.com.st.d.projector" };

            string iconPath = string.Empty;
            // Example: a Light whose ActiveState is On resolves to the switch_on image, while a
            // SwitchLevel always uses the power on/off pair, whatever its sub type.
            switch (device.DeviceControlType)
            {
                case DeviceControlType.Switch:
                    if (monitorAndTVDeviceTypeSet.Contains(device.SubDeviceType))
                    {
                        iconPath = GlobalImageResourceManager.GetImageResourcePath(
                            device.ActiveState == ActiveState.On ?
                            "st_card_action_power_on.svg" : "st_card_action_power_off.svg");
                    }
                    break;

                case DeviceControlType.SwitchLevel:
                    iconPath = GlobalImageResourceManager.GetImageResourcePath(
                           device.ActiveState == ActiveState.On ?
                           "st_card_action_power_on.svg" : "st_card_action_power_off.svg");
                    break;

                case DeviceControlType.Light:
                    iconPath = GlobalImageResourceManager.GetImageResourcePath(
                        device.ActiveState == ActiveState.On ?
                        "st_card_action_switch_on.svg" : "st_card_action_switch_off.svg");
                    break;

                case DeviceControlType.AirPurifier:
                    // RunningState picks the pause or start pair, and ActiveState then picks the
                    // on or off variant of it.
                    if (device.RunningState)
                    {
                        iconPath = GlobalImageResourceManager.GetImageResourcePath(
                            device.ActiveState == ActiveState.On ?
                                "st_card_action_pause_on.svg" :
                                "st_card_action_pause_off.svg");
                    }
                    else
                    {
                        iconPath = GlobalImageResourceManager.GetImageResourcePath(
                            device.ActiveState == ActiveState.On ?
                                "st_card_action_start_on.svg" :
                                "st_card_action_start_off.svg");
                    }
                    break;

                // Unhandled control types fall through with iconPath still empty, which is what
                // the caller receives.
                default:
                    Logger.Info($"DeviceControlType({device.DeviceControlType}) is not supported yet.");
                    break;
            }

            Logger.Info("downloaded active icon path : " + iconPath);
            return iconPath;
        }
        /// <summary>
        /// Check if Movie mode is available
        /// Returning Movie mode enable and visible, and amplify mode availability
        /// </summary>
        public static bool IsMovieSceneAvailable()
        {
            // The Boolean return of each settings call only decides whether to log; the out value
            // is used in the result either way.
            if (Tizen.TV.Service.Settings.Settings.GetItemDataListEnable(menuPicture, movieMode, out bool movieEnabled))
            {
                Logger.Info($"Movie Enabled : {movieEnabled}");
            }

            if (Tizen.TV.Service.Settings.Settings.GetItemDataListVisible(menuPicture, movieMode, out bool movieVisible))
            {
                Logger.Info($"Movie Visible : {movieVisible}");
            }

            // The && short-circuits, so the sound-menu queries run only when movie mode is both
            // enabled and visible.
            return movieEnabled && movieVisible && IsAmplifyModeAvailable();
        }

        /// <summary>
        /// Check if Dynamic mode is available
        /// Returning Dynamic mode enable and visible, and amplify mode availability
        /// </summary>
        public static bool IsGameSceneAvailable()
        {
            if (Tizen.TV.Service.Settings.Settings.GetItemDataListEnable(menuPicture, dynamicMode, out bool dynamicEnabled))
            {
                Logger.Info($"Dynamic Enabled : {dynamicEnabled}");
            }

            if (Tizen.TV.Service.Settings.Settings.GetItemDataListVisible(menuPicture, dynamicMode, out bool dynamicVisible))
            {
                Logger.Info($"Dynamic Visible : {dynamicVisible}");
            }

            return dynamicEnabled && dynamicVisible && IsAmplifyModeAvailable();
        }

        /// <summary>
        /// Check if Amplify mode is available
        /// Returning Amplify mode visible, enable
        /// </summary>
        public static bool IsAmplifyModeAvailable()
        {
            // A failed query ends the check at once. The visibility value itself is only used in
            // the final expression, so a hidden sound mode still goes through the checks below.
            if (!Tizen.TV.Service.Settings.Settings.GetItemPathVisible(menuSound, out bool soundModeVisible))
            {
                Logger.Info("Failed to get Sound Mode visibility");
                return false;
            }
            Logger.Info($"Sound Mode Visible : {soundModeVisible}");

            // External sound mode visibility is only logged and has no effect on the result.
            if (Tizen.TV.Service.Settings.Settings.GetItemPathVisible(externalSoundMode, out bool externalVisible))
            {
                Logger.Info($"External mode visible : {externalVisible}");
            }

            if (!Tizen.TV.Service.Settings.Settings.GetItemEnable(menuSound, out bool soundModeEnabled))
            {
                Logger.Info("Failed to get Sound Mode enable");
                return false;
            }
            Logger.Info($"Sound Mode Enable : {soundModeEnabled}");

            // When the sound mode item is disabled, amplify counts only if the current value
            // already equals amplifyMode; any other value returns false. When the item is enabled,
            // the current value is not checked.
            if (!soundModeEnabled)
            {
                if (!Tizen.TV.Service.Settings.Settings.GetItemValue(menuSound, out string _, out string itemValue))
                {
                    Logger.Info("Failed to get current Sound Mode");
                    return false;
                }

                if (itemValue != amplifyMode)
                {
                    Logger.Info("Current Mode(" + itemValue + ") is not amplify");
                    return false;
                }
            }

            if (Tizen.TV.Service.Settings.Settings.GetItemDataListEnable(menuSound, amplifyMode, out bool amplifyEnabled))
            {
                Logger.Info($"Amplify Enabled : {amplifyEnabled}");
            }

            // This call passes a literal rather than amplifyMode, so it refers to the same item as
            // the enable query only while the field keeps its initial value.
            if (Tizen.TV.Service.Settings.Settings.GetItemDataListVisible(menuSound, "5", out bool amplifyVisible))
            {
                Logger.Info($"Amplify Visible : {amplifyVisible}");
            }

            // All three flags must be true; amplifyEnabled and amplifyVisible come from queries
            // whose failure is only logged.
            return soundModeVisible && amplifyEnabled && amplifyVisible;
        }
    }
}
