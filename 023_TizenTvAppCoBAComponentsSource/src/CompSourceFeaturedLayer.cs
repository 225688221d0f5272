namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The featured layer of the source menu (its class id as the remote workspace tile (019)
    /// names it). No part holds the layer itself: the menu lists it, and the component manager
    /// creates whatever a package registers under the id.
    /// </summary>
    public static class CompSourceFeaturedLayer
    {
        public static readonly string CLASS_ID = "s/source.featuredlayer";
    }
}
