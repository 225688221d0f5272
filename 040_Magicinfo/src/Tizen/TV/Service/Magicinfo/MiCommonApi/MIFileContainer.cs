/*
 * Pairs a native pointer field with a file-list query, and both methods only log that the API is
 * not supported.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIFileContainer
    {
        /// <summary>
        /// Keeps IntPtr.Zero unless a caller assigns it, because SetUnManagedPtr ignores its
        /// argument.
        /// </summary>
        public IntPtr FileContainer_Unmanaged_Ptr = IntPtr.Zero;
        public MIFileContainer() {}
        ~MIFileContainer() {}
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API is not supported");
        }
        /// <summary>
        /// The ref list is not touched, so the caller keeps exactly the list, or null, that it
        /// passed.
        /// </summary>
        public void GetFileList(string name, ref List<MISchFile> filelist)
        {
            Tizen.Log.Info(MiCommonApi.MICommonDef.LogTag, "API is not supported");
        }
    }
}
