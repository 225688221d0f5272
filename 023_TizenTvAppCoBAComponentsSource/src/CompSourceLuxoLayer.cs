namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The layer of the TV-to-Luxo devices in the source menu (on TVs with the feature). No part
    /// holds the layer itself: the menu lists it, and the component manager creates whatever a
    /// package registers under the id.
    /// </summary>
    public static class CompSourceLuxoLayer
    {
        public static readonly string CLASS_ID = "s/source.luxolayer";
    }
}
