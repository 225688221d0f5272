namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum LanguageCode
    {
        Unknown = -1,
        Undefined = 0,
        TVS_LANG_AFR,
        TVS_LANG_ALB,
        TVS_LANG_AMH,
        TVS_LANG_ARA,
        TVS_LANG_ASM,
        TVS_LANG_AZE,
        TVS_LANG_BEN,
        TVS_LANG_BOS,
        TVS_LANG_BUL,
        TVS_LANG_CAT,
        TVS_LANG_CHI,
        TVS_LANG_CYM,
        TVS_LANG_CZE,
        TVS_LANG_DAG,
        TVS_LANG_DAN,
        TVS_LANG_DEU,
        TVS_LANG_DUT,
        TVS_LANG_ENG,
        TVS_LANG_EST,
        TVS_LANG_EUS,
        TVS_LANG_FIL,
        TVS_LANG_FIN,
        TVS_LANG_FRA,
        TVS_LANG_GDH,
        TVS_LANG_GLG,
        TVS_LANG_GRE,
        TVS_LANG_GUJ,
        TVS_LANG_HAU,
        TVS_LANG_HEB,
        TVS_LANG_HIN,
        TVS_LANG_HRV,
        TVS_LANG_HUN,
        TVS_LANG_IGB,
        TVS_LANG_IND,
        TVS_LANG_IRI,
        TVS_LANG_ITA,
        TVS_LANG_JPN,
        TVS_LANG_KAN,
        TVS_LANG_KAZ,
        TVS_LANG_KOK,
        TVS_LANG_KOR,
        TVS_LANG_LAV,
        TVS_LANG_LIT,
        TVS_LANG_MAL,
        TVS_LANG_MAO,
        TVS_LANG_MAR,
        TVS_LANG_MKD,
        TVS_LANG_MON,
        TVS_LANG_MSA,
        TVS_LANG_NBL,
        TVS_LANG_NOR,
        TVS_LANG_NSO,
        TVS_LANG_ORI,
        TVS_LANG_PAN,
        TVS_LANG_PER,
        TVS_LANG_POL,
        TVS_LANG_POR,
        TVS_LANG_RUM,
        TVS_LANG_RUS,
        TVS_LANG_SCA,
        TVS_LANG_SLK,
        TVS_LANG_SLV,
        TVS_LANG_SOT,
        TVS_LANG_SPA,
        TVS_LANG_SRP,
        TVS_LANG_TAM,
        TVS_LANG_TEL,
        TVS_LANG_THA,
        TVS_LANG_TSN,
        TVS_LANG_TSO,
        TVS_LANG_UKR,
        TVS_LANG_URD,
        TVS_LANG_UZB,
        TVS_LANG_VEN,
        TVS_LANG_VIE,
        TVS_LANG_XHO,
        TVS_LANG_YOR,
        TVS_LANG_ZUL,
    }

    public enum Resolution
    {
        Min = 0,
        // The names the home's video tile (116) reads: not known yet, a service without a picture
        // (a radio channel: the tile plays its sound only) and a picture the TV cannot show.
        Unknown = -1,
        NONE = Unknown,
        OTHER = 1,
        OUT_OF_RESOLUTION = 2,
    }

    public enum MuteMode
    {
    }

    public enum AVStatus
    {
        NotAvailableService = 0,
        // The names the home's video tile (116) reads: not known yet, and a picture the CI module
        // cannot descramble.
        Unknown = -1,
        ScreenScrambled = 1,
    }

    public enum CaptionDataMode
    {
        Invalid = -1,
        // ISDB closed captions carrying an earthquake emergency warning (013 hides subtitles then).
        IsdbCcEarthquakeEmergencyWarning = 1,
    }
}
