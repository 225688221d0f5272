/*
 * Shared declarations for the account UI: login-enforcement flags, the enforce-login file
 * operation, a string-input callback delegate, the view, launcher and partial-view contracts, and
 * the exit codes that pages report when they close. Several enums give one value two names, so a
 * switch can list only one name per value (a duplicate case label does not compile), and
 * Enum.ToString on such a value may return either name.
 */
using System;
using System.Collections.Concurrent;
using Tizen.Network.WiFi;

using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using System.Security.Cryptography.X509Certificates;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// ENFORCE_LOGIN_DEFAULT is pinned to 0, so a default-initialized field of this type reads as
    /// the default state rather than Y or N.
    /// </summary>
    public enum ForceLoginEnum
    {
        ENFORCE_LOGIN_DEFAULT = 0,
        ENFORCE_LOGIN_Y,
        ENFORCE_LOGIN_N,
    }

    /// <summary>
    /// Create and Delete equal the two ENFORCE_LOGIN_FLAG_FILE_* members (0 and 1), so values cast
    /// from int or compared numerically match under either naming.
    /// </summary>
    public enum EnforceLoginFileOperationType
    {
        ENFORCE_LOGIN_FLAG_FILE_CREATE = 0,
        ENFORCE_LOGIN_FLAG_FILE_DELETE,

        // The same values under the other names the account app uses.
        Create = ENFORCE_LOGIN_FLAG_FILE_CREATE,
        Delete = ENFORCE_LOGIN_FLAG_FILE_DELETE,
    }

    /// <summary>
    /// Callback that takes a string input plus an optional extra object and returns TResult; the
    /// extra argument defaults to null when callers omit it.
    /// </summary>
    internal delegate TResult Func<out TResult>(string input, object ext = null);

    /// <summary>
    /// Contract for a page view: it renders into a NUI Layer using the navigation info it is given,
    /// shows and hides itself with optional animations whose completion callback is optional, and
    /// pauses, resumes and releases its resources.
    /// </summary>
    public interface IBaseView
    {
        void RenderView(Layer parentView, NavigateInfo navigateInfo);

        void DestroyView();

        void ShowView();

        void StartShowAnimation(NavigateInfo navigateInfo, Action CB = null);

        void HideView();

        void StartHideAnimation(NavigateInfo navigateInfo, Action CB = null);

        void PauseView();

        void ResumeView();

        void RenderFinish();

        void DisposeViewResource();
        void CreateBackgroundLayout(Layer layer, bool needAdd);
        void RemoveBackgroundLayout(Layer layer);
    }

    /// <summary>
    /// Contract for a module entry point: Launch takes the incoming app-control event, and the two
    /// LauncherInner variants return a launch status either directly or through a Task, both with
    /// an optional input that defaults to null.
    /// </summary>
    public interface IModuleLauncher
    {
        void Launch(AppControlReceivedEventArgs e);

        void Dispose(OnLauncherCB cb);

        ModuleLaunchStatus LauncherInner(ModuleLauncherInput input = null);

        Task<ModuleLaunchStatus> LauncherInnerSync(ModuleLauncherInput input = null);
    }

    public interface IPartialView
    {
        void OnAutoHideView(object obj);
    }

    /// <summary>
    /// Values are implicit and numbered in declaration order from eExitNull = 0, so inserting or
    /// reordering a member shifts the numbers of everything after it; that matters wherever an exit
    /// type is stored or compared as an int.
    /// </summary>
    public enum ExitType
    {
        eExitNull,
        eExitCancel, eExitThenLaunchNewPrvPage, eExitThenShowPrvPage,
        eExitVerify, eTermsAgreeChecked, eExitLogin, eExitWithError, eExitWithOOBESkip,
        eExitResetPassword, eExitAndLaunchRemoteQR, eExitAndLaunchSignDone,
        eExitAndLaunch2FABack, eExitAndLaunch2FASMS, eExitAndLaunch2FADevice,
        eExitAndLaunchCustomization, eExitPopupCloseAndResume,
        eExitMainBenefit,
        eExitSignInDone,
        XF86Exit,
        PINSkip, PINCancel, PINSuccess, PINFailed, ShowMoreThan7Popup, PINVerificationMax,
        PINChangeAccount,
        PINFocusOut,

        // Names the account app uses beyond the ones above.
        AddPinOk,
        AgreeTerms,
        BACKUSERACTIONCANCEL,
        Back,
        BackKey,
        BackWithPollResume,
        ByBackupCode,
        ByKeyboardBack,
        ByMessage,
        ByPP,
        ByWebpage,
        ChangeAccount,
        Click_Account_Switch_Exit,
        Click_None_Exit,
        Click_Ok_Exit,
        Close,
        CurrentPage,
        Done,
        EasySetupMobileCancel,
        EmailVerficationDone,
        EmailVerficationError,
        ExitTypeBackKey,
        ExitTypeSkip,
        Fail,
        FailFocusChanged,
        FailMutual,
        FinishCurrentPage,
        KEYBACK,
        Key_Back_Pressed,
        Key_Exit_Pressed,
        L1,
        Later,
        LoginSuccess,
        ManualExitByKeyBack,
        ManualExitByKeyExit,
        ManualExitByKeySkip,
        NetworkErrorPageFlagExit,
        NoPasswordPagePin,
        Normal,
        OK,
        OobeCJEnd,
        PAGE_SKIP_CURRENT,
        PINCheckFailOnMaxCount,
        PINCheckOK,
        Pop,
        Remove,
        ResponseCodeFail,
        STATUS_NETWORK_ERROR,
        SelectVerifyOther,
        SignInClicked,
        Skipped,
        SwitchToA,
        SwitchToB,
        SwitchToC,
        SystemPopup,
        TYPE_COMPLETE,
        TYPE_EXIT,
        TYPE_LOGIN_DONE,
        Terminate,
        Terms,
        VCP,
        WizardC,
        eExitThenBackToMoreInfoPage,
        eExitThenBackToPreviousPage,

        // The same values under the names the verification pages report them by (VerificationLauncher
        // reads the first).
        Success = TYPE_COMPLETE,
        /// <summary>
        /// Aliases add no new values: Success and VERIFICATIONSUCCESS equal TYPE_COMPLETE, and
        /// VERIFYSUCCSSANDSWITCH equals TYPE_LOGIN_DONE.
        /// </summary>
        VERIFICATIONSUCCESS = TYPE_COMPLETE,
        VERIFYSUCCSSANDSWITCH = TYPE_LOGIN_DONE,
    };

    public enum FocusStatus
    {
        FocusIn, FocusOut
    };
    
}
