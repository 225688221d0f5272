/*
 * Mirrors the accessibility voice-guide setting from the vconf key into a cached flag and drives
 * one shared TTSHelper that queues, saves and plays spoken strings. Init must run first: it
 * subscribes to key changes and seeds updateVoiceGuide, a multicast delegate whose first target
 * refreshes the flag, so callbacks added later through AddVoiceGuideCallBack see the new value.
 * Every TTS method does nothing while the flag is false, and most of them create the helper on
 * first use. The speech language is chosen per call from the voice-assistant policy and the China
 * AI mode feature.
 */
using System;
using Tizen.TV.System;
using com.quavilor.tv.VoiceInstant.Common;

namespace com.quavilor.tv.VoiceInstant.Control
{
    public static class AccessibilityControl
    {
        public delegate void VoiceGuideCallBack();
        /// <summary>
        /// Stays null until Init runs, so AddVoiceGuideCallBack and RemoveVoiceGuideCallBack return
        /// false before then.
        /// </summary>
        public static VoiceGuideCallBack updateVoiceGuide = null;
        private static bool isVoiceGuide;
        private static TTSHelper ttsHelper;
        private static TTSHelper preTtsHelper;

        public static void Init()
        {
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", OnVoiceGuideCb, IntPtr.Zero);

            updateVoiceGuide = new VoiceGuideCallBack(UpdateVoiceGuide);
            UpdateVoiceGuide();
        }

        /// <summary>
        /// Runs on each change of the key. When the setting is now 0, any speech in progress is
        /// stopped. The delegate chain then refreshes the cached flag before the later subscribers
        /// run, because targets are invoked in the order they were added.
        /// </summary>
        private static void OnVoiceGuideCb(IntPtr node, IntPtr userData)
        {
            VoiceInstantLogger.E("OnVoiceGuideCb:");
            int isVoiceGuide;
            Tizen.TV.System.Vconf.GetInt("db/setting/accessibility/tts", out isVoiceGuide);
            if (isVoiceGuide == 0 && ttsHelper != null)
            {       
                VoiceInstantLogger.E("dispose");
                ttsHelper?.Stop();
            }
            updateVoiceGuide();
        }

        private static void UpdateVoiceGuide()
        {
            Vconf.GetBool("db/setting/accessibility/tts", out isVoiceGuide);
        }
        
       
        /// <summary>
        /// Returns false only before Init; once added, the callback runs on every later change of
        /// the setting.
        /// </summary>
        public static bool AddVoiceGuideCallBack(VoiceGuideCallBack voiceGuideCallback)
        {
            if (updateVoiceGuide != null)
            {
                updateVoiceGuide += voiceGuideCallback;
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool RemoveVoiceGuideCallBack(VoiceGuideCallBack voiceGuideCallback)
        {
            if (updateVoiceGuide != null)
            {
                updateVoiceGuide -= voiceGuideCallback;
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsVoiceGuide()
        {
            return isVoiceGuide;
        }
       

        public static void PlayTTS()
        {
            VoiceInstantLogger.E("Play");
            if (isVoiceGuide)
            {
                ttsHelper?.Play();
            }
        }

        /// <summary>
        /// With Alexa as the assistant, the onboarding language from ProgramControl is used and the
        /// argument is ignored. Otherwise an empty argument or China AI mode falls back to the
        /// device voice language, so AddTTSString("Hi", "en-US") in China AI mode speaks in the
        /// voice language.
        /// </summary>
        public static void AddTTSString(string ttsText, string language = "")
        {
            if(isVoiceGuide)
            {    
                VoiceInstantLogger.E("Add TTSSTring text:" + ttsText + " , Lang :" + language);
                if (ttsHelper == null)
                {
                    ttsHelper = new TTSHelper();
                }
  
                // VA policy
                if(VConfKeyControl.IsVAAlexa() == true){
                    ttsHelper?.AddString(ttsText, ProgramControl.AlexaLanguageOfOnboardingUG);
                }else{
                    ttsHelper?.AddString(ttsText, (string.IsNullOrEmpty(language) || FMSInfoControl.IsChinaAIMode() == true)? VoiceLanguage.GetVoiceLanguage() : language);    
                }
            }
        }

        /// <summary>
        /// Stops the current helper and replaces it with a new one, so strings queued for the
        /// previous screen are dropped; the stopped helper stays referenced in preTtsHelper. Errors
        /// are logged, not rethrown.
        /// </summary>
        public static void InitTTSString()
        {
            try{
                if (isVoiceGuide)
                {
                    VoiceInstantLogger.E("Init");
                    if (ttsHelper == null)
                    {
                        ttsHelper = new TTSHelper();
                    }
                    else
                    {
                        preTtsHelper = ttsHelper;
                        preTtsHelper.Stop();
                        ttsHelper = new TTSHelper();
                    }
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("Error:" + e.Message);
            }
        }

        /// <summary>
        /// Uses the same language fallback as AddTTSString, without the Alexa branch.
        /// </summary>
        public static void SaveString(string ttsText, string language = "")
        {
            if(isVoiceGuide)
            {
                VoiceInstantLogger.E("SaveString : " + ttsText + ", lang:" + language);
                if (ttsHelper == null)
                {
                    ttsHelper = new TTSHelper();
                }
                ttsHelper?.SaveString(ttsText, (string.IsNullOrEmpty(language) || FMSInfoControl.IsChinaAIMode() == true)? VoiceLanguage.GetVoiceLanguage() : language);
            }
        }

        public static void SaveStringToAddString()
        {
            if(isVoiceGuide)
            {
                VoiceInstantLogger.E("SaveStringToAddString");
                if (ttsHelper == null)
                {
                    ttsHelper = new TTSHelper();
                }
                ttsHelper?.SaveStringToAddString();
            }
        }

        /// <summary>
        /// Returns false whenever voice guide is off, without creating a helper.
        /// </summary>
        public static bool IsSavedTTSString()
        {
            if(isVoiceGuide){
                if (ttsHelper == null)
                {
                    ttsHelper = new TTSHelper();
                }
                return ttsHelper.IsSavedTTSString();
            }
            return false;   
        }
    }
}
