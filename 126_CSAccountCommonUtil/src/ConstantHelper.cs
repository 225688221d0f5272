/*
 * Defines the shared enums the account modules use for launch targets and launch status, login and
 * two-step methods, page ids and layout templates, KPI event and page codes, and network state.
 * Many members carry a Remark attribute holding a string, and several enums give one value extra
 * names through explicit initializers. Such names are equal values: they compare equal, only one
 * of them can be a case label in a single switch, and ToString on that value returns just one of
 * the names. A member with no initializer takes the previous member's value plus one, so where a
 * new member is placed decides its number.
 */
namespace CSAccount.Common_Util
{
    /// <summary>
    /// Module name
    /// </summary>
    public enum ModuleLauncher
    {
        /// <summary>
        /// Launch targets are numbered 0 to 21 by position, and default(ModuleLauncher) is
        /// MyAccount (0), not None (21), so an unset field reads as MyAccount.
        /// </summary>
        [Remark("MyAccount")]
        MyAccount,
        /// <summary>
        /// My_Account has its own value (1) but the same Remark as MyAccount, so code keyed on the
        /// Remark treats the two alike while code keyed on the value does not.
        /// </summary>
        [Remark("MyAccount")]
        My_Account,
        [Remark("Terms")]
        Terms,
        [Remark("Verification")]
        Verification,
        [Remark("EditProfile")]
        EditProfile,
        [Remark("PinCode")]
        PinCode,
        [Remark("AccountList")]
        AccountList,
        [Remark("MainBenefit")]
        MainBenefit,
        [Remark("Signin")]
        Signin,
        [Remark("SigninDone")]
        SigninDone,
        /// <summary>
        /// The four remote-login members, values 10 to 13, all carry the Remark RemoteLogin.
        /// </summary>
        [Remark("RemoteLogin")]
        RemoteLoginQR_Create,
        [Remark("RemoteLogin")]
        RemoteLoginQR_Signin,
        [Remark("RemoteLogin")]
        RemoteLoginWeb_Create,
        [Remark("RemoteLogin")]
        RemoteLoginWeb_Signin,
        [Remark("SSO2FA")]
        SSO2FA,
        /// <summary>
        /// The Remark TVRegister differs from the member name, so the name and the Remark give
        /// different strings for value 15.
        /// </summary>
        [Remark("TVRegister")]
        TVRegistration,
        /// <summary>
        /// Personal_Setting has no Remark attribute and takes value 16 by position.
        /// </summary>
        Personal_Setting,
        [Remark("SetupSmartHub")]
        SetupSmartHub,
        [Remark("RemoteLoginPartial")]
        RemoteLoginPartial,
        [Remark("MyAccountPartial")]
        MyAccountPartial,
        [Remark("AccountListPartial")]
        AccountListPartial,
        /// <summary>
        /// None is last at 21, so inserting a member before it shifts None's number.
        /// </summary>
        None
    }

    /// <summary>
    /// Launch states run DEFAULT (0) to SKIP (7), and DEFAULT is also the value of an unset field.
    /// </summary>
    public enum ModuleLaunchStatus
    {
        DEFAULT,
        ERRORPARAM,
        LOADING,
        RUNNING,
        NONEEDCHECK,
        COMPLETE,
        NETWORKERROR,
        SKIP
    }

    public enum LoginAuthType
    {
        /// <summary>
        /// Values run by position: AUTHCODE 0, PASSWD 1, USERTOKEN 2, UNKNOW 3.
        /// </summary>
        ISSO_LOGIN_AUTH_AUTHCODE,    //auth code auth type
        ISSO_LOGIN_AUTH_PASSWD,      //password auth type
        ISSO_LOGIN_AUTH_USERTOKEN,   //return user valid token type
        ISSO_LOGIN_AUTH_UNKNOW,

        // The same values under the other names the account app uses.
        PSWD = ISSO_LOGIN_AUTH_PASSWD,
        /// <summary>
        /// PSWD, NORMAL and Pw_success are all 1, so one switch may name only one of them. A member
        /// added after BYPASS_ISA with no initializer would be 3 and equal UNKNOW.
        /// </summary>
        NORMAL = ISSO_LOGIN_AUTH_PASSWD,
        Pw_success = ISSO_LOGIN_AUTH_PASSWD,
        eRemoteLogin = ISSO_LOGIN_AUTH_AUTHCODE,
        BYPASS_ISA = ISSO_LOGIN_AUTH_USERTOKEN,
    }

    public enum MethodOf2FA
    {
        /// <summary>
        /// BackupCode is 0, SMS 1 and Device 2, and the aliases below reuse these values.
        /// </summary>
        BackupCode,
        SMS,
        Device,

