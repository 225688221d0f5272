namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Layer class id.
    /// </summary>
    /// <remarks>
    /// Can get all id in /usr/nativepackage/tv-samples/AppXXX/shared/res/classid.xml
    /// </remarks>
    public class ClassID
    {
        /// <summary>FIRSTSCREEN</summary>
        public const string FIRSTSCREEN = "s/firstscreen";

        /// <summary>APP_LAYER</summary>
        public const string APP_LAYER = "s/app.layer";

        /// <summary>SYSTEM_LAYER</summary>
        public const string SYSTEM_LAYER = "s/system.layer";

        /// <summary>WELROLOR_LAYER</summary>
        public const string WELROLOR_LAYER = "s/welrolor.layer";

        /// <summary>NATIVEAPP</summary>
        public const string NATIVEAPP = "s/nativeapp";

        /// <summary>SETUP_LAYER</summary>
        public const string SETUP_LAYER = "s/setup.layer";

        /// <summary>SETUP_PREVIEW</summary>
        public const string SETUP_PREVIEW = "s/setup.layer.preview";

        /// <summary>WEBAPP</summary>
        public const string WEBAPP = "d/webapp";

        /// <summary>WEBAPP_LAYER</summary>
        public const string WEBAPP_LAYER = "d/webapp.layer";

        /// <summary>WEBAPP_ROW</summary>
        public const string WEBAPP_ROW = "d/webapp.row";

        /// <summary>ADS</summary>
        public const string ADS = "s/ads";

        /// <summary>ADS_LAYER</summary>
        public const string ADS_LAYER = "s/ads.layer";

        /// <summary>APPS</summary>
        public const string APPS = "s/apps";

        /// <summary>APPS_RECENT_LAYER</summary>
        public const string APPS_RECENT_LAYER = "s/apps.recent_layer";

        /// <summary>APPS_RECOMMEND_LAYER</summary>
        public const string APPS_RECOMMEND_LAYER = "s/apps.recommend_layer";

        /// <summary>DEMO</summary>
        public const string DEMO = "d/demo";

        /// <summary>DEMO_LAYER</summary>
        public const string DEMO_LAYER = "d/demo.layer";

        /// <summary>INTERNET</summary>
        /// <remarks>InternetAPP ClassId is Different with others.</remarks>
        public const string INTERNET = "org.tizen.browser";

        /// <summary>INTERNET_RECENT_LAYER</summary>
        public const string INTERNET_RECENT_LAYER = "org.tizen.browser.recent_layer";

        /// <summary>INTERNET_RECOMMEND_LAYER</summary>
        public const string INTERNET_RECOMMEND_LAYER = "org.tizen.browser.recommend_layer";

        /// <summary>LIVETV</summary>
        public const string LIVETV = "s/livetv";

        /// <summary>LIVETV_CH_LAYER</summary>
        public const string LIVETV_CH_LAYER = "s/livetv.ch_layer";

        /// <summary>LIVETV_FUNC_LAYER</summary>
        public const string LIVETV_FUNC_LAYER = "s/livetv.func_layer";

        /// <summary>NOTIFICATION</summary>
        public const string NOTIFICATION = "s/notification";

        /// <summary>SEARCH</summary>
        public const string SEARCH = "s/search";

        /// <summary>SEARCH_LAYER</summary>
        public const string SEARCH_LAYER = "s/search.layer";

        /// <summary>SETTING</summary>
        public const string SETTING = "s/setting";

        /// <summary>SETTING_LAYER</summary>
        public const string SETTING_LAYER = "s/setting.layer";

        /// <summary>SOURCE</summary>
        public const string SOURCE = "s/source";

        /// <summary>SOURCE_LAYER</summary>
        public const string SOURCE_LAYER = "s/source.layer";

        /// <summary>SOURCE_LAYER_AV</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_AV = "s/source.layer.av";

        /// <summary>SOURCE_LAYER_COMP</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_COMP = "s/source.layer.comp";

        /// <summary>SOURCE_LAYER_DLNA</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_DLNA = "s/source.layer.dlna";

        /// <summary>SOURCE_LAYER_HDMI</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_HDMI = "s/source.layer.hdmi";

        /// <summary>SOURCE_LAYER_PTP</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_PTP = "s/source.layer.ptp";

        /// <summary>SOURCE_LAYER_RVU</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_RVU = "s/source.layer.rvu";

        /// <summary>SOURCE_LAYER_TV</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_TV = "s/source.layer.tv";

        /// <summary>SOURCE_LAYER_USB</summary>
        /// <remarks>Enter com.quavilor.tv.source-list layer.</remarks>
        public const string SOURCE_LAYER_USB = "s/source.layer.usb";

        /// <summary>SOURCE_LAYER_CG</summary>
        /// <remarks>Enter connect-guide-app Layer</remarks>
        public const string SOURCE_LAYER_CONNECTIONGUIDE = "s/source.layer.connectionguide";

        /// <summary>SOURCE_LAYER_UR</summary>
        /// <remarks>Enter universal remote-app Layer</remarks>
        public const string SOURCE_LAYER_UNIVERSALREMOTE = "s/source.layer.universalremote";

        /// <summary>SOURCE_FUNC_LAYER</summary>
        public const string SOURCE_FUNC_LAYER = "s/source.func_layer";

        /// <summary>SOURCE_EXTERNAL_REMOTEWORKSPACE</summary>
        public const string SOURCE_EXTERNAL_REMOTEWORKSPACE = "s/source.layer.remoteworkspace";

        /// <summary>LAUNCHER_LAYER</summary>
        public const string LAUNCHER_LAYER = "d/launcher.layer";

        /// <summary>MEDIA</summary>
        public const string MEDIA = "d/media.category";

        /// <summary>MENU_CATEGORY</summary>
        public const string MENU_CATEGORY = "d/menu.category";
    }
}
