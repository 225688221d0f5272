// Stand-in for the TV's app context extension (Tizen.TV.Application.AppContextExtension): the UI
// type the app declares for its window (normal or notification) is kept and printed
// (`uitype: <type>`). The app shown full screen is the vconf key
// memory/appfw/current_fullscreen_appid (from the settings; default none).
using StubHost;

namespace Tizen.TV.Application
{
    public enum UIType
    {
        Default,
        Notification,
        /// <summary>The home's partial (basic) and full UIs (the view plug-in pages, 075).</summary>
        Basic,
        Full,
    }

    public static class AppContextExtension
    {
        public static UIType CurrentUIType { get; private set; } = UIType.Default;

        /// <summary>The id of the app shown full screen ("" when none).</summary>
        public static string GetFullscreenApplicationId()
        {
            return Host.Setting("memory/appfw/current_fullscreen_appid", "");
        }

        public static void SetUIType(UIType type)
        {
            CurrentUIType = type;
            Host.Print("uitype", type.ToString());
        }

        public static global::System.Threading.Tasks.Task SetUITypeAsync(UIType type)
        {
            SetUIType(type);
            return global::System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>The fullscreen app changed: never raised here (no other app runs).</summary>
        public static event global::System.EventHandler<FullscreenApplicationChangedEventArgs> FullscreenApplicationChanged
        {
            add { }
            remove { }
        }
    }
}
