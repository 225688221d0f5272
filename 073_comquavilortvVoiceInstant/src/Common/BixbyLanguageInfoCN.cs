/*
 * Holds a language's display text, language value and TTS value, all three given to the
 * constructor.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    public class BixbyLanguageInfoCN
    {
        public string languageText = null;
        public string languageValue = null;
        public string ttsValue = null;

        public BixbyLanguageInfoCN(string strLanguageText, string strLanguageValue, string strTtsValue)
        {
            this.languageText = strLanguageText;
            this.languageValue = strLanguageValue;
            this.ttsValue = strTtsValue;
        }
    }
}
