/*
 * Enumerates the screen aspect-ratio output types and the display orientations the controller
 * switches between.
 */
namespace VisualController
{
    public enum ScreenOutputType
    {
        Landscape = 0,      // 16:9
        Landscape_329,      // 32:9
        Landscape_219,      // 21:9
        Portrait,           // 9:16
        Mix
    }

    public enum OrientationType
    {
        None,
        Landscape,
        Portrait,
        LandscapeInverse,
        PortraitInverse,
    }
}
