/*
 * Defines data holders for UI function entries and a table of function-name constants for live TV
 * and disc-player keys, plus a lookup that maps a name to localized text. GetFunctionText
 * upper-cases the name with the invariant culture before matching, so "epg" and "EPG" resolve
 * alike. A name with no matching case returns the literal "Unknown", and every result is logged
 * before it is returned.
 */
using System;
using System.Collections.Concurrent;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    public class ExtFunction
    {
        /// <summary>
        /// These defaults apply to any instance whose fields are not set: width 163 and no icon
        /// fitting.
        /// </summary>
        public int width = 163;
        public bool icon_fit = false;
    }
    
    public class UIDataFunction
    {
        /// <summary>
        /// Both fields start null until a caller assigns them.
        /// </summary>
        public string title = null;
        public string func_name = null;
    }


    /* New resources for Launcher v7.0 */
    public static class ResourceFunction
    {
        /// <summary>
        /// Every value is upper case because GetFunctionText matches against the upper-cased input.
        /// A constant with any lower-case letter could never be matched.
        /// </summary>
        public const string FUNCTION_EPG                = "EPG";
        public const string FUNCTION_CHLIST             = "CHANNELLIST";
        public const string FUNCTION_SCHED_MANAGER      = "SCHEDMANAGER";
        public const string FUNCTION_RECORDING          = "RECORDING";
        public const string FUNCTION_HOME               = "HOME";
        public const string FUNCTION_DATA_SERVICE_LIST  = "DATASERVICELIST"; //for BS_ONLY
        public const string FUNCTION_POWER              = "POWER";
        public const string FUNCTION_STOP               = "STOP";
        public const string FUNCTION_RECORD             = "RECORD";
        public const string FUNCTION_INFO               = "INFO";
        public const string FUNCTION_PREVIOUS_CHANNEL   = "PREVIOUSCHANNEL";
        public const string FUNCTION_TELETEXT           = "TELETEXT";
        public const string FUNCTION_OPTION             = "OPTION";
        public const string FUNCTION_RELATEDMENU        = "RELATEDMENU";
        public const string FUNCTION_ANTENNA_TYPE       = "ANTENNATYPE";

        //For BD PLayer
        public const string BD_PLAY_DISC                = "BDPLAY";
        public const string BD_DISC_MENU                = "DISCMENU";
        public const string BD_TITLE_MENU               = "TITLEMENU";
        public const string BD_TOOLS                    = "BDTOOLS";
        public const string BD_SETTINGS                 = "BDSETTINGS";
        /// <summary>
        /// The value is "SELECTDEVICE", not the constant's own name, so callers must send that
        /// string.
        /// </summary>
        public const string BD_CONNECTED_DEVICES        = "SELECTDEVICE";
        public const string BD_OPEN_CLOSE_TRAY          = "OPENCLOSETRAY";
        /// <summary>
        /// "BDPOWER" is distinct from FUNCTION_POWER's "POWER", and the two map to different
        /// resource IDs.
        /// </summary>
        public const string BD_POWER                    = "BDPOWER";

        public static string GetFunctionText(string funcName)
        {
            // This initial value is replaced on every path, including the default case.
            string allLangText = " ";
            // ToUpperInvariant is called on the argument, so a null funcName throws
            // NullReferenceException instead of reaching the default case.
            switch (funcName.ToUpperInvariant())
            {
                case FUNCTION_EPG:
                    // Each case passes a fixed resource ID to ResourceHelper.Text and breaks, so
                    // the returned text depends on that helper's lookup.
                    allLangText = ResourceHelper.Text("SID_GUIDE_KR_PYUNSUNGPYO");
                    break;

                case FUNCTION_CHLIST:
                    allLangText = ResourceHelper.Text("COM_SID_CHANNEL_LIST");
                    break;

                case FUNCTION_SCHED_MANAGER:
                    allLangText = ResourceHelper.Text("TV_SID_EDEN_SCHEDULE_MANAGER");
                    break;

                case FUNCTION_RECORDING:
                    allLangText = ResourceHelper.Text("TV_SID_RECORDINGS");
                    break;

                case FUNCTION_HOME:
                    allLangText = ResourceHelper.Text("COM_TV_SID_HOME");
                    break;

                case FUNCTION_DATA_SERVICE_LIST:
                    allLangText = ResourceHelper.Text("TV_SID_GINGA_CADEC_NAME_DTV_PLAY");
                    break;

                case FUNCTION_POWER:
                    allLangText = ResourceHelper.Text("COM_SID_VG_CABLE_BOX_POWER");
                    break;
                case FUNCTION_STOP:
                    allLangText = ResourceHelper.Text("SID_STOP");
                    break;
                case FUNCTION_RECORD:
                    allLangText = ResourceHelper.Text("COM_SID_RECORD_KR_REC");
                    break;
                case FUNCTION_INFO:
                    allLangText = ResourceHelper.Text("COM_SID_INFO_CASE");
                    break;
                case FUNCTION_PREVIOUS_CHANNEL:
                    allLangText = ResourceHelper.Text("COM_SID_PREVIOUS");
                    break;
                case FUNCTION_TELETEXT:
                    allLangText = ResourceHelper.Text("COM_SID_VG_TELETEXT");
                    break;
                case FUNCTION_OPTION:
                    allLangText = ResourceHelper.Text("COM_SID_OPTIONS");
                    break;
                case FUNCTION_RELATEDMENU:
                    allLangText = ResourceHelper.Text("UID_STB_KR_CONNECTED_MENU");
                    break;
                case FUNCTION_ANTENNA_TYPE:
                    allLangText = ResourceHelper.Text("TV_SID_ANTENNA_TYPE");
                    break;

                // For BD Player
                case BD_PLAY_DISC:
                    allLangText = ResourceHelper.Text("COM_BDP_SID_HOME_PLAY_DISC_TEXT_KR_MTK");
                    break;
                case BD_DISC_MENU:
                    allLangText = ResourceHelper.Text("COM_STR_DISC_MENU");
                    break;
                case BD_TITLE_MENU:
                    allLangText = ResourceHelper.Text("COM_SID_TITLE_MENU");
                    break;
                case BD_TOOLS:
                    allLangText = ResourceHelper.Text("COM_SID_TOOLS");
                    break;
                case BD_SETTINGS:
                    allLangText = ResourceHelper.Text("SID_SETTINGS");
                    break;
                case BD_CONNECTED_DEVICES: 
                    allLangText = ResourceHelper.Text("SID_SELECT_DEVICE");
                    break;
                case BD_OPEN_CLOSE_TRAY: 
                    allLangText = ResourceHelper.Text("COM_BDP_SID_OPEN_CLOSE_RAY");
                    break;
                case BD_POWER: 
                    allLangText = ResourceHelper.Text("COM_SID_POWER");
                    break;

                default:
                    // Unmatched names get the untranslated literal "Unknown" rather than null or
                    // an empty string.
                    allLangText = "Unknown";
                    break;
            }

            // This logs at info level on every call, including the Unknown case.
            FSLogger.Info(" allLangText "+ allLangText);

            return allLangText;
        }
    }
}
