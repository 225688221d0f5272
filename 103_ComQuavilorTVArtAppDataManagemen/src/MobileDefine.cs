/*
 * Defines the text and number vocabulary used in messages with the phone. It holds keys for
 * request and response fields, request and event names, status words, a rotation enum, an error
 * code enum and a version string. Everything is a const string or an enum inside a nested class,
 * so other code reads and writes message fields through these names rather than spelling the text
 * itself. Request keys and response keys sit in separate classes even where the text is the same,
 * and a few strings appear in more than one class. CossList groups six request names taken from
 * RequestValue.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{

    /// <summary>
    /// Only a container: its members are nested types or static and const values, with nothing that
    /// needs an instance.
    /// </summary>
    public class MobileDefine
    {
        /// <summary>
        /// The rotation reported to the phone as a number.
        /// </summary>
        internal enum MobileRotationMode
        {
            /// <summary>
            /// Casting to int gives 0 here and 1 for vertical; those numbers, not the names, are
            /// what the phone is given, so renumbering changes what it receives.
            /// </summary>
            ROTATION_HORIZONTAL = 0,
            ROTATION_VERTICAL = 1,
        }

        /// <summary>
        /// Zero means success and every failure is negative, counting down from -1 to -14 without
        /// gaps; casting gives the number, so (int)MobileErrorCode.DB_ERROR is -5.
        /// </summary>
        public enum MobileErrorCode
        {
            /// <summary>
            /// This is the lowest value; two members sharing one number would compare equal and
            /// print ambiguously, so each code keeps its own number.
            /// </summary>
            INSUFFICIENT_SYSTEM_SPACE  = -14,
            PREVIEW_NOT_STARTED        = -13,
            CHECKOUT_IN_PROGRESS       = -12,
            INSUFFICIENT_SPACE         = -11,
            TEMPORARILY_UNAVAILABLE    = -10,
            NOT_SUPPORTED_API          = -9,
            SSO_REQUIRED               = -8,
            INVALID_PARAMETER          = -7,
            REQUEST_PARSE_FAIL         = -6,
            DB_ERROR                   = -5,
            FILE_NOT_FOUND             = -4,
            NO_MEMORY                  = -3,
            NO_PERMISSION              = -2,
            SYSTEM_FAIL                = -1,
            /// <summary>
            /// The only non-negative member, so a success check can compare against this single
            /// value.
            /// </summary>
            NO_ERROR                   =  0,

        }
        /// <summary>
        /// Holds exactly six request names in the order written, each the same text as its
        /// RequestValue constant, so a lookup in this list matches those six requests and no
        /// others. The entries are const strings fixed at compile time, so building the list does
        /// not depend on RequestValue being initialised first.
        /// </summary>
        internal static readonly List<string> CossList = new List<string>
        {
            RequestValue.GetThumbnailList,
            RequestValue.SendImage,
            RequestValue.PreviewImage,
            RequestValue.GetPhotoFilterThumbnailList,
            RequestValue.SendImageList,
            RequestValue.CancelImageList,
        };

        /// <summary>
        /// Field names for request data. Each constant's value, not its name, is the key text, so
        /// renaming a constant leaves the key unchanged while editing its text changes the key.
        /// </summary>
        internal class RequestDataKey
        {
            internal const string ID = "id";
            /// <summary>
            /// Same text as ResponseDataKey.RequestID, so both classes use the one key name
            /// "request_id".
            /// </summary>
            internal const string RequestID = "request_id";
            internal const string Request = "request";
            internal const string ContentID = "content_id";
            internal const string CategoryID = "category_id";
            internal const string SubCategoryID = "sub_category_id";
            internal const string Show = "show";
            internal const string ContentIDList = "content_id_list";
            internal const string MatteID = "matte_id";
            internal const string PortraitMatteID = "portrait_matte_id";
            internal const string Status = "status";
            internal const string SubscribeID = "subscribe_id";
            internal const string Value = "value";
            internal const string FileType = "file_type";
            internal const string FileSize = "file_size";
            internal const string ImageDate = "image_date";
            /// <summary>
            /// The constant is named ConnectionInfo but its text is the shorter "conn_info", the
            /// same text as ResponseDataKey.ConnectionInfo.
            /// </summary>
            internal const string ConnectionInfo = "conn_info";
            internal const string ConnectionID = "connection_id";
            internal const string FilterIDList = "filter_id_list";
            internal const string FilterID = "filter_id";
            internal const string Item = "item";
            internal const string Type = "type";
            internal const string NumberOfLayout = "number_of_layout";
            internal const string TotalFileSize = "total_file_size";
            internal const string Layout = "layout";
            /// <summary>
            /// These three keys are written without underscores ("itemid", "layoutid", "tileinfo"),
            /// unlike most keys in this class; the text must stay exactly as written.
            /// </summary>
            internal const string ItemID = "itemid";
            internal const string LayoutID = "layoutid";
            internal const string TileInfo = "tileinfo";
            internal const string Key = "key";
            internal const string ContentList = "content_list";
            /// <summary>
            /// The constant is PictureMode but the text carries an "art_" prefix, the same text
            /// used by ResponseDataKey.PictureMode.
            /// </summary>
            internal const string PictureMode = "art_picture_mode";
        }

        /// <summary>
        /// Field names for response and event data. Several texts here match RequestDataKey texts,
        /// such as "request_id", "content_id" and "matte_id", while others exist only here.
        /// </summary>
        internal class ResponseDataKey
        {
            internal const string RSP = "rsp";
            internal const string RequestID = "request_id";
            internal const string Event = "event";
            internal const string ID = "id";
            internal const string Value = "value";
            internal const string Key = "key";
            internal const string Type = "type";
            internal const string Version = "version";
            internal const string ContentList = "content_list";
            internal const string ContentID = "content_id";
            internal const string CategoryID = "category_id";
            internal const string MatteID = "matte_id";
            internal const string PortraitMatteID = "portrait_matte_id";
            internal const string Width = "width";
            internal const string Height = "height";
            internal const string ImageDate = "image_date";
            internal const string ContentType = "content_type";
            internal const string Slideshow = "slideshow";
            /// <summary>
            /// True and False are the strings "true" and "false" held as text, not bool values; the
            /// same holds for On and Off further down.
            /// </summary>
            internal const string True = "true";
            internal const string False = "false";
            internal const string FileName = "file_name";
            internal const string IsShown = "is_shown";
            internal const string ContentIDList = "content_id_list";
            internal const string MatteTypeList = "matte_type_list";
            internal const string MatteType = "matte_type";
            internal const string MatteColorList = "matte_color_list";
            internal const string Color = "color";
            /// <summary>
            /// R, G and B are single upper-case letters, unlike the lower-case keys around them;
            /// their case is part of the key text.
            /// </summary>
            internal const string R = "R";
            internal const string G = "G";
            internal const string B = "B";
            internal const string Status = "status";
            /// <summary>
            /// Two different keys exist for subscription state: this one, "isSubscribed", in camel
            /// case, and Subscribed further down, "is_subscribed"; they are separate strings and
            /// never equal.
            /// </summary>
            internal const string IsSubscribed = "isSubscribed";
            internal const string AutoFreeTrialCurrentStatus = "auto_free_trial_current_status";
            internal const string FreeTrialAvailable = "free_trial_available";
            internal const string AutoFreeTrialAvailable = "aufo_free_trial_available";
            internal const string AutoFreeTrialStart = "auto_free_trial_start";
            internal const string AutoFreeTrialEnd = "aufo_free_trial_end";
            internal const string UpdateDate = "update_dt";
            internal const string Count = "count";
            internal const string Subscription = "subscription";
            internal const string Title = "title";
            internal const string Price = "price";
            internal const string DisplayPrice = "display_price";
            internal const string Currency = "currency";
            internal const string DisplayCurrency = "display_currency";
            internal const string Duration = "duration";
            internal const string CancelStatus = "cancel_status";
            internal const string RenewalDate = "renewal_date";
            internal const string Description = "description";
            internal const string FirstSubStartDate = "first_sub_start_date";
            internal const string IsSupportedProduct = "is_supported_product";
            internal const string SubscriptionID = "subscription_id";
            internal const string SubCategoryID = "sub_category_id";
            internal const string CurrentContentID = "current_content_id";
            internal const string Data = "data";
            internal const string Item = "item";
            internal const string Min = "min";
            internal const string Max = "max";
            internal const string ValidValues = "valid_values";
            internal const string Brightness = "brightness";
            /// <summary>
            /// The constant is ColorTone but its text is "color_temperature", the same word used in
            /// RequestValue.SetColorTemperature.
            /// </summary>
            internal const string ColorTone = "color_temperature";
            internal const string MotionSensitivity = "motion_sensitivity";
            internal const string MotionTimer = "motion_timer";
            internal const string BrightnessSensorSetting = "brightness_sensor_setting";
            internal const string On = "on";
            internal const string Off = "off";
            internal const string ConnectionInfo = "conn_info";
            internal const string FileType = "file_type";
            internal const string ContentMatteList = "content_matte_list";
            internal const string IsLoggedIn = "is_logged_in";
            internal const string FilterList = "filter_list";
            internal const string FilterID = "filter_id";
            internal const string CurrentRotationStatus = "current_rotation_status";
            internal const string SupportBrightnessSensor = "support_brightness_sensor";
            internal const string SupportMotionSensor = "support_motion_sensor";
            internal const string ResolutionType = "resolution_type";
            internal const string SupportColorTone = "support_color_tone";
            /// <summary>
            /// The constant is FlashSize while its text carries a "tv_" prefix.
            /// </summary>
            internal const string FlashSize = "tv_flash_size";
            internal const string SupportMyShelf = "support_myshelf";
            internal const string BrightnessValue = "brightness_value";
            internal const string Subscribed = "is_subscribed";
            internal const string RecentlySetList = "recently_set_list";
            internal const string RequestData = "request_data";
            internal const string ErrorCode = "error_code";
            internal const string TargetClientID = "target_client_id";
            internal const string Stat = "stat";
            internal const string CurrentAppID = "current_app_id";
            internal const string AmbientMode = "ambient_mode";
            internal const string PictureMode = "art_picture_mode";
        }

        /// <summary>
        /// Names of the requests, as text. The six from GetThumbnailList to CancelImageList are the
        /// ones copied into CossList. Every value here is a different string, so a switch over
        /// these constants has no duplicate case labels.
        /// </summary>
        internal class RequestValue
        {
            internal const string GetApiVersion = "get_api_version";
            internal const string GetContentList = "get_content_list";
            internal const string SelectImage = "select_image";
            internal const string DeleteImageList = "delete_image_list";
            internal const string ChangeMatte = "change_matte";
            internal const string StartPreview = "start_preview";
            internal const string StopPreview = "stop_preview";
            internal const string GetMatteList = "get_matte_list";
            internal const string BuyContent = "buy_content";
            internal const string GetSubscriptionUserList = "get_subscription_user_list";
            internal const string GetSubscriptionList = "get_subscription_list";
            internal const string ChangeFavorite = "change_favorite";
            internal const string Subscribe = "subscribe";
            internal const string Unsubscribe = "unsubscribe";
            internal const string GetSlideshowStatus = "get_slideshow_status";
            internal const string SetSlideshowStatus = "set_slideshow_status";
            internal const string GetArtmodeStatus = "get_artmode_status";
            internal const string SetArtmodeStatus = "set_artmode_status";
            internal const string GetArtModeSettings = "get_artmode_settings";
            internal const string SetBrightness = "set_brightness";
            internal const string SetColorTemperature = "set_color_temperature";
            internal const string SetMotionTimer = "set_motion_timer";
            internal const string SetMotionSensitivity = "set_motion_sensitivity";
            internal const string SetBrightnessSensorSetting = "set_brightness_sensor_setting";
            internal const string GetContentMatteList = "get_content_matte_list";
            internal const string GetCurrentArtwork = "get_current_artwork";
            internal const string GetSsoLoginStatus = "get_sso_login_status";
            internal const string GetPhotoFilterList = "get_photo_filter_list";
            internal const string SetPhotoFilter = "set_photo_filter";
            internal const string GetDeviceInfo = "get_device_info";
            internal const string ResetBrightness = "reset_brightness";
            internal const string GetCurrentRotation = "get_current_rotation";
            internal const string StartAutoFreeTrial = "start_auto_free_trial";
            /// <summary>
            /// First of the six names also listed in CossList; changing the text here changes that
            /// list too, since it is built from these constants.
            /// </summary>
            internal const string GetThumbnailList = "get_thumbnail_list";
            internal const string SendImage = "send_image";
            internal const string PreviewImage = "preview_image";
            internal const string GetPhotoFilterThumbnailList = "get_photo_filter_thumbnail_list";
            internal const string SendImageList = "send_image_list";
            internal const string CancelImageList = "cancel_image_list";
            /// <summary>
            /// Distinct from GetApiVersion: this text is "api_version" with no "get_" prefix, the
            /// same text as ResponseEventValue.ApiVersion.
            /// </summary>
            internal const string ApiVersion = "api_version";
            internal const string BLAutoWallPattern = "bl_auto_wall_pattern";
            internal const string BLImage = "bl_image";
            internal const string BLMarker = "bl_marker";
            internal const string CurrentApp = "current_app";
            internal const string EnabledRoutine = "enabled_routine";
            internal const string SetBLAdjustment = "set_bl_adjustment";
            internal const string TVInformation = "tv_information";
            internal const string UpdateAmbientFrame = "update_ambient_frame";
            internal const string UpdateAmbientSetting = "update_ambient_setting";
            internal const string UpdateAmbientWallpaper = "update_ambient_wallpaper";
            internal const string UpdateRoutine = "update_routine";
            internal const string UpdateTemplateConfig = "update_template_config";
            internal const string GetArtPictureMode = "get_art_picture_mode";
            internal const string SetArtPictureMode = "set_art_picture_mode";
        }

        /// <summary>
        /// Event names and short status words as text. Two groups share this class: the names from
        /// Error to CancelImageList, and the words Ok, Fail, On, Off, Yes and No at the end.
        /// </summary>
        internal class ResponseEventValue
        {
            internal const string Error = "error";
            internal const string ApiVersion = "api_version";
            internal const string ReadyToUse = "ready_to_use";
            internal const string ArtModeChanged = "art_mode_changed";
            internal const string ImageAdded = "image_added";
            internal const string ImageSelected = "image_selected";
            internal const string ImageDeleted = "image_deleted";
            internal const string MatteChanged = "matte_changed";
            internal const string BuyCheckoutFinished = "buy_checkout_finished";
            internal const string PreviewStarted = "preview_started";
            internal const string PreviewStopped = "preview_stopped";
            internal const string SubscriptionCheckoutFinished = "subscription_checkout_finished";
            internal const string SubscriptionChanged = "subscription_changed";
            internal const string SsoLoginStatusChanged = "sso_login_status_changed";
            internal const string GoToStandby = "go_to_standby";
            internal const string Wakeup = "wakeup";
            internal const string RecentlySetUpdated = "recently_set_updated";
            internal const string FavoriteChanged = "favorite_changed";
            internal const string SlideshowImageChanged = "slideshow_image_changed";
            internal const string SlideshowChanged = "slideshow_changed";
            internal const string PurchasedInformationUpdated = "purchased_information_updated";
            internal const string RotationChanged = "rotation_changed";
            internal const string AutoFreeTrialChanged = "autofreetrial_changed";
            internal const string ImageListAdded = "image_list_added";
            internal const string ImageOfListAdded = "image_of_list_added";
            /// <summary>
            /// Same text as RequestValue.CancelImageList, so one string, "cancel_image_list", names
            /// both the request and this event.
            /// </summary>
            internal const string CancelImageList = "cancel_image_list";
            internal const string Ok = "ok";
            internal const string Fail = "fail";
            /// <summary>
            /// On and Off here have the same text as ResponseDataKey.On and ResponseDataKey.Off.
            /// </summary>
            internal const string On = "on";
            internal const string Off = "off";
            internal const string Yes = "yes";
            internal const string No = "no";
        }

        /// <summary>
        /// A dotted four-part version kept as text; because it is const, every use in this assembly
        /// gets the value compiled in.
        /// </summary>
        internal const string APIversion = "4.3.2.0";
    }
}