        // The same methods under the other names the account app uses, and the other methods it names.
        Backup = BackupCode,
        Sms = SMS,
        MOBILE = SMS,
        PUSH = Device,
        /// <summary>
        /// EMAIL has no initializer, so it follows PUSH (2) and gets 3. Email equals it, and Voice,
        /// following Email, gets 4. Moving EMAIL would change its number.
        /// </summary>
        EMAIL,
        Email = EMAIL,
        Voice,
    }

    /// <summary>
    /// Launching PIN status
    /// </summary>
    public enum PINLaunchSate
    {
        /// <summary>
        /// default(PINLaunchSate) is PIN_LAUNCH_DEFAULT (0).
        /// </summary>
        PIN_LAUNCH_DEFAULT,
        PIN_LAUNCH_USERINFO,
        PIN_LAUNCH_SHOWVIEW,

        // The same values under the other names the account app uses.
        Idle = PIN_LAUNCH_DEFAULT,
        Processing = PIN_LAUNCH_USERINFO,
        Launched = PIN_LAUNCH_SHOWVIEW,
    }

    /// <summary>
    /// Templates are numbered by position from StackUp1_1 (0) to VTab (10). StackUp1_1 to
    /// StackUp1_3, StackUp1_2_B and StackUp1_2_C share the Remark StackUp1, and the four StackUp3
    /// variants share StackUp3.
    /// </summary>
    public enum PageTemplateType
    {
        //general
        [Remark("StackUp1")]
        StackUp1_1, //One button one view
        [Remark("StackUp1")]
        StackUp1_2, //Two buttons one view
        [Remark("StackUp1")]
        StackUp1_3, //Three buttons one view
        [Remark("StackUp3")]
        StackUp3, //layout 3
        [Remark("StackUp3")]
        StackUp3_C, //Circle pic(600/3: 3 per line)
        [Remark("StackUp3")]
        StackUp3_C_1, //Circle pic(600/3: 3 per line)
        [Remark("StackUp3")]
        StackUp3_C_2, //Circle pic(600/3: 3 per line.)
        [Remark("StackUp1")]
        StackUp1_2_B, //Two buttons one view with larger text
        [Remark("StackUp1")]
        StackUp1_2_C, //Two buttons one view with larger/checkbox text

        //runstone and detail
        [Remark("Partial")]
        Partial, //for runstone(vertical list view)
        [Remark("VTab")]
        VTab, //for detailview(vertical tab view),

        // The same values under the other names the account app uses.
        // (each with its target's Remark: the template is chosen by the Remark of the name the
        // value prints as)
        [Remark("StackUp1")]
        Regular = StackUp1_1,
        /// <summary>
        /// Regular, PAGE_TEMPLATE_TYPE_BASE and _LayoutStackUpDefaultType all equal StackUp1_1 (0),
        /// and _LayoutScrollButtonCenterButtonType equals StackUp1_2 (1). A member appended after
        /// it with no initializer would be 2 and equal StackUp1_3.
        /// </summary>
        [Remark("StackUp1")]
        PAGE_TEMPLATE_TYPE_BASE = StackUp1_1,
        [Remark("StackUp1")]
        _LayoutStackUpDefaultType = StackUp1_1,
        [Remark("StackUp1")]
        _LayoutScrollButtonCenterButtonType = StackUp1_2,
    }

    /// <summary>
    /// TwoStepBack is 0 and TwoStepResetPwd is 1. Backpage and BackToSignin are both 0, so the
    /// value alone cannot tell them apart.
    /// </summary>
    public enum TwoStepBackStatus
    {
        TwoStepBack,
        TwoStepResetPwd,

        // The same values under the other names the account app uses.
        Backpage = TwoStepBack,
        BackToSignin = TwoStepBack,
        Resetpwd = TwoStepResetPwd,
    }

    /// <summary>
    /// Page ids run from eNone (0) to eAccountRolePage (26), and the further names from Account
    /// (27) to ePRELOAD_ONLY_PAGE (46). Inserting a member in the middle renumbers every implicit
    /// member after it.
    /// </summary>
    public enum ModulePages
    {
        eNone,
        eVerification,
        eEmailVerification,
        eMyAccount,
        eAccountList,
        eEditProfile,
        eSelectProfilePic,
        eMainBenefitPage,
        eSigninPage,
        eRemoteLoginQRPage,
        eRemoteLoginWebPage,
        eSigninDonePage,
        e2FASMSPage,
        e2FADevicePage,
        e2FABackUpPage,
        eTVRegistration,
        eTermsView,
        eRunstoneView,
        eDetailView,
        ePopupView,
        ePinSetup,
        ePinVerify,
        eRemoteLoginPartial,
        eAccountListPartial,
        eMyAccountPartial,
        eMyAccountDetailPartial,
        eAccountRolePage,

