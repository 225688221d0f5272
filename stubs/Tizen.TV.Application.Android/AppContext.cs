// Stand-in for the TV's Android app context (Tizen.TV.Application.Android.AppContext): the Android
// app in front is the setting `android.current_app=<package name>` (default none).
using StubHost;

namespace Tizen.TV.Application.Android
{
    public static class AppContext
    {
        public static string GetCurrentAndroidApplicationId()
        {
            return Host.Setting("android.current_app") ?? "";
        }
    }
}
