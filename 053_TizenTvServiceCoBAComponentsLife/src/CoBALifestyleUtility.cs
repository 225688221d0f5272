using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// common keys
    /// </summary>    
    /// <privilege>
    /// http://tizen.org/privilege/filesystem.read
    /// http://tizen.org/privilege/filesystem.write
    /// http://tizen.org/privilege/packagemanager.info
    /// http://tizen.org/privilege/network.get
    /// http://tizen.org/privilege/network.info
    /// http://tizen.org/privilege/network.set
    /// http://tizen.org/privilege/internet
    /// http://tizen.org/privilege/recorder
    /// http://tizen.org/privilege/multimedia.set
    /// http://tizen.org/privilege/displaymanager
    /// </privilege>

    #region vconfkeys
    internal static class CommonVconfKeys
    {
        /// <summary>
        /// These are vconf key paths; the strings must match exactly what other processes read and
        /// write.
        /// </summary>
        public static readonly string AUTO_BRIGHTNESS = "db/screend/settings/auto_picturesetting_ambientscreen";
        public static readonly string OFF_TIMER = "db/screend/settings/ambient_offtimer";
        public static readonly string OFF_TIMER_FRAME = "db/art-app/settings/offtimer";
        public static readonly string PHOTO_RESET_ENABILITY = "memory/ambientscreen/photo_reset_enable";
        public static readonly string CURRENT_FGAPP_ID = "memory/appfw/current_fullscreen_appid";
        public static readonly string VCONF_TTS = "db/setting/accessibility/tts"; //TTS
        /// <summary>
        /// HOME_CURRENT_CATEGORY is under "memory/", so unlike the "db/" keys its value is not
        /// expected to persist across reboots.
        /// </summary>
        public static readonly string HOME_CURRENT_CATEGORY = "memory/eden/current_page"; //HOME
        public static readonly string ROUTINEACTIVATION = "db/ambientscreen/routine_activation"; //Routine Activation
        /// <summary>
        /// FRAME_NIGHTMODE reads the auto_brightness setting, while AUTO_BRIGHTNESS above reads a
        /// different ambient picture setting; keep the two apart.
        /// </summary>
        public static readonly string FRAME_NIGHTMODE = "db/screend/settings/auto_brightness"; //Frame Nightmode
        public static readonly string MOTION_SENSOR = "db/screend/settings/motion_sensor"; // Motion Sensor On/Off
        public static readonly string MOTION_SENSOR_SENSITIVITY = "db/motion-sensor-service/sensitivity"; //Motion Sensor Sensitivity
        public static readonly string LIFESTYLE_HOME_DATA_UPDATE = "memory/lifestyle/notify_artapp_updated"; //New Lifestyle data update
        public static readonly string LIFESTYLE_LAUNCHER_LIST = "db/lifestylehome/launcher/list"; //New Lifestyle launcher application list notification 
        public static readonly string SHOP_MODE = "db/menu/support/use_mode"; //Control to decide to whether retail shop mode enabled or not
        public static readonly string ART_EFFECTS_MODE = "db/screend/art_picture_mode"; //Control to decide to whether art effects mode enabled or not        
        public static readonly string LIGHT_WARP_TOTAL_CUSTOM_PROJECT = "db/lightwarp/total_custom_project";
        // For checking Info Link version
        public static readonly string INFO_LINK_VERSION = "db/comss/infolinkversion";
    }
    #endregion

    #region FMSKeys
    /// <summary>
    /// common fms keys
    /// </summary>
    internal static class CommonFMSKeys
    {
        /// <summary>
        /// This key is a const, so its value is copied into callers at compile time; changing it
        /// needs those callers rebuilt, unlike the readonly fields.
        /// </summary>
        public const string FMS_ART_CHINA_SERVICE_SUPPORTED = "com.quavilor/featureconf/frame_tv.artapp_china_service_supported";
        /// <summary>
        /// Feature-flag keys are matched as whole strings, so the prefix and path must stay exact.
        /// </summary>
        public static readonly string FMSTheWallVersion = "com.quavilor/featureconf/the_wall_version";
        public static readonly string FMSEuEnergyRegulation = "com.quavilor/featureconf/setting.eu_energy_regulation";
        public static readonly string FMSAmbientScreenSupport = "com.quavilor/featureconf/ambient_screen_support";
        public static readonly string FMSArtModeOnlySupport = "com.quavilor/featureconf/artapp.artmode_only_support";
        public static readonly string FMSFrameTV = "com.quavilor/featureconf/frame_tv";
        public static readonly string FMSSerifTV = "com.quavilor/featureconf/serif_tv";
        public static readonly string FMSDisplayRotatorSupported = "com.quavilor/featureconf/display_rotator_supported";
        public static readonly string FMSB2BOptionSupport = "com.quavilor/featureconf/product.b2b_option_support";
        public static readonly string FMSOcfTVThingSupport = "com.quavilor/featureconf/ocf_tv_thing_support";
        public static readonly string FMSAMBIENT_LIGHTWARP_SUPPORT = "com.quavilor/featureconf/projector.lightwarp_support";
        public static readonly string FMSAMBIENT_LUXO_SUPPORT = "com.quavilor/featureconf/ambient.luxo_contents_support";
        public static readonly string FMSAMBIENT_LITE_SUPPORT = "com.quavilor/featureconf/ambient_screen_lite_support";
        public static readonly string FMSIgnoreLightsensor = "com.quavilor/featureconf/artapp.ignore_lightsensor_in_artmode";
        public static readonly string FMS_BRIGHTNESS_OPTIMIZATION_DISABLE = "com.quavilor/featureconf/product.eco_brightness_optimization_disable";
        public static readonly string FMS_AOT_TV = "com.quavilor/featureconf/android_on_tizen.support";
    }
    #endregion

    #region Metadata
    /// <summary>
    /// Metadata keys
    /// </summary>
    /// <privilege>
    /// http://tizen.org/privilege/filesystem.read
    /// http://tizen.org/privilege/filesystem.write
    /// http://tizen.org/privilege/packagemanager.info
    /// http://tizen.org/privilege/network.get
    /// http://tizen.org/privilege/network.info
    /// http://tizen.org/privilege/network.set
    /// http://tizen.org/privilege/internet
    /// http://tizen.org/privilege/recorder
    /// http://tizen.org/privilege/multimedia.set
    /// http://tizen.org/privilege/displaymanager
    /// </privilege>

    internal static class MetaData
    {
        /// <summary>
        /// These names are used as metadata keys; a key and its value must use the same spelling
        /// everywhere they are compared.
        /// </summary>
        public static readonly string KeyResetMyPhoto = "AmbientContentAppResetMyPhoto";
        public static readonly string KeyResetMyPhotoFilePath = "AmbientContentAppResetMyPhotoFilePath";
        /// <summary>
        /// Compared as text, so the flag must be exactly lowercase "true".
        /// </summary>
        public static readonly string ValueTrue = "true";
        /// <summary>
        /// Fixed path inside the art app's shared trusted data folder; it is tied to that package
        /// id.
        /// </summary>
        public static readonly string FrameMyPhotoPath = "/home/owner/apps_rw/org.tizen.art-app/shared/trusted/data/my_photo";
    }
    #endregion


    /// <summary>
    /// This class will sort the list by priority
    /// </summary>
    internal class SortNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortNode"/> class.
        /// </summary>
        /// <param name="priority">The priority.</param>
        /// <param name="value">The value.</param>
        public SortNode(int priority, object value)
        {
            // Value is untyped, so callers must cast it back to the type they stored.
            this.Priority = priority;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        public int Priority { set; get; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { set; get; }

        /// <summary>
        /// Ascendings the specified s1.
        /// </summary>
        /// <param name="s1">The s1.</param>
        /// <param name="s2">The s2.</param>
        /// <returns></returns>
        public static int Ascending(SortNode s1, SortNode s2)
        {
            // Suited for List<T>.Sort(Comparison<T>); equal priorities return 0, and List.Sort is
            // not stable, so their order is not kept.
            if (s1.Priority > s2.Priority)
            {
                return 1;
            }
            else if (s1.Priority == s2.Priority)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Descendings the specified s1.
        /// </summary>
        /// <param name="s1">The s1.</param>
        /// <param name="s2">The s2.</param>
        /// <returns></returns>
        public static int Descending(SortNode s1, SortNode s2)
        {
            // The mirror of Ascending, returning 1 when s1 is lower so that higher priorities come
            // first; for example 5, 3, 1.
            if (s1.Priority < s2.Priority)
            {
                return 1;
            }

            if (s1.Priority == s2.Priority)
            {
                return 0;
            }
            return -1;
        }
    }
}
