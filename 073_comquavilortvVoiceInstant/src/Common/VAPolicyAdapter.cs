/*
 * Holds two static lists of assistant policy details, one for settings and one for first-run
 * setup, plus flags that other code sets. The getters hand out the live list instances, not
 * copies, so items added elsewhere in this partial class or by callers are visible to every
 * holder.
 */
using com.quavilor.tv.VoiceInstant.Common;
using System.Collections.Generic;
using Tizen.TV.Logger;

namespace com.quavilor.tv.VoiceInstant.Common
{
    partial class VAPolicyAdapter
    {
        static List<AssistantDetailsForSettings> m_VAPolicySettingsList = new List<AssistantDetailsForSettings>();
        static List<AssistantDetailsForOOBE> m_VAPolicyOOBEList = new List<AssistantDetailsForOOBE>();


        public static bool IsReceiveVAOOBEPolicyInfo { get; set; } = false;
        public static bool IsReceiveVASettingsPolicyInfo { get; set; } = false;
        public static bool IsIncludingSVAPolicyInfo { get; set; } = false;



        public static void GetVASettingsPolicyInfo(out List<AssistantDetailsForSettings> vaPolicyInfoList)
        {
            vaPolicyInfoList = m_VAPolicySettingsList;
        }
        public static void GetVAOOBEPolicyInfo(out List<AssistantDetailsForOOBE> vaPolicyInfoList)
        {
            vaPolicyInfoList = m_VAPolicyOOBEList;
        }
    }
}
