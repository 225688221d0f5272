namespace CSAccount.Common_Util.Widget
{
    /// <summary> popup button type enum </summary>
    public enum PopupType
    {
        /// <summary> Default Popup type, title 1 button ok </summary> 
        Default,
        /// <summary> Popup of text synchronized initialization popup$(201) </summary> 
        [Remark("201")]
        TermsAgree201,
        /// <summary> Popup of text synchronized initialization popup$(202)</summary>
        [Remark("202")]
        TermsAgree202,
        /// <summary> Popup of text synchronized initialization popup$(203)</summary>
        [Remark("203")]
        TermsAgree203,

        /// <summary> Blocking and Password change and Sign-In, title 1 button ok </summary> 
        BlockResetPasswd,
        /// <summary> Password change and Sign-In, title 1 button ok </summary> 
        ResetPasswdAndLogin,
        /// <summary> This device has been removed password change, and the new password, title 1 button ok </summary> 
        RemoveAccount,
        /// <summary> Register the new account, title 1 button ok </summary> 
        RemoveAccountAndSignUp,
        /// <summary> Sign-In in the current Device, title 1 button ok </summary> 
        RemoveAccountAndSignin,
        /// <summary> After changing the password, this device has been removed, title 1 button ok </summary> 
        PwdChangedRemoveOrResignin,
        /// <summary> Internet connectivity issues, title 1 button ok </summary> 
        InternetError,
        /// <summary> Wi-Fi setup, title 1 button ok </summary> 
        WirelessDisconnet,
        /// <summary> Unable to save, title 1 button ok </summary> 
        CNIL,
        /// <summary> Login failed number over 5, need login again, title 1 button ok </summary> 
        SigninAgain,
        /// <summary> ID->OR slash back, Log-In failed more than five times, title 2 button 1 button OK, button 2 CANCEL  </summary> 
        ErrorIDOrPassword,
        /// <summary> Login failed number over 5, title 2 button 1 button OK, button 2 YES  </summary> 
        ConsecutiveLoginFailed,
        /// <summary> "Other sign-in methods popup, more than 3 repetitions, 2-step verification", titel popup, 2-step verification Popup</summary>
        UseAnotherAccount2FA,
        /// <summary> 2-signed verification user code parameters need to be updated, the title 1 button ok </summary> 
        RefreshRemoteLoginUserCode,
        /// <summary> Sign-In method, title 3 button 1. Identify the child's account with the kids to use the Services 2. Identify your child's account 3.Cancel </summary> 
        SigninWithChildAccount,

        // Names the account app uses beyond the ones above.
        AccountLoggedResetPwdNotice,
        AccountNotSignIn_retryWith_RemoteLogin,
        BackToSignInPage2FA,
        MktAgree,
        NeedTvReset,
        NoNetworkUseRetry,
        SSOErrorAccountBlocked,
        SSOErrorAccountBlockedMildLevel,
        TYPE_ALPHA_1_2_3,
        TYPE_ALPHA_1_3_1,
        TYPE_NEW_1_3_1,
        TfaAgree,
        Type_1_2_0,
        Type_1_2_1,
        Type_1_2_2,
        Type_1_2_3,
        Type_1_2_4,
        Type_1_2_5,
        VvmAgree,

        // A wrong password (code 105): the sign-in page handles it as Type_1_2_0, the password
        // verification page under this name.
        VerificationIncorrect = Type_1_2_0,
    }
}
