// Stand-in for the TV's UI resource lookup (Tizen.TV.UIFW.UIConfig.ResourceUtility): the path of
// a file in an app's res/ folder (the app's package root from the settings, see README), and of
// a common UI image by name and size class under the common resource folder (setting
// `uifw.commonres.path`). Nothing is loaded; the paths are what views show.
using System.IO;
using StubHost;
using Tizen.Applications;

namespace Tizen.TV.UIFW.UIConfig
{
    public static class ResourceUtility
    {
        public enum ResourceSizes
        {
            Small,
            FHD,
            ImageTile,
            _50,
            TV_137,
            HighContrast,
            Mid,
            // names the art UI (067) uses
            Large,
            Micro,
            Size96x96,
        }

        /// <summary>Set by FLUX apps; kept as set.</summary>
        public static bool IsFlux { get; set; }

        /// <summary>Whether the UI uses the high-dimension resources (setting uifw.highdimension=true, or as an app set it).</summary>
        public static bool IsHighDimension
        {
            get => highDimension ?? StubHost.Host.Setting("uifw.highdimension", "false") == "true";
            set => highDimension = value;
        }
        static bool? highDimension;

        /// <summary>Whether the high-contrast accessibility setting is on: vconf db/menu/accessibility/high_contrast (default off).</summary>
        public static bool IsHighContrast => Tizen.TV.System.Vconf.GetBool("db/menu/accessibility/high_contrast", out bool on) == 0 && on;

        public static string GetResourcePath(string fileApp, string relativePath)
        {
            string root = Package.RootOf(new ApplicationInfo(fileApp).PackageId);
            return Path.Combine(root, "res", relativePath ?? "");
        }

        /// <summary>The app's res/ folder, ending in a separator (callers append file names).</summary>
        public static string GetResourcePath(string fileApp)
        {
            string root = Package.RootOf(new ApplicationInfo(fileApp).PackageId);
            return Path.Combine(root, "res") + "/";
        }

        /// <summary>An icon of a common service (e.g. TV Plus) by its tag, under the common resource folder's service/&lt;tag&gt;/.</summary>
        public static string GetCommonServiceResourcePath(string serviceTag, string iconName)
        {
            string root = Host.Setting("uifw.commonres.path", "/usr/share/uifw/res");
            return Path.Combine(root, "service", serviceTag ?? "", iconName ?? "");
        }

        /// <summary>A name without an extension is a .png image.</summary>
        public static string GetCommonResourcePath(string relativePath, ResourceSizes size = ResourceSizes.Small)
        {
            string root = Host.Setting("uifw.commonres.path", "/usr/share/uifw/res");
            string name = relativePath ?? "";
            return Path.Combine(root, size.ToString().TrimStart('_').ToLowerInvariant(), Path.HasExtension(name) ? name : name + ".png");
        }
    }
}
