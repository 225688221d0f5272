// Stand-in for the TV app manager extension's app-state arguments as the home UI (034) reads them:
// the process and its state as AppStateExtension (AppManagerExtension.appStateChanged hands its
// AppStateChangedEventArgs, which derives from this, so handlers of either kind subscribe).
using System;

namespace Tizen.TV.Application
{
    public enum AppStateExtension
    {
        Undefined,
        Foreground,
        Background,
        Terminated,
    }

    public class AppStateChangeEventArgs : EventArgs
    {
        public int Pid { get; set; }
        public AppStateExtension State { get; set; }
    }

    /// <summary>The fullscreen app changed (AppContextExtension.FullscreenApplicationChanged).</summary>
    public class FullscreenApplicationChangedEventArgs : EventArgs
    {
        public string ApplicationId { get; set; }
    }
}
