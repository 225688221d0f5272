/*
 * Provides schedule path checks that log and report success.
 */
using System;
using System.Text;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIUtil
    {
        /// <summary>
        /// Returns true and leaves localSchedulePath unchanged.
        /// </summary>
        public static bool CheckLocalSchedule(ref string localSchedulePath)
        {
           Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
            return true;
        }

        /// <summary>
        /// Ignores usbpath, always sets output to "Not Available", and returns true.
        /// </summary>
        public static bool CheckDeployedSchFilePath(ref String output, String usbpath="")
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
            StringBuilder res = new StringBuilder("Not Available", 256);
            output = res.ToString();
            return true;
        }
    }
}
