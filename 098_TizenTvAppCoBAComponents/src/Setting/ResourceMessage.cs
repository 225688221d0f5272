/*
 * Supplies localized message text and cached device feature flags for setting components. Text
 * maps a message type to a string, and CombineProductText inserts the device's product name into a
 * format string. Two properties read feature configuration once and keep the result in static
 * nullable fields.
 */
using System;
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Common;

using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceMessage
    {
        /// <summary>
        /// The type of the text constant.
        /// </summary>
        public enum TextType
        {
            FunctionNotAvailable,   // "This function isn't available"

            // The names the hotel and setting components (013, 011) give these.
            unableToUseMulti = FunctionNotAvailable,
        };

        /// <summary>
        /// Null means the value has not been read yet or the last read failed; a value that was
        /// read is kept for the life of the process.
        /// </summary>
        private static bool? isSmartMonitor;
        private static int? wallVersion;

        public static string Text(TextType type)
        {
            // The alias unableToUseMulti has the same value, so it lands in the first case; any
            // other value gets an empty string.
            switch (type)
            {
                case TextType.FunctionNotAvailable:
                    {
                        return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                    }
                default:
                    {
                        FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                        return "";
                    }
            }
        }

        // To display a consistent message for all TVs, device: #1
        public static string CombineProductText(string combineTextId, string subText = null)
        {
            // The generic TV name is the fallback: if reading the device ID or its text throws,
            // this value is kept.
            var productText = ResourceSettingHelper.Text("REP.DEVICE.TV");
            try
            {
                var deviceId = system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                productText = ResourceSettingHelper.Text(deviceId);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            // The text for combineTextId is a format string with the product name at {0} and, when
            // subText is given, subText at {1}; empty subText is treated like null.
            if (string.IsNullOrEmpty(subText))
            {
                return string.Format(ResourceSettingHelper.Text(combineTextId), productText);
            }
            else
            {
                return string.Format(ResourceSettingHelper.Text(combineTextId), productText, subText);
            }


        }

        public static bool IsSmartMonitor
        {
            get
            {
                try
                {
                    // A read that throws leaves the field null, so the getter returns false and
                    // tries again on the next call.
                    if (!isSmartMonitor.HasValue)
                    {
                        isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                    }

                    FSLogger.ErrorC("isSmartMonitor: %s1", isSmartMonitor.GetValueOrDefault() ? "T" : "F");
                    
                    return isSmartMonitor.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return false;
            }
        }

        public static int WallVersion
        {
            get
            {
                try
                {
                    // Same caching as IsSmartMonitor, with -1 returned when the read fails.
                    if (!wallVersion.HasValue)
                    {
                        wallVersion = system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
                    }

                    FSLogger.ErrorC("wallVersion: %d1", wallVersion ?? -1);
                    
                    return wallVersion.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return -1;
            }
        }
    }
}
