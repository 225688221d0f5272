/*
 * Fetches two kinds of voice-assistant policy lists from a native library and writes their entries
 * to the Tizen log. GetVASettingPolicy and GetVAOOBEPolicy each call a native wrapper that fills a
 * GList head pointer, read the list length through GLib, and pass both to the matching Display
 * method when the length is positive. Each Display method fetches every node by position, copies
 * the node and then the struct its data field points to into managed structs, and logs some of the
 * fields. The Get methods return a success or fail code and leave the list head with the caller.
 */
using System;
using csapi_va_policy;
using System.Runtime.InteropServices;
using Log = Tizen.Log;
using System.Runtime;

namespace csapi_va_policy
{
    /// <summary>
    /// VAPolicy class.
    /// </summary>
    public class CSVAPolicy
    {
        /// <summary>
        /// Tag attached to every log entry written by this class, so all of its output can be
        /// filtered under one name.
        /// </summary>
        private const string LogTag = "CSAPI_VA_POLICY";/// <summary> LogTag </summary>

        /// <summary>
        /// DisplayVASettingDeatils
        /// </summary>
        /// <param name="list_size"> list_size </param>
        /// <param name="list_ptr"> list_ptr </param>
        /// <returns> No return </returns>
        public static void DisplayVASettingDeatils(in int list_size, in IntPtr list_ptr)
        {
            Log.Info(LogTag, "========================VASettingDeatils=============================");
            // The callers pass the result of g_list_length here, so each position from 0 to
            // list_size - 1 names a real node; g_list_nth walks from the head to reach position i.
            for (int i = 0; i < list_size; i++)
            {
                IntPtr data = Interop.VAPolicyApi.g_list_nth(list_ptr, i);
                // A marshaling failure on one entry is logged and the loop moves on to the next
                // entry, so one bad entry does not stop the rest from being logged.
                try
                {
                    // This makes two copies: first the GList node, whose data field points to the
                    // native settings struct, then that struct. The managed layout must match the
                    // native one field for field, including every fixed buffer size, or later
                    // fields are read from the wrong offsets.
                    CSVAPolicyCommonDefines.GList Glist = (CSVAPolicyCommonDefines.GList)Marshal.PtrToStructure(data, typeof(CSVAPolicyCommonDefines.GList));
                    CSVAPolicyCommonDefines.CSAssistantDetailsForSettings details = (CSVAPolicyCommonDefines.CSAssistantDetailsForSettings)Marshal.PtrToStructure(Glist.data, typeof(CSVAPolicyCommonDefines.CSAssistantDetailsForSettings));
                    int order = details.VAOrder_setting;
                    int language_list = details.VALanguageListNum_setting;

                    Log.Info(LogTag, "Order:"+order.ToString());
                    Log.Info(LogTag, "VAId:"+details.VAId_setting.ToString());
                    Log.Info(LogTag, "VAAppId:"+details.VAAppId_setting.ToString());

                    Log.Info(LogTag, "VADefaultOSDLanguage:"+details.VADefaultOSDLanguage_setting.ToString());

                    Log.Info(LogTag, "VALanguageListNum:"+language_list.ToString());
                    // The count comes from native data, but VALanguageList always holds
                    // MAX_SUPPORTED_LANGUAGE_NUM (128) entries after marshaling. A count of 130
                    // logs 128 titles, then throws IndexOutOfRangeException at index 128, and the
                    // catch below logs it. A count of zero or less logs no titles.
                    for(int i1 = 0; i1 <language_list; i1++)
                    {
                        Log.Info(LogTag, "VASetupTitle:"+details.VALanguageList[i1].VASetupTitle_langList.ToString());
                    }
                }
                catch (Exception e)
                {
                    Log.Info(LogTag, "ERROR::Fail on Marshal : " + e.Message);
                }
            }
            Log.Info(LogTag, "==================================================================");
        }

