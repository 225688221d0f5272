/*
 * Static helpers that read TV configuration values and look up localized text from the resource
 * class. The region set picks which product-name string is returned, and the product-type text is
 * found by reading a resource id from system information and resolving it through
 * GetTextResourceDirectly.
 */
using System;
using System.Globalization;
using System.Text;
using Tizen.Applications;
using Tizen.System;
using TextRes = SmartThingsAppResources.TextResources.Resources;
using Tizen.NUI.BaseComponents;
using Configuration = Tizen.TV.System.Config.system_info;
using Tizen.TV.System.Config;

namespace SmartThingsPartialApp.Common
{
    class AppUtil
    {

        public static readonly string packageName = Application.Current.ApplicationInfo.ApplicationId;

        public static string GetLocalSet() => Configuration.GetString(SystemInfoKeye.LOCAL_SET);

        /// <summary>
        /// True only for an exact match with either of the two listed set names. The set is read
        /// again for each comparison.
        /// </summary>
        public static bool IsChinaSet() => GetLocalSet().Equals("EA_CHINA") || GetLocalSet().Equals("CHI_DTV");

        public static string GetSTNameText() => IsChinaSet() ? TextRes.COM_SID_QUAVILOR_CONNECT : TextRes.TV_SID_SMARTTHINGS;
        public static string GetProductTypeOSD()
        {
            // The value read here is used as a resource id rather than display text. If the key is
            // missing or empty, a default id is used instead.
            Tizen.System.Information.TryGetValue<string>("com.quavilor/featureconf/product.device_sid", out string type);
            if (string.IsNullOrEmpty(type))
                type = "REP.DEVICE.TV";
            return GetTextResourceDirectly(type);
        }

        public static string GetTextResourceDirectly(string sid, CultureInfo cultureParam = null)
        {
            if (cultureParam == null)
            {
                cultureParam = TextRes.Culture;
            }
            // A null culture means the resource class's own Culture is used. The result is "" if
            // there is no ResourceManager or no entry for the id.
            return TextRes.ResourceManager?.GetString(sid, cultureParam) ?? "";
        }

        /// <summary>
        /// Puts the product-type text in place of "{0}". If the resource string is null, the result
        /// is null.
        /// </summary>
        public static string GetDeviceNearOSD()
           => TextRes.TV_SID_DEVICEGRAPH_MIX_CAJUL_DEVICE_NEAR_KR_CAAUG?.Replace("{0}", GetProductTypeOSD());

        public static bool IsInbuiltZigBeeModel() => Configuration.GetCustomBoolean("com.quavilor/featureconf/iot_hub.built_in");

       
    }
}
