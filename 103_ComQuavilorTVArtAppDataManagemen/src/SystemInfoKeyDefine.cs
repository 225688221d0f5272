/*
 * Names the feature keys used in system-info queries. All of them share one featureconf prefix
 * except PlatformVersion, which is the standard Tizen platform version feature. Because they are
 * const, their values are compiled into the calling code.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class SystemInfoKeyDefine
    {
        /// <summary>
        /// Boolean-style product features are grouped first; the string must match the platform's
        /// feature name exactly, or the query does not find it.
        /// </summary>
        public const string FrameTV = "com.quavilor/featureconf/frame_tv";
        public const string EnergyRegulation = "com.quavilor/featureconf/setting.eu_energy_regulation";
        public const string ArtAppChinaServiceSupported = "com.quavilor/featureconf/frame_tv.artapp_china_service_supported";
        public const string ProductTvYear = "com.quavilor/featureconf/product.tv_year";
        /// <summary>
        /// Read once as an integer with GetCustomInt by PanelInfo and cached, so a change to this
        /// key takes effect only after restart.
        /// </summary>
        public const string PanelResolutionHeight = "com.quavilor/featureconf/panel_resolution_height";
        public const string WallVersion = "com.quavilor/featureconf/the_wall_version";
        public const string IgnoreLightsensor = "com.quavilor/featureconf/artapp.ignore_lightsensor_in_artmode";
        public const string OcfTVThingSupport = "com.quavilor/featureconf/ocf_tv_thing_support";
        public const string B2BOptionSupport = "com.quavilor/featureconf/product.b2b_option_support";
        public const string AmbientScreenLiteSupport = "com.quavilor/featureconf/ambient_screen_lite_support";
        public const string AmbientSlideShowOnlySupport = "com.quavilor/featureconf/ambient.slideshow_only_support";
        public const string AmbientScreenSupport = "com.quavilor/featureconf/ambient_screen_support";
        public const string FlashSize = "com.quavilor/featureconf/flash_size";
        public const string AmbientScreenLuxoSupport = "com.quavilor/featureconf/ambient.luxo_contents_support";
        public const string ProductDeviceSID = "com.quavilor/featureconf/product.device_sid";
        public const string AmbientPictureSettingSupport = "com.quavilor/featureconf/ambient.picture_setting_support";
        public const string EcoBrightnessOptimizationDisable = "com.quavilor/featureconf/product.eco_brightness_optimization_disable";
        public const string FavoriteSupport = "com.quavilor/featureconf/ambient.favorite_support";
        public const string MyBackgroundSettingSupport = "com.quavilor/featureconf/ambient.my_background_setting_support";
        /// <summary>
        /// Width and height form a pair and are read with separate queries.
        /// </summary>
        public const string GraphicsMaxResolutionWidth = "com.quavilor/featureconf/graphics.max_resolution_width";
        public const string GraphicsMaxResolutionHeight = "com.quavilor/featureconf/graphics.max_resolution_height";
        public const string SerifTV = "com.quavilor/featureconf/serif_tv";
        public const string TlogSupport = "com.quavilor/featureconf/ambient.tlog_support";
        public const string AndroidOnTizenSupport = "com.quavilor/featureconf/android_on_tizen.support";
        public const string SmartMonitorHdmiPortForUSBTypeC = "com.quavilor/featureconf/product.smart_monitor_hdmi_port_for_usb_type_c";
        public const string SmartControlType = "com.quavilor/featureconf/sc_type";
        public const string DisneyCollaborationSupport = "com.quavilor/featureconf/lifestyle.disney_collaboration_support";
        /// <summary>
        /// Unlike the featureconf keys above, this one is read as a string through
        /// GetPlatformString, in LifestyleCapability.GetTizenVersion.
        /// </summary>
        public const string PlatformVersion = "http://tizen.org/feature/platform.version";
    }
}
