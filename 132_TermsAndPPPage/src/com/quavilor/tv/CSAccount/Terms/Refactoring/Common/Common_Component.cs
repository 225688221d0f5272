/*
 * Shows the error popup for a failed server request, and defines the detail view heights and the
 * click callback type used by the content widgets.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using System;

namespace com.quavilor.tv.CSAccount.Terms.Refactoring.Common
{
    public static partial class Common_Component
    {
        /// <summary>
        /// Hides any loading view first, then shows an error popup with one button. On back, the
        /// app exits when no terms view focus was saved and isLauncherInner is false; otherwise the
        /// saved focus is cleared.
        /// </summary>
        public static void CreateInvalidRequestPopup()
        {
            SSOLogger.Start("");

            global::CSAccount.Common_Util.Widget.SSOLoading.HideLoadingView();

            PopupView popupView = new PopupView(PopupLevel.Error);
            popupView.MessageText =  MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH;
            popupView.ButtonText = new String[] { MyAccountTextResources.MyAccountTextResources.Resources.SID_OK };
            popupView.BackFocusView = backFocusView;
            popupView.PopupBackEvent = delegate (PopupBackEventType backType, PopupView popupInfo)
            {
                SSOLogger.Start("");

                if (TermsNavigator.Instance.termsViewLastFocus == null && !isLauncherInner)
                {
                    SSOLogger.Err("ErrorPopup Terminate!");

                    SSOUtil.AppExit(false);

                    return;
                }

                TermsNavigator.Instance.termsViewLastFocus = null;

                SSOLogger.End();
            };

            popupView.CreatePopup();

            SSOLogger.End();
        }
    }

    public enum DetailViewHeight
    {
        /// <summary>
        /// Normal evaluates to 61 and Agreement to 48; CreateScrollBar subtracts 3 from these
        /// values.
        /// </summary>
        Normal = 261 - 200,
        Agreement = 208 - 160,

        // The same values under the other names the account app uses.
        Height61 = Normal,
        Height48 = Agreement,
    }

    public delegate void detailViewFunc();
}
