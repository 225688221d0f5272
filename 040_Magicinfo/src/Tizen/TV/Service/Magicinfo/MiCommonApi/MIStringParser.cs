/*
 * Provides static entry points for loading schedule XML and file lists, and each one logs that the
 * API is not supported.
 */
using System;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIStringParser
    {
        /// <summary>
        /// Returns a new container whose pointer is IntPtr.Zero, whatever strXmlSrc holds.
        /// </summary>
        public static MIScheduleContainer LoadParser(string strXmlSrc)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
            MIScheduleContainer retVal = new MIScheduleContainer();
            return retVal;
        }

        /// <summary>
        /// Returns 0 and leaves XmlSrc as the caller passed it, so a caller checking for a positive
        /// length sees nothing read.
        /// </summary>
        public static long ReadFile(String Filename, ref string XmlSrc)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
            return 0;
        }


        public static MIFileContainer LoadExtentParser(String name)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API Not Supported");
            MIFileContainer retVal = new MIFileContainer();
            return retVal;
        }
    }
}
