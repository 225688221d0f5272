// Stand-in for the TV app manager extension's app-state arguments as the home UI (034) and the
// virtual-screen tile (116) read them: the process and its state's code (an AppStateExtension:
// 0 undefined, 1 launch, 2 foreground, 3 background, 4 focus; AppManagerExtension.appStateChanged
// hands its AppStateChangedEventArgs, which derives from this, so handlers of either kind subscribe).
using System;

namespace Tizen.TV.Application
{
    public enum AppStateExtension
    {
        Undefined,
        Launch,
        Foreground,
        Background,
        Focus,
        Terminated,
    }

    public class AppStateChangeEventArgs : EventArgs
    {
        public int Pid { get; set; }
        public int State { get; set; }
    }

    /// <summary>The fullscreen app changed (AppContextExtension.FullscreenApplicationChanged).</summary>
    public class FullscreenApplicationChangedEventArgs : EventArgs
    {
        public string ApplicationId { get; set; }
    }
}