        // The other pages and page roles the account app names.
        Account,
        Agreement,
        DummyHubView2,
        DummyView,
        LegalPageInfo,
        LifeTimeAccountScreen,
        MainView,
        MULTI_EMAIL,
        MULTI_VOICE,
        PIN_PAGE,
        Protrait_Hub,
        REGISTERED_PAGE_URL,
        ROOT_PAGE,
        SELF,
        SignInDonePin,
        TERMS_COMMON,
        VerificationPinPassword,
        Welcome_Page,
        eOOBE_MARKET_PAGE,
        ePRELOAD_ONLY_PAGE,

        // The same pages under the other names the account app uses (one page, one value:
        // PageManager finds a page by its value).
        None = eNone,
        /// <summary>
        /// None, NONE, NOPAGE and Default are all 0, the same as an unset ModulePages.
        /// </summary>
        NONE = eNone,
        NOPAGE = eNone,
        Default = eNone,
        Verification = eVerification,
        PasscodeVerification = eEmailVerification,
        MyAccount = eMyAccount,
        MY_ACCOUNT_HOME = eMyAccount,
        AccountList = eAccountList,
        AccountListPage = eAccountList,
        ID_PAGE_ACCOUNT_LIST = eAccountList,
        EDITPROFILEPAGE = eEditProfile,
        MAIN_BENEFIT = eMainBenefitPage,
        MainBenefitPage = eMainBenefitPage,
        SignInLanding = eSigninPage,
        Portrait_RemoteLoginVerticalPage = eRemoteLoginQRPage,
        RemoteLoginPage = eRemoteLoginQRPage,
        Portrait_RemoteLoginWebPage = eRemoteLoginWebPage,
        SigninDone = eSigninDonePage,
        MULTI_SMS = e2FASMSPage,
        TV_REGISTER = eTVRegistration,
        RegistrationPage = eTVRegistration,
        TERMS_LAUNCHER = eTermsView,
        /// <summary>
        /// TERMS_LAUNCHER, TERMS_POPUP and TermsUpdate_Page all equal eTermsView (16).
        /// </summary>
        TERMS_POPUP = eTermsView,
        TermsUpdate_Page = eTermsView,
        EXTERNAL_TERMS_CONTENT = eRunstoneView,
        TERMS_PRIVACY_POLICY_POPUP = eDetailView,
        Common_Popup = ePopupView,
        PinCodeSetup = ePinSetup,
        PinCodeSetupV4 = ePinSetup,
        PINCodeSetupPage = ePinSetup,
        PinCodeVerify = ePinVerify,
        /// <summary>
        /// InputPinPopup takes eVerification's value (1), not ePinVerify's (21).
        /// </summary>
        InputPinPopup = eVerification,

        // The same values under the other names the account app uses.
        PasswordPage = eVerification,
    }

    /// <summary>
    /// The number in each name is a label, not the value: EV005 is 4 and PG001 is 32. Values run 0
    /// to 51 in order of declaration, and each Remark carries a separate string.
    /// </summary>
    public enum KPIEventCategory
    {
        [Remark("KPI_EV_NULL")]
        KPI_EV_NULL = 0,

        //CS Event
        [Remark("EV_SIGN_IN")]
        EV001 = 1,

        [Remark("EV_CANCEL_SIGN_IN")]
        EV002 = 2,

        [Remark("EV_RESET_PW")]
        EV003 = 3,

        [Remark("EV_SIGN_OUT")]
        EV005 = 4,

        [Remark("EV_TRY_EDIT_PROFILE")]
        EV006 = 5,

        [Remark("EV_VIEW_PAYINFO")]
        EV007 = 6,

        [Remark("EV_CLOUD_SERVICE")]
        EV008 = 7,

        [Remark("EV_TRY_REMOVE_AC")]
        EV009 = 8,

        [Remark("EV_REMOVE_AC")]
        EV010 = 9,

        [Remark("EV_VIEW_TNC")]
        EV011 = 10,

        [Remark("EV_EDIT_PROFILE_DONE")]
        EV012 = 11,

        [Remark("EV_CANCEL_EDIT_PF")]
        EV013 = 12,

        [Remark("EV_2FA_SENTSMS")]
        EV014 = 13,

