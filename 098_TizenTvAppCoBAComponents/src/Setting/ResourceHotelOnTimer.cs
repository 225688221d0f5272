/*
 * Builds the JSON text for the on-timer setting tile. The caller gives a state, a dim flag and the
 * set time. The Off state shows the off icon with the localized "off" status text. Any other state
 * shows the on icon with the time as the subtitle. On devices without 24-hour display, an "HH:mm"
 * time is converted to a 12-hour form ending in AM or PM.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Tizen;
using Tizen.Applications;
using static Tizen.Applications.PackageManager;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Adids;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceHotelOnTimer
    {
        /// <summary>
        /// SET_FUNCTION and SELECT_TIME are aliases with the same values as Off and On, so the
        /// branch taken does not depend on which name is used.
        /// </summary>
        public enum UIType
        {
            Off,
            On,

            // The names the hotel and setting components (013, 011) give these.
            SET_FUNCTION = Off,
            SELECT_TIME = On,
        }

        public static string GetUIResources(UIType type, bool flagDim, string strTime)
        {
            Tizen.Tv.App.CoBA.Components.Setting.ResourcePreview resource = new Tizen.Tv.App.CoBA.Components.Setting.ResourcePreview()
            {
                title = Hotel.ResourceHotel.Text(Hotel.ResourceHotel.TextType.SID_ON_TIMER)
            };

            resource.extension.dim = flagDim;

            // Only Off selects the off icon. Every other value is treated as on.
            if (type.Equals(UIType.Off))
            {
                resource.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID,
                                                                        "139_timer_Off.json");
                resource.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID,
                                                                          "139_timer_Off.json");
                resource.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
            }
            else
            {
                if (TimeUtil.Support24Hour == false)            // AM|PM UI
                {
                    // Conversion needs at least two colon-separated parts. Otherwise the time text
                    // is shown exactly as passed.
                    string[] strArray = strTime.Split(':');

                    if (strArray.Length > 1)
                    {
                        int value;
                        // A part that fails to parse becomes 0. For example, "x:y" ends up as
                        // "12:00 AM".
                        int.TryParse(strArray[0], global::System.Globalization.NumberStyles.Any,
                                     global::System.Globalization.CultureInfo.InvariantCulture, out value);
                        int min;
                        int.TryParse(strArray[1], global::System.Globalization.NumberStyles.Any,
                                     global::System.Globalization.CultureInfo.InvariantCulture, out min);

                        string strAMPM;
                        // For example, "18:45" gives 18, which moves to 6 and is marked PM.
                        // "07:10" stays 7 and is marked AM.
                        if (value >= 12)
                        {
                            value -= 12;
                            strAMPM = Hotel.ResourceHotel.Text(Hotel.ResourceHotel.TextType.SID_PM);
                        }
                        else
                        {
                            strAMPM = Hotel.ResourceHotel.Text(Hotel.ResourceHotel.TextType.SID_AM);
                        }

                        // Both midnight (0) and noon (12 minus 12) reach 0 here and are shown as
                        // 12.
                        if (value == 0)
                        {
                            value = 12;
                        }

                        // Two-digit padding turns hour 6 and minute 45 into "06:45 PM".
                        strTime = String.Format($"{value:00}:{min:00} {strAMPM}");
                    }
                }

                resource.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID,
                                                                        "138_timer_On.json");
                resource.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID,
                                                                          "138_timer_On.json");
                // The subtitle is the converted text, or the untouched input when the device uses
                // 24-hour time.
                resource.subtitle = strTime;
            }

            return Newtonsoft.Json.JsonConvert.SerializeObject(resource);
        }
    }
}
