// Stand-in for the TV's Android app context (Tizen.TV.Application.Android.AppContext): the Android
// app in front is the setting `android.current_app=<package name>` (default none); when another app
// writes that setting (launcher: `setting android.current_app=...`), CurrentAndroidApplicationChanged
// is raised.
using System;
using StubHost;
using Tizen.TV.System;

namespace Tizen.TV.Application.Android
{
    public class CurrentAndroidApplicationChangedEventArgs : EventArgs
    {
        public CurrentAndroidApplicationChangedEventArgs(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }
    }

    public static class AppContext
    {
        static EventHandler<CurrentAndroidApplicationChangedEventArgs> changed;
        static bool watching;

        public static event EventHandler<CurrentAndroidApplicationChangedEventArgs> CurrentAndroidApplicationChanged
        {
            add
            {
                if (!watching)
                {
                    watching = true;
                    Vconf.NotifyKeyChanged("android.current_app", (node, data) => changed?.Invoke(null, new CurrentAndroidApplicationChangedEventArgs(GetCurrentAndroidApplicationId())));
                }
                changed += value;
            }
            remove
            {
                changed -= value;
            }
        }

        public static string GetCurrentAndroidApplicationId()
        {
            return Host.Setting("android.current_app") ?? "";
        }
    }
}