        [Remark("EV_RCU_SIGNIN")]
        EV019 = 14,

        [Remark("EV_TRY_WEBSITE")]
        EV020 = 15,

        [Remark("EV_OOBE_AC_EXIT")]
        EV021 = 16,

        [Remark("EV_OOBE_AC_MAIN_SKIP")]
        EV022 = 17,

        [Remark("EV_BACKUP")]
        EV023 = 18,

        [Remark("EV_PRIVACY")]
        EV024 = 19,

        [Remark("EV_MYACC_MENU")]
        EV025 = 20,

        [Remark("EV_TRY_SET_PICTURE")]
        EV027 = 21,

        [Remark("EV_CHOOSE_PICTURE")]
        EV028 = 22,

        [Remark("EV_CHOOSE_PICTURE_CANCEL")]
        EV029 = 23,

        [Remark("EV_WEB_SIGNIN_CANCEL")]
        EV030 = 24,

        [Remark("EV_TVREGI")]
        EV031 = 25,

        [Remark("EV_EMAILVER_EXIT")]
        EV032 = 26,

        [Remark("EV_EMAILVER_WAITING")]
        EV033 = 27,

        [Remark("EV_EMAILVER_OK")]
        EV034 = 28,

        /// <summary>
        /// EV043 (29) carries the same Remark as EV014 (13), so the Remark string alone does not
        /// tell the two apart.
        /// </summary>
        [Remark("EV_2FA_SENTSMS")]
        EV043 = 29,

        [Remark("EV_2FA_SENTPUSH")]
        EV044 = 30,

        [Remark("INVAILID_PINPOPUP")]
        EV062 = 31,

        //Page event
        [Remark("CS_SETTINGS")]
        PG001 = 32,

        [Remark("CA_SETTINGS")]
        PG002 = 33,

        [Remark("PN_PAGE")]
        PG003 = 34,

        /// <summary>
        /// PG005 here is 35, while KPIPageCategory.PG005 is 5 with the same Remark, so a numeric
        /// cast between the two enums lands on a different member.
        /// </summary>
        [Remark("PG_MYACCOUNT")]
        PG005 = 35,

        [Remark("PG_SA_OOBE_ACCOUNT")]
        PG013 = 36,

        [Remark("PG_REQ_TVREGI")]
        PG017 = 37,

        [Remark("PG_TVREGI_RESULT")]
        PG019 = 38,

        [Remark("PG_CSCA")]
        PG020 = 39,

        [Remark("PG_QR_SIGNIN")]
        PG021 = 40,

        [Remark("PG_URL_SIGNIN")]
        PG022 = 41,

        [Remark("PG_RCU_SIGNIN")]
        PG023 = 42,

        [Remark("PG_2FA_RESULT")]
        PG040 = 43,

        [Remark("PG_2FA_CODERESULT")]
        PG041 = 44,

        [Remark("PG_2FA_PUSHREQUIRED")]
        PG042 = 45,

        [Remark("PG_2FA_PUSH_RESULT")]
        PG045 = 46,

        [Remark("PG_2FA_SMSREQUIRED")]
        PG049 = 47,

        [Remark("PG_SETUP_PIN")]
        PG062 = 48,

        [Remark("PG_VERIFY_PIN")]
        PG063 = 49,

        [Remark("SIGNIN_BENEFIT_NUDGE")]
        PG070 = 50,

        [Remark("PG_REAGREE_NOTI")]
        PG072 = 51,

        /// <summary>
        /// KPI_EV_MAX takes 52 by position, one above PG072 (51).
        /// </summary>
        [Remark("KPI_EV_MAX")]
        KPI_EV_MAX,

