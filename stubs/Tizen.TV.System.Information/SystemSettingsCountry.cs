// Stand-in for the TV's country codes (Tizen.TV.System.Information.SystemSettingsCountry), as the
// setting FlipCountryCode holds them (the low values of the countries apps name).
namespace Tizen.TV.System.Information
{
    public enum SystemSettingsCountry
    {
        Unknown = 0,
        NetherlandsLow = 1,
        BelgiumLow = 2,
        AustraliaLow = 3,
        GermanyLow = 4,
        UnitedKingdomLow = 5,
        FranceLow = 6,
        // The countries the contents browser (055) names.
        Australia = 11,
        UK = 12,
        NewZealand = 7,
        CIS = 8,
        Russia = 9,
        Ukraine = 10,
    }
}
