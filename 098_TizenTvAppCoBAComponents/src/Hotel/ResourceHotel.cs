/*
 * Maps each TextType value to a string. The cases pass a fixed key to ResourceHotelHelper.Text and
 * return whatever that call gives back, and one case also runs the result through string.Format to
 * fill a placeholder. Values with no case take the default branch, which returns the enum value's
 * own name and does not call the helper at all. Text is the only method and TextType its only
 * input, so no state is shared between calls and nothing in this class needs calls in any order;
 * any caching, culture choice or lookup failure belongs to ResourceHotelHelper. The main upkeep
 * here is keeping three things in step: the enum members, the case labels and the key strings.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    /// <summary>
    /// Holds no fields. Text only chooses a key from the enum value, so the same argument always
    /// leads to the same key. Any change in the returned string from one call to the next comes
    /// from ResourceHotelHelper, not from this class.
    /// </summary>
    public static class ResourceHotel
    {
        /// <summary>
        /// The result comes one of three ways. Most cases return ResourceHotelHelper.Text for a key
        /// directly; the network message case passes that lookup through string.Format; any value
        /// with no case returns type.ToString(). In the direct cases the helper's value is returned
        /// unchanged, whatever it is, so a caller that needs a non-empty label has to check the
        /// result itself.
        /// </summary>
        public static string Text(ResourceHotel.TextType type)
        {
            // The switch compares the numeric value of type, so the cases can come in any order
            // and need not follow the enum. LanText has the same value as
            // COM_SID_LFD_LANGUAGE_SETUP, so a separate case for LanText would be a duplicate
            // label and would not compile; both names already reach the one case below.
            switch (type)
            {
                // COM_BDP_SID_LANGUAGE_MALAY is the first member, so its value is 0, which is also
                // default(TextType). A TextType field or array slot that was never assigned
                // therefore lands on this case and returns this key's text, not its member name
                // from the default branch.
                case ResourceHotel.TextType.COM_BDP_SID_LANGUAGE_MALAY:
                    return ResourceHotelHelper.Text("COM_BDP_SID_LANGUAGE_MALAY");
                case ResourceHotel.TextType.COM_BDP_SID_LANGUAGE_PERSIAN:
                    return ResourceHotelHelper.Text("COM_BDP_SID_LANGUAGE_PERSIAN");
                // In the switch, COM_SID_ERROR comes before COM_SCREEN_SHARING, the reverse of
                // their enum values (3 and 2). Matching is by value, so this order has no effect,
                // and a new case can go anywhere in the switch.
                case ResourceHotel.TextType.COM_SID_ERROR:
                    return ResourceHotelHelper.Text("COM_SID_ERROR");
                case ResourceHotel.TextType.COM_SCREEN_SHARING:
                    return ResourceHotelHelper.Text("COM_SCREEN_SHARING");
                // Reached by COM_SID_LFD_LANGUAGE_SETUP and also by its alias LanText, since both
                // have value 4. The two names therefore always produce the same key and the same
                // lookup.
                case ResourceHotel.TextType.COM_SID_LFD_LANGUAGE_SETUP:
                    return ResourceHotelHelper.Text("COM_SID_LFD_LANGUAGE_SETUP");
                // The key literal is written apart from the case label. Renaming an enum member
                // leaves its key untouched, and editing a key does not rename the member, so if
                // the two are meant to stay equal, both places must be changed on purpose. Here
                // they match letter for letter, as do the other direct cases above the default.
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_ASSMESE:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_ASSMESE");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_AZERBAIJAN:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_AZERBAIJAN");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BENGALI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_BENGALI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BHILODI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_BHILODI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_BOSNIAN:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_BOSNIAN");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_GUJARATI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_GUJARATI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KANNADA:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_KANNADA");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KASHMIRI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_KASHMIRI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_KONKANI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_KONKANI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MAITHILI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_MAITHILI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MALAYALAM:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_MALAYALAM");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MANIPURI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_MANIPURI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MAORI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_MAORI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MARATHI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_MARATHI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_MONGOLIA:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_MONGOLIA");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_NEPALI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_NEPALI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_ORIYA:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_ORIYA");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_PUNJABI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_PUNJABI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SANSKRIT:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_SANSKRIT");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SANTALI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_SANTALI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_SINDHI:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_SINDHI");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_TELUGU:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_TELUGU");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_TULU:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_TULU");
                case ResourceHotel.TextType.COM_SID_SETUP_LANGUAGES_UZBEK:
                    return ResourceHotelHelper.Text("COM_SID_SETUP_LANGUAGES_UZBEK");
                case ResourceHotel.TextType.COM_TV_SID_CONNECT_TAP_VIEW:
                    return ResourceHotelHelper.Text("COM_TV_SID_CONNECT_TAP_VIEW");
                // Only this member's text is treated as a composite format string. Every other
                // case returns its text as is, so braces in those strings need no escaping, while
                // braces in this one do.
                case ResourceHotel.TextType.COM_TV_SID_MIX_NOT_CONNECTED_INTERNET_REQUIRES_NETWORK:
                    // string.Format puts the fixed string FS0001 where {0} appears in the helper's
                    // text; for example, "Error {0}" becomes "Error FS0001". If the text has no
                    // {0}, it comes back unchanged and FS0001 is dropped. A {1} or higher, or an
                    // unescaped single brace, makes string.Format throw FormatException, and a
                    // null text throws ArgumentNullException. Nothing here catches these, so the
                    // exception reaches the caller of Text.
                    return string.Format(ResourceHotelHelper.Text("COM_TV_SID_MIX_NOT_CONNECTED_INTERNET_REQUIRES_NETWORK"), (object)"FS0001");
                case ResourceHotel.TextType.IDS_TXT_SIMPLECHINESE:
                    return ResourceHotelHelper.Text("IDS_TXT_SIMPLECHINESE");
                case ResourceHotel.TextType.IDS_TXT_TRADITIONALCHINESE:
                    return ResourceHotelHelper.Text("IDS_TXT_TRADITIONALCHINESE");
                case ResourceHotel.TextType.SID_AM:
                    return ResourceHotelHelper.Text("SID_AM");
                case ResourceHotel.TextType.SID_LANGUAGE:
                    return ResourceHotelHelper.Text("SID_LANGUAGE");
                case ResourceHotel.TextType.SID_LANGUAGE_BASQUE:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_BASQUE");
                case ResourceHotel.TextType.SID_LANGUAGE_CANTONESE:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_CANTONESE");
                case ResourceHotel.TextType.SID_LANGUAGE_CATALAN:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_CATALAN");
                case ResourceHotel.TextType.SID_LANGUAGE_CHINESE:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_CHINESE");
                case ResourceHotel.TextType.SID_LANGUAGE_GAELIC:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_GAELIC");
                case ResourceHotel.TextType.SID_LANGUAGE_GALICIAN:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_GALICIAN");
                case ResourceHotel.TextType.SID_LANGUAGE_HINDI:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_HINDI");
                case ResourceHotel.TextType.SID_LANGUAGE_IRISH:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_IRISH");
                case ResourceHotel.TextType.SID_LANGUAGE_MANDARIN:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_MANDARIN");
                case ResourceHotel.TextType.SID_LANGUAGE_MAORI:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_MAORI");
                case ResourceHotel.TextType.SID_LANGUAGE_VALENCIANO:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_VALENCIANO");
                case ResourceHotel.TextType.SID_LANGUAGE_WELSH:
                    return ResourceHotelHelper.Text("SID_LANGUAGE_WELSH");
                case ResourceHotel.TextType.SID_PM:
                    return ResourceHotelHelper.Text("SID_PM");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_AFRIKAANS:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_AFRIKAANS");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ALBANIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ALBANIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_AMHARIC:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_AMHARIC");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ARABIC:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ARABIC");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ARMENIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ARMENIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_BULGARIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_BULGARIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_BURMESE:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_BURMESE");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_CHI:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_CHI");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_CROATIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_CROATIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_CZECH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_CZECH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_DANISH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_DANISH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_DEVANAGRI:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_DEVANAGRI");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_DUTCH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_DUTCH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ENGLISH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ENGLISH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ESTONIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ESTONIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_FARSI:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_FARSI");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_FINNISH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_FINNISH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_FRENCH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_FRENCH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_GEORGIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_GEORGIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_GERMAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_GERMAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_GREEK:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_GREEK");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_HAUSA:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_HAUSA");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_HEB:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_HEB");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_HUNGARIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_HUNGARIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_IGBO:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_IGBO");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_INDONESIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_INDONESIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ITALIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ITALIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_JAPANESE:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_JAPANESE");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_KAZAKH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_KAZAKH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_KHMER:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_KHMER");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_KOREAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_KOREAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_KURMANJI:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_KURMANJI");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_LATVIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_LATVIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_LITHUANIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_LITHUANIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_MACEDONIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_MACEDONIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_MALAY:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_MALAY");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_NORWEGIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_NORWEGIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_POLISH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_POLISH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_PORTUGUESE:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_PORTUGUESE");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ROMANIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ROMANIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_RUSSIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_RUSSIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_SERBIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_SERBIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_SLOVAK:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_SLOVAK");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_SLOVENE:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_SLOVENE");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_SORANI:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_SORANI");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_SPANISH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_SPANISH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_SWAHILI:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_SWAHILI");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_SWEDISH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_SWEDISH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_TAGALOG:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_TAGALOG");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_TAMIL:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_TAMIL");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_THA:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_THA");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_TURKISH:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_TURKISH");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_UKRAINIAN:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_UKRAINIAN");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_URDU:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_URDU");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_VIETNAMESE:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_VIETNAMESE");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_XHOSA:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_XHOSA");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_YORUBA:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_YORUBA");
                case ResourceHotel.TextType.SID_SETUP_LANGUAGE_ZULU:
                    return ResourceHotelHelper.Text("SID_SETUP_LANGUAGE_ZULU");
                case ResourceHotel.TextType.TV_SID_ALARM:
                    return ResourceHotelHelper.Text("TV_SID_ALARM");
                case ResourceHotel.TextType.TV_SID_HOTEL_CAJAN_CAST:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_CAJAN_CAST");
                case ResourceHotel.TextType.TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING");
                case ResourceHotel.TextType.TV_SID_HOTEL_CAJAN_SMART_VIEW:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_CAJAN_SMART_VIEW");
                case ResourceHotel.TextType.TV_SID_HOTEL_FEATURES:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_FEATURES");
                case ResourceHotel.TextType.TV_SID_HOTEL_FEATURE_REQUIRES_NW_ACESS:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_FEATURE_REQUIRES_NW_ACESS");
                case ResourceHotel.TextType.TV_SID_HOTEL_NW_CONNECTION_REQUIRED:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_NW_CONNECTION_REQUIRED");
                case ResourceHotel.TextType.TV_SID_HOTEL_SCREEN_MIRRORING_SMART_PLAY:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_SCREEN_MIRRORING_SMART_PLAY");
                case ResourceHotel.TextType.TV_SID_HOTEL_SET_ALRAM:
                    return ResourceHotelHelper.Text("TV_SID_HOTEL_SET_ALRAM");
                case ResourceHotel.TextType.TV_SID_LANGUAGE_AKAN:
                    return ResourceHotelHelper.Text("TV_SID_LANGUAGE_AKAN");
                case ResourceHotel.TextType.TV_SID_LANGUAGE_DAGBANI:
                    return ResourceHotelHelper.Text("TV_SID_LANGUAGE_DAGBANI");
                case ResourceHotel.TextType.TV_SID_LANGUAGE_EWE:
                    return ResourceHotelHelper.Text("TV_SID_LANGUAGE_EWE");
                case ResourceHotel.TextType.TV_SID_LANGUAGE_GAA:
                    return ResourceHotelHelper.Text("TV_SID_LANGUAGE_GAA");
                case ResourceHotel.TextType.TV_SID_LANGUAGE_KASEM:
                    return ResourceHotelHelper.Text("TV_SID_LANGUAGE_KASEM");
                case ResourceHotel.TextType.TV_SID_LANGUAGE_NZEMA:
                    return ResourceHotelHelper.Text("TV_SID_LANGUAGE_NZEMA");
                case ResourceHotel.TextType.TV_SID_LANGUAGE_TWI:
                    return ResourceHotelHelper.Text("TV_SID_LANGUAGE_TWI");
                // From this case to the last one, the case labels follow the enum's declaration
                // order exactly. Either placement works, because matching is by value, but keeping
                // the two lists in the same order makes a missing case easier to spot.
                case ResourceHotel.TextType.TV_SID_SOUND_MIRRORING:
                    return ResourceHotelHelper.Text("TV_SID_SOUND_MIRRORING");
                case ResourceHotel.TextType.TV_SID_CONNECTIONGUIDE_APPLE_AIRPLAY:
                    return ResourceHotelHelper.Text("TV_SID_CONNECTIONGUIDE_APPLE_AIRPLAY");
                case ResourceHotel.TextType.COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK:
                    return ResourceHotelHelper.Text("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK");
                case ResourceHotel.TextType.SID_ON_TIMER:
                    return ResourceHotelHelper.Text("SID_ON_TIMER");
                case ResourceHotel.TextType.SID_OFF_TIMER:
                    return ResourceHotelHelper.Text("SID_OFF_TIMER");
                case ResourceHotel.TextType.TV_SID_MIX_SOURCE_SCREEN_SHARING:
                    return ResourceHotelHelper.Text("TV_SID_MIX_SOURCE_SCREEN_SHARING");
                case ResourceHotel.TextType.COM_SID_NON_SMART_VIEW:
                    return ResourceHotelHelper.Text("COM_SID_NON_SMART_VIEW");
                case ResourceHotel.TextType.COM_SID_NOT_AVAILABLE:
                    return ResourceHotelHelper.Text("COM_SID_NOT_AVAILABLE");
                case ResourceHotel.TextType.COM_SID_SMNT_CAJUL_EYE_SAVER_MODE:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CAJUL_EYE_SAVER_MODE");
                case ResourceHotel.TextType.COM_SID_LOW:
                    return ResourceHotelHelper.Text("COM_SID_LOW");
                case ResourceHotel.TextType.COM_SID_HIGH:
                    return ResourceHotelHelper.Text("COM_SID_HIGH");
                case ResourceHotel.TextType.COM_SID_SMNT_CAJUL_EYE_SAVER_L:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CAJUL_EYE_SAVER_L");
                case ResourceHotel.TextType.COM_SID_SMNT_CAJUL_EYE_SAVER_H:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CAJUL_EYE_SAVER_H");
                case ResourceHotel.TextType.COM_SID_SMNT_MIX_CAJUL_A_ONLY_WHEN_EXTERNAL_DEVICE:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_MIX_CAJUL_A_ONLY_WHEN_EXTERNAL_DEVICE");
                case ResourceHotel.TextType.COM_SID_SMNT_CASEP_ULTRAWIDE_GAME_VIEW:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CASEP_ULTRAWIDE_GAME_VIEW");
                case ResourceHotel.TextType.COM_SID_SMNT_CBFEB_CHANGE_RATIO_AUTO_RESOLUTION:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CBFEB_CHANGE_RATIO_AUTO_RESOLUTION");
                case ResourceHotel.TextType.TV_SID_ARK_CCMAR_ACTIVE_AMBIENT:
                    return ResourceHotelHelper.Text("TV_SID_ARK_CCMAR_ACTIVE_AMBIENT");
                case ResourceHotel.TextType.TV_SID_ARK_CCARP_FUNCTION_NOT_AVAIL_FULL_SCREEN:
                    return ResourceHotelHelper.Text("TV_SID_ARK_CCARP_FUNCTION_NOT_AVAIL_FULL_SCREEN");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_ZOOM_TO_FILL:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_ZOOM_TO_FILL");
                case ResourceHotel.TextType.COM_SID_OFF:
                    return ResourceHotelHelper.Text("COM_SID_OFF");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_ZOOM_1:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_ZOOM_1");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_ZOOM_2:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_ZOOM_2");
                case ResourceHotel.TextType.COM_TV_SID_BT_SZN:
                    return ResourceHotelHelper.Text("COM_TV_SID_BT_SZN");
                case ResourceHotel.TextType.COM_TV_SID_DCI_PTHREE:
                    return ResourceHotelHelper.Text("COM_TV_SID_DCI_PTHREE");
                case ResourceHotel.TextType.TV_SID_GBAR_CCJUL_CUSTOM_1:
                    return ResourceHotelHelper.Text("TV_SID_GBAR_CCJUL_CUSTOM_1");
                case ResourceHotel.TextType.TV_SID_GBAR_CCJUL_CUSTOM_2:
                    return ResourceHotelHelper.Text("TV_SID_GBAR_CCJUL_CUSTOM_2");
                case ResourceHotel.TextType.COM_MTR_SID_NON_SRGB:
                    return ResourceHotelHelper.Text("COM_MTR_SID_NON_SRGB");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_PORT_CHAING_SETUP:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_USB_PORT_CHAING_SETUP");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_CHANGE_AUTOMATICALLY:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_CHANGE_AUTOMATICALLY");
                case ResourceHotel.TextType.COM_SID_SMNT_CASEP_USB_C:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CASEP_USB_C");
                case ResourceHotel.TextType.TV_SID_SMNT_CDMAR_THUNDERBOLT_USB_C:
                    return ResourceHotelHelper.Text("TV_SID_SMNT_CDMAR_THUNDERBOLT_USB_C");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_HUB_CABLE:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_USB_HUB_CABLE");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_HUB_CABLE_1:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_USB_HUB_CABLE_1");
                case ResourceHotel.TextType.COM_SID_SMNT_CCDEC_USB_HUB_CABLE_2:
                    return ResourceHotelHelper.Text("COM_SID_SMNT_CCDEC_USB_HUB_CABLE_2");
                case ResourceHotel.TextType.TV_SID_SMNT_CDMAR_USB_HUB_CABLE_3:
                    return ResourceHotelHelper.Text("TV_SID_SMNT_CDMAR_USB_HUB_CABLE_3");
                case ResourceHotel.TextType.TV_SID_SMNT_CDMAR_USB_HUB_CABLE_4:
                    return ResourceHotelHelper.Text("TV_SID_SMNT_CDMAR_USB_HUB_CABLE_4");
                case ResourceHotel.TextType.REP_DEVICE_ODYSSEY_ARK:
                    // This is the only key that differs from its member's name. The resource key
                    // uses dots, which a C# identifier cannot hold, so the member writes them as
                    // underscores and this literal puts the dots back. Building the key from the
                    // member name would give an underscore form that does not match this key.
                    return ResourceHotelHelper.Text("REP.DEVICE.ODYSSEY.ARK");
                // This is the last case in the switch. It matches the last enum member before the
                // closing block, whose members all go to the default branch.
                case ResourceHotel.TextType.TV_SID_SMNT_CDFEB_FEATURE_NOT_SUPPORTED:
                    return ResourceHotelHelper.Text("TV_SID_SMNT_CDFEB_FEATURE_NOT_SUPPORTED");
                // Every value without a case ends here. For a named member, ToString returns the
                // name exactly as declared; for example, Toast_conflictAA gives
                // "Toast_conflictAA". For a number cast to TextType that no member holds, such as
                // (TextType)1000, it returns the digits "1000". ResourceHotelHelper is not
                // involved on this path, so nothing it does affects these results.
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Members get implicit values counting up from 0 in declaration order. The one explicit
        /// assignment is LanText = COM_SID_LFD_LANGUAGE_SETUP. Inserting a member anywhere but the
        /// end shifts the value of every member after it. The switch keeps working because its
        /// labels are recompiled, but any code that stores or compares these values as numbers
        /// would see them change.
        /// </summary>
        public enum TextType
        {
            COM_BDP_SID_LANGUAGE_MALAY,
            COM_BDP_SID_LANGUAGE_PERSIAN,
            COM_SCREEN_SHARING,
            COM_SID_ERROR,
            /// <summary>
            /// Value 4. LanText takes the same number by naming this member instead of a literal,
            /// so the alias keeps following this member if members above it are added or removed.
            /// </summary>
            COM_SID_LFD_LANGUAGE_SETUP,
            // The hotel widget's (145) name for its language popup's title.
            LanText = COM_SID_LFD_LANGUAGE_SETUP,
            /// <summary>
            /// Gets value 5, one more than LanText's 4, because an implicit value continues from
            /// the member just before it. So the alias leaves no gap, and no third member ends up
            /// sharing 4. ToString on value 4 could return either of its two names, but Text never
            /// calls it for that value, since 4 has its own case.
            /// </summary>
            COM_SID_SETUP_LANGUAGES_ASSMESE,
            COM_SID_SETUP_LANGUAGES_AZERBAIJAN,
            COM_SID_SETUP_LANGUAGES_BENGALI,
            COM_SID_SETUP_LANGUAGES_BHILODI,
            COM_SID_SETUP_LANGUAGES_BOSNIAN,
            COM_SID_SETUP_LANGUAGES_GUJARATI,
            COM_SID_SETUP_LANGUAGES_KANNADA,
            COM_SID_SETUP_LANGUAGES_KASHMIRI,
            COM_SID_SETUP_LANGUAGES_KONKANI,
            COM_SID_SETUP_LANGUAGES_MAITHILI,
            COM_SID_SETUP_LANGUAGES_MALAYALAM,
            COM_SID_SETUP_LANGUAGES_MANIPURI,
            COM_SID_SETUP_LANGUAGES_MAORI,
            COM_SID_SETUP_LANGUAGES_MARATHI,
            COM_SID_SETUP_LANGUAGES_MONGOLIA,
            COM_SID_SETUP_LANGUAGES_NEPALI,
            COM_SID_SETUP_LANGUAGES_ORIYA,
            COM_SID_SETUP_LANGUAGES_PUNJABI,
            COM_SID_SETUP_LANGUAGES_SANSKRIT,
            COM_SID_SETUP_LANGUAGES_SANTALI,
            COM_SID_SETUP_LANGUAGES_SINDHI,
            COM_SID_SETUP_LANGUAGES_TELUGU,
            COM_SID_SETUP_LANGUAGES_TULU,
            COM_SID_SETUP_LANGUAGES_UZBEK,
            COM_TV_SID_CONNECT_TAP_VIEW,
            /// <summary>
            /// The only member whose text Text passes through string.Format. Whatever that key's
            /// string contains must be valid as a format string with a single argument.
            /// </summary>
            COM_TV_SID_MIX_NOT_CONNECTED_INTERNET_REQUIRES_NETWORK,
            IDS_TXT_SIMPLECHINESE,
            IDS_TXT_TRADITIONALCHINESE,
            SID_AM,
            SID_LANGUAGE,
            SID_LANGUAGE_BASQUE,
            SID_LANGUAGE_CANTONESE,
            SID_LANGUAGE_CATALAN,
            SID_LANGUAGE_CHINESE,
            SID_LANGUAGE_GAELIC,
            SID_LANGUAGE_GALICIAN,
            SID_LANGUAGE_HINDI,
            SID_LANGUAGE_IRISH,
            SID_LANGUAGE_MANDARIN,
            SID_LANGUAGE_MAORI,
            SID_LANGUAGE_VALENCIANO,
            SID_LANGUAGE_WELSH,
            SID_PM,
            SID_SETUP_LANGUAGE_AFRIKAANS,
            SID_SETUP_LANGUAGE_ALBANIAN,
            SID_SETUP_LANGUAGE_AMHARIC,
            SID_SETUP_LANGUAGE_ARABIC,
            SID_SETUP_LANGUAGE_ARMENIAN,
            SID_SETUP_LANGUAGE_BULGARIAN,
            SID_SETUP_LANGUAGE_BURMESE,
            SID_SETUP_LANGUAGE_CHI,
            SID_SETUP_LANGUAGE_CROATIAN,
            SID_SETUP_LANGUAGE_CZECH,
            SID_SETUP_LANGUAGE_DANISH,
            SID_SETUP_LANGUAGE_DEVANAGRI,
            SID_SETUP_LANGUAGE_DUTCH,
            SID_SETUP_LANGUAGE_ENGLISH,
            SID_SETUP_LANGUAGE_ESTONIAN,
            SID_SETUP_LANGUAGE_FARSI,
            SID_SETUP_LANGUAGE_FINNISH,
            SID_SETUP_LANGUAGE_FRENCH,
            SID_SETUP_LANGUAGE_GEORGIAN,
            SID_SETUP_LANGUAGE_GERMAN,
            SID_SETUP_LANGUAGE_GREEK,
            SID_SETUP_LANGUAGE_HAUSA,
            SID_SETUP_LANGUAGE_HEB,
            SID_SETUP_LANGUAGE_HUNGARIAN,
            SID_SETUP_LANGUAGE_IGBO,
            SID_SETUP_LANGUAGE_INDONESIAN,
            SID_SETUP_LANGUAGE_ITALIAN,
            SID_SETUP_LANGUAGE_JAPANESE,
            SID_SETUP_LANGUAGE_KAZAKH,
            SID_SETUP_LANGUAGE_KHMER,
            SID_SETUP_LANGUAGE_KOREAN,
            SID_SETUP_LANGUAGE_KURMANJI,
            SID_SETUP_LANGUAGE_LATVIAN,
            SID_SETUP_LANGUAGE_LITHUANIAN,
            SID_SETUP_LANGUAGE_MACEDONIAN,
            SID_SETUP_LANGUAGE_MALAY,
            SID_SETUP_LANGUAGE_NORWEGIAN,
            SID_SETUP_LANGUAGE_POLISH,
            SID_SETUP_LANGUAGE_PORTUGUESE,
            SID_SETUP_LANGUAGE_ROMANIAN,
            SID_SETUP_LANGUAGE_RUSSIAN,
            SID_SETUP_LANGUAGE_SERBIAN,
            SID_SETUP_LANGUAGE_SLOVAK,
            SID_SETUP_LANGUAGE_SLOVENE,
            SID_SETUP_LANGUAGE_SORANI,
            SID_SETUP_LANGUAGE_SPANISH,
            SID_SETUP_LANGUAGE_SWAHILI,
            SID_SETUP_LANGUAGE_SWEDISH,
            SID_SETUP_LANGUAGE_TAGALOG,
            SID_SETUP_LANGUAGE_TAMIL,
            SID_SETUP_LANGUAGE_THA,
            SID_SETUP_LANGUAGE_TURKISH,
            SID_SETUP_LANGUAGE_UKRAINIAN,
            SID_SETUP_LANGUAGE_URDU,
            SID_SETUP_LANGUAGE_VIETNAMESE,
            SID_SETUP_LANGUAGE_XHOSA,
            SID_SETUP_LANGUAGE_YORUBA,
            SID_SETUP_LANGUAGE_ZULU,
            TV_SID_ALARM,
            TV_SID_HOTEL_CAJAN_CAST,
            TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING,
            TV_SID_HOTEL_CAJAN_SMART_VIEW,
            TV_SID_HOTEL_FEATURES,
            TV_SID_HOTEL_FEATURE_REQUIRES_NW_ACESS,
            TV_SID_HOTEL_NW_CONNECTION_REQUIRED,
            TV_SID_HOTEL_SCREEN_MIRRORING_SMART_PLAY,
            TV_SID_HOTEL_SET_ALRAM,
            TV_SID_LANGUAGE_AKAN,
            TV_SID_LANGUAGE_DAGBANI,
            TV_SID_LANGUAGE_EWE,
            TV_SID_LANGUAGE_GAA,
            TV_SID_LANGUAGE_KASEM,
            TV_SID_LANGUAGE_NZEMA,
            TV_SID_LANGUAGE_TWI,
            TV_SID_SOUND_MIRRORING,
            TV_SID_CONNECTIONGUIDE_APPLE_AIRPLAY,
            COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK,
            SID_ON_TIMER,
            SID_OFF_TIMER,
            TV_SID_MIX_SOURCE_SCREEN_SHARING,
            COM_SID_NON_SMART_VIEW,
            COM_SID_NOT_AVAILABLE,
            COM_SID_SMNT_CAJUL_EYE_SAVER_MODE,
            COM_SID_LOW,
            COM_SID_HIGH,
            COM_SID_SMNT_CAJUL_EYE_SAVER_L,
            COM_SID_SMNT_CAJUL_EYE_SAVER_H,
            COM_SID_SMNT_MIX_CAJUL_A_ONLY_WHEN_EXTERNAL_DEVICE,
            COM_SID_SMNT_CASEP_ULTRAWIDE_GAME_VIEW,
            COM_SID_SMNT_CBFEB_CHANGE_RATIO_AUTO_RESOLUTION,
            TV_SID_ARK_CCMAR_ACTIVE_AMBIENT,
            TV_SID_ARK_CCARP_FUNCTION_NOT_AVAIL_FULL_SCREEN,
            COM_SID_SMNT_CCDEC_ZOOM_TO_FILL,
            COM_SID_OFF,
            COM_SID_SMNT_CCDEC_ZOOM_1,
            COM_SID_SMNT_CCDEC_ZOOM_2,
            COM_TV_SID_BT_SZN,
            COM_TV_SID_DCI_PTHREE,
            TV_SID_GBAR_CCJUL_CUSTOM_1,
            TV_SID_GBAR_CCJUL_CUSTOM_2,
            COM_MTR_SID_NON_SRGB,
            COM_SID_SMNT_CCDEC_USB_PORT_CHAING_SETUP,
            COM_SID_SMNT_CCDEC_CHANGE_AUTOMATICALLY,
            COM_SID_SMNT_CASEP_USB_C,
            TV_SID_SMNT_CDMAR_THUNDERBOLT_USB_C,
            COM_SID_SMNT_CCDEC_USB_HUB_CABLE,
            COM_SID_SMNT_CCDEC_USB_HUB_CABLE_1,
            COM_SID_SMNT_CCDEC_USB_HUB_CABLE_2,
            TV_SID_SMNT_CDMAR_USB_HUB_CABLE_3,
            TV_SID_SMNT_CDMAR_USB_HUB_CABLE_4,
            /// <summary>
            /// Declared with underscores; Text maps it to a dotted key, so this member's name and
            /// its resource key differ.
            /// </summary>
            REP_DEVICE_ODYSSEY_ARK,
            /// <summary>
            /// The last member that has a case. A member added after it with no matching case still
            /// compiles, and Text then returns the member's own name instead of the helper's text,
            /// with no error to show that a case is missing.
            /// </summary>
            TV_SID_SMNT_CDFEB_FEATURE_NOT_SUPPORTED,

            // The ids the hotel components (013) ask for; Text gives each its own name (the default branch).
            CHECK_POWER_SETTING,
            DISCLAIMER_AGREEMENT_REQUEST_AT_MENU,
            POPUP_CANNOT_OPERATE_LINKED_DEVICE,
            POPUP_TITLE_NOTI,
            SETTING_MENU_CABLE_SELECTION_NOTCONNECTED,
            SETTING_MENU_ONTIMER_CABLE_NOTCONNECTED,
            /// <summary>
            /// ToString keeps letter case, so mixed-case names like this one come back exactly as
            /// written, with their capitals and underscores.
            /// </summary>
            STR_Motion_Clarity,
            TYPE_COMMON_ALARM_TITLE,
            /// <summary>
            /// These two members are separate from COM_SID_SMNT_CAJUL_EYE_SAVER_H and
            /// COM_SID_SMNT_CAJUL_EYE_SAVER_L above. Text does not route one set to the other, so
            /// these two each return their own name, not that key's text.
            /// </summary>
            Text_Eye_Saver_Mode_Ess_High,
            Text_Eye_Saver_Mode_Ess_Low,
            Toast_conflictAA,
            UltraWideDisabledInfo,
            /// <summary>
            /// UltraWideEnabled and UltraWideEnabledinfo1 are distinct values, and each returns its
            /// own spelling exactly, including the lowercase i in the second. The same holds for
            /// UltraWideDisabledInfo above, which differs in case.
            /// </summary>
            UltraWideEnabled,
            UltraWideEnabledinfo1,
            /// <summary>
            /// C# allows the trailing comma after the last member, so a new member can be added on
            /// the next line without touching this one. Text returns this member's name, digits and
            /// underscore included, because it has no case.
            /// </summary>
            SupportOnlyFor32_49,
        }
    }
}
