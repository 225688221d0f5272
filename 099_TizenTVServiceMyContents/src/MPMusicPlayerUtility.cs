/*
 * Provides one shared helper object, reached through Instance, that keeps music-player UI state
 * (the calling app name, a popup-shown flag and public list fields) and offers popup, disposal and
 * formatting helpers. ShowErrorPopup reads MPMusicplayerStatusMachine and shows the error popup
 * only in MusicPlayer_InitPlayerError, recording that through SetPopupShow. The formatters turn a
 * hex color plus an alpha percentage into normalized RGBA floats, epoch seconds into a local date
 * string, milliseconds into a clock string, and playback positions into spoken text built from
 * localized resources.
 */
namespace Tizen.TV.Service.MyContents
{
    using global::System;
    using Tizen.TV.FLUX.Component;
    using Tizen.NUI.BaseComponents;
    using Resources = global::TextResources.TextResources.Resources;
    using global::System.Reflection;

    internal class MPMusicPlayerUtility
    {
        /// <summary>
        /// Empty until SetCalledAppName stores a value; GetCalledAppName returns it as stored.
        /// </summary>
        private string calledAppName = "";
        /// <summary>
        /// ShowErrorPopup sets this to true; within this class it becomes false again only when a
        /// caller passes false to SetPopupShow.
        /// </summary>
        private bool popupShow = false;

        public ListV listView = null;
        public MPMusicListBridge adapter = null;
        public bool contentready = true;
        public bool blockPlay = true;

        /// <summary>
        /// Created once during type initialization; Instance returns this same object on every
        /// call.
        /// </summary>
        private static readonly MPMusicPlayerUtility instance = new MPMusicPlayerUtility();

        public static MPMusicPlayerUtility Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Detaches a NUI View from its parent first, then invokes a public method named Dispose,
        /// found by reflection, with no arguments. Objects that are not Views are only disposed,
        /// and if no Dispose method is found nothing is invoked. Null input does nothing.
        /// </summary>
        public void ComponentDispose(object obj)
        {
            MCLogger.E("ComponentDispose");
            if (obj != null)
            {
                View objView = obj as View;
                if (objView != null)
                {
                    objView.GetParent()?.Remove(objView);
                }

                var type = obj.GetType();
                if (type != null)
                {
                    MethodInfo dispose = type.GetMethod("Dispose");
                    dispose?.Invoke(obj, null);
                }
            }
        }
        /// <summary>
        /// The JSON parameters are built before the status check, but the popup appears only while
        /// the player status machine is in MusicPlayer_InitPlayerError. In any other status the
        /// method returns without showing anything or touching the flag, which is set on the shared
        /// Instance.
        /// </summary>
        public void ShowErrorPopup(string rsp, bool skipFlag)
        {
            MCLogger.E(string.Format("rsp = [{0}], skipFlag = [{1}]", rsp, skipFlag));
            LitJson.JsonData Param = new LitJson.JsonData();
            Param["msgContent"] = rsp;
            Param["showskip"] = skipFlag;
            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError)
            {
                return;
            }
            Instance.SetPopupShow(true);
            PopupController.ShowPopup(MCCommonDefine.PopupType.MusicplayerErrorPopup, null, Param, null);
        }

        public void ShowInfoPopup(MCCommonDefine.PopupType type, LitJson.JsonData parameter, object obj = null)
        {
            MCLogger.E("Show musicplayer Info Popup!");
            PopupController.ShowPopup(type, null, parameter, obj);
        }

        public void SetCalledAppName(string appname)
        {
            calledAppName = appname;
        }

        public string GetCalledAppName()
        {
            return calledAppName;
        }

        public void SetPopupShow(bool show)
        {
            MCLogger.E(string.Format("SetPopupShow: [{0}]", show));
            popupShow = show;
        }

        public bool GetPopupShow()
        {
            return popupShow;
        }

