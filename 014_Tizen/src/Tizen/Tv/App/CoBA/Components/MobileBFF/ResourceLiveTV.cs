/*
 * Maps live TV text identifiers to resource keys and supplies the package location the text
 * assemblies are loaded from. Every string goes through ResourceHelper.Text, so each lookup
 * follows the menu language at the time of the call. BASE_PATH asks the package manager for the
 * live TV package's install directory and caches it. RESOURCE_BASE_PATH is built from that path
 * during type initialization and read by ResourceHelper whenever it loads a culture's assembly, so
 * it stays fixed for the life of the process. The two tuple methods pair a localized title with an
 * icon path for one source entry.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    /// <summary>
    /// Static holder with no instances; its only state is the cached base path and the resource
    /// path built from it.
    /// </summary>
    public static class ResourceLiveTV
    {
        /// <summary>
        /// Identifiers passed to Text. Most members share their name with the resource key they map
        /// to, but the first four and the last four do not, and Ok and COM_SID_OK resolve to the
        /// same key "COM_SID_OK". A new member needs its own case in Text, or it falls to the
        /// default branch and yields "".
        /// </summary>
        public enum TextType
        {
            Air,
            Cable,
            Satellite,
            Terrestrial,
            TV_SID_OOBE_NOT_SUPPORTED,
            TV_SID_FEATURE_VAILE_SMART_REMOTE_TRY_AGAIN,
            COM_SID_OK,
            COM_SID_NOT_AVAILABLE,
            COM_SID_NO_CONNECTED_DEVICE,
            COM_SID_WATCH_RECORDED_TV_SHOWS_TV_TRY_AGAIN,
            TV_SID_EDEN_FUNCTION_NOT_AVAIL_ZIGGO_VOD,
            TV_SID_EDEN_LIVE_TV,
            TV_SID_QUAVILOR_TV_PLUS,
            TV_SID_INCORRECT_REMOTE_CONTROL,
            TV_SID_EDEN_MIX_FUNCTION_NOT_AVAIL_USE,
            TV_SID_QUAVILOR_SMART_REMOTE,
            SID_FREESAT,
            SID_CANAL_DIGITAL_SAT,
            SID_TIVU,
            TV_SID_NON_CANALDIGITAAL,
            TV_SID_NON_TV_VLAANDEREN,
            TV_SID_NON_TELESAT,
            SID_ASTRA_HD_PLUS,
            TV_SID_DIGITAL_PLUS,
            TV_SID_DSMART,
            TV_SID_DIGITURK,
            TV_SID_FRANSAT,
            COM_TV_SID_FREEVIEW_SAT,
            TV_SID_NC_PLUS_AND_MIX,
            TV_SID_NNK,
            TV_SID_DNT_SKYLINK,
            TV_SID_AIRTEL,
            TV_SID_DNT_HD_AUSTRIA,
            TV_SID_DNT_OTAU_TV,
            TV_SID_DNT_AUSTRIASAT,
            TV_SID_CYFROWY_POLSAT,
            TV_SID_NTV_PLUS,
            TV_SID_TELEKARTA,
            TV_SID_TRICOLOR_TV,
            TV_SID_NON_SUN_DIRECT,
            TV_SID_NON_RCS_RDS,
            TV_SID_NON_SATELLITE_MTS_TV,
            TV_SID_NON_DISHTV,
            TV_SID_NON_KERALAVISION_DIGITALTV,
            TV_SID_NON_GTPL,
            TV_SID_AUTO_TUNING_NON_SIMPLITV,
            TV_SID_ALMA_SAT,
            TV_SID_TKGS,
            TV_SID_COUNTRY_CAJUL_FOCUS_SAT,
            TV_SID_COUNTRY_CAJUL_UPC_DIRECT,
            TV_SID_CAAPR_DIGI_SLOVAKIA,
            TV_SID_CAAPR_SLOVAK_TELEKOM,
            TV_SID_CAAPR_T_MOBILE_CZECH_REP,
            TV_SID_CAAPR_TELLY_CZ,
            TV_SID_A1_BULGARIA,
            COM_SID_INFORMATION_KR_AENNAE,
            TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
            TV_SID_MULTIVIEW_CAOCT_LAUNCH,
            TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_INSTEAD,
            TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW,
            TV_SID_ACCESSIBILITY_CASEP_SETTINGS_GRAPHIC_ZOOM,
            Information,
            Ok,
            UpdateingTryAgain,
            Cancel
        }

        /// <summary>
        /// Identifies the installed package whose directory holds shared/res; it is not the same
        /// value as ResourceHelper.PACKAGE_ID, which is used for image lookups.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.livetv";
                     /// <summary>
                     /// Cache behind BASE_PATH. Static field initializers run in textual order, so
                     /// this null initializer runs before RESOURCE_BASE_PATH calls the getter.
                     /// Declared below it, the initializer would reset the cached value to null
                     /// afterwards, and the package manager would be queried again on the next
                     /// read.
                     /// </summary>
                     private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // Filled on the first read. If the package manager returns null, the cache stays
                // null and the query repeats on every read.
                if (basePath == null)
                {
                    basePath = (PackageManagerAgent.GetInstance()).Path(PACKAGE_ID);
                    FSLogger.Debug("[" + ResourceLiveTV.PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// Built once during type initialization, for example a base path "&lt;base&gt;" gives
        /// "&lt;base&gt;/shared/res/". Later reads of BASE_PATH never change it.
        /// </summary>
        public static readonly string RESOURCE_BASE_PATH = BASE_PATH + "/shared/res/";


        /// <summary>
        /// Reading BASE_PATH forces the static field initializers to run, so calling this early
        /// makes the package lookup and the building of RESOURCE_BASE_PATH happen at that point,
        /// and logs the result.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.Debug("ResourceLiveTV : " + BASE_PATH);
        }

        /// <summary>
        /// Turns an identifier into its resource key and returns the localized string for the
        /// current menu language. The result is null when the key is missing from the loaded
        /// resources or when the lookup throws inside ResourceHelper.Text.
        /// </summary>
        public static string Text(TextType type)
        {
            // Every case returns at once, so the order of cases has no effect on the result.
            switch (type)
            {
                // The broad source types use short keys that differ from their member names; for
                // example Air looks up "SID_AIR" and Cable looks up "SID_CABLE".
                case TextType.Air:
                    return ResourceHelper.Text("SID_AIR");
                case TextType.Cable:
                    return ResourceHelper.Text("SID_CABLE");
                case TextType.Satellite:
                    return ResourceHelper.Text("SID_SATELLITE");
                // Terrestrial's key carries a TV_ prefix, unlike the keys of the other three
                // source types.
                case TextType.Terrestrial:
                    return ResourceHelper.Text("TV_SID_TERRESTRIAL");
                case TextType.TV_SID_OOBE_NOT_SUPPORTED:
                    return ResourceHelper.Text("TV_SID_OOBE_NOT_SUPPORTED");
                case TextType.TV_SID_FEATURE_VAILE_SMART_REMOTE_TRY_AGAIN:
                    return ResourceHelper.Text("TV_SID_FEATURE_VAILE_SMART_REMOTE_TRY_AGAIN");
                // From here on, each key is spelled exactly like its member name. Renaming a
                // member must keep the old string key, or the lookup finds nothing and returns
                // null.
                case TextType.COM_SID_OK:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.COM_SID_NOT_AVAILABLE:
                    return ResourceHelper.Text("COM_SID_NOT_AVAILABLE");
                case TextType.COM_SID_NO_CONNECTED_DEVICE:
                    return ResourceHelper.Text("COM_SID_NO_CONNECTED_DEVICE");
                case TextType.COM_SID_WATCH_RECORDED_TV_SHOWS_TV_TRY_AGAIN:
                    return ResourceHelper.Text("COM_SID_WATCH_RECORDED_TV_SHOWS_TV_TRY_AGAIN");
                case TextType.TV_SID_EDEN_FUNCTION_NOT_AVAIL_ZIGGO_VOD:
                    return ResourceHelper.Text("TV_SID_EDEN_FUNCTION_NOT_AVAIL_ZIGGO_VOD");
                case TextType.TV_SID_EDEN_LIVE_TV:
                    return ResourceHelper.Text("TV_SID_EDEN_LIVE_TV");
                case TextType.TV_SID_QUAVILOR_TV_PLUS:
                    return ResourceHelper.Text("TV_SID_QUAVILOR_TV_PLUS");
                case TextType.TV_SID_INCORRECT_REMOTE_CONTROL:
                    return ResourceHelper.Text("TV_SID_INCORRECT_REMOTE_CONTROL");
                case TextType.TV_SID_EDEN_MIX_FUNCTION_NOT_AVAIL_USE:
                    return ResourceHelper.Text("TV_SID_EDEN_MIX_FUNCTION_NOT_AVAIL_USE");
                case TextType.TV_SID_QUAVILOR_SMART_REMOTE:
                    return ResourceHelper.Text("TV_SID_QUAVILOR_SMART_REMOTE");
                case TextType.SID_FREESAT:
                    return ResourceHelper.Text("SID_FREESAT");
                case TextType.SID_CANAL_DIGITAL_SAT:
                    return ResourceHelper.Text("SID_CANAL_DIGITAL_SAT");
                case TextType.SID_TIVU:
                    return ResourceHelper.Text("SID_TIVU");
                case TextType.TV_SID_NON_CANALDIGITAAL:
                    return ResourceHelper.Text("TV_SID_NON_CANALDIGITAAL");
                case TextType.TV_SID_NON_TV_VLAANDEREN:
                    return ResourceHelper.Text("TV_SID_NON_TV_VLAANDEREN");
                case TextType.TV_SID_NON_TELESAT:
                    return ResourceHelper.Text("TV_SID_NON_TELESAT");
                case TextType.SID_ASTRA_HD_PLUS:
                    return ResourceHelper.Text("SID_ASTRA_HD_PLUS");
                case TextType.TV_SID_DIGITAL_PLUS:
                    return ResourceHelper.Text("TV_SID_DIGITAL_PLUS");
                case TextType.TV_SID_DSMART:
                    return ResourceHelper.Text("TV_SID_DSMART");
                case TextType.TV_SID_DIGITURK:
                    return ResourceHelper.Text("TV_SID_DIGITURK");
                case TextType.TV_SID_FRANSAT:
                    return ResourceHelper.Text("TV_SID_FRANSAT");
                case TextType.COM_TV_SID_FREEVIEW_SAT:
                    return ResourceHelper.Text("COM_TV_SID_FREEVIEW_SAT");
                case TextType.TV_SID_NC_PLUS_AND_MIX:
                    return ResourceHelper.Text("TV_SID_NC_PLUS_AND_MIX");
                case TextType.TV_SID_NNK:
                    return ResourceHelper.Text("TV_SID_NNK");
                case TextType.TV_SID_DNT_SKYLINK:
                    return ResourceHelper.Text("TV_SID_DNT_SKYLINK");
                case TextType.TV_SID_AIRTEL:
                    return ResourceHelper.Text("TV_SID_AIRTEL");
                case TextType.TV_SID_DNT_HD_AUSTRIA:
                    return ResourceHelper.Text("TV_SID_DNT_HD_AUSTRIA");
                case TextType.TV_SID_DNT_OTAU_TV:
                    return ResourceHelper.Text("TV_SID_DNT_OTAU_TV");
                case TextType.TV_SID_DNT_AUSTRIASAT:
                    return ResourceHelper.Text("TV_SID_DNT_AUSTRIASAT");
                case TextType.TV_SID_CYFROWY_POLSAT:
                    return ResourceHelper.Text("TV_SID_CYFROWY_POLSAT");
                case TextType.TV_SID_NTV_PLUS:
                    return ResourceHelper.Text("TV_SID_NTV_PLUS");
                case TextType.TV_SID_TELEKARTA:
                    return ResourceHelper.Text("TV_SID_TELEKARTA");
                case TextType.TV_SID_TRICOLOR_TV:
                    return ResourceHelper.Text("TV_SID_TRICOLOR_TV");
                case TextType.TV_SID_NON_SUN_DIRECT:
                    return ResourceHelper.Text("TV_SID_NON_SUN_DIRECT");
                case TextType.TV_SID_NON_RCS_RDS:
                    return ResourceHelper.Text("TV_SID_NON_RCS_RDS");
                case TextType.TV_SID_NON_SATELLITE_MTS_TV:
                    return ResourceHelper.Text("TV_SID_NON_SATELLITE_MTS_TV");
                case TextType.TV_SID_NON_DISHTV:
                    return ResourceHelper.Text("TV_SID_NON_DISHTV");
                case TextType.TV_SID_NON_KERALAVISION_DIGITALTV:
                    return ResourceHelper.Text("TV_SID_NON_KERALAVISION_DIGITALTV");
                case TextType.TV_SID_NON_GTPL:
                    return ResourceHelper.Text("TV_SID_NON_GTPL");
                case TextType.TV_SID_AUTO_TUNING_NON_SIMPLITV:
                    return ResourceHelper.Text("TV_SID_AUTO_TUNING_NON_SIMPLITV");
                case TextType.TV_SID_ALMA_SAT:
                    return ResourceHelper.Text("TV_SID_ALMA_SAT");
                case TextType.TV_SID_TKGS:
                    return ResourceHelper.Text("TV_SID_TKGS");
                case TextType.TV_SID_COUNTRY_CAJUL_FOCUS_SAT:
                    return ResourceHelper.Text("TV_SID_COUNTRY_CAJUL_FOCUS_SAT");
                case TextType.TV_SID_COUNTRY_CAJUL_UPC_DIRECT:
                    return ResourceHelper.Text("TV_SID_COUNTRY_CAJUL_UPC_DIRECT");
                case TextType.TV_SID_CAAPR_DIGI_SLOVAKIA:
                    return ResourceHelper.Text("TV_SID_CAAPR_DIGI_SLOVAKIA");
                case TextType.TV_SID_CAAPR_SLOVAK_TELEKOM:
                    return ResourceHelper.Text("TV_SID_CAAPR_SLOVAK_TELEKOM");
                case TextType.TV_SID_CAAPR_T_MOBILE_CZECH_REP:
                    return ResourceHelper.Text("TV_SID_CAAPR_T_MOBILE_CZECH_REP");
                case TextType.TV_SID_CAAPR_TELLY_CZ:
                    return ResourceHelper.Text("TV_SID_CAAPR_TELLY_CZ");
                case TextType.TV_SID_A1_BULGARIA:
                    return ResourceHelper.Text("TV_SID_A1_BULGARIA");
                case TextType.COM_SID_INFORMATION_KR_AENNAE:
                    return ResourceHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
                case TextType.TV_SID_MULTI_VIEW_NAME_KR_REMOTE:
                    return ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE");
                case TextType.TV_SID_MULTIVIEW_CAOCT_LAUNCH:
                    return ResourceHelper.Text("TV_SID_MULTIVIEW_CAOCT_LAUNCH");
                case TextType.TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_INSTEAD:
                    return ResourceHelper.Text("TV_SID_MVIEW_MIX_CANOV_CURRENT_FUNCTION_UNAVAIL_INSTEAD");
                case TextType.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW:
                    return ResourceHelper.Text("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW");
                case TextType.TV_SID_ACCESSIBILITY_CASEP_SETTINGS_GRAPHIC_ZOOM:
                    return ResourceHelper.Text("TV_SID_ACCESSIBILITY_CASEP_SETTINGS_GRAPHIC_ZOOM");
                // Alias of COM_SID_OK: both members give the same string.
                case TextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK");
                // The key for Information does not match the member name, so the name alone does
                // not show which text appears.
                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION");
                // UpdateingTryAgain and Cancel also map to keys spelled differently from their
                // names.
                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.Cancel:
                    return ResourceHelper.Text("COM_SID_CANCEL");
                // Reached only for values outside the declared members, such as (TextType)999,
                // since every member has a case; it returns "" rather than null.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Item1 is the localized title from key "COM_SID_TV", which has no TextType member. Item2
        /// is the icon path from the common resource area, selected by the "PRINCIPLE" switch, with
        /// the file name passed as is and no folder prefix. Either item can be null or "" when its
        /// lookup fails.
        /// </summary>
        public static Tuple<string, string> GetLiveTVSourceResource()
        {
            return new Tuple<string, string>(ResourceHelper.Text("COM_SID_TV"), ResourceHelper.GetResourcePath("i_icon_device_m_tv", "PRINCIPLE"));
        }

        /// <summary>
        /// Same shape as GetLiveTVSourceResource, but the icon is looked up in this component's
        /// package under a folder instead of in the common resource area. The title follows the
        /// menu language at the time of the call.
        /// </summary>
        public static Tuple<string, string> GetTVPlusSourceResource()
        {
            // "SOURCE/" is prepended directly to the file name, so it must end with a slash. This
            // produces "SOURCE/source_icon_device_quavilortvplus.svg".
            return new Tuple<string, string>(ResourceHelper.Text("TV_SID_QUAVILOR_TV_PLUS"), ResourceHelper.GetResourcePath("source_icon_device_quavilortvplus.svg", "SOURCE/"));
        }
    }
}
