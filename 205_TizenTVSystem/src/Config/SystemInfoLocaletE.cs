namespace Tizen.TV.System.Config
{
    /// <summary>
    /// The TV's site locale (system_info key TvSiteLocale), as the art app compares it. A read that
    /// fails is Invalid; 0 (no locale set) has no name here.
    /// </summary>
    public enum SystemInfoLocaletE
    {
        Invalid = -1,
        Kr = 1,
        LocaleZH = 2,
        SYSTEM_INFO_LOCALE_CHN = LocaleZH,
        SI_LOCALEreserved0 = 3,
    }
}
