/*
 * Holds a native pointer and turns schedule XML into an MISchGlobal.
 */
using System;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIScheduleContainer
    {
        public IntPtr ScheduleContainer_Unmanaged_Ptr = IntPtr.Zero;
        public MIScheduleContainer() { }
        ~MIScheduleContainer() { }
        public void SetUnManagedPtr(IntPtr ptr) {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API is not supported");
        }
        /// <summary>
        /// Ignores rXmlSrc, logs once, and returns a new MISchGlobal whose channel list is empty
        /// and whose program_name reads "Not Available".
        /// </summary>
        public MISchGlobal GetScheduleData(string rXmlSrc) {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API is not supported");
            MISchGlobal retVal = new MISchGlobal();
            return retVal;
        }
    }
}
