/*
 * Builds the JSON text for the off-timer setting tile. The caller chooses the Off or On state,
 * passes a dim flag and passes the set time. Off shows the off icon and a localized "off" status.
 * On shows the on icon and the time. When the device is not in 24-hour mode, the time is rewritten
 * as 12-hour time with an AM or PM label.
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
    public sealed class ResourceHotelOffTimer
    {
        /// <summary>
        /// SET_FUNCTION and SELECTED_TIME share the values of Off and On, so callers using either
        /// name take the same branch.
        /// </summary>
        public enum UIType
        {
            Off,
            On,

            // The names the hotel and setting components (013, 011) give these.
            SET_FUNCTION = Off,
            SELECTED_TIME = On,
        }

        public static string GetUIResources(UIType type, bool flagDim, string strTime)
        {
            Tizen.Tv.App.CoBA.Components.Setting.ResourcePreview resource = new Tizen.Tv.App.CoBA.Components.Setting.ResourcePreview()
            {
                title = Hotel.ResourceHotel.Text(Hotel.ResourceHotel.TextType.SID_OFF_TIMER)
            };

            resource.extension.dim = flagDim;

            // Every value other than Off, including On and its alias, takes the else branch.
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
                    // A time such as "13:05" splits into hour and minute parts. Input without a
                    // colon gives one part, so the text skips the conversion and is used
                    // unchanged.
                    string[] strArray = strTime.Split(':');

                    if (strArray.Length > 1)
                    {
                        int value;
                        // If parsing fails, the result stays 0. A bad hour therefore shows as 12
                        // AM and a bad minute as 00.
                        int.TryParse(strArray[0], global::System.Globalization.NumberStyles.Any,
                                     global::System.Globalization.CultureInfo.InvariantCulture, out value);
                        int min;
                        int.TryParse(strArray[1], global::System.Globalization.NumberStyles.Any,
                                     global::System.Globalization.CultureInfo.InvariantCulture, out min);

                        string strAMPM;
                        // Hours 12 and above are PM and lose 12. For example, 13 becomes 1 PM and
                        // 12 becomes 0 PM.
                        if (value >= 12)
                        {
                            value -= 12;
                            strAMPM = Hotel.ResourceHotel.Text(Hotel.ResourceHotel.TextType.SID_PM);
                        }
                        else
                        {
                            strAMPM = Hotel.ResourceHotel.Text(Hotel.ResourceHotel.TextType.SID_AM);
                        }

                        // On a 12-hour clock, hour 0 is shown as 12. So "00:30" reads 12:30 AM and
                        // "12:00" reads 12:00 PM.
                        if (value == 0)
                        {
                            value = 12;
                        }

                        // The :00 format pads both parts to two digits, so hour 1 and minute 5
                        // give "01:05 PM".
                        strTime = String.Format($"{value:00}:{min:00} {strAMPM}");
                    }
                }

                resource.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID,
                                                                        "138_timer_On.json");
                resource.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID,
                                                                          "138_timer_On.json");
                // In 24-hour mode, or when no colon was found, this is the caller's original text.
                resource.subtitle = strTime;
            }

            return Newtonsoft.Json.JsonConvert.SerializeObject(resource);
        }
    }
}
