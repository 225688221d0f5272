// Stand-in for the TV's Android configuration (Tizen.TV.Android.Utils.ConfigManager): the Android
// apps that may run in Multi View are the setting `android.multiview_apps=<a,b,...>` (default none).
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.TV.Android.Utils
{
    public static class ConfigManager
    {
        public static bool IsMultiviewSupportAndroidApp(string appId)
        {
            return GetAndroidMultiviewSupportApps().Contains(appId);
        }

        public static List<string> GetAndroidMultiviewSupportApps()
        {
            return (Host.Setting("android.multiview_apps") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
