/*
 * Contract for provider apps keyed by CPId: install check and install or login pages, launching a
 * web app in an AppLaunchMode and terminating it, key routing by source mode, and starting or
 * stopping ambient background music.
 */
using System;

namespace VoiceMusic
{
    internal interface IAppManager
    {
        event EventHandler<bool> notifyBTConnectedEvent;

        bool IsAppInstalled(CPId cpid);
        void LaunchAppsInstallPage(CPId cpid);
        void LaunchApp(MusicEventArgs data);
        void LaunchAppLoginPage(CPId cpId);
        void LaunchWebApp(MusicEventArgs data, AppLaunchMode launchMode);
        void TerminateWebApp(string appId);
        void HandleKey(MusicSource.SourceMode mode, CPId cp, KeyEventArgs s);
        void SetAmbientBgmMode(AmbientBgmMode bgmMode);
    }
}