        /// <summary>
        /// DisplayVAOOBEDeatils
        /// </summary>
        /// <param name="iListSize"> list_size </param>
        /// <param name="listPtr"> list_ptr </param>
        /// <returns> No return </returns>
        public static void DisplayVAOOBEDeatils(in int iListSize, in IntPtr listPtr)
        {
            Log.Info(LogTag, "~~~~~~~~~~~~~~~~~VAOOBEDeatils~~~~~~~~~~~~~~~~~~");
            // Same per-index walk as DisplayVASettingDeatils, but each node's data is read as the
            // OOBE struct, which has no language list to loop over.
            for (int i = 0; i < iListSize; i++)
            {
                IntPtr data = Interop.VAPolicyApi.g_list_nth(listPtr, i);
                try
                {
                    CSVAPolicyCommonDefines.GList GList = (CSVAPolicyCommonDefines.GList)Marshal.PtrToStructure(data, typeof(CSVAPolicyCommonDefines.GList));
                    CSVAPolicyCommonDefines.CSAssistantDetailsForOOBE details = (CSVAPolicyCommonDefines.CSAssistantDetailsForOOBE)Marshal.PtrToStructure(GList.data, typeof(CSVAPolicyCommonDefines.CSAssistantDetailsForOOBE));
                    int order = details.VAOrder;

                    Log.Info(LogTag, "Order:"+order.ToString());
                    Log.Info(LogTag, "VAId:"+details.VAId.ToString());
                    Log.Info(LogTag, "VAAppId:"+details.VAAppId.ToString());
                    Log.Info(LogTag, "VALanguage:"+details.VALanguage.ToString());
                }
                catch (Exception e)
                {
                    Log.Info(LogTag, "ERROR::Fail on Marshal : " + e.Message);
                }
            }
            Log.Info(LogTag, "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
        }

        /// <summary>
        /// CSAPI call to get VA Setting Policy
        /// </summary>
        /// <param name="list_ptr">list_ptr.</param>
        /// <returns> CSVA_POLICY_SUCCESS if success </returns>
        public static int GetVASettingPolicy(out IntPtr list_ptr)
        {
            int ret = CSVAPolicyCommonDefines.CSVA_POLICY_FAIL;
            Log.Error(LogTag, "GetVASettingPolicy API Start##");
            // Gives list_ptr a defined zero value before the native call writes the list head into
            // it.
            list_ptr = IntPtr.Zero;

            ret = Interop.VAPolicyApi.get_VA_settings_policy_wrapper(out list_ptr);

            if (ret == CSVAPolicyCommonDefines.CSVA_POLICY_SUCCESS)
            {
                Log.Info(LogTag, "get_VA_settings_policy success!!");
                // A success code alone is not enough. A zero head also ends in the final fail
                // return.
                if (list_ptr != IntPtr.Zero)
                {
                    // Print or process the list
                    int list_size = Interop.VAPolicyApi.g_list_length(list_ptr);
                    Log.Error(LogTag, "After get_VA_settings_policy List len : "+list_size.ToString());
                    // The entries are displayed only when the length is positive. Success is
                    // returned either way once the head is non-zero.
                    if (list_size>0)
                    {
                         DisplayVASettingDeatils(in list_size, in list_ptr);
                    }
                    // The list is neither freed nor copied here; the caller receives the same head
                    // through list_ptr.
                    return CSVAPolicyCommonDefines.CSVA_POLICY_SUCCESS;
                }
                else
                {
                    Log.Info(LogTag, "ERROR:: After get_VA_settings_policy list_ptr is NULL");
                }
            }
            else
            {
                Log.Info(LogTag, "ERROR:: get_VA_settings_policy is Fail!!"+"  Ret:" + ret.ToString());
            }

            // Reached on a native error code or a zero head. In that case list_ptr holds whatever
            // the native call wrote, or zero.
            Log.Info(LogTag, "ERROR:: GetVASettingPolicy Fail!!");
            return CSVAPolicyCommonDefines.CSVA_POLICY_FAIL;
        }

        /// <summary>
        /// CSAPI call to get VA OOBE Policy
        /// </summary>
        /// <param name="list_ptr">list_ptr.</param>
        /// <returns> CSVA_POLICY_SUCCESS if success </returns>
        public static int GetVAOOBEPolicy(out IntPtr list_ptr)
        {
            int ret = CSVAPolicyCommonDefines.CSVA_POLICY_FAIL;
            Log.Error(LogTag, "GetVAOOBEPolicy API Start##");
            list_ptr = IntPtr.Zero;

            // Same flow as GetVASettingPolicy: the call must report success and also return a
            // non-zero head, or the method ends in the fail return.
            ret = Interop.VAPolicyApi.get_VA_oobe_policy_wrapper(out list_ptr);

            if (ret == CSVAPolicyCommonDefines.CSVA_POLICY_SUCCESS)
            {
                Log.Info(LogTag, "get_VA_oobe_policy success!!");
                if (list_ptr != IntPtr.Zero)
                {
                    int list_size = Interop.VAPolicyApi.g_list_length(list_ptr);
                    Log.Error(LogTag, "After get_VA_oobe_policy List len : " + list_size.ToString());
                    if (list_size > 0)
                    {
                        DisplayVAOOBEDeatils(in list_size,in list_ptr);
                    }
                    return CSVAPolicyCommonDefines.CSVA_POLICY_SUCCESS;
                }
                else
                {
                    Log.Info(LogTag, "ERROR:: get_VA_oobe_policy list_ptr is NULL");
                }
            }
            else
            {
                Log.Info(LogTag, "ERROR:: get_VA_oobe_policy is Fail!!"+"  Ret:" + ret.ToString());
            }

            Log.Info(LogTag, "ERROR:: GetVAOOBEPolicy Fail!!");
            return CSVAPolicyCommonDefines.CSVA_POLICY_FAIL;
        }
    }
}
