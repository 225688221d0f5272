/*
 * Tracks which mode the app is in, using one class per state. A state reacts to an event either by
 * passing the next state's singleton to MCStatusMachine.SetCurrentStatus or by doing nothing.
 * Unhandled events are empty overrides, so they leave the current state unchanged instead of
 * failing. States carry no data; the current status is just whichever singleton was last set. The
 * browser and the content music player each have an active and a deactive state that Pause and
 * Resume switch between, while DMR music without a browser ends on Pause.
 */
namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Each abstract method stands for one event. getStatusType returns the enum tag that callers
    /// compare against, such as the BROWSER_ACITVE check in the preload timer callbacks.
    /// </summary>
    public abstract class IStatusMachine
    {
        public abstract StatusMachine_Status getStatusType();
        public abstract void LaunchBrowser();
        public abstract void Pause();
        public abstract void Resume();
        public abstract void BrowserSelectMusic();
        public abstract void ReturnKeyStopKeyMusicPlayFinish();
        public abstract void DisconnectCurrentBrowserDevice();
        public abstract void DMRRequestLaunch();
        public abstract void DMRRequestStop();
        public abstract void DMRRequestPlayNext();
        public abstract void USBLauncherPlayMusic();
        public abstract void DisconnectCurrentPlayDevice();
    }

    /// <summary>
    /// Starting state. LaunchBrowser goes to BrowserActiveStatus, DMRRequestLaunch goes to
    /// DMRMusicActiveWithoutBrowserStatus, and USBLauncherPlayMusic goes to
    /// MusicPlayerWithoutBrowserActiveStatus. Every other event is ignored.
    /// </summary>
    public class InitialStatus : IStatusMachine
    {
        /// <summary>
        /// States have no fields, so one shared instance per class is enough. Every transition
        /// shown uses GetInstance rather than the public constructor.
        /// </summary>
        public static readonly InitialStatus instance = new InitialStatus();
        public InitialStatus()
        {
        }
        public static InitialStatus GetInstance()
        {
            return instance;
        }
        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.INITIAL;
        }
        public override void LaunchBrowser()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        public override void DMRRequestLaunch()
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
        }
        public override void USBLauncherPlayMusic()
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
        }
        public override void Pause() { }
        public override void Resume() { }
        public override void BrowserSelectMusic() { }
        public override void ReturnKeyStopKeyMusicPlayFinish() { }
        public override void DisconnectCurrentBrowserDevice() { }
        public override void DMRRequestStop() { }
        public override void DMRRequestPlayNext() { }
        public override void DisconnectCurrentPlayDevice() { }
    }

    /// <summary>
    /// From the active browser, selecting music moves to ContentMusicPlayerActiveStatus. DMR and
    /// USB music requests move to their with-active-browser states, and a browser device disconnect
    /// ends the app state in MycontentEndStatus.
    /// </summary>
    public class BrowserActiveStatus : IStatusMachine
    {
        public static readonly BrowserActiveStatus instance = new BrowserActiveStatus();
        public BrowserActiveStatus()
        {
        }
        public static BrowserActiveStatus GetInstance()
        {
            return instance;
        }
        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.BROWSER_ACITVE;
        }
        public override void BrowserSelectMusic()
        {
            MCStatusMachine.SetCurrentStatus(ContentMusicPlayerActiveStatus.GetInstance());
        }
        /// <summary>
        /// Pausing leaves BROWSER_ACITVE, so a preload timer that fires afterwards sends nothing.
        /// </summary>
        public override void Pause()
        {
            MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
        }
        public override void DisconnectCurrentBrowserDevice()
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }
        public override void DMRRequestLaunch()
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
        }
        public override void USBLauncherPlayMusic()
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
        }
        /// <summary>
        /// A repeated LaunchBrowser or Resume leaves the state unchanged, as do the music-finish
        /// and DMR stop or next events.
        /// </summary>
        public override void LaunchBrowser() { }
        public override void Resume() { }
        public override void ReturnKeyStopKeyMusicPlayFinish() { }
        public override void DMRRequestStop() { }
        public override void DMRRequestPlayNext() { }
        public override void DisconnectCurrentPlayDevice() { }
    }

    /// <summary>
    /// Either LaunchBrowser or Resume returns to BrowserActiveStatus, and a second Pause is
    /// ignored. DMR and USB music requests move to their with-deactive-browser states instead of
    /// the active-browser ones.
    /// </summary>
    public class BrowserDeactiveStatus : IStatusMachine
    {
        public static readonly BrowserDeactiveStatus instance = new BrowserDeactiveStatus();
        public BrowserDeactiveStatus()
        {
        }
        public static BrowserDeactiveStatus GetInstance()
        {
            return instance;
        }
        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.BROWSER_DEACITVE;
        }
        public override void LaunchBrowser()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        public override void Resume()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        public override void DisconnectCurrentBrowserDevice()
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }
        public override void DMRRequestLaunch()
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
        }
        public override void USBLauncherPlayMusic()
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
        }
        public override void Pause() { }
        public override void BrowserSelectMusic() { }
        public override void ReturnKeyStopKeyMusicPlayFinish() { }
        public override void DMRRequestStop() { }
        public override void DMRRequestPlayNext() { }
        public override void DisconnectCurrentPlayDevice() { }
    }

    /// <summary>
    /// Reached when music is selected in the active browser. Pause moves to the deactive twin, and
    /// DMR and USB music requests move to their with-active-browser states.
    /// </summary>
    public class ContentMusicPlayerActiveStatus : IStatusMachine
    {
        public static readonly ContentMusicPlayerActiveStatus instance = new ContentMusicPlayerActiveStatus();
        public ContentMusicPlayerActiveStatus()
        {
        }
        public static ContentMusicPlayerActiveStatus GetInstance()
        {
            return instance;
        }
        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE;
        }
        public override void Pause()
        {
            MCStatusMachine.SetCurrentStatus(ContentMusicPlayerDeactiveStatus.GetInstance());
        }
        public override void DisconnectCurrentBrowserDevice()
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }
        public override void LaunchBrowser()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        /// <summary>
        /// Return, stop or the end of playback goes back to the active browser, the same target
        /// LaunchBrowser uses.
        /// </summary>
        public override void ReturnKeyStopKeyMusicPlayFinish()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        public override void DMRRequestLaunch()
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
        }
        public override void USBLauncherPlayMusic()
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
        }
        public override void Resume() { }
        public override void BrowserSelectMusic() { }
        public override void DMRRequestStop() { }
        public override void DMRRequestPlayNext() { }
        public override void DisconnectCurrentPlayDevice() { }
    }

    /// <summary>
    /// Resume restores ContentMusicPlayerActiveStatus. LaunchBrowser and
    /// ReturnKeyStopKeyMusicPlayFinish go straight to BrowserActiveStatus, not to
    /// BrowserDeactiveStatus. DMR and USB music requests pick the with-deactive-browser targets.
    /// </summary>
    public class ContentMusicPlayerDeactiveStatus : IStatusMachine
    {
        public static readonly ContentMusicPlayerDeactiveStatus instance = new ContentMusicPlayerDeactiveStatus();
        public ContentMusicPlayerDeactiveStatus()
        {
        }
        public static ContentMusicPlayerDeactiveStatus GetInstance()
        {
            return instance;
        }
        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.CONTENT_MUSICPLAYER_DEACITVE;
        }
        public override void Resume()
        {
            MCStatusMachine.SetCurrentStatus(ContentMusicPlayerActiveStatus.GetInstance());
        }
        public override void DisconnectCurrentBrowserDevice()
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }
        public override void LaunchBrowser()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        public override void ReturnKeyStopKeyMusicPlayFinish()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        public override void DMRRequestLaunch()
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
        }
        public override void USBLauncherPlayMusic()
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
        }
        public override void BrowserSelectMusic() { }
        public override void Pause() { }
        public override void DMRRequestStop() { }
        public override void DMRRequestPlayNext() { }
        public override void DisconnectCurrentPlayDevice() { }
    }

    /// <summary>
    /// Reached from InitialStatus when a DMR request arrives before any browser is launched. Pause,
    /// the return/stop/finish event and DMRRequestStop all move to MycontentEndStatus, since this
    /// state has no browser state to fall back to.
    /// </summary>
    public class DMRMusicActiveWithoutBrowserStatus : IStatusMachine
    {
        public static readonly DMRMusicActiveWithoutBrowserStatus instance = new DMRMusicActiveWithoutBrowserStatus();
        public DMRMusicActiveWithoutBrowserStatus()
        {
        }
        public static DMRMusicActiveWithoutBrowserStatus GetInstance()
        {
            return instance;
        }
        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.DMR_MUSIC_ACTIVE_WITHOUT_BROWSER;
        }
        public override void Pause()
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }
        public override void ReturnKeyStopKeyMusicPlayFinish()
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }
        public override void DMRRequestStop()
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }
        /// <summary>
        /// Launching the browser while DMR music plays replaces this state with
        /// BrowserActiveStatus.
        /// </summary>
        public override void LaunchBrowser()
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }
        public override void USBLauncherPlayMusic()
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
        }
        /// <summary>
        /// DisconnectCurrentBrowserDevice is ignored here. As in every state above,
        /// DMRRequestPlayNext and DisconnectCurrentPlayDevice do nothing.
        /// </summary>
        public override void DisconnectCurrentBrowserDevice() { }
        public override void DMRRequestLaunch() { }
        public override void Resume() { }
        public override void BrowserSelectMusic() { }
        public override void DMRRequestPlayNext() { }
        public override void DisconnectCurrentPlayDevice() { }
    }
}
