/*
 * Reads two policies from the native CSVAPolicy service and turns each returned linked list into
 * managed objects: the settings policy, with each assistant's language entries, and the OOBE
 * policy. Each method builds a new list, then assigns the static field and sets its received flag
 * only after the whole walk is done. If the native call fails, the method returns before any field
 * is touched. The settings fetch also records whether an SVA assistant is present and may build
 * the voice language list, which is why its received flag is set after that step.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using csapi_va_policy;

namespace com.quavilor.tv.VoiceInstant.Common
{
    /// <summary>
    /// Fetches the voice assistant policy from the TV's VA policy service (027's CSVAPolicy) into
    /// the lists the getters hand out, in the policy's order; each assistant's languages are sorted
    /// by name; the settings policy also builds the voice language list (VoiceLanguage). A failed
    /// fetch leaves the lists empty and the received flag false, so the pages keep waiting for it.
    /// </summary>
    partial class VAPolicyAdapter
    {
        public static void GetVASettingPolicy()
        {
            var list = new List<AssistantDetailsForSettings>();
            bool includingSVA = false;
            // The native call hands back the head of a GList, and any result other than
            // CSVA_POLICY_SUCCESS ends the fetch with a log line.
            if (CSVAPolicy.GetVASettingPolicy(out IntPtr head) != CSVAPolicyCommonDefines.CSVA_POLICY_SUCCESS)
            {
                VoiceInstantLogger.E("VA settings policy not received.");
                return;
            }
            // Each node is marshalled as a GList to reach two pointers: its data pointer, which
            // holds the assistant's details, and its next pointer. A zero next pointer ends the
            // walk.
            for (IntPtr node = head; node != IntPtr.Zero;)
            {
                var link = Marshal.PtrToStructure<CSVAPolicyCommonDefines.GList>(node);
                var details = Marshal.PtrToStructure<CSVAPolicyCommonDefines.CSAssistantDetailsForSettings>(link.data);
                // Native strings that arrive as null are stored as empty strings, so readers of
                // the list never see null text.
                var item = new AssistantDetailsForSettings
                {
                    VAOrder = details.VAOrder_setting,
                    VAId = details.VAId_setting ?? string.Empty,
                    VAAppId = details.VAAppId_setting ?? string.Empty,
                    VALanguageListNum = details.VALanguageListNum_setting,
                    VALogoTV760_552 = details.VALogoTV760_552_setting ?? string.Empty,
                    VALogoTV160_160 = details.VALogoTV160_160_setting ?? string.Empty,
                    VADefaultLanguage = details.VADefaultLanguage_setting ?? string.Empty,
                    VAOSDMenuLanguage = details.VAOSDMenuLanguage_setting ?? string.Empty,
                    VADefaultOSDLanguage = details.VADefaultOSDLanguage_setting ?? string.Empty,
                };
                // Only as many languages are copied as both the declared count and the marshalled
                // array allow: a declared count of 5 with an array of 3 copies 3, and a missing
                // array copies none.
                int count = Math.Min(details.VALanguageListNum_setting, details.VALanguageList?.Length ?? 0);
                for (int k = 0; k < count; k++)
                {
                    var language = details.VALanguageList[k];
                    // The native support flags are numbers, and any nonzero value becomes true.
                    item.VALanguageList.Add(new VALanguageInfo
                    {
                        VALanguage = language.VALanguage_langList ?? string.Empty,
                        VAName = language.VAName_langList ?? string.Empty,
                        VAFFSupport = language.VAFFSupport_langList != 0,
                        VAConcurrentSupport = language.VAConcurrentSupport_langList != 0,
                    });
                }
                item.VALanguageList.Sort(new VALanguageOrderCompare());
                // The match is exact and case-sensitive, and once one assistant matches, the flag
                // stays true.
                includingSVA |= item.VAId == "SVA";
                list.Add(item);
                node = link.next;
            }
            // The field receives the finished list only after every node has been read.
            m_VAPolicySettingsList = list;
            IsIncludingSVAPolicyInfo = includingSVA;
            // The voice languages the pages offer come from this policy: built once, with the
            // policy's default language set when the user has not picked one.
            if (!Control.FMSInfoControl.IsChinaAIMode() && VoiceLanguage.BixbyLanguageList.Count == 0)
            {
                VoiceLanguage.GenerateVoiceLanguageList();
            }
            // This flag is set last, so a page that waits on it finds the list, the SVA flag and
            // the voice languages already in place.
            IsReceiveVASettingsPolicyInfo = true;
            VoiceInstantLogger.E("VA settings policy received: " + list.Count);
        }

        public static void GetVAOOBEPolicy()
        {
            var list = new List<AssistantDetailsForOOBE>();
            // Uses the same walk as the settings fetch, but each node holds one
            // CSAssistantDetailsForOOBE, no languages are read and the entries keep the node
            // order.
            if (CSVAPolicy.GetVAOOBEPolicy(out IntPtr head) != CSVAPolicyCommonDefines.CSVA_POLICY_SUCCESS)
            {
                VoiceInstantLogger.E("VA OOBE policy not received.");
                return;
            }
            for (IntPtr node = head; node != IntPtr.Zero;)
            {
                var link = Marshal.PtrToStructure<CSVAPolicyCommonDefines.GList>(node);
                var details = Marshal.PtrToStructure<CSVAPolicyCommonDefines.CSAssistantDetailsForOOBE>(link.data);
                list.Add(new AssistantDetailsForOOBE
                {
                    VAOrder = details.VAOrder,
                    VAId = details.VAId ?? string.Empty,
                    VAAppId = details.VAAppId ?? string.Empty,
                    VALogoTV760_552 = details.VALogoTV760_552 ?? string.Empty,
                    VALogoTV160_160 = details.VALogoTV160_160 ?? string.Empty,
                    VASetupTitle = details.VASetupTitle ?? string.Empty,
                    VASetupMessage = details.VASetupMessage ?? string.Empty,
                    VADescription = details.VADescription ?? string.Empty,
                });
                node = link.next;
            }
            m_VAPolicyOOBEList = list;
            // The OOBE flag is set only after m_VAPolicyOOBEList holds the new list.
            IsReceiveVAOOBEPolicyInfo = true;
            VoiceInstantLogger.E("VA OOBE policy received: " + list.Count);
        }
    }
}
