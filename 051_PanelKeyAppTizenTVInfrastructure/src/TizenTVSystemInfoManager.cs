using PanelKeyApp.Core.Infrastructures;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    /// <summary>Answers from the model's feature configuration and the home screen's vconf state.</summary>
    public class TizenTVSystemInfoManager : ISystemInfoManager
    {
        public bool IsFlip()
        {
            return Config.system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
        }

        public bool IsOsdDisplaying()
        {
            Vconf.GetInt("memory/volt/firstscreen_state", out int firstScreenState);
            return firstScreenState != 0;
        }

        /// <summary>Product type 4 is signage, unless the device is a Flip.</summary>
        public bool IsSignage()
        {
            return Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type") == 4 && !IsFlip();
        }
    }
}