        /// <summary>
        /// Expects a string of at least seven characters, such as "#RRGGBB", and reads two hex
        /// digits each from positions 1, 3 and 5; a shorter string makes Substring throw. Alpha is
        /// a percentage scaled with integer division, and 0 gives full transparency. Example:
        /// "#FF8000" with alpha 50 gives r 1.0, g 128/255 ≈ 0.502 and b 0. The alpha is 12750/100 =
        /// 127, so a = 127/255 ≈ 0.498.
        /// </summary>
        public float[] GetHighContrast(string value, int alpha)
        {
            float r, g, b;
            float a = 0;
            float[] ret = new float[4];

            r = Convert.ToInt32("0x" + value.Substring(1, 2), 16);
            g = Convert.ToInt32("0x" + value.Substring(3, 2), 16);
            b = Convert.ToInt32("0x" + value.Substring(5, 2), 16);

            if (alpha != 0)
            {
                a = int.Parse(((255 * alpha) / 100).ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
            }

            ret[0] = (float)(r / 255d);
            ret[1] = (float)(g / 255d);
            ret[2] = (float)(b / 255d);
            ret[3] = (float)(a / 255d);
            return ret;
        }

        /// <summary>
        /// Treats the value as seconds after the Unix epoch. The epoch value, which has unspecified
        /// kind, is converted to local time before the seconds are added, and MCUtility formats the
        /// result. Zero returns an empty string without any formatting.
        /// </summary>
        public string GetDateString(double second)
        {
            string str = "";
            MCLogger.E(string.Format("GetDateString second: [{0}]", second));
            if (second != 0)
            {
                DateTime start = new DateTime(1970, 1, 1);
                start = start.ToLocalTime();
                start = start.AddSeconds(second);
                str = MCUtility.GetInstance().GetDateText(start);
            }
            return str;
        }

        /// <summary>
        /// Truncates to whole seconds and writes MM:SS, adding an HH: prefix only when there is at
        /// least one full hour; each part under 10 gets a leading zero. Example: 3,725,000 ms is
        /// 3725 s, or 1 h 2 min 5 s, giving "01:02:05"; 65,000 ms gives "01:05".
        /// </summary>
        public string GetTimeString(long ms)
        {
            long bms = ms / 1000;
            string str = "";
            try
            {
                long hour = bms / 3600;
                long minute = (bms % 3600) / 60;
                long sconds = bms % 60;

                if (hour > 0)
                {
                    if (hour < 10)
                    {
                        str += "0" + hour.ToString();
                    }
                    else
                    {
                        str += hour.ToString();
                    }
                    str += ":";
                }
                if (minute < 10)
                {
                    str += "0" + minute.ToString();
                }
                else
                {
                    str += minute.ToString();
                }
                str += ":";
                if (sconds < 10)
                {
                    str += "0" + sconds.ToString();
                }
                else
                {
                    str += sconds.ToString();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Catch error: [" + e.Message + "]");
            }
            return str;
        }

        /// <summary>
        /// Builds the spoken slider position from whole seconds. With a positive total, the
        /// control-bar label is put before the current time, and the current and total times
        /// replace {0} and {1} in the time-of-total template; if that template is null, the result
        /// is null. Otherwise the result is only the current time's words.
        /// </summary>
        public string GetSliderVoiceText(long cur_ms, long total_ms = 0)
        {
            MCLogger.E(string.Format("GetSliderVoiceText cur_ms = [{0}],total_ms = [{1}]", cur_ms, total_ms));
            string str = "";
            long cbms = cur_ms / 1000;
            string cur_str = "";
            long tbms;
            string total_str = "";
            try
            {
                if (total_ms > 0)
                {
                    cur_str = Resources.COM_TV_SID_COTROL_BAR + ", ";
                }
                cur_str += getTimeString(cbms);
            }
            catch (Exception e)
            {
                MCLogger.E("Catch error: [" + e.Message + "]");
            }


            if (total_ms > 0)
            {
                tbms = total_ms / 1000;
                total_str = getTimeString(tbms);
                str = Resources.TV_SID_VOICEGUIDE_TIME_OF_TOTALTIME;
                if (str != null)
                {
                    str = str.Replace("{0}", cur_str);
                    str = str.Replace("{1}", total_str);
                }
            }
            else
            {
                str = cur_str;
            }
            MCLogger.E(" str: [" + str + "]");
            return str;
        }

        /// <summary>
        /// Joins localized hour, minute and second phrases and skips any part that is zero, so 0
        /// gives an empty string. A ", " goes before minutes and a "," before seconds. Example:
        /// 3605 s is 1 h, 0 min, 5 s, giving the one-hour phrase, a comma, then the seconds phrase
        /// with 5 inserted.
        /// </summary>
        private string getTimeString(long time)
        {
            string temp = "";
            long hour = time / 3600;
            long minute = (time % 3600) / 60;
            long sconds = time % 60;
            if (hour > 0)
            {
                if (1 == hour)
                {
                    temp += Resources.COM_SID_1_HOUR;
                }
                else if (hour > 1)
                {
                    temp = Resources.COM_TV_SID_MIX_HOURS_KR_BLANK?.Replace("{0}", hour.ToString());
                }
                MCLogger.E("cur_str hour: [" + temp + "]");
            }
            if (minute > 0)
            {
                if (hour > 0)
                {
                    temp += ", ";
                }
                if (1 == minute)
                {
                    temp += Resources.COM_SID_1_MINUTE_KR_BLANK;
                }
                else if (minute > 1)
                {
                    temp += Resources.COM_SID_MIX_MINUTES?.Replace("{0}", minute.ToString());
                }
                MCLogger.E("cur_str attach minute: [" + temp + "]");
            }
            if (sconds > 0)
            {
                if (hour > 0 || minute > 0)
                {
                    temp += ",";
                }
                if (1 == sconds)
                {
                    temp += Resources.COM_SID_1_SECOND;
                }
                else if (sconds > 1)
                {
                    temp += Resources.COM_TV_SID_MIX_SECONDS?.Replace("{0}", sconds.ToString());
                }
                MCLogger.E("cur_str attach second: [" + temp + "]");
            }
            return temp;
        }
    }
}
