/*
 * Shared constants for the app: string IDs for popups and views, assistant identifiers paired with
 * the app IDs that serve them, and two native GLib list calls. The ID structs hold only constants
 * and no instance state. The GLib bindings let managed code walk a native GList it receives as an
 * IntPtr: g_list_length gives the node count and g_list_nth fetches a node by index.
 */
using Tizen;
using System;
using System.Runtime.InteropServices;

namespace com.quavilor.tv.VoiceInstant.Common
{
    /// <summary>
    /// Both calls bind to one exact versioned library file, so on a device whose GLib file name
    /// differs, the first call throws DllNotFoundException.
    /// </summary>
    internal static class GLibApi
    {
        private const string GLibPath = "/usr/lib/libglib-2.0.so.0.7000.0";
        [DllImport(GLibPath)]
        internal static extern int g_list_length(IntPtr list);
        [DllImport(GLibPath)]
        internal static extern IntPtr g_list_nth(IntPtr list, int pos);
    }

    public struct PopupId
    {
        public const string ID_SKIP_BIXBYSETUP_POPUP = "SkipBixbySetup";
        public const string ID_VOICE_OFF_POPUP = "VoiceOff";
        public const string ID_PASSTHRU_SETUPLATER_POPUP = "SetUpLaterPopupForPassThru";
        public const string ID_PASSTHRU_WAKEUP_WORD_POPUP = "WakeUpWordPopupForPassThru";
        public const string ID_TERMS_AGREEMENT = "TermsAgreement";
        public const string ID_VOICE_ASSISTANT_SETUP_BIXBY_ONBOARDING = "VoiceAssistantSetupBixbyOnboarding";
        public const string ID_VOICE_ASSISTANT_SETUP_VA_NONE = "VoiceAssistantSetupVANone";
        public const string ID_VOICE_ASSISTANT_SETUP_FAIL_CONNECT_SERVER = "VoiceAssistantSetupFailConnectServer";
        public const string ID_NETWORK_CONNECT_CONFIRM = "NetworkConnectConfirm";
        public const string ID_TERMS_PAGE_View_Detail = "TermsPageViewDetail";
        public const string ID_PER_ACCOUNT_STORE_COUNTRY_DIFF_NOTI = "PerAccountStoreCountryDiffNoti";
        public const string ID_TERMS_PAGE_INFO = "TermsPageInfo";
        public const string ID_PER_ACCOUNT_BIXBY_TERMS = "PerAccountBixbyTerms";
        public const string ID_ACCOUNT_LOGIN = "AccountLogIn";
        public const string ID_BIXBY_NEED_TO_LINK_CONFIRM = "BixbyNeedToLinkConfirm";
        public const string ID_CURRENT_USER_BLOCKED = "CurrentUserBlocked";
        public const string ID_PER_ACCOUNT_BIXBY_DELETE_DONE = "PerAccountBixbyDeleteDone";
        public const string ID_PER_ACCOUNT_BIXBY_DELETE_ING = "PerAccountBixbyDeleteIng";
        public const string ID_PER_ACCOUNT_VOICE_SETUP = "PerAccountVoiceSetup";
        public const string ID_TERMS_CONDITIONS_CONFIRM = "TermsConditionsConfirm";
        public const string ID_VI_NOT_AVAILABLE = "VINotAvailable";
        public const string ID_SERVER_CONNECT_ERROR = "ServerConnectError";
        public const string ID_SELECT_CONCURRENT_VOICE_ASSISTANT = "SelectConCurrentVoiceAssistant";
        public const string ID_SELECT_WAY_TO_USE_VOICE_ASSISTANT = "SelectTheWayToUseVoiceAssistant";
    }

    public struct ViewId
    {
        public const string ID_BIXBY_NOUTTERANCE_VIEW = "BixbyNoUtteranceView";
        public const string ID_BIXBY_USER_GUIDE_VIEW = "BixbyUserGuideView";
        public const string ID_BIXBY_ERROR_MESSAGE_VIEW = "BixbyErrorMessageView";
    }

    /// <summary>
    /// Each ID here pairs by name with an entry in VoiceAssitantAppID below, except SVA, which has
    /// no app ID there.
    /// </summary>
    public struct VoiceAssitantID
    {
        public const string ASSISTANT_ID_NONE = "";
        public const string ASSISTANT_ID_BIXBY = "BIXBY2";
        public const string ASSISTANT_ID_SVA = "SVA";
        public const string ASSISTANT_ID_ALEXA = "ALEXA";
        public const string ASSISTANT_ID_GOOGLE = "GVA";
    }

    public struct VoiceAssitantAppID
    {
        public const string ASSISTANT_APPID_NONE = "";
        public const string ASSISTANT_APPID_BIXBY = "org.tizen.voice-app";
        public const string ASSISTANT_APPID_ALEXA = "com.quavilor.tv.alexa-client";
        public const string ASSISTANT_APPID_GOOGLE = "com.quavilor.tv.google-assistant";
    }
}
