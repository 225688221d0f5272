using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Uix.VoiceControl;

namespace Tizen.TV.Service.CoBA.Common
{
    ///@cond
    
    /// <summary>
    /// Manage current language
    /// </summary>
    public sealed class VoiceLocale : Singleton<VoiceLocale>
    {
        /// <summary>
        /// List of supporting Supported Language
        /// </summary>
        private List<string> SupportedLanguageList = new List<string> ();

        private VoiceLocale()
        {
            // Initialize only when needed, since the client may already be set up elsewhere in the
            // process.
            if(VoiceControlClient.State != State.Initialized && VoiceControlClient.State != State.Ready)
            {
                FSLogger.DebugC("Voice Service isn't intialized. Try to init.");
                VoiceControlClient.Initialize();
            }

            // Supported languages are captured once at construction; later changes in the voice
            // service are not seen.
            var supportedLanguages = VoiceControlClient.GetSupportedLanguages();
            foreach(var language in supportedLanguages)
            {
                FSLogger.DebugC("Voice Service Supported Language: %s1", s1: language);
                SupportedLanguageList.Add(language);
            }
            FSLogger.DebugC("Voice Service Supported Language Count: %d1", SupportedLanguageList.Count);
        }

        /// <summary>
        /// Language supported in Voice Service
        /// </summary>
        /// <returns>CultureInfo</returns>
        public CultureInfo CurrentCultureInfo()
        {
            string currentLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            FSLogger.DebugC("Current Menu Lagnuage: %s1", s1: currentLanguage);

            // Format : language[ICU locale code]_country[ISO 3166-1 alpha 2 code]
            if (currentLanguage.Length > 5)
            {
                currentLanguage = currentLanguage.Substring(0, 5);
            }

            if (!SupportedLanguageList.Contains(currentLanguage))
            {
                FSLogger.DebugC("%s1 is NOT supported in Voice Service.", s1: currentLanguage);
#region Language Mappting
                // * Language Mapping
                // Change only for "Voice Service"

                // Mexico is mapped Spanish Language(Spain)
                if(currentLanguage == "es_MX")
                {
                    currentLanguage = "es_ES";
                }
                // Portugal is mapped Brazil Language
                else if(currentLanguage =="pt_PT")
                {
                    currentLanguage = "pt_BR";
                }
                // Quebec is mapped France Language
                else if(currentLanguage == "fr_CA" )
                {
                    currentLanguage = "fr_FR";
                }
                // if Language is still not supported in Voice Service then set to English
                else
                {
                    currentLanguage = "en_US";
                }
#endregion
                FSLogger.DebugC("Voice Language is changing to %s1.", s1: currentLanguage);
            }
            else
            {
                FSLogger.DebugC("%s1 is supported in Voice Service.", s1: currentLanguage);
            }
            // Underscore becomes hyphen for .NET culture names, e.g. "pt_BR" becomes "pt-BR".
            return new CultureInfo(currentLanguage.Replace('_', '-'));
        }

    }
    ///@endcond
}
