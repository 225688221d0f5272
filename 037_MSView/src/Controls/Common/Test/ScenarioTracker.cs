/*
 * Reports multiview launch stages to STApi and keeps a locked list of apps launched through it, so
 * later stages are sent only for those apps. MVLaunchAppSourceOperationCall sends the launch call
 * and then adds the app's AppInformation to the list. The OnShowDelay, AssignWindow, AllocResource
 * and ShowWindow calls skip an app not found in the list, and ShowWindow removes the entry after
 * sending. MVLaunchDoneOperationCall calls STApi directly, while every other call runs its body
 * through FSParallelThread.Task. Nonzero return codes and exceptions raised inside each call are
 * logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System.DeviceTracker;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.AppInfo;
using MSView.Controls.AppInfo;

namespace MSView.Controls.Common.Test
{
    public class ScenarioTracker : Singleton<ScenarioTracker>
    {
        private const string APP_ID = "AppID";
        private const string SOURCE_TYPE = "SourceType";
        /// <summary>
        /// Holds AppInformation for apps whose launch was reported and whose ShowWindow has not yet
        /// run. Every access after construction happens under lockForLaunchInfoList, because the
        /// task bodies read and change it.
        /// </summary>
        private List<AppInformation> launchInfoList = new List<AppInformation>();
        private object lockForLaunchInfoList = new object();

        private ScenarioTracker()
        {
            launchInfoList.Clear();
        }

        /// <summary>
        /// Empties the tracked list, so later stage calls for apps launched earlier are skipped
        /// until those apps are launched again.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info();
            lock (lockForLaunchInfoList)
            {
                launchInfoList.Clear();
            }
        }

        public void MVLaunchDoneOperationCall()
        {
            try
            {
                // This call is made directly rather than through FSParallelThread.Task, so the
                // STApi call finishes before this method returns. A nonzero return is logged as a
                // failure.
                int ret = STApi.OperationCall("DISPLAY_MULTIVIEW");
                if (ret != 0)
                {
                    FSLogger.Error($"Fail to call MVLaunchDone operation. ret:[{ret}]");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to call MVLaunchDone operation. error:[" + e.Message + "]");
            }
        }

        public void MVLaunchAppSourceStartOperationCall()
        {
            // Unlike the other task-based calls, this one sends no app details and neither reads
            // nor changes the launch list.
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("MVLaunchAppSourceStartOperationCall"))
                {
                    try
                    {
                        FSLogger.Info();
                        int ret = STApi.StartCall("LAUNCH_APP_SOURCE_START_MULTIVIEW", SCType.NONE);
                        // A return code other than zero is logged as a failure, and an exception
                        // in the task body is caught and logged the same way.
                        if (ret != 0)
                        {
                            FSLogger.Error($"Fail to call MVLaunchAppSourceStartOperationCall operation. ret:[{ret}]");
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to call MVLaunchAppSourceStartOperationCall operation. error:[" + e.Message + "]");
                    }
                }

                return null;
            }, null, false, 5000);
        }

        public void MVLaunchAppSourceOperationCall(string appID, string source = "")
        {
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("MVLaunchAppSourceOperationCall"))
                {
                    try
                    {
                        FSLogger.Info("MVLaunchAppSourceOperationCall " + GetAppSourceInfo(appID, source));
                        // For appID "a" and source "b" the payload is "AppID: a, SourceType: b".
                        // GetAppSourceInfo is called twice with the same inputs, once for the log
                        // and once for the call.
                        int ret = STApi.OperationCallString("LAUNCH_APP_SOURCE_MULTIVIEW", GetAppSourceInfo(appID, source), SCType.NONE);
                        // The app is added after the call whatever its return code, but not if the
                        // call throws, since the catch skips this line. Later stage calls for the
                        // app pass their check only once this add has run.
                        AddLaunchInfoList(appID);
                        if (ret != 0)
                        {
                            FSLogger.Error($"Fail to call MVLaunchAppSourceOperationCall operation. ret:[{ret}]");
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to call MVLaunchAppSourceOperationCall operation. error:[" + e.Message + "]");
                    }
                }

                return null;
            }, null, false, 5000);
        }

        public void MVOnShowDelayOperationCall(string appID)
        {
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("MVOnShowDelayOperationCall"))
                {
                    try
                    {
                        // Apps not in the launch list, matched by store, native or web app id, are
                        // skipped. The early return still disposes the CheckTime scope.
                        if(!IsIncludedOnLaunchInfoList(appID))
                        {
                            FSLogger.Error($"{appID} is not launched by Multiview. Skip to call OnShowDelay operation.");
                            return null;
                        }

                        FSLogger.Info("MVOnShowDelayOperationCall " + GetAppSourceInfo(appID));
                        // Stage calls after launch send only the app id, never the source type
                        // given at launch.
                        int ret = STApi.OperationCallString("ONSHOWDELAY_MULTIVIEW", GetAppSourceInfo(appID), SCType.NONE);
                        if (ret != 0)
                        {
                            FSLogger.Error($"Fail to call MVOnShowDelayOperationCall operation. ret:[{ret}]");
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to call MVOnShowDelayOperationCall operation. error:[" + e.Message + "]");
                    }
                }

                return null;
            }, null, false, 5000);
        }

        public void MVAssignWindowOperationCall(string appID)
        {
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("MVAssignWindowOperationCall"))
                {
                    try
                    {
                        // This is the same membership check as OnShowDelay. The entry is not
                        // removed here, so AssignWindow can be sent any number of times while the
                        // app stays listed.
                        if(!IsIncludedOnLaunchInfoList(appID))
                        {
                            FSLogger.Error($"{appID} is not launched by Multiview. Skip to call AssignWindow operation.");
                            return null;
                        }

                        FSLogger.Info("MVAssignWindowOperationCall " + GetAppSourceInfo(appID));
                        int ret = STApi.OperationCallString("ASSIGN_WINDOW_MULTIVIEW", GetAppSourceInfo(appID), SCType.NONE);
                        if (ret != 0)
                        {
                            FSLogger.Error($"Fail to call MVAssignWindowOperationCall operation. ret:[{ret}]");
                        }                        
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to call MVAssignWindowOperationCall operation. error:[" + e.Message + "]");
                    }
                }

                return null;
            }, null, false, 5000);
        }

        public void MVAllocResourceOperationCall(string appID)
        {
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("MVAllocResourceOperationCall"))
                {
                    try
                    {
                        if(!IsIncludedOnLaunchInfoList(appID))
                        {
                            FSLogger.Error($"{appID} is not launched by Multiview. Skip to call AllocResource operation.");
                            return null;
                        }

                        FSLogger.Info("MVAllocResourceOperationCall " + GetAppSourceInfo(appID));
                        int ret = STApi.OperationCallString("ALLOC_RESOURCE_MULTIVIEW", GetAppSourceInfo(appID), SCType.NONE);
                        if (ret != 0)
                        {
                            FSLogger.Error($"Fail to call MVAllocResourceOperationCall operation. ret:[{ret}]");
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to call MVAllocResourceOperationCall operation. error:[" + e.Message + "]");
                    }
                }

                return null;
            }, null, false, 5000);
        }

        public void MVShowWindowOperationCall(string appID)
        {
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("MVShowWindowOperationCall"))
                {
                    try
                    {
                        if(!IsIncludedOnLaunchInfoList(appID))
                        {
                            FSLogger.Error($"{appID} is not launched by Multiview. Skip to call AllocResource operation.");
                            return null;
                        }

                        FSLogger.Info("MVShowWindowOperationCall " + GetAppSourceInfo(appID));
                        int ret = STApi.OperationCallString("SHOW_WINDOW_MULTIVIEW", GetAppSourceInfo(appID), SCType.NONE);
                        if (ret != 0)
                        {
                            FSLogger.Error($"Fail to call MVShowWindowOperationCall operation. ret:[{ret}]");
                        }
                        // The entry is removed even when the return code is nonzero, but not when
                        // the call throws. After removal, further stage calls for this app are
                        // skipped until another launch adds it back.
                        RemoveLaunchInfoList(appID);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to call MVShowWindowOperationCall operation. error:[" + e.Message + "]");
                    }
                }

                return null;
            }, null, false, 5000);
        }

        private static string GetAppSourceInfo(string appID, string source = "")
        {
            // A null or empty source gives only "AppID: x"; otherwise the source type is appended
            // after a comma.
            if (string.IsNullOrEmpty(source))
            {
                return APP_ID + ": " + appID;
            }
            else
            {
                return APP_ID + ": " + appID + ", " + SOURCE_TYPE + ": " + source;
            }
        }

        private void AddLaunchInfoList(string appID)
        {
            // When AppInformationDataManager has no record for appID, nothing is listed, so every
            // later stage call for that app is skipped.
            var appInfo = AppInformationDataManager.GetInstance().GetAppInformation(appID);
            if (appInfo != null)
            {
                lock(lockForLaunchInfoList)
                {
                    // Duplicates are allowed: launching the same app twice adds two entries, and
                    // each ShowWindow removes only one of them.
                    launchInfoList.Add(appInfo);
                }
            }
            else
            {
                FSLogger.Error($"Fail to get AppInformation. appID:[{appID}]");
            }
        }
        private void RemoveLaunchInfoList(string appID)
        {
            lock(lockForLaunchInfoList)
            {
                // Find returns the first entry matching by StoreId, NativeId or WebAppId, and
                // Remove drops that one entry only.
                AppInformation launchInfo = launchInfoList.Find(info => info.StoreId.Equals(appID) || info.NativeId.Equals(appID) || info.WebAppId.Equals(appID));
                if(launchInfo != null)
                {
                    launchInfoList.Remove(launchInfo);
                }
                else
                {
                    FSLogger.Error($"Fail to find AppInformation. appID:[{appID}]");
                }
            }
        }

        private bool IsIncludedOnLaunchInfoList(string appID)
        {  
            lock(lockForLaunchInfoList)
            {         
                // This uses the same three-id match as RemoveLaunchInfoList, so the membership
                // check and the removal agree on which apps count as launched.
                if(launchInfoList.Find(info => info.StoreId.Equals(appID) || info.NativeId.Equals(appID) || info.WebAppId.Equals(appID)) != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
