/*
 * Handles the server reply to a logout request and, when the reply calls for it, removes the
 * logged-in account. LogoutFuncCB first filters out request-level failures and then parses the
 * reply. IsRemoveState decides from the stat and error code whether to remove the account.
 * DoRemove sends the remove request and then either returns to the account list or exits the app.
 * Every path through these methods hides the loading view before it shows a popup or leaves the
 * page.
 */
using System;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using com.quavilor.tv.CSAccount.MyAccount.My_Account_ViewModel;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources.MyAccountTextResources;
using Tizen.NUI;

using Tizen.Applications;
using static CSAccount.Common_Util.SSOServerResponse;

namespace com.quavilor.tv.CSAccount.MyAccount.My_Account_Model
{
    public static class MyAccountModel
    {
        public static void LogoutFuncCB(string cbName, string response, int returnCode = 0)
        {
            SSOLogger.Start();
            SSOLogger.Err(response);
            // These three request error markers are compared before any parsing. They show a
            // network-error popup and return, so no removal is tried.
            if (response.Equals(Common_Data.HTTPREQUEST_NETWORKERROR) ||
                response.Equals(Common_Data.HTTPREQUEST_INVALIDOPERATION) ||
                response.Equals(Common_Data.HTTPREQUEST_ARGUMENTNULL))
            {
                SSOLoading.HideLoadingView();
                PopupView popView = new PopupView(PopupLevel.System);
                popView.MessageText = Resources.COM_TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN_KR_17;
                popView.ButtonText = new string[] { Resources.SID_OK };
                popView.CreatePopup();
                SSOLogger.End();
                return;
            }

            // A reply that cannot be parsed gives null; it removes nothing and shows the common
            // error popup.
            RestResponse restResponse = ResponseBase<RestResponse>.GetResult(response);
            bool needRemove = false;
            if (restResponse != null)
            {
                // Error is read null-conditionally, so a reply with no error object passes a null
                // code. For example, stat "ok" with no error still leads to removal.
                needRemove = IsRemoveState(restResponse.Stat, restResponse.Error?.Code);
            }

            if (needRemove)
            {
                DoRemove();
            }
            else
            {
                // This branch is reached only when no removal is needed. A "fail" stat with any
                // other code shows the tech-error popup with the code in parentheses, for example
                // "(105)" for code 105.
                if(restResponse?.Stat == "fail")
                {
                    SSOLogger.Err("err code: " + restResponse?.Error?.Code + " msg: " + restResponse?.Error?.Msg);

                    SSOLoading.HideLoadingView();
                    PopupView popView = new PopupView(PopupLevel.System);
                    popView.MessageText = Resources.TV_SID_IME_EXPERIENCING_SOME_TECH_TRY + " (" + restResponse?.Error?.Code + ")";
                    popView.ButtonText = new string[] { Resources.SID_OK };
                    popView.CreatePopup();
                    SSOLogger.End();
                    return;
                }
                // Any other stat, or a reply that could not be parsed, falls back to the common
                // error popup.
                SSOLoading.HideLoadingView();
                SSOPopupUtil.ShowCommonErrPopup();
            }

            SSOLogger.End("response state: " + restResponse?.Stat);
        }
        /// <summary>
        /// Returns true for stat "ok", or for stat "fail" with error code "103" or "107". Codes are
        /// compared as strings, so a null code never matches.
        /// </summary>
        private static bool IsRemoveState(string strState, string strErrCode)
        {
            SSOLogger.Start("state: " + strState + " errCode: " + strErrCode);
            if (strState == "ok" || 
                (strState == "fail" && strErrCode == "103") ||
                (strState == "fail" && strErrCode == "107"))
            {
                SSOLogger.End("Need to Remove");
                return true;
            }
            SSOLogger.End("Don't need to Remove");
            return false;
        }
        private static void DoRemove()
        {
            SSOLogger.Start();
            // An exception from the remove request or from parsing its result is caught below and
            // shown as the common error popup, so it does not escape the callback.
            try
            {
                //error handlng in trycatch, not included in function return
                string strRemove = RequestManager.AccountRemove(MyAccountViewModel.LoginAccountId);
                SSOLogger.Info(strRemove);

                ActionResultFromWrapper actionResult = ActionResultFromWrapper.GetResult(strRemove);
                // A null parse result compares as not equal to 0. An unreadable reply is therefore
                // handled as a failure, like any non-zero result.
                if (actionResult?.result != 0)
                {
                    SSOLogger.Err("result is not success");
                    SSOLoading.HideLoadingView();
                    SSOPopupUtil.ShowCommonErrPopup();
                    SSOLogger.End();
                    return;
                }

                SSOLoading.HideLoadingView();
                MyAccountViewModel.ReplyMyAccountExitType(Common_Data.REMOVE_ACCOUNT, "Return");

                SSOKPILog.Instance.SendEventLog(KPIEventCategory.RemoveAccount, "Y");
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.Account, KPIConst.MYACCOUNTREMOVE);
                // When the page was launched from the account list, it goes back there with
                // ExitType.Remove and raises EVENT_ACCOUNT_REMOVED. Otherwise it reports the
                // removal and exits the app.
                if (MyAccountViewModel.IsLaunchInAccountListLocal == true)
                {
                    PageManager.Instance.Back(null, ExitType.Remove, "");//to account list, it will find a new
                    EventMediator.Trigger(SSOEvent.EVENT_ACCOUNT_REMOVED, null);
                }
                else
                {
                    MyAccountViewModel.ReplyMyAccountExitType(Common_Data.REMOVE_ACCOUNT, "Return");
                    SSOUtil.AppExit(false);
                }
                // This return skips the End log at the bottom, which runs only after the catch
                // block.
                return;
            }
            catch (Exception e) {
                SSOLogger.Err(e.Message);
                SSOLoading.HideLoadingView();
                SSOPopupUtil.ShowCommonErrPopup();
            }
            SSOLogger.End();
        }
    }
}
