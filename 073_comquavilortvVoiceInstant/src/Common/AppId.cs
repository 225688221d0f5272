/*
 * Application ID strings for other apps on the device, kept as constants so each ID is written in
 * one place.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    public struct AppId
    {
        /// <summary>
        /// Holds the same value as VoiceAssitantAppID.ASSISTANT_APPID_BIXBY, so changing one
        /// without the other makes them disagree.
        /// </summary>
        public const string VoiceApp = "org.tizen.voice-app";
        public const string VoiceInstantApp = "com.quavilor.tv.voice-instant-app";
        public const string VoiceClient = "org.tizen.voice-client";
        public const string FarFieldVoice = "com.quavilor.tv.farfieldvoice";
        public const string CnVoiceApp = "com.quavilor.tv.cnvoice";
        public const string OnBoarding = "org.tizen.voice-onboarding";
        public const string WizardApp = "org.tizen.wizard";
        /// <summary>
        /// Matches VoiceAssitantAppID.ASSISTANT_APPID_ALEXA in value, though the two are separate
        /// constants.
        /// </summary>
        public const string AlexaApp = "com.quavilor.tv.alexa-client";
        public const string SsoApp = "org.tizen.sso";
        public const string MenuApp = "org.tizen.menu";
        public const string MyBixby = "com.quavilor.tv.mybixby";
        public const string TVViewer = "org.tizen.tv-viewer";
        public const string NetworkSetting = "org.tizen.NetworkSetting-Tizen";
        public const string PassthruApp = "com.quavilor.tv.passthru-service";
    }
}
