/*
 * Holds two string constants the lifestyle view plugins share: a component name and an app package
 * name.
 */
namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// Constants define
    /// </summary>
    internal static class CommonKeys
    {
        public const string componentname = "com.quavilor.tv.coba.art";
        public const string ArtAppPackageName = "org.tizen.art-app";
    }
}
