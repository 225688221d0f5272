// Stand-in for the values of the device's system information (Tizen.TV.System.Config): the region,
// country and platform type codes that system_info and the settings report as numbers (0 is none
// of them).
namespace Tizen.TV.System.Config
{
    /// <summary>The region of the device.</summary>
    public enum SystemInfoRegionE
    {
        BRAZIL = 1,
        BRAZIL_NCLCKS,
        BRAZIL_SPECIAL,
        BRAZIL_WEATHER,
        CANADA,
        EU_EAST,
        EU_ISR_TR_ZA,
        EU_WEST,
        EU_WEST_RUSSIA2,
        IRAQ_SABA,
        LATIN_AMERICA,
        NORTH_LATIN_AMERICA,
        SOUTH_LATIN_AMERICA,
        SOUTH_LATIN_AMERICA_2013,
        SOUTH_LATIN_AMERICA_2017,
        SYSTEM_INFO_REGION_LATIN_AUSTRALIA,
        SYSTEM_INFO_REGION_NORTH_AND_LATIN_AMERICA,
        SYSTEM_INFO_REGION_NORTH_AND_SOUTH_AMERICA,
        SYSTEM_INFO_REGION_SOUTH_AMERICA,
        SYSTEM_INFO_REGION_SOUTH_AMERICAN_RUSSIA,
        SYSTEM_INFO_REGION_SOUTH_AMERICA_CANADA,
        SYSTEM_INFO_REGION_SOUTH_AMERICA_KOREA,
        SystemInfoRegionAdria,
        SystemInfoRegionArgentina,
        SystemInfoRegionAsia,
        SystemInfoRegionBrazil,
        SystemInfoRegionChile,
        SystemInfoRegionEu,
        SystemInfoRegionIndia,
        SystemInfoRegionIndonesia,
        SystemInfoRegionJapan,
        SystemInfoRegionMexico,
        SystemInfoRegionNK,
        SystemInfoRegionNa,
        SystemInfoRegionPanama,
        SystemInfoRegionPeru,
        SystemInfoRegionUruguay,
        TURKEY,
        TURKEY_OPR,
        TWOATSC,
        TWOAUSTRALIA,
        TWOJAPAN,
        TWOKOREA,
        TWOMYANMAR,
        TWONEWZEALAND,
        TWOSELA,
        TWOTAIWAN,
        USA,
    }

    /// <summary>The country of the device.</summary>
    public enum SystemInfoCountryE
    {
        BN = 1,
        FRANCE,
        INDONESIA,
        ITALY,
        MEXICO,
        MY,
        PH,
        SPAIN,
        SYSTEM_INFO_COUNTRY_ARGENTINA,
        SYSTEM_INFO_COUNTRY_CANADA,
        SYSTEM_INFO_COUNTRY_CHILE,
        SYSTEM_INFO_COUNTRY_ECUADOR,
        SYSTEM_INFO_COUNTRY_INDIA,
        SYSTEM_INFO_COUNTRY_KOREA,
        SYSTEM_INFO_COUNTRY_PARAGUAY,
        SYSTEM_INFO_COUNTRY_US,
        SYSTEM_INFO_COUNTRY_USA,
        SYSTEM_INFO_COUNTRY_VENEZUELA,
        THAILAND,
        TURKEY,
    }

    /// <summary>The smart platform type of the device.</summary>
    public enum SystemInfoPlatformTypeE
    {
        LITE = 1,
    }
}
