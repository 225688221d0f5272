/*
 * Keeps the resource center and the virtual screens in step, in both directions. From construction
 * on, every audio focus change reported by the ResourceCenterControl singleton is mapped to a
 * virtual screen number, and that screen is highlighted. In the other direction,
 * SetPreAssignedAppList collects one app ID for each virtual screen of a target state and hands
 * the whole map to the resource center in a single call. Initialize and Terminate only flip a
 * flag, so the audio focus subscription stays active whatever they do.
 */
using System;
using System.Collections.Generic;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;
using static MSView.Controls.VirtualScreen.VirtualScreenContext;

namespace MSView.Controls.VirtualScreen
{
    class VSResourceCenterController
    {
        bool isInitDone = false;

        public VSResourceCenterController()
        {
            // The subscription is made here rather than in Initialize, so audio focus events are
            // handled as soon as the object exists.
            RegisterCallback();
        }

        public void Initialize()
        {
            isInitDone = true;
        }

        public void Terminate()
        {
            isInitDone = false;
        }

        private void RegisterCallback()
        {
            Singleton<ResourceCenterControl>.GetInstance().OnChangeRscAudioFocus += OnChangeRscAudioFocus;
        }

        private void UnregisterCallback()
        {
            Singleton<ResourceCenterControl>.GetInstance().OnChangeRscAudioFocus -= OnChangeRscAudioFocus;
        }

        private void OnChangeRscAudioFocus(MVScreenPosition audioFocusZone)
        {
            // The zone is turned into a virtual screen number by ScreenManager before
            // highlighting, and the true or false result is not used here.
            SetVirtualScreenHighLight(Singleton<ScreenManager>.GetInstance().GetVSNum(audioFocusZone));
        }

        private bool SetVirtualScreenHighLight(int vsID)
        {
            try
            {
                FSLogger.Error(
                String.Format(
                    "SetVirtualScreenHighLight vsID:[{0}]", vsID));

                // A false result is logged and passed back, while any exception is caught below
                // and also turned into false, so callers see a failure as false rather than as an
                // exception.
                bool result = Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenHighLight(vsID);
                if (!result)
                {
                    FSLogger.Error(
                    String.Format(
                        "Fail to set VirtualScreenHighLight. vsID:[{0}]", vsID));
                }
                return result;
            }
            catch (Exception ex)
            {
                FSLogger.Error(
                    String.Format(
                        "{0}]", ex));

                return false;
            }
        }

        internal void SetPreAssignedAppList(MVState dest)
        {
            MVLogger.Error(
                MVLogger.MVScenario.PF,
                "SetPreAssignedAppList dest:[" + dest.Name + "]");

            Dictionary<EnumVSName, string> preAssignedAppList = new Dictionary<EnumVSName, string>();
            // Positions start at MAIN and the bound is inclusive: the loop stops after the
            // position whose numeric value equals dest.GetScreenCount().
            for (MVScreenPosition pos = MVScreenPosition.MV_SCREENPOSITION_MAIN; pos <= (MVScreenPosition)dest.GetScreenCount(); ++pos)
            {
                EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(pos);

                List<VSContextAppInfo> resIDList = Singleton<VirtualScreenContext>.GetInstance().GetInitialResIDList(vsName);

                // Find returns null when no entry has Depth 24, and only then does the code fall
                // through to the multi-launch lookup below. A Depth 24 entry takes precedence over
                // multi-launch info.
                VSContextAppInfo lastPriority = resIDList.Find(item => item.Depth == 24);
                if (lastPriority != null)
                {
                    MVLogger.Error(
                        MVLogger.MVScenario.PF,
                        String.Format(
                            "Pos:[{0}] AppID:[{1}]",
                            pos, lastPriority.AppID));

                    // Several positions can map to the same EnumVSName, and Dictionary.Add would
                    // throw on a repeated key, so the first app stored for a name is kept and
                    // later ones are only logged.
                    if (preAssignedAppList.ContainsKey(vsName))
                    {
                        MVLogger.Error(
                            MVLogger.MVScenario.PF,
                            String.Format(
                                "{0} Key already exists on preAssignedAppList. Fail to add {1}.",
                                pos, lastPriority.AppID));
                        continue;
                    }

                    MVLogger.Error(
                        MVLogger.MVScenario.PF,
                        String.Format(
                            "Add Pos:[{0}] AppID:[{1}]",
                            pos, lastPriority.AppID));
                    preAssignedAppList.Add(vsName, lastPriority.AppID);
                    continue;
                }

                //get multi launch info
                MultiLaunchAppInfo multilaunchAppInfo = Singleton<VirtualScreenContext>.GetInstance().GetMultiLaunchAppInfoInMultiLaunchList(vsName);
                if (multilaunchAppInfo != null && !String.IsNullOrEmpty(multilaunchAppInfo.GetAppID()))
                {
                    AppInformation appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(multilaunchAppInfo.GetAppID());
                    // The web app ID is preferred, and the native ID is used only when the web ID
                    // is null or empty. If both are empty, nothing is added for this screen.
                    String appID = (!String.IsNullOrEmpty(appInfo.WebAppId)) ? appInfo.WebAppId : appInfo.NativeId;
                    if (String.IsNullOrEmpty(appID))
                    {
                        MVLogger.Error(
                            MVLogger.MVScenario.PF,
                            "AppID is null or empty. WebAppID:[" + appInfo.WebAppId + "] NativeID:[" + appInfo.NativeId + "]");
                    }
                    else if (preAssignedAppList.ContainsKey(vsName))
                    {
                        MVLogger.Error(
                            MVLogger.MVScenario.PF,
                            String.Format(
                                "{0} Key already exists on preAssignedAppList. Fail to add {1}.",
                                pos, appID));
                        continue;
                    }
                    else
                    {
                        MVLogger.Error(
                            MVLogger.MVScenario.PF,
                            String.Format(
                                "Add Pos:[{0}] AppID:[{1}]",
                                pos, appID));
                        // When the chosen ID contains this specific substring, a fixed replacement
                        // ID is stored instead of the ID itself.
                        if (appID.Contains("9Ur5IzDKqV.TizenYouTube"))
                        {
                            preAssignedAppList.Add(vsName, "com.quavilor.tv.cobalt-yt");
                        }
                        else
                        {
                            preAssignedAppList.Add(vsName, appID);
                        }
                        continue;
                    }
                }
                else
                {
                    // A screen with neither a Depth 24 entry nor multi-launch info gets no key in
                    // the map.
                    continue;
                }
            }

            // The map is sent once, after all positions are processed, and may be empty when no
            // screen yielded an app.
            Singleton<ResourceCenterControl>.GetInstance().SetPreAssignedAppList(preAssignedAppList);
        }
    }
}
