/*
 * Keeps the setup state of AddToHomeHandler and its record of HDMI sources whose auto detection
 * failed. The setup mode is read from config at start and then follows wizard-mode vconf changes.
 * While inSetupProcess is set, source-list changes are ignored. Moving from a device setup mode
 * (hotplug, universal remote or provider recommend) to "OFF" requests every failed source as
 * Movable. A failure is found by comparing each HDMI source's detection state with the one stored
 * at the previous check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Core
{
    partial class AddToHomeHandler
    {
        /// <summary>
        /// Candidate list from the last notification, or null when none existed; the next list is
        /// compared against it.
        /// </summary>
        private Dictionary<string, SourceInfo> previousSourceList;

        /// <summary>
        /// Last detection state and setter per HDMI type, replaced at each check.
        /// </summary>
        private Dictionary<SourceType, Tuple<string, string>> previousDetectionStateList;
        /// <summary>
        /// HDMI types whose detection failed, kept without duplicates and emptied by
        /// NotifyDeviceSetupDone.
        /// </summary>
        private List<SourceType> detectionFailedSourceList;

        private AppListManager alm = null;
        bool inSetupProcess = false;
        bool afterOOBE = false;
        /// <summary>
        /// Last setup mode seen. It decides direct add, whether leaving setup flushes failures, and
        /// whether afterOOBE is set.
        /// </summary>
        string lastMbrSetupMode = "OFF";

        /// <summary>
        /// PNP and initial setup mark setup in progress. Device setup modes are only recorded and
        /// leave inSetupProcess as it is. Any other value falls back to the integer flag, where 1
        /// means in setup, and leaves lastMbrSetupMode unchanged.
        /// </summary>
        bool CheckInSetupProcessMode()
        {
            string deviceSetupMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FSCONFIG_STR_KEY_SETUP_SETUPMODE, out deviceSetupMode);
            switch(deviceSetupMode)
            {
                case "PNP_SETUP":
                case "INITIAL_SETUP":
                {
                    inSetupProcess = true;
                    lastMbrSetupMode = deviceSetupMode;
                }break;
                case "HOTPLUG_SETUP":
                case "UNIVERSAL_REMOTE_SETUP":
                case "PROVIDER_RECOMMEND_SETUP":
                {
                    lastMbrSetupMode = deviceSetupMode;
                }break;
                default:
                {
                    int inSetupProcessIntValue;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FSCONFIG_INT_IN_SETUP_PROCESS, out inSetupProcessIntValue);
                    inSetupProcess = inSetupProcessIntValue == 1 ? true : false;
                }break;
            }

            return inSetupProcess;
        }

        /// <summary>
        /// The node's string value is the new wizard mode; it is copied into a managed string and
        /// handled at once.
        /// </summary>
        void OnWizardModeVconfCallBack(IntPtr node, IntPtr userData)
        {
            VconfKeyNode vconfKeyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            OnSetupEvent(new FSEventManager.Object(this, Marshal.PtrToStringAnsi(vconfKeyNode.strValue)));
        }

        bool IsInSetupProcess()
        {
            FSLogger.DebugC("%s1", inSetupProcess ? "T" : "F");
            return inSetupProcess;
        }

        /// <summary>
        /// notifyState is taken from the previous mode before that mode is overwritten. Example:
        /// PROVIDER_RECOMMEND_SETUP to OFF ends setup and flushes failures; PNP_SETUP to OFF sets
        /// afterOOBE. Every event clears afterOOBE first.
        /// </summary>
        void OnSetupEvent(FSEventManager.Object context)
        {
            FSLogger.DebugC("OnSetupEvent for MAIN Thread");

            string deviceSetupMode = (string)context.param[0];

            FSLogger.InfoC("OnSetupEvent: [%s1]", deviceSetupMode);

            bool notifyState = false;
            if(DeviceSetupMode(lastMbrSetupMode))
            {
                notifyState = true;
            }

            afterOOBE = false;
            switch (deviceSetupMode)
            {
                case "PNP_SETUP":
                case "INITIAL_SETUP":
                    {
                        inSetupProcess = true;
                    }
                    break;
                case "OFF":
                    {
                        if (lastMbrSetupMode == "PNP_SETUP")
                        {
                            afterOOBE = true;
                        }

                        inSetupProcess = false;
                        if (notifyState)
                        {
                            NotifyDeviceSetupDone();
                        }
                    }break;
            }

            lastMbrSetupMode = deviceSetupMode;
        }

        private bool DeviceSetupMode(string setupMode)
        {
            return setupMode == "HOTPLUG_SETUP" ||
                setupMode == "UNIVERSAL_REMOTE_SETUP" ||
                setupMode == "PROVIDER_RECOMMEND_SETUP";
        }

        /// <summary>
        /// Failures are refreshed from the full current list, not the candidate list. Each failure
        /// is then requested as Movable with Hotplug origin, keyed by its SourceType name. The list
        /// is cleared before the request is sent.
        /// </summary>
        private void NotifyDeviceSetupDone()
        {
            Dictionary<string, SourceInfo> sourceList;
            SourceManager.GetInstance().GetCurrentSourceInfoList(out sourceList);

            //fail list management.
            UpdateDetectionFailedList(sourceList);

            if (detectionFailedSourceList.Count > 0)
            {
                //make list
                Dictionary<string, AddToHomeMode> sourceDic = detectionFailedSourceList.ToDictionary(item => item.ToString(), item => AddToHomeMode.Movable);
                foreach(var item in sourceDic)
                {
                    FSLogger.DebugC("Request Add: %s1", item.Key);
                }

                detectionFailedSourceList.Clear();

                RequestAddToHome(sourceDic, AddToHomeManager.AddToHomeFrom.Hotplug);
            }
        }

        /// <summary>
        /// Appends newly failed types, skipping ones already listed.
        /// </summary>
        private void UpdateDetectionFailedList(Dictionary<string, SourceInfo> currentSourceList)
        {
            List<SourceType> failed = new List<SourceType>();
            GetDetectionFailedSourceList(currentSourceList, ref failed);

            foreach(var item in failed)
            {
                if(detectionFailedSourceList.Contains(item))
                {
                }
                else
                {
                    FSLogger.DebugC("Add %s1", FSLogger.GetEnumName(item));
                    detectionFailedSourceList.Add(item);
                }
            }
        }

        /// <summary>
        /// Example: stored state "not_detected" and current "unknown" with setter "autodetection"
        /// adds the type. The stored state is always replaced by the current one, so one transition
        /// is reported only once.
        /// </summary>
        private void GetDetectionFailedSourceList(Dictionary<string, SourceInfo> curSourceList, ref List<SourceType> failedList)
        {
            if(curSourceList == null)
            {
                FSLogger.ErrorC("postSourceList is null!!!");
                return;
            }

            foreach (var kvp in curSourceList)
            {
                if(!IsAutoDetectionSupportSource(kvp.Value.SourceType))
                {
                    FSLogger.DebugC("no auto detectable. %s1", FSLogger.GetEnumName(kvp.Value.SourceType));
                    continue;
                }

                if (!previousDetectionStateList.ContainsKey(kvp.Value.SourceType))
                {
                    FSLogger.DebugC("no ContainsKey. %s1", FSLogger.GetEnumName(kvp.Value.SourceType));
                    continue;
                }

                Tuple<string, string> preDetectionState;
                if (!previousDetectionStateList.TryGetValue(kvp.Value.SourceType, out preDetectionState))
                {
                    FSLogger.InfoC("fail get value. %s1", FSLogger.GetEnumName(kvp.Value.SourceType));
                    continue;
                }

                if (preDetectionState == null)
                {
                    FSLogger.InfoC("fail get value. %s1", FSLogger.GetEnumName(kvp.Value.SourceType));
                    continue;
                }

                Tuple<string, string> curDetectionState;
                SourceManager.GetInstance().GetHdmiDetectionStateAndSetter(kvp.Value.SourceType, out curDetectionState);
                FSLogger.DebugC("[%s1] %s2,%s3 -> %s4,%s5", FSLogger.GetEnumName(kvp.Value.SourceType), preDetectionState.Item1, preDetectionState.Item2, 
                    curDetectionState.Item1, curDetectionState.Item2);

                if (preDetectionState.Item1 == "not_detected" 
                    && ((curDetectionState.Item1 == "no_need" && curDetectionState.Item2 == "mbr") 
                        || (curDetectionState.Item1 == "unknown" && curDetectionState.Item2 == "autodetection")))
                {
                    FSLogger.InfoC("Add %s1 to failedList", FSLogger.GetEnumName(kvp.Value.SourceType));
                    failedList.Add(kvp.Value.SourceType);
                }

                previousDetectionStateList[kvp.Value.SourceType] = curDetectionState;
            }
        }

        /// <summary>
        /// Only IDs containing "HDMI" are handled. Text from the first "/" on is cut off, and the
        /// rest is parsed case-insensitively as a SourceType name; Enum.Parse throws for a name
        /// that is not a member.
        /// </summary>
        private void RemoveFromDetectionFailedList(string sourceID)
        {
            if(sourceID == null)
                return;

            if (!sourceID.Contains("HDMI"))
                return;

            if(sourceID.Contains("/"))
            {
                sourceID = sourceID.Substring(0, sourceID.IndexOf("/"));
            }

            SourceType sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceID, true);
            FSLogger.InfoC("%s1 -> %s2. Check to remove from detection failed list", sourceID, FSLogger.GetEnumName(sourceType));
            if (IsAutoDetectionSupportSource(sourceType))
            {
                RemoveFromDetectionFailedList(sourceType);
            }
        }

        private void RemoveFromDetectionFailedList(SourceType sourceType)
        {
            if (detectionFailedSourceList.Contains(sourceType))
            {
                FSLogger.ErrorC("Remove from detectionFailedSourceList. %s1", FSLogger.GetEnumName(sourceType));
                detectionFailedSourceList.Remove(sourceType);
            }
        }
        
        /// <summary>
        /// Returns false when auto detection is not supported in OOBE and the last mode is PNP
        /// setup or OOBE has just ended.
        /// </summary>
        private bool NeedToAddDetectedSources()
        {
            if( !FSSystemProperty.IsAutoDetectionOOBESupport
                && (lastMbrSetupMode == "PNP_SETUP" || afterOOBE))
            {
                FSLogger.InfoC("Auto Detection is not supported during OOBE. Do not add source tiles to launcher.");
                return false;
            }
            return true;
        }
    }
}