        // Names the account app uses beyond the ones above.
        ACCOUNTINFO,
        /// <summary>
        /// These names continue from KPI_EV_MAX, so ACCOUNTINFO is 53, Account 54 and so on. All of
        /// them lie above KPI_EV_MAX, so a check that uses it as the upper bound leaves them out.
        /// </summary>
        Account,
        BUTTON,
        CATEGORY_AGREE_AND_SIGNIN,
        CUSTOMER_NOT_FIND,
        CUSTOMER_NOT_VERIFIED,
        ENTER_PAGE,
        EVENT_VERIFY_CANCEL,
        EVENT_VERIFY_FAIL,
        EVENT_VERIFY_SUCCESS,
        EXIT_PAGE,
        EnterPin,
        LOGIN_RESULT_EV001,
        LOG_VALUE_ADD_ACCOUNT,
        LOG_VALUE_ADD_BACKUP,
        LOG_VALUE_ADD_PAYMENTINFO,
        LOG_VALUE_ADD_POPUP_BACK,
        LOG_VALUE_ADD_POPUP_TERMS_UPDATED,
        LOG_VALUE_ADD_PROFILE,
        LOG_VALUE_ADD_REGISTRATION,
        LOG_VALUE_ADD_SO,
        LOG_VALUE_ADD_SYNCINTERNET,
        LOG_VALUE_ADD_TERMS,
        MyAccountApp,
        OOBE,
        OOBE_SEND_CODE,
        OOBE_TWO_FACTOR_DETAIL_SCREEN_ENTER,
        PAGE_EXIT,
        PRELOAD_SIGNOUT_ACCOUNT,
        Page,
        Page2FAVerifyBackup,
        PreloadLeavePage,
        RESET_NOTICE,
        RemoteLogin,
        RemoteLoginMode,
        RemoveAccount,
        SELECT,
        SHOWPOPUP,
        SIGNINCOMPLETED,
        SKIP,
        STATUS_CHANGE,
        TWO_STEP_METHOD_PAGE_GALAXY_DEVICE,
        TWO_STEP_METHOD_PAGE_MESSAGE,
        Verification,
        eEV001,
        eRLOSD,
        eRLWebLog,
        kpiCode,
        kpiTwoFACheckState,
    }

    /// <summary>
    /// Values run 0 to 17 and KPI_PG_MAX takes 18. The number after PG is a label here too: PG013
    /// is 10.
    /// </summary>
    public enum KPIPageCategory
    {
        [Remark("KPI_PG_NULL")]
        KPI_PG_NULL = 0,

        [Remark("PG_SA_NO_ACCOUNT")]
        PG001 = 1,

        [Remark("PG_SA_SIGNED_IN_SUC")]
        PG002 = 2,

        [Remark("PG_SA_SIGNEDOUT")]
        PG003 = 3,

        [Remark("PG_SEL_ID_OR_SIGNIN")]
        PG004 = 4,

        [Remark("PG_MYACCOUNT")]
        PG005 = 5,

        [Remark("PG_EDIT_PROFILE")]
        PG006 = 6,

        [Remark("PG_2FA_REQUIRED")]
        PG007 = 7,

        [Remark("PG_2FA_RESULT")]
        PG008 = 8,

        [Remark("PG_2FA_CODE")]
        PG009 = 9,

        [Remark("PG_SA_OOBE_ACCOUNT")]
        PG013 = 10,

        [Remark("PG_SET_PROFILE_PICTURE")]
        PG014 = 11,

        [Remark("PG_WEB_SIGNIN")]
        PG015 = 12,

        [Remark("PG_TV_REGI")]
        PG016 = 13,

        [Remark("PG_REQ_TVREGI")]
        PG017 = 14,

        [Remark("PG_EMAIL_VERIFY")]
        PG018 = 15,

        [Remark("PG_TVREGI_RESULT")]
        PG019 = 16,

        [Remark("PG_CSCA")]
        PG020 = 17,


        [Remark("KPI_PG_MAX")]
        KPI_PG_MAX,
    }

    /// <summary>
    /// Page type
    /// </summary>
    public enum KPIPageType
    {
        /// <summary>
        /// Values are explicit, 0 to 2, so SCREEN_TYPE is the default.
        /// </summary>
        SCREEN_TYPE = 0,

        POPUP_TYPE = 1,

        NONE_TYPE = 2,
    }

    public enum NetworkStatus
    {
        /// <summary>
        /// Every value is explicit, so member order does not affect numbers. Checking (0) is the
        /// default, the wired states are 1 and 2, and the Wi-Fi states are 5 to 8.
        /// </summary>
        Checking = 0,

        //Wire
        WireConnected = 1,
        WireConnectedNoAccess = 2,

        //Cellular
        CellularConnected = 3,

        //Disconnected
        Disconnected = 4,

        //Wi-Fi Level 2 higher
        WifiVeryWeakConnected = 5,
        WifiConnected = 6,

        //Wi-Fi
        WifiNoSignal = 7,
        WifiNoAccess = 8,
    }

    public enum NetworkStatusForErrorPopup
    {
        /// <summary>
        /// Connected and None are both 0, so a fresh value of this type reads as either name.
        /// </summary>
        None = 0,
        Disconnected = 1,
        WifiNotEnabled = 2,
        NetworkUnabled = 3,

        // The same values under the other names the account app uses.
        Connected = None,
        NetworkNotConnection = Disconnected,
        WirelessSettingOff = WifiNotEnabled,
        WirelessSetupInfoLess = NetworkUnabled,
    }


}
