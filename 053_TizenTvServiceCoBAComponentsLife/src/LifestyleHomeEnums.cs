namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// The focus priority the lifestyle home answers in WantToFocus: the same numbers as
    /// CommonUtil.GetFocusPriority gives the first row (101 normal, 301 cold boot); Null claims none.
    /// </summary>
    internal enum LifestylePriority
    {
        Null = 0,
        Normal = 101,
        Highest = 301
    }

    /// <summary>
    /// The selection the home keeps in the config eCompLifestyleHomeSelectStatus (0, the config's
    /// default, is no selection).
    /// </summary>
    internal enum LifestyleTaxonomySelectState
    {
        ExpressCategory = 1
    }

    /// <summary>
    /// The art mode's data the preview cards compare with: a recent item's deep_link_type is the
    /// number of the source it was shown on.
    /// </summary>
    internal static class ArtModeData
    {
        internal enum Source
        {
            MULTI
        }
    }
}
