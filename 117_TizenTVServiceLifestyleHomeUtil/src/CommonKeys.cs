/*
 * Holds three static read-only feature-configuration key paths, fixed once the type is initialized
 * and shared by any caller.
 */
namespace Tizen.TV.Service.LifestyleHome.Util
{
    internal static class CommonKeys
    {
        public static readonly string FMSTheWallVersion = "com.quavilor/featureconf/the_wall_version";
        public static readonly string FMSFrameTV = "com.quavilor/featureconf/frame_tv";
        public static readonly string FMSSerifTV = "com.quavilor/featureconf/serif_tv";
    }
}
