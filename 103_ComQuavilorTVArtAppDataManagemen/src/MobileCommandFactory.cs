/*
 * Turns a mobile request name into a command object for MobileManager. A static table maps each
 * request string to a command class; GetCommand looks the name up and creates that class by
 * reflection, handing the raw request text to its constructor. Names missing from the table are
 * logged and yield null, which the caller treats as an invalid request.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileCommandFactory
    {
        /// <summary>
        /// Keys match exactly and case-sensitively under the default string comparer. A duplicate
        /// key here throws when the type is first used, so every GetCommand call would then fail
        /// with TypeInitializationException. Each new row needs a type with a public constructor
        /// taking one string.
        /// </summary>
        private static readonly Dictionary<string, Type> commands = new Dictionary<string, Type>()
        {
            { "api_version", typeof(MobileGetAmbientAPIVersionCommand)},
            { "bl_auto_wall_pattern", typeof(MobileBLAutoWallPatternCommand)},
            { "bl_image", typeof(MobileBLImageCommand)},
            { "bl_marker", typeof(MobileBLMarkerCommand)},
            { "current_app", typeof(MobileCurrentAppCommand)},
            { "enabled_routine", typeof(MobileEnabledRoutineCommand)},
            { "set_bl_adjustment", typeof(MobileSetBLAdjustmentCommand)},
            { "tv_information", typeof(MobileGetTVInformationCommand)},
            { "update_ambient_frame", typeof(MobileUpdateAmbientFrameCommand)},
            { "update_ambient_setting", typeof(MobileUpdateAmbientSettingCommand)},
            { "update_ambient_wallpaper", typeof(MobileUpdateAmbientWallpaperCommand)},
            { "update_routine", typeof(MobileUpdateRoutineCommand)},
            { "update_template_config", typeof(MobileUpdateTemplateConfigCommand)},
            { "get_content_list", typeof(MobileGetContentListCommand)},
            { "select_image", typeof(MobileSelectImageCommand)},
            { "delete_image_list", typeof(MobileDeleteImageCommand)},
            { "change_matte", typeof(MobileChangeMatteCommand)},
            { "start_preview", typeof(MobileStartPreviewCommand)},
            { "stop_preview", typeof(MobileStopPreviewCommand)},
            { "get_matte_list", typeof(MobileGetMatteListCommand)},
            { "buy_content", typeof(MobileBuyContentCommand)},
            { "get_subscription_user_list", typeof(MobileGetSubscriptionUserListCommand)},
            { "get_subscription_list", typeof(MobileGetSubsciptionListCommand)},
            { "change_favorite", typeof(MobileChangeFavoriteCommand)},
            { "subscribe", typeof(MobileSubscribeCommand)},
            { "unsubscribe", typeof(MobileUnSubscribeCommand)},
            { "get_slideshow_status", typeof(MobileGetSlideshowStatusCommand)},
            { "set_slideshow_status", typeof(MobileSetSlideshowStatusCommand)},
            { "get_artmode_status", typeof(MobileGetArtModeStatusCommand)},
            { "set_artmode_status", typeof(MobileSetArtModeStatusCommand)},
            { "get_artmode_settings", typeof(MobileGetArtModeSettingsCommand)},
            { "set_brightness", typeof(MobileSetBrightnessCommand)},
            { "set_color_temperature", typeof(MobileSetColorToneCommand)},
            { "set_motion_timer", typeof(MobileSetMotionTimerCommand)},
            { "set_motion_sensitivity", typeof(MobileSetMotionSensitivityCommand)},
            { "set_brightness_sensor_setting", typeof(MobileSetBrightnessSensorSettingCommand)},
            { "get_content_matte_list", typeof(MobileGetContentMatteListCommand)},
            { "get_current_artwork", typeof(MobileGetCurrentArtworkCommand)},
            { "get_sso_login_status", typeof(MobileGetSSOLoginStatusCommand)},
            { "get_photo_filter_list", typeof(MobileGetPhotoFilterListCommand)},
            { "set_photo_filter", typeof(MobileSetPhotoFilterCommand)},
            { "get_device_info", typeof(MobileGetDeviceInfoCommand)},
            { "reset_brightness", typeof(MobileResetBrightnessCommand)},
            { "get_current_rotation", typeof(MobileGetCurrentRotationCommand)},
            { "start_auto_free_trial", typeof(MobileStartAutoFreeTrialCommand)},
            { "get_art_picture_mode", typeof(MobileGetArtPictureMode)},
            { "set_art_picture_mode", typeof(MobileSetArtPictureMode)}
        };

        internal static CommandBase GetCommand(string key, string request)
        {
            Type type;
            // Lookup by the request name; for example "select_image" selects
            // MobileSelectImageCommand.
            if (commands.TryGetValue(key, out type))
            {
                // Activator picks the public constructor that takes the single string. A type
                // without one throws MissingMethodException to the caller, an exception inside
                // that constructor arrives wrapped in TargetInvocationException, and the as cast
                // turns a type not derived from CommandBase into null rather than an exception.
                return Activator.CreateInstance(type, request) as CommandBase;
            }

            // The null returned here is what OnReceivedHandler checks before logging "Invalid
            // request" and dropping the message.
            ArtLog.E.Invoke("Fail to get command[" + key + "]");
            return null;
        }

        ~MobileCommandFactory()
        {
            commands.Clear();
        }
    }
}
