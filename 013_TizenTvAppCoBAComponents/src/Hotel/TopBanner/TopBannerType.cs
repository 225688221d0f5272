namespace Tizen.Tv.App.CoBA.Components.Hotel.TopBanner
{
    /// <summary>
    /// Kinds of top banner, numbered from 1.
    /// </summary>
    public enum TopBannerType
    {
        Setup = 1,
        ADLayer = 2,
        Promotion = 3
    }
}
