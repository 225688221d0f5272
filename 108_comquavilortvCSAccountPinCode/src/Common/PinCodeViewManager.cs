/*
 * Shows the popup used when PIN attempts reach their limit, and classifies PIN method and action
 * strings against the Common_Data constants. The popup reports the user's choice only through the
 * caller's PageExitCB, while the classifiers are pure string comparisons. ActionType2PinType maps
 * action strings onto PIN method strings, and any action it does not match falls through to the
 * reset-setup method.
 */
using TxtRes = MyAccountTextResources.MyAccountTextResources;

using Tizen.Applications;

using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;


namespace com.quavilor.tv.CSAccount.PinCode.Common
{
    internal class PinCodeViewManager
    {
        /// <summary>
        /// Builds a two-button popup; the caller learns the outcome only through exitCB, which may
        /// be null, in which case nothing is reported.
        /// </summary>
        public static void ShowMoreThanSevenPopup(PageManager.PageExitCB exitCB)
        {
            SSOLogger.Start("");

            string pinDeletedMsg = TxtRes.Resources.TV_SID_ACCOUNT_CBSEP_PIN_DELETED_MAX_NUM_ATTEMP_MSG;
            string buttonResetPin = TxtRes.Resources.COM_TV_SID_ENTER_PASSWORD_KR_PIN;
            string buttonClose = TxtRes.Resources.COM_SID_CLOSE;

            var popup = new PopupView();
            popup.MessageText = pinDeletedMsg;
            popup.ButtonText = new string[] { buttonResetPin, buttonClose };
            popup.NeedResumeWhenPopupClose = true;

            // An auto-hidden popup is reported as BackKey, like Close, so callers see only two
            // outcomes: PINVerificationMax or BackKey.
            popup.CloseHandlerAfterAutoHide = (backType, popupInfo) =>
            {
                exitCB?.Invoke(ExitType.BackKey, "");
            };

            popup.PopupBackEvent = (backType, popupInfo) =>
            {
                SSOLogger.Info("MoreThanSevenPopup: PopupBackEvent call");
                // Button1 is the first ButtonText entry, the reset-PIN text, so reordering
                // ButtonText above would swap which choice maps to PINVerificationMax.
                if (PopupBack.IsButton1Click(backType)) // Reset PIN button
                {
                    SSOLogger.Info("Invoke PINVerificationMax");
                    exitCB?.Invoke(ExitType.PINVerificationMax, "");
                }
                else if (PopupBack.IsButton2Click(backType) || PopupBack.IsBackKeyOrTimeout(backType))  // Close Button or back key
                {
                    // Close, the back key and a timeout all produce the same BackKey exit, so the
                    // caller cannot tell them apart.
                    SSOLogger.Info("Invoke .XF86Back or Cancel");
                    exitCB?.Invoke(ExitType.BackKey, "");
                }
            };

            popup.CreatePopup();

            SSOLogger.End();
        }

        public static bool IsValidPINType(string strPINType)
        {
            // Accepts exactly the union of the setup, verify and MyAccount checks below, seven
            // method strings in all.
            return (strPINType == Common_Data.SSO_PIN_METHOD_SETUP_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_SSO_RESET_SETUP_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_SETUP_HIGH_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_SETUP_NACCOUNT_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_VERIFY_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_VERIFY_NACCOUNT_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_INTER_MYACCOUNT_E);
        }

        public static bool IsValidPINType4Setup(string strPINType)
        {
            // Includes the reset-setup method, which is also the fallback result of
            // ActionType2PinType.
            return (strPINType == Common_Data.SSO_PIN_METHOD_SETUP_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_SSO_RESET_SETUP_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_SETUP_HIGH_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_SETUP_NACCOUNT_E);
        }

        public static bool IsValidPINType4Verify(string strPINType)
        {
            return (strPINType == Common_Data.SSO_PIN_METHOD_VERIFY_E
                    || strPINType == Common_Data.SSO_PIN_METHOD_VERIFY_NACCOUNT_E);
        }

        public static bool IsValidPINType4MyAccount(string strPINType)
        {
            return (strPINType == Common_Data.SSO_PIN_METHOD_INTER_MYACCOUNT_E);
        }

        public static bool IsValidVerificationAction(string strVryAction)
        {
            // These are L_ACTION_* action strings, not SSO_PIN_METHOD_* method strings;
            // ActionType2PinType converts the first kind into the second.
            return (strVryAction == Common_Data.L_ACTION_PIN_VERIFY_ONLY
                    || strVryAction == Common_Data.L_ACTION_PIN_VERIFY_NACCOUNT
                    || strVryAction == Common_Data.L_ACTION_PIN_SETUP_ONLY
                    || strVryAction == Common_Data.L_ACTION_PIN_SETUP_HIGH
                    || strVryAction == Common_Data.L_ACTION_PIN_SETUP_NACCOUNT);
        }

        /// <summary>
        /// Maps each of the five actions accepted by IsValidVerificationAction onto its method; for
        /// example, L_ACTION_PIN_SETUP_HIGH becomes SSO_PIN_METHOD_SETUP_HIGH_E.
        /// </summary>
        public static string ActionType2PinType(string strPINActionType)
        {
            string strPINType;
            if (strPINActionType == Common_Data.L_ACTION_PIN_SETUP_ONLY)
            {
                strPINType = Common_Data.SSO_PIN_METHOD_SETUP_E;
            }
            else if (strPINActionType == Common_Data.L_ACTION_PIN_SETUP_HIGH)
            {
                strPINType = Common_Data.SSO_PIN_METHOD_SETUP_HIGH_E;
            }
            else if (strPINActionType == Common_Data.L_ACTION_PIN_SETUP_NACCOUNT)
            {
                strPINType = Common_Data.SSO_PIN_METHOD_SETUP_NACCOUNT_E;
            }
            else if (strPINActionType == Common_Data.L_ACTION_PIN_VERIFY_ONLY)
            {
                strPINType = Common_Data.SSO_PIN_METHOD_VERIFY_E;
            }
            else if (strPINActionType == Common_Data.L_ACTION_PIN_VERIFY_NACCOUNT)
            {
                strPINType = Common_Data.SSO_PIN_METHOD_VERIFY_NACCOUNT_E;
            }
            else
            {
                // Any other input, including null or an action rejected by
                // IsValidVerificationAction, becomes the reset-setup method, so callers that need
                // to reject unknown actions must check them first.
                strPINType = Common_Data.SSO_PIN_METHOD_SSO_RESET_SETUP_E;
            }
            return strPINType;
        }
    }
}
