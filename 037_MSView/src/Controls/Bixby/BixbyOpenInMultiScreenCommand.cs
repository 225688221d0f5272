/*
 * Opens a store app inside multi-view by voice. The app's record is resolved from its store ID,
 * and the app's metadata must allow multi-view. The requested position or size is then checked
 * against the pending or current state. When a request is accepted, the app is allocated to the
 * MV_LEFT screen, preferring the app's native ID over its app ID. Unsupported combinations return
 * failure JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.Bixby;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;
using MSView.Models.AppInfo;
using MSView.Controls.AppInfo;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;

namespace MSView.Controls.Bixby
{
    class BixbyOpenInMultiScreenCommand : BixbyCommandBase
    {
        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error();

            string screenPosition = e.Parameters?.GetItem<string>(BIXBY_PARAM_SCREENPOSITION);
            string storeId = e.Parameters?.GetItem<string>(BIXBY_PARAM_STORE_ID);

            AppDB appDB = new AppDB();

            // When the store ID is unknown, an empty string is returned rather than the failure
            // JSON used by the other checks.
            DownloadableApp downloableAppInfo = appDB.GetDownloadableApp(storeId);
            if (downloableAppInfo == null)
            {
                FSLogger.Error("Fail to get downloableAppInfo item:[" + storeId + "]");
                return string.Empty;
            }

            FSLogger.Error("screenPosition " + screenPosition + " item " + storeId + " AppId " + downloableAppInfo.AppId + " NativeID " + downloableAppInfo.NativeID);

            AppMetadata appMetadata = AppInformationDataManager.GetInstance().GetAppMetaData(downloableAppInfo.AppId);
            // Both a missing metadata record and a false MultiViewSupport flag lead to the same
            // failure.
            if (appMetadata == null || !appMetadata.MultiViewSupport)
            {
                FSLogger.Error("Meta is null or this app does not support multiview");
                return MakeFailureJson("FAILURE");
            }

            MVState nextState = null;

            // The pending next state wins over the current one, so the layout being entered
            // decides which positions are allowed.
            nextState = StateMachineControl.GetInstance().GetNextMVState();
            if (nextState == null)
            {
                nextState = StateMachineControl.GetInstance().GetCurMVState();
            }
            if (nextState == null)
            {
                FSLogger.Error("MVState is null");
                return MakeFailureJson("FAILURE");
            }

            string launchAppID = "";
            // An empty NativeID falls back to the downloadable app ID. For example, NativeID ""
            // with AppId "X" launches "X".
            if (downloableAppInfo.NativeID != "")
            {
                FSLogger.Error("Native is Not NULL");
                launchAppID = downloableAppInfo.NativeID;
            }
            else
            {
                FSLogger.Error("Native is NULL");
                launchAppID = downloableAppInfo.AppId;
            }

            // In landscape, "left" allocates to MV_LEFT. In other rotations, "left" and "right"
            // fall through to the size checks and then fail.
            if ( screenPosition == BIXBY_VALUE_LEFT && nextState.GetDeviceRotationType() == DeviceRotationType.Landscape ) {
                FSLogger.Error();
                AppAllocatorControl.GetInstance().AllocRequest(MVScreenPosition.MV_LEFT, launchAppID);
            }
            else if ( screenPosition == BIXBY_VALUE_RIGHT && nextState.GetDeviceRotationType() == DeviceRotationType.Landscape ) {
                FSLogger.Error();
                return MakeFailureJson("FAILURE");
            }
            else if ( screenPosition == BIXBY_VALUE_BIG ) {
                if ( nextState.GetLayoutSizeType() == LayoutSizeType.LS ) {
                    FSLogger.Error();
                    AppAllocatorControl.GetInstance().AllocRequest(MVScreenPosition.MV_LEFT, launchAppID);
                }
                else {
                    FSLogger.Error();
                    return MakeFailureJson("FAILURE");
                }
            }
            else if ( screenPosition == BIXBY_VALUE_SMALL ) {
                if ( nextState.GetLayoutSizeType() == LayoutSizeType.SL ) {
                    AppAllocatorControl.GetInstance().AllocRequest(MVScreenPosition.MV_LEFT, launchAppID);
                }
                else {
                    return MakeFailureJson("FAILURE");
                }
            }

            else {
                return MakeFailureJson("FAILURE");
            }

            // Success is reported once the allocation request has been made, without waiting for
            // the app to appear.
            return MakeSuccessJson();
        }
    }
}
