/*
 * Contract for sending KPI reports about multi-view. After Initialize, callers report launches,
 * mobile and speaker connections, control status, menus, layout and composition changes, sound
 * distribution, setup, exits and exceptions. Each method takes just the data its report needs.
 */
using MSView.Models.Layout;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using MSView.Controls.VirtualScreen;

namespace MSView.Controls.KPI
{
    public interface IKPIManager
    {
        void Initialize();

        void Terminate();

        /// <summary>
        /// Takes the launch origin, the caller's app ID and the raw app-control extra data.
        /// </summary>
        void SendKPIStartMultiview(MVLaunchBy launchBy, string callerApplicationId, AppControl.ExtraDataCollection extraData);

        void SendKPIConnectMobile(int width, int height);

        void SendKPIChangeControlStatus(KPIData.KPIControlInData data);

        void SendKPIContextualMenu(string menuId);

        void ChangeComposition(MVState curState, string content, MVInfo.MVScreenPosition screenPos, string duration);

        void SelectAddViewButton(MVState curState);

        void ConnectTIM(KPIData.KPITIMLaunchType launchType, KPIData.KPIConnectStatus status);

        void SendKPIConnectBTSpeaker(MVInfo.MVScreenPosition screen);

        void SendKPISoundDistribution(string ratio, string appComposition);

        void SendKPISetupApp(MVState state);

        void ExitMultiview(Models.Multiview.MultiViewOffReason offReason);

        void InitialGuideCloseCount(int count);

        void ExceptMultiview(Models.Multiview.MultiviewExceptionReason exceptionReason);

        /// <summary>
        /// sourceInfo defaults to null, so callers may report an app by its ID alone.
        /// </summary>
        void AddAppSourceToPreview(string appID, VirtualScreenContext.LaunchSourceInfo sourceInfo = null);

        void SendKPIChangeAppOrSourceId(string appOrSourceId);
    }
}
