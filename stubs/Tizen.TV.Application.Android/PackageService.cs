// Stand-in for the TV's Android package service (Tizen.TV.Application.Android.PackageService): an
// APK is described by the run's settings under its file name, `apk.<file name>.package=<package
// name>` (default: the file name without .apk) and `apk.<file name>.permissions=<a,b,...>` (the
// permissions it asks for, default none). Installing one that exists prints
// `android: install <path>`, answers 0, and then the package manager reports the package
// installed (Started, Completed) on the main loop; a missing file answers -1.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.TV.Application.Android
{
    public static class PackageService
    {
        static string Setting(string path, string key) => Host.Setting("apk." + Path.GetFileName(path ?? "") + "." + key);

        public static string GetApkPackageName(string apkPath)
        {
            if (string.IsNullOrEmpty(apkPath))
            {
                return "";
            }
            return Setting(apkPath, "package") ?? Path.GetFileNameWithoutExtension(apkPath);
        }

        /// <summary>1 when the APK asks for the permission, 0 when it does not, -1 when the file cannot be read.</summary>
        public static int CheckApkPermission(string apkPath, string permission)
        {
            if (!File.Exists(Readable(apkPath)))
            {
                return -1;
            }
            var asked = (Setting(apkPath, "permissions") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return asked.Contains(permission) ? 1 : 0;
        }

        public static Task<int> InstallAsync(string apkPath)
        {
            if (!File.Exists(Readable(apkPath)))
            {
                return Task.FromResult(-1);
            }
            Host.Print("android", "install " + apkPath);
            string package = GetApkPackageName(apkPath);
            Host.Loop.PostDelayed(100, () => Tizen.Applications.PackageManager.ChangeFromOutside("install", package));
            return Task.FromResult(0);
        }

        /// <summary>The app hands over paths under the Android mount (mnt/media_rw); on this machine the file is where the app found it (opt/media).</summary>
        static string Readable(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            return File.Exists(path) ? path : path.Replace("mnt/media_rw", "opt/media");
        }
    }
}
