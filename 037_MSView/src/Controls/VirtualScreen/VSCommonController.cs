/*
 * Places an app's window onto a named virtual screen and, for screen-type targets, follows up with
 * screen-type, resource-zone and tracking updates. AllocWindowToVirtualScreen chooses between
 * PID-based and resource-ID-based allocation, resolving the screen index from the enum name
 * through VirtualScreenMap, and then stops early for targets that are not screen VSs. For screen
 * targets that have an app ID, and unless the resource calls are suppressed, it resets the screen
 * type, binds the app to that screen's zone and removes the app from the multi-launch list.
 * ShowWindowDirectly provides the final show step on its own, without any allocation.
 */
using Tizen.TV.Application.Window;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using MSView.Common;
using MSView.Controls.Common.Test;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Models.Layout;
using MSView.Models.VirtualScreeen.VSInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.VirtualScreen
{
    class VSCommonController
    {
        #region public
        /// <summary>
        /// Call vsmap API
        /// </summary>
        /// <param name="vsName">EnumVSName</param>
        /// <param name="resId">resource id</param>
        /// <param name="pid">unique process id</param>
        public void AllocWindowToVirtualScreen(EnumVSName vsName
                                             , int resId
                                             , int pid = -1
                                             , string appId = null
                                             , bool ignoreRscAPICall = false
                                             , bool needToShowDirectly = false)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, "AllocWindowToVirtualScreen START");
            MVLogger.Error(MVLogger.MVScenario.SD, string.Format("AllocWindowToVirtualScreen vsName:[{0}] resId:[{1}] pId:[{2}] IgnoreRscAPICall:[{3}]] NeedToShowDirectly:[{4}]", vsName, resId, pid, ignoreRscAPICall, needToShowDirectly));

            // None and MAX are rejected before any call, so no index lookup is made for them.
            if (vsName == EnumVSName.None || vsName == EnumVSName.MAX)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "VSName is invalid. Ignore this request");
                return;
            }

            // For this one app ID, a launch-state flag is set on the context and dim is enabled on
            // the target screen's number with the listed values, before allocation happens.
            if (appId == "com.quavilor.tv.cobalt-yt")
            {
                Singleton<VirtualScreenContext>.GetInstance().IsYoutubeLaunchState = true;

                Singleton<VirtualScreenControl>.GetInstance().EnableVirtualScreenDim(
                    Singleton<ScreenManager>.GetInstance().GetVSNum(vsName), 0, 0, 0, 0, 255 /*0xFF*/);
            }

            bool isScreenVS = VSUtil.IsValidScreenVS(vsName);
            // PID allocation needs a screen target, a real pid and an app other than the volume
            // app. A null appId counts as not the volume app, so a screen VS with pid 1234 and no
            // appId still allocates by PID, while pid -1 falls back to resId.
            if (isScreenVS && (pid != -1) && !CommonConfig.VolumeAppID.Equals(appId))
            {
                Singleton<VirtualScreenControl>.GetInstance().AllocAppToVirtualScreenWithPID(
                        pid
                      , Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()));
            }
            else
            {
                Singleton<VirtualScreenControl>.GetInstance().AllocAppToVirtualScreen(
                         resId
                       , Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()));
            }

            // Management
            if (isScreenVS && !string.IsNullOrEmpty(appId))
            {
                Singleton<ScenarioTracker>.GetInstance().MVAssignWindowOperationCall(appId);
            }

            // Returning here skips the type, zone and show steps, even when needToShowDirectly is
            // true.
            if (!isScreenVS)
            {
                MVLogger.Error(MVLogger.MVScenario.SD, "This is not screen VS.");
                MVLogger.Error(MVLogger.MVScenario.SD, "AllocWindowToVirtualScreen END");
                return;
            }

            // ignoreRscAPICall suppresses both this type change and the resource-zone step below.
            if (!ignoreRscAPICall && !string.IsNullOrEmpty(appId))
            {
                ChangeVirtualScreenTypeByAppID(vsName, appId);
            }

            if (!ignoreRscAPICall && !string.IsNullOrEmpty(appId))
            {
                Singleton<ResourceCenterControl>.GetInstance().SetAppToRscZone(
                  Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName),
                  appId);
                // The app is removed from the multi-launch list only after its zone has been set.
                Singleton<VirtualScreenContext>.GetInstance().RemoveMultiLaunchList(appId);
                Singleton<ScenarioTracker>.GetInstance().MVAllocResourceOperationCall(appId);
            }

            if (needToShowDirectly)
            {
                // Shows the window by resId, even when the allocation above used the pid.
                Singleton<VirtualScreenControl>.GetInstance().SetWindowShow(resId);
            }

            MVLogger.Error(MVLogger.MVScenario.SD, "AllocWindowToVirtualScreen END");
        }

        public void ShowWindowDirectly(int resId)
        {
            MVLogger.Error(MVLogger.MVScenario.SD, $"ShowWindowDirectly START resId:[{resId}]");
            Singleton<VirtualScreenControl>.GetInstance().SetWindowShow(resId);
            MVLogger.Error(MVLogger.MVScenario.SD, "ShowWindowDirectly END");
        }
        #endregion public

        #region private
        private void ChangeVirtualScreenTypeByAppID(EnumVSName vsName, string appId)
        {
            MVLogger.Error(MVLogger.MVScenario.SD,
                $"ChangeVirtualScreenTypeByAppID VSName:[{vsName}] AppID:[{appId}]");
            MVState curState = Singleton<Controls.StateChange.StateMachineControl>.GetInstance().GetCurMVState();
            // In PIP mode, the screen at the PIP main position keeps its current type; in every
            // other case the type is set to Default.
            if (curState.IsPIPMode() && curState.GetPIPMainPosition() == Singleton<ScreenManager>.GetInstance().GetZonePosition(vsName))
                return;
            Singleton<VirtualScreenControl>.GetInstance().SetVirtualScreenType(
                Singleton<VirtualScreenMap>.GetInstance().VirtualScreenIndex(vsName.ToString()), VirtualScreenType.Default);
        }
        #endregion private
    }
}
