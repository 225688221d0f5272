/*
 * Builds the alarm preview card. A fixed packaged animation serves as both icons, and the subtitle
 * is either the Off status text or the alarm time. When the device does not use 24-hour time, an
 * "HH:mm" string is rewritten into a 12-hour form with a localized AM or PM suffix before
 * serialization.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceHotelAlarm
    {
        public enum UIType
        {
            Off,
            On,

            // The names the hotel and setting components (013, 011) give these.
            AlarmOff = Off,
            AlarmOn = On,
        }

        public static string GetUIResources(UIType type, bool flagDim, string strTime)
        {
            var iconDataPath = ResourceUtility.GetResourcePath("com.quavilor.ep.hotel-quicksetting-editor", "sequence/01_b2b_alarm.json");
            ResourcePreview previewData = new ResourcePreview()
            {
                title = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_ALARM),
                focused_icon = iconDataPath
            };

            previewData.extension.dim = flagDim;

            // AlarmOff shares Off's value, so either name takes this branch; every other value,
            // including AlarmOn, shows the time.
            if (type.Equals(UIType.Off))
            {
                previewData.unfocused_icon = iconDataPath;
                previewData.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
            }
            else
            {
                if (!TimeUtil.Support24Hour)
                {
                    // strTime must be non-null here. Text without a colon passes through
                    // unchanged, and a part that cannot be parsed becomes 0.
                    var splitString = strTime.Split(':');

                    if (splitString.Length > 1)
                    {
                        int.TryParse(splitString[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var tmpHour);
                        int.TryParse(splitString[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var tmpMinute);

                        string prefix;
                        if (tmpHour >= 12)
                        {
                            tmpHour -= 12;
                            prefix = ResourceHotel.Text(ResourceHotel.TextType.SID_PM);
                        }
                        else
                        {
                            prefix = ResourceHotel.Text(ResourceHotel.TextType.SID_AM);
                        }

                        // Midnight and noon both reach 0 here, so "00:30" becomes "12:30" with AM
                        // and "12:30" becomes "12:30" with PM, while "13:05" gives "01:05" with
                        // PM.
                        if (tmpHour == 0)
                        {
                            tmpHour = 12;
                        }

                        strTime = string.Format($"{tmpHour:00}:{tmpMinute:00} {prefix}");
                    }
                }

                previewData.unfocused_icon = iconDataPath;
                previewData.subtitle = strTime;
            }

            return JsonConvert.SerializeObject(previewData);
        }
    }
}
