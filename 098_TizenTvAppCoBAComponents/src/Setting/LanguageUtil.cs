/*
 * Turns a TV language setting into either a readable language name or a POSIX-style locale string,
 * using three independent static lookup tables. GetLanguageNameFromLocale maps a locale string
 * such as "de_DE.utf8" to a display text from ResourceHotel.Text.
 * GetLanguageNameFromSystemInfoLanguage maps a SystemInfoLanguageE value straight to such a text,
 * and GetLanguageLocaleFromSystemInfoLanguage maps the same enum to a locale string. A caller can
 * reach a name directly from the enum, or by feeding the locale lookup into the name lookup, and
 * the two routes do not agree for every value. Nothing is cached or shared between calls, and each
 * result comes back through an out parameter.
 */
using Tizen.TV.System.Config;
using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The class has no fields, so it holds no state between calls; each method is a self-contained
    /// switch whose only outside dependency is ResourceHotel.Text, which supplies the display
    /// strings.
    /// </summary>
    public class LanguageUtil
    {
        /// <summary>
        /// Matches the locale by exact, case-sensitive string comparison. Inputs such as
        /// "de_DE.UTF-8", "de_DE" or "de_DE.utf8" with a trailing space find no case and leave the
        /// result empty. A null argument matches no case label either, so it falls through to the
        /// empty result instead of throwing. Of the locale strings that
        /// GetLanguageLocaleFromSystemInfoLanguage can produce, only "yue_HK.utf8" and "ca_ES.utf8"
        /// have no case here, so chaining that method into this one gives an empty name for those
        /// two.
        /// </summary>
        public static void GetLanguageNameFromLocale(string strLanguageLocale, out string strLaunguage)
        {
            // Assigning the out parameter before the switch meets C#'s definite-assignment rule,
            // and the same value is also the result for every locale that has no case. Callers
            // must treat string.Empty as "no known name".
            strLaunguage = string.Empty;

            // Each case makes one ResourceHotel.Text lookup and then breaks. The result for a
            // matched locale is exactly the resource text for that TextType: no case falls through
            // to another, and the text is not changed afterwards.
            switch (strLanguageLocale)
            {
                // Worked example: "ko_KR.utf8" matches here, the Korean TextType is looked up, and
                // that text is written to strLaunguage. "ko_KR" without the ".utf8" suffix skips
                // every case and returns string.Empty.
                case "ko_KR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KOREAN);
                    break;
                // "en_US.utf8" and, further down, "en_GB.utf8" both resolve to the same English
                // TextType, so the display name cannot tell the two English locales apart.
                case "en_US.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ENGLISH);
                    break;
                // Regional variants share one text: "es_MX.utf8" and "es_ES.utf8" both give the
                // Spanish name. The same holds for "fr_CA.utf8" and "fr_FR.utf8", and for
                // "pt_BR.utf8" and "pt_PT.utf8". Code that needs the region must keep the locale
                // string itself.
                case "es_MX.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SPANISH);
                    break;
                // Uses the same French TextType as the "fr_FR.utf8" case below, so both French
                // locales show an identical name.
                case "fr_CA.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FRENCH);
                    break;
                case "pt_BR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_PORTUGUESE);
                    break;
                case "bg_BG.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_BULGARIAN);
                    break;
                case "hr_HR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_CROATIAN);
                    break;
                case "cs_CZ.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_CZECH);
                    break;
                case "da_DK.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_DANISH);
                    break;
                case "nl_NL.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_DUTCH);
                    break;
                case "fi_FI.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FINNISH);
                    break;
                case "fr_FR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FRENCH);
                    break;
                case "de_DE.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_GERMAN);
                    break;
                case "el_GR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_GREEK);
                    break;
                case "hu_HU.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_HUNGARIAN);
                    break;
                case "it_IT.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ITALIAN);
                    break;
                // The Norwegian name is keyed only by the "nn_NO" language code. A "nb_NO.utf8" or
                // "no_NO.utf8" input has no case and returns empty.
                case "nn_NO.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_NORWEGIAN);
                    break;
                // Shares the English TextType with "en_US.utf8" above; the enum-to-locale method
                // produces this string for SW_CONFIG_LANGUAGE_ENG_UK.
                case "en_GB.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ENGLISH);
                    break;
                case "pl_PL.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_POLISH);
                    break;
                case "pt_PT.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_PORTUGUESE);
                    break;
                case "ro_RO.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ROMANIAN);
                    break;
                case "ru_RU.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_RUSSIAN);
                    break;
                case "sr_RS.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SERBIAN);
                    break;
                case "sk_SK.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SLOVAK);
                    break;
                case "es_ES.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SPANISH);
                    break;
                case "sv_SE.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SWEDISH);
                    break;
                case "tr_TR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_TURKISH);
                    break;
                // The three Chinese locales use three different TextType values, so zh_CN, zh_HK
                // and zh_TW each get their own name. zh_CN and zh_HK read IDS_TXT entries while
                // zh_TW reads an SID_SETUP entry, which matters when editing the resources for
                // these languages.
                case "zh_CN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.IDS_TXT_SIMPLECHINESE);
                    break;
                case "zh_HK.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.IDS_TXT_TRADITIONALCHINESE);
                    break;
                case "zh_TW.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_CHI);
                    break;
                case "ja_JP.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_JAPANESE);
                    break;
                // This case and many later ones use TextType names with a COM_SID_SETUP_LANGUAGES
                // prefix instead of SID_SETUP_LANGUAGE. Anyone renaming or removing resource
                // entries has to account for both families.
                case "mi_NZ.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MAORI);
                    break;
                // "hi_IN.utf8" reads SID_LANGUAGE_HINDI. For the Hindi enum value,
                // GetLanguageNameFromSystemInfoLanguage reads SID_SETUP_LANGUAGE_DEVANAGRI, so the
                // direct and chained routes to a Hindi name use different resources.
                case "hi_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_HINDI);
                    break;
                case "et_EE.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ESTONIAN);
                    break;
                case "lv_LV.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_LATVIAN);
                    break;
                case "lt_LT.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_LITHUANIAN);
                    break;
                // Arabic is keyed only by "ar_AE.utf8". Other Arabic regions, such as
                // "ar_SA.utf8", have no case and return empty.
                case "ar_AE.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ARABIC);
                    break;
                case "fa_IR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FARSI);
                    break;
                case "th_TH.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_THA);
                    break;
                case "he_IL.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_HEB);
                    break;
                case "id_ID.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_INDONESIAN);
                    break;
                case "vi_VN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_VIETNAMESE);
                    break;
                case "ur_PK.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_URDU);
                    break;
                // The three South African locales af_ZA, zu_ZA and xh_ZA each get their own text.
                // Only the full language-plus-region string decides the match, and the shared
                // region plays no part.
                case "af_ZA.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_AFRIKAANS);
                    break;
                case "zu_ZA.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ZULU);
                    break;
                case "xh_ZA.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_XHOSA);
                    break;
                case "yo_NG.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_YORUBA);
                    break;
                case "ig_NG.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_IGBO);
                    break;
                case "ha_NG.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_HAUSA);
                    break;
                case "sw_KE.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SWAHILI);
                    break;
                case "am_ET.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_AMHARIC);
                    break;
                case "ta_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_TAMIL);
                    break;
                case "sl_SI.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SLOVENE);
                    break;
                case "sq_AL.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ALBANIAN);
                    break;
                case "uk_UA.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_UKRAINIAN);
                    break;
                case "kk_KZ.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KAZAKH);
                    break;
                // "mk_MK.utf8" and "ms_MY.utf8" below are the locales that the enum-to-locale
                // method produces for SW_CONFIG_LANGUAGE_MK and SW_CONFIG_LANGUAGE_MY. The Burmese
                // locale, "my_MM.utf8", is a separate case further down and is unrelated to the
                // enum name ending in MY.
                case "mk_MK.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_MACEDONIAN);
                    break;
                case "ms_MY.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_MALAY);
                    break;
                // This is the only case with a modifier after the codeset, so the whole string
                // "uz_UZ.utf8@cyrillic" must match; plain "uz_UZ.utf8" returns empty.
                // GetLanguageLocaleFromSystemInfoLanguage emits exactly this string for
                // SW_CONFIG_LANGUAGE_UZBK, so the two methods stay in step only while both
                // spellings change together.
                case "uz_UZ.utf8@cyrillic":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_UZBEK);
                    break;
                case "az_AZ.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_AZERBAIJAN);
                    break;
                case "mn_MN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MONGOLIA);
                    break;
                case "bs_BA.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BOSNIAN);
                    break;
                // From here, a run of Indian-language locales (bn, te, mr, kok, gu, kn, ml, or,
                // as) reads the COM_SID_SETUP_LANGUAGES resources. Punjabi, below, is keyed by the
                // PK region rather than IN.
                case "bn_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BENGALI);
                    break;
                case "te_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_TELUGU);
                    break;
                case "mr_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MARATHI);
                    break;
                // "kok" is a three-letter language code, as are ckb, mai, sat and mni further
                // down. The switch compares whole strings, so the code length does not matter, but
                // any other spelling of the same language would not match.
                case "kok_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KONKANI);
                    break;
                case "gu_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_GUJARATI);
                    break;
                case "kn_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KANNADA);
                    break;
                case "ml_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MALAYALAM);
                    break;
                case "or_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_ORIYA);
                    break;
                // Punjabi is matched only as "pa_PK.utf8", which is also the string the
                // enum-to-locale method produces for SW_CONFIG_LANGUAGE_PANJABI; "pa_IN.utf8" has
                // no case.
                case "pa_PK.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_PUNJABI);
                    break;
                case "as_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_ASSMESE);
                    break;
                case "my_MM.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_BURMESE);
                    break;
                case "km_KH.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KHMER);
                    break;
                // "ckb_IQ.utf8" and "ku_TR.utf8" give two separate Kurdish names, read from the
                // Sorani and Kurmanji resources. These two strings are the locales produced for
                // SW_CONFIG_LANGUAGE_SORANI and SW_CONFIG_LANGUAGE_KURDISH.
                case "ckb_IQ.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SORANI);
                    break;
                case "ku_TR.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KURMANJI);
                    break;
                case "mai_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MAITHILI);
                    break;
                case "sat_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SANTALI);
                    break;
                case "ks_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KASHMIRI);
                    break;
                case "ne_NP.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_NEPALI);
                    break;
                case "sd_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SINDHI);
                    break;
                case "mni_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MANIPURI);
                    break;
                case "sa_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SANSKRIT);
                    break;
                // "bh_IN.utf8" and "tu_IN.utf8" match the strings that the enum-to-locale method
                // produces for SW_CONFIG_LANGUAGE_BHILODI and SW_CONFIG_LANGUAGE_TULU, which is
                // what lets that chain find a name for them.
                case "bh_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BHILODI);
                    break;
                case "tu_IN.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_TULU);
                    break;
                case "ka_GE.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_GEORGIAN);
                    break;
                case "hy_AM.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ARMENIAN);
                    break;
                // This is the last case. Any locale not listed above, including the "yue_HK.utf8"
                // and "ca_ES.utf8" strings produced elsewhere in this class, leaves the switch
                // with strLaunguage still empty.
                case "tl_PH.utf8":
                    strLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_TAGALOG);
                    break;
            }
        }

        /// <summary>
        /// Maps the enum straight to a display name without going through a locale string, and
        /// unlike the locale lookup it has a default branch. Several listed values break without
        /// assigning (HR, BS, STR_PR_LUCONFIG through STR_PR_KABARDIANCONFIG, AYMARA, ARAGAON), so
        /// they keep the initial "". KUR and KMR assign "" explicitly, which has the same effect.
        /// Some values get a name here but no locale from GetLanguageLocaleFromSystemInfoLanguage:
        /// LT, LV, VAL, and the Welsh, Gaelic, Irish and STR_PR_AKANCONFIG through
        /// STR_PR_NZEMACONFIG values.
        /// </summary>
        public static void GetLanguageNameFromSystemInfoLanguage(SystemInfoLanguageE nLanguageSystemInfoValue, out string menuLaunguage)
        {
            // The initial "" equals string.Empty and is the result for every listed case that only
            // breaks.
            menuLaunguage = "";

            // The switch compares enum constants. An integer cast to SystemInfoLanguageE that
            // matches no listed constant reaches the default branch at the end instead of failing.
            switch (nLanguageSystemInfoValue)
            {
                // Example: SW_CONFIG_LANGUAGE_KOR gives the same Korean TextType that the locale
                // lookup uses for "ko_KR.utf8", so the direct route and the route through
                // "ko_KR.utf8" agree here.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KOR:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KOREAN);
                    break;
                // ENG and ENG_UK share the English text, as do SPA and SPA_SPA, FRE and FRF, and
                // POR and POR_PT. The enum separates regions that the displayed name does not.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ENG:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ENGLISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SPA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SPANISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_FRE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FRENCH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_POR:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_PORTUGUESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BUL:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_BULGARIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_CRO:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_CROATIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_CZE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_CZECH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_DAN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_DANISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_DUT:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_DUTCH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_FIN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FINNISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_FRF:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FRENCH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_DEU:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_GERMAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_GRE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_GREEK);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HUN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_HUNGARIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ITA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ITALIAN);
                    break;
                // NOR gives the Norwegian text. Its locale counterpart is "nn_NO.utf8", which is
                // the only Norwegian key the locale lookup accepts.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_NOR:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_NORWEGIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ENG_UK:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ENGLISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_POL:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_POLISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_POR_PT:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_PORTUGUESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_RUM:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ROMANIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_RUS:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_RUSSIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SRP:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SERBIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SLO:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SLOVAK);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SPA_SPA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SPANISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SWE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SWEDISH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TUR:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_TURKISH);
                    break;
                // ZH_CN, ZH_HK and ZH_TW reuse the three Chinese texts that the locale lookup
                // gives for zh_CN, zh_HK and zh_TW, so both routes agree for these three.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_CN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.IDS_TXT_SIMPLECHINESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_HK:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.IDS_TXT_TRADITIONALCHINESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_TW:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_CHI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_JPN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_JAPANESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MAORI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MAORI);
                    break;
                // ZH_CN_MANDARIN gets its own Mandarin text here, but
                // GetLanguageLocaleFromSystemInfoLanguage maps it to "zh_CN.utf8", the same locale
                // as ZH_CN. Traced through the chain: MANDARIN → "zh_CN.utf8" →
                // IDS_TXT_SIMPLECHINESE. The chained route therefore shows the simplified-Chinese
                // name instead of the Mandarin one.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_CN_MANDARIN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_MANDARIN);
                    break;
                // The direct route gives the Cantonese text. The locale route gives "yue_HK.utf8",
                // which GetLanguageNameFromLocale does not list, so the chained lookup returns an
                // empty name for this value.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_HK_CANTOENSE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_CANTONESE);
                    break;
                // Hindi reads SID_SETUP_LANGUAGE_DEVANAGRI here, while the locale lookup reads
                // SID_LANGUAGE_HINDI for "hi_IN.utf8", the locale this value maps to.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HINDI_IN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_DEVANAGRI);
                    break;
                // EST, LAV and LIT all have locales (et_EE, lv_LV, lt_LT). The two-letter LV and
                // LT further down also give Latvian and Lithuanian names, but only LAV and LIT
                // produce a locale.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_EST:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ESTONIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LAV:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_LATVIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LIT:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_LITHUANIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ARA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ARABIC);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_PER:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_FARSI);
                    break;
                // KUR and KMR give an empty name here, and the locale method gives them no locale
                // either. The named Kurdish texts are reached only through
                // SW_CONFIG_LANGUAGE_SORANI and SW_CONFIG_LANGUAGE_KURDISH.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KUR:
                    menuLaunguage = "";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KMR:
                    menuLaunguage = "";
                    break;
                // CAT gets a Catalan name here, and the locale method returns "ca_ES.utf8" for it,
                // but that locale has no case in GetLanguageNameFromLocale, so Catalan is shown
                // only through this direct route. VAL, just below, has a name here but no locale
                // at all.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_CAT:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_CATALAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_VAL:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_VALENCIANO);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_THA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_THA);
                    break;
                // HEB, IND, VIE and URD give texts that match the locale lookup's results for
                // he_IL, id_ID, vi_VN and ur_PK, the locales these values map to.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HEB:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_HEB);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_IND:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_INDONESIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_VIE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_VIETNAMESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_URD:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_URDU);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AFR:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_AFRIKAANS);
                    break;
                case SystemInfoLanguageE.STR_PR_IRISHCONFIG_LANGUAGE_FRY:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ZULU);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_XHO:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_XHOSA);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_YOR:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_YORUBA);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_IGO:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_IGBO);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HAU:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_HAUSA);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SWA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SWAHILI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AMH:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_AMHARIC);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TAM:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_TAMIL);
                    break;
                // HR and BS break without a text, so they return "". The Croatian and Bosnian
                // names come from SW_CONFIG_LANGUAGE_CRO and SW_CONFIG_LANGUAGE_BOSNIA instead.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HR:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BS:
                    break;
                // LT and LV give Lithuanian and Latvian names here, but the locale method returns
                // empty for them, so their names are reachable only through this method.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LT:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_LITHUANIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LV:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_LATVIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SL:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SLOVENE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SQ:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ALBANIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_UK:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_UKRAINIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KZ:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KAZAKH);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MK:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_MACEDONIAN);
                    break;
                // SW_CONFIG_LANGUAGE_MY gives the Malay text here and "ms_MY.utf8" in the locale
                // method. The Burmese entry is SW_CONFIG_LANGUAGE_BURMESE further down.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MY:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_MALAY);
                    break;
                // The Welsh, Gaelic and Irish entries, and the STR_PR_AKANCONFIG through
                // STR_PR_NZEMACONFIG entries after them, have display names but no locale in
                // GetLanguageLocaleFromSystemInfoLanguage, so they can be named only through this
                // method.
                case SystemInfoLanguageE.STR_PR_WELSHCONFIG_LANGUAGE_WEL:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_WELSH);
                    break;
                case SystemInfoLanguageE.STR_PR_SCOTTISHGAELICCONFIG_LANGUAGE_GAE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_GAELIC);
                    break;
                case SystemInfoLanguageE.STR_PR_IRISHCONFIG_LANGUAGE_GLE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_LANGUAGE_IRISH);
                    break;
                case SystemInfoLanguageE.STR_PR_AKANCONFIG_LANGUAGE_AKA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_LANGUAGE_AKAN);
                    break;
                case SystemInfoLanguageE.STR_PR_TWICONFIG_LANGUAGE_TWI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_LANGUAGE_TWI);
                    break;
                case SystemInfoLanguageE.STR_PR_EWECONFIG_LANGUAGE_EWE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_LANGUAGE_EWE);
                    break;
                case SystemInfoLanguageE.STR_PR_GACONFIG_LANGUAGE_GAA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_LANGUAGE_GAA);
                    break;
                case SystemInfoLanguageE.STR_PR_NZEMACONFIG_LANGUAGE_NZE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_LANGUAGE_NZEMA);
                    break;
                // Every case from here through STR_PR_KABARDIANCONFIG only breaks, so each of
                // these values returns "" as its name.
                case SystemInfoLanguageE.STR_PR_LUCONFIG_LANGUAGE_LGG:
                    break;
                case SystemInfoLanguageE.STR_PR_ACHOLICONFIG_LANGUAGE_ACH:
                    break;
                case SystemInfoLanguageE.STR_PR_SANAKONFIG_LANGUAGE_AJA:
                    break;
                case SystemInfoLanguageE.STR_PR_DHOPADHOLA_PALOCONFIG_LANGUAGE_DHO:
                    break;
                case SystemInfoLanguageE.STR_PR_MADIKONFIG_LANGUAGE_LAJL:
                    break;
                case SystemInfoLanguageE.STR_PR_ADOCONFIG_LANGUAGE_ADY:
                    break;
                case SystemInfoLanguageE.STR_PR_KABARDIANCONFIG_LANGUAGE_KZH:
                    break;
                // UZBK gives the Uzbek text. Its locale counterpart is "uz_UZ.utf8@cyrillic",
                // which the locale lookup also maps to the same Uzbek TextType.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_UZBK:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_UZBEK);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AZBK:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_AZERBAIJAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MONGOLIA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MONGOLIA);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BOSNIA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BOSNIAN);
                    break;
                // The Indian-language values from BENGALI onward read the same
                // COM_SID_SETUP_LANGUAGES entries that the locale lookup uses for bn_IN, te_IN and
                // the rest. The enum spellings TELEGU and GURJARATI still map to the Telugu and
                // Gujarati TextTypes.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BENGALI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BENGALI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TELEGU:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_TELUGU);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MARATHI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MARATHI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KONKANI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KONKANI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_GURJARATI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_GUJARATI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KANNADA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KANNADA);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MALAYALAM:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MALAYALAM);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ORIYA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_ORIYA);
                    break;
                // PANJABI gives the Punjabi text, and its locale counterpart is "pa_PK.utf8".
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_PANJABI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_PUNJABI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ASSMESE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_ASSMESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BURMESE:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_BURMESE);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KHMER:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KHMER);
                    break;
                // SORANI and KURDISH are the only Kurdish entries with names. They line up with
                // "ckb_IQ.utf8" and "ku_TR.utf8" in the other two methods, so both routes agree
                // for them.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SORANI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_SORANI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KURDISH:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_KURMANJI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MAITHILI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MAITHILI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SANTALI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SANTALI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KASHMIRI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KASHMIRI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_NEPALI_IN:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_NEPALI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SINDHI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SINDHI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MANIPURI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MANIPURI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SANSKRIT:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SANSKRIT);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BHILODI:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BHILODI);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TULU:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_TULU);
                    break;
                // KA and HY give the Georgian and Armenian texts, which match what the locale
                // lookup gives for "ka_GE.utf8" and "hy_AM.utf8".
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KA:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_GEORGIAN);
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HY:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_ARMENIAN);
                    break;
                // AYMARA and ARAGAON break without assigning, so they return "". They produce no
                // locale in the other method either.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AYMARA:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ARAGAON:
                    break;
                // TAGALOG is the last named entry. SW_CONFIG_LANGUAGE_BRETON, which the locale
                // method lists, does not appear here and so takes the default branch below.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TAGALOG:
                    menuLaunguage = ResourceHotel.Text(ResourceHotel.TextType.SID_SETUP_LANGUAGE_TAGALOG);
                    break;
                default:
                    menuLaunguage = "en_US.utf8";
                    break;
            }
        }

        public static void GetLanguageLocaleFromSystemInfoLanguage(SystemInfoLanguageE nLanguageSystemInfoValue, out string strLanguageLocale)
        {
            // string.Empty is the result for every value without an assignment below, whether it
            // is listed with a bare break or not listed at all.
            strLanguageLocale = string.Empty;
            switch (nLanguageSystemInfoValue)
            {
                // Example: KOR → "ko_KR.utf8". Passing that string to GetLanguageNameFromLocale
                // gives the Korean text, the same result as
                // GetLanguageNameFromSystemInfoLanguage(KOR).
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KOR:
                    strLanguageLocale = "ko_KR.utf8";
                    break;
                // ENG and ENG_UK keep their regions as "en_US.utf8" and "en_GB.utf8", even though
                // both give the same English display name.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ENG:
                    strLanguageLocale = "en_US.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SPA:
                    strLanguageLocale = "es_MX.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_FRE:
                    strLanguageLocale = "fr_CA.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_POR:
                    strLanguageLocale = "pt_BR.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BUL:
                    strLanguageLocale = "bg_BG.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_CRO:
                    strLanguageLocale = "hr_HR.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_CZE:
                    strLanguageLocale = "cs_CZ.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_DAN:
                    strLanguageLocale = "da_DK.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_DUT:
                    strLanguageLocale = "nl_NL.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_FIN:
                    strLanguageLocale = "fi_FI.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_FRF:
                    strLanguageLocale = "fr_FR.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_DEU:
                    strLanguageLocale = "de_DE.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_GRE:
                    strLanguageLocale = "el_GR.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HUN:
                    strLanguageLocale = "hu_HU.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ITA:
                    strLanguageLocale = "it_IT.utf8";
                    break;
                // NOR produces "nn_NO.utf8", exactly the key the locale lookup uses for Norwegian.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_NOR:
                    strLanguageLocale = "nn_NO.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ENG_UK:
                    strLanguageLocale = "en_GB.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_POL:
                    strLanguageLocale = "pl_PL.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_POR_PT:
                    strLanguageLocale = "pt_PT.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_RUM:
                    strLanguageLocale = "ro_RO.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_RUS:
                    strLanguageLocale = "ru_RU.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SRP:
                    strLanguageLocale = "sr_RS.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SLO:
                    strLanguageLocale = "sk_SK.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SPA_SPA:
                    strLanguageLocale = "es_ES.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SWE:
                    strLanguageLocale = "sv_SE.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TUR:
                    strLanguageLocale = "tr_TR.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_CN:
                    strLanguageLocale = "zh_CN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_HK:
                    strLanguageLocale = "zh_HK.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_TW:
                    strLanguageLocale = "zh_TW.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_JPN:
                    strLanguageLocale = "ja_JP.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MAORI:
                    strLanguageLocale = "mi_NZ.utf8";
                    break;
                // MANDARIN produces the same "zh_CN.utf8" as ZH_CN above, so after this step
                // nothing separates the two values.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_CN_MANDARIN:
                    strLanguageLocale = "zh_CN.utf8";
                    break;
                // Cantonese produces "yue_HK.utf8", a three-letter language code. This is one of
                // two locales here that GetLanguageNameFromLocale has no case for.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ZH_HK_CANTOENSE:
                    strLanguageLocale = "yue_HK.utf8";
                    break;
                // HINDI_IN produces "hi_IN.utf8", which the locale lookup names with
                // SID_LANGUAGE_HINDI.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HINDI_IN:
                    strLanguageLocale = "hi_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_EST:
                    strLanguageLocale = "et_EE.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LAV:
                    strLanguageLocale = "lv_LV.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LIT:
                    strLanguageLocale = "lt_LT.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ARA:
                    strLanguageLocale = "ar_AE.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_PER:
                    strLanguageLocale = "fa_IR.utf8";
                    break;
                // KUR and KMR produce no locale and stay empty.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KUR:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KMR:
                    break;
                // CAT produces "ca_ES.utf8", which GetLanguageNameFromLocale does not list. VAL,
                // just below, produces nothing.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_CAT:
                    strLanguageLocale = "ca_ES.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_VAL:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_THA:
                    strLanguageLocale = "th_TH.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HEB:
                    strLanguageLocale = "he_IL.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_IND:
                    strLanguageLocale = "id_ID.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_VIE:
                    strLanguageLocale = "vi_VN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_URD:
                    strLanguageLocale = "ur_PK.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AFR:
                    strLanguageLocale = "af_ZA.utf8";
                    break;
                // Produces "zu_ZA.utf8", the same key the locale lookup maps to the Zulu TextType;
                // the direct name method gives the Zulu text for this enum value as well.
                case SystemInfoLanguageE.STR_PR_IRISHCONFIG_LANGUAGE_FRY:
                    strLanguageLocale = "zu_ZA.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_XHO:
                    strLanguageLocale = "xh_ZA.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_YOR:
                    strLanguageLocale = "yo_NG.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_IGO:
                    strLanguageLocale = "ig_NG.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HAU:
                    strLanguageLocale = "ha_NG.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SWA:
                    strLanguageLocale = "sw_KE.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AMH:
                    strLanguageLocale = "am_ET.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TAM:
                    strLanguageLocale = "ta_IN.utf8";
                    break;
                // HR, BS, LT and LV all stay empty. The CRO, LIT and LAV values above are the ones
                // that produce hr_HR, lt_LT and lv_LV.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HR:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BS:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LT:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_LV:
                    break;
                // SL produces "sl_SI.utf8" and SQ produces "sq_AL.utf8", both of which the locale
                // lookup names.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SL:
                    strLanguageLocale = "sl_SI.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SQ:
                    strLanguageLocale = "sq_AL.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_UK:
                    strLanguageLocale = "uk_UA.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KZ:
                    strLanguageLocale = "kk_KZ.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MK:
                    strLanguageLocale = "mk_MK.utf8";
                    break;
                // MY produces the Malay locale "ms_MY.utf8", not "my_MM.utf8", which comes from
                // SW_CONFIG_LANGUAGE_BURMESE.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MY:
                    strLanguageLocale = "ms_MY.utf8";
                    break;
                // Every STR_PR_ value from Welsh through STR_PR_KABARDIANCONFIG breaks here
                // without a locale, although several of them have display names in
                // GetLanguageNameFromSystemInfoLanguage.
                case SystemInfoLanguageE.STR_PR_WELSHCONFIG_LANGUAGE_WEL:
                    break;
                case SystemInfoLanguageE.STR_PR_SCOTTISHGAELICCONFIG_LANGUAGE_GAE:
                    break;
                case SystemInfoLanguageE.STR_PR_IRISHCONFIG_LANGUAGE_GLE:
                    break;
                case SystemInfoLanguageE.STR_PR_AKANCONFIG_LANGUAGE_AKA:
                    break;
                case SystemInfoLanguageE.STR_PR_TWICONFIG_LANGUAGE_TWI:
                    break;
                case SystemInfoLanguageE.STR_PR_EWECONFIG_LANGUAGE_EWE:
                    break;
                case SystemInfoLanguageE.STR_PR_GACONFIG_LANGUAGE_GAA:
                    break;
                case SystemInfoLanguageE.STR_PR_NZEMACONFIG_LANGUAGE_NZE:
                    break;
                case SystemInfoLanguageE.STR_PR_LUCONFIG_LANGUAGE_LGG:
                    break;
                case SystemInfoLanguageE.STR_PR_ACHOLICONFIG_LANGUAGE_ACH:
                    break;
                case SystemInfoLanguageE.STR_PR_SANAKONFIG_LANGUAGE_AJA:
                    break;
                case SystemInfoLanguageE.STR_PR_DHOPADHOLA_PALOCONFIG_LANGUAGE_DHO:
                    break;
                case SystemInfoLanguageE.STR_PR_MADIKONFIG_LANGUAGE_LAJL:
                    break;
                case SystemInfoLanguageE.STR_PR_ADOCONFIG_LANGUAGE_ADY:
                    break;
                case SystemInfoLanguageE.STR_PR_KABARDIANCONFIG_LANGUAGE_KZH:
                    break;
                // This is the only result with a modifier after ".utf8". The locale lookup matches
                // this full string, so the Uzbek round trip returns the Uzbek name.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_UZBK:
                    strLanguageLocale = "uz_UZ.utf8@cyrillic";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AZBK:
                    strLanguageLocale = "az_AZ.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MONGOLIA:
                    strLanguageLocale = "mn_MN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BOSNIA:
                    strLanguageLocale = "bs_BA.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BENGALI:
                    strLanguageLocale = "bn_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TELEGU:
                    strLanguageLocale = "te_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MARATHI:
                    strLanguageLocale = "mr_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KONKANI:
                    strLanguageLocale = "kok_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_GURJARATI:
                    strLanguageLocale = "gu_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KANNADA:
                    strLanguageLocale = "kn_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MALAYALAM:
                    strLanguageLocale = "ml_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ORIYA:
                    strLanguageLocale = "or_IN.utf8";
                    break;
                // PANJABI produces the PK-region locale "pa_PK.utf8", the same key the locale
                // lookup uses for Punjabi.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_PANJABI:
                    strLanguageLocale = "pa_PK.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ASSMESE:
                    strLanguageLocale = "as_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BURMESE:
                    strLanguageLocale = "my_MM.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KHMER:
                    strLanguageLocale = "km_KH.utf8";
                    break;
                // SORANI → "ckb_IQ.utf8" and, below, KURDISH → "ku_TR.utf8". These are the only
                // Kurdish values with a locale.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SORANI:
                    strLanguageLocale = "ckb_IQ.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KURDISH:
                    strLanguageLocale = "ku_TR.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MAITHILI:
                    strLanguageLocale = "mai_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SANTALI:
                    strLanguageLocale = "sat_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KASHMIRI:
                    strLanguageLocale = "ks_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_NEPALI_IN:
                    strLanguageLocale = "ne_NP.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SINDHI:
                    strLanguageLocale = "sd_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_MANIPURI:
                    strLanguageLocale = "mni_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_SANSKRIT:
                    strLanguageLocale = "sa_IN.utf8";
                    break;
                // BHILODI and TULU produce "bh_IN.utf8" and "tu_IN.utf8", which the locale lookup
                // matches exactly.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BHILODI:
                    strLanguageLocale = "bh_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TULU:
                    strLanguageLocale = "tu_IN.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_KA:
                    strLanguageLocale = "ka_GE.utf8";
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_HY:
                    strLanguageLocale = "hy_AM.utf8";
                    break;
                // AYMARA and ARAGAON produce no locale and stay empty.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_AYMARA:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_ARAGAON:
                    break;
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_TAGALOG:
                    strLanguageLocale = "tl_PH.utf8";
                    break;
                // BRETON appears only in this method and still yields string.Empty, the same
                // result as for any value the switch does not list.
                case SystemInfoLanguageE.SW_CONFIG_LANGUAGE_BRETON:
                    break;
            }
        }
    }
}
