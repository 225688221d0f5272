/*
 * Pairs a display text with a language value and two flags. When the flags are not given,
 * far-field support defaults to true and the SVA flag to false.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
    public class BixbyLanguageInfo
    {
        public string languageText = null;
        public string languageValue = null;
        public bool languageSupportFF;
        public bool isSVAlanguage;

        public BixbyLanguageInfo(string strLanguageText, string strLanguageValue, bool blanguageSupportFF = true, bool bSVAlanguage = false)
        {
            this.languageText = strLanguageText;
            this.languageValue = strLanguageValue;
            this.languageSupportFF = blanguageSupportFF;
            this.isSVAlanguage = bSVAlanguage;
        }
    }
}
