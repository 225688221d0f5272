using System.Linq;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Local music playing with no browser. Every exit that ends playback goes to the end state.
    /// Launching the browser always goes to the browser-active state, whichever state it is
    /// launched from.
    /// </summary>
    public class MusicPlayerWithoutBrowserActiveStatus : IStatusMachine
    {
        public static readonly MusicPlayerWithoutBrowserActiveStatus instance = new MusicPlayerWithoutBrowserActiveStatus();
        /// <summary>
        /// GetInstance returns the same object as the public field. Both give the single shared
        /// instance.
        /// </summary>
        public static MusicPlayerWithoutBrowserActiveStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.MUSICPLAYER_WITHOUT_BROWSER_ACTIVE;
        }

        public override void Pause() //EVENT Pause
        {
            // Pause and resume only move between the paired active and deactive states. A pause
            // arriving in a paused state is ignored.
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserDeactiveStatus.GetInstance());
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }


        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
            // A remote DMR launch replaces local playback. The browser part of the state name
            // carries over into the matching DMR state.
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
        }

        //Nothing 
        public override void Resume() //EVENT Resume
        {
        }

        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
        }
    }

    /// <summary>
    /// This is the paused counterpart of the playing state above. Pause is ignored here, so
    /// repeated pauses keep the state as it is.
    /// </summary>
    public class MusicPlayerWithoutBrowserDeactiveStatus : IStatusMachine
    {
        public static readonly MusicPlayerWithoutBrowserDeactiveStatus instance = new MusicPlayerWithoutBrowserDeactiveStatus();
        public static MusicPlayerWithoutBrowserDeactiveStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.MUSICPLAYER_WITHOUT_BROWSER_DEACTIVE;
        }

        public override void Resume() //EVENT Resume
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }


        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
        }

        //Nothing
        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }

        public override void Pause() //EVENT Pause
        {
        }

    }

    /// <summary>
    /// DMR playback started while the browser was active. Pause ends the content entirely here,
    /// unlike local music, where pause moves to a paused state. Stopping returns to the active
    /// browser rather than to the end state, because the browser is still open.
    /// </summary>
    public class DMRMusicActiveWithActiveBrowserStatus : IStatusMachine
    {
        public static readonly DMRMusicActiveWithActiveBrowserStatus instance = new DMRMusicActiveWithActiveBrowserStatus();
        public static DMRMusicActiveWithActiveBrowserStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER;
        }

        public override void Pause() //EVENT Pause
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
            // Losing the browser device keeps DMR playback but forgets the browser, as in the
            // deactive-browser variant.
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
        }



        //Nothing 
        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
        }

        public override void Resume() //EVENT Resume
        {
        }

        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }
    }

    /// <summary>
    /// This is the same as the active-browser DMR state, except that stop and finish go to the end
    /// state, because there is no active browser to return to.
    /// </summary>
    public class DMRMusicActiveWithDeactiveBrowserStatus : IStatusMachine
    {
        public static readonly DMRMusicActiveWithDeactiveBrowserStatus instance = new DMRMusicActiveWithDeactiveBrowserStatus();
        public static DMRMusicActiveWithDeactiveBrowserStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER;
        }

        public override void Pause() //EVENT Pause
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
        }

        /// <summary>
        /// Losing the browser device here keeps DMR playback going but forgets the browser.
        /// </summary>
        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
        }

        //Nothing 
        public override void Resume() //EVENT Resume
        {
        }

        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
        }

    }

    /// <summary>
    /// Local music with both browser and player active. A browser-device disconnect keeps the
    /// play/pause half of the state and drops the browser. Stop or play-device loss returns to the
    /// browser.
    /// </summary>
    public class MusicPlayerWithActiveBrowserActiveStatus : IStatusMachine
    {
        public static readonly MusicPlayerWithActiveBrowserActiveStatus instance = new MusicPlayerWithActiveBrowserActiveStatus();
        public static MusicPlayerWithActiveBrowserActiveStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.MUSICPLAYER_WITH_ACTIVE_BROWSER_ACTIVE;
        }

        public override void Pause() //EVENT Pause
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserDeactiveStatus.GetInstance());
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
        }

        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
        }


        //Nothing 
        public override void Resume() //EVENT Resume
        {
        }

        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
        }

    }

    /// <summary>
    /// This is the paused counterpart of the state above. Resume and USB play both return to the
    /// active state. Stop while paused is ignored, so only a device disconnect or launching the
    /// browser leaves this state without resuming.
    /// </summary>
    public class MusicPlayerWithActiveBrowserDeactiveStatus : IStatusMachine
    {
        public static readonly MusicPlayerWithActiveBrowserDeactiveStatus instance = new MusicPlayerWithActiveBrowserDeactiveStatus();
        public static MusicPlayerWithActiveBrowserDeactiveStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.MUSICPLAYER_WITH_ACTIVE_BROWSER_DEACTIVE;
        }

        public override void Resume() //EVENT Resume
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
            // Each browser-disconnect transition keeps the paused or playing half of the state.
            // From here, the paused state becomes the paused no-browser state.
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserDeactiveStatus.GetInstance());
        }

        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
        }


        //Nothing 
        public override void Pause() //EVENT Pause
        {
        }

        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }

    }

    /// <summary>
    /// Local music playing with the browser open but inactive. Stop ends the content, because no
    /// visible browser remains to return to.
    /// </summary>
    public class MusicPlayerWithDeactiveBrowserActiveStatus : IStatusMachine
    {
        public static readonly MusicPlayerWithDeactiveBrowserActiveStatus instance = new MusicPlayerWithDeactiveBrowserActiveStatus();
        public static MusicPlayerWithDeactiveBrowserActiveStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.MUSICPLAYER_WITH_DEACTIVE_BROWSER_ACTIVE;
        }

        public override void Pause() //EVENT Pause
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserDeactiveStatus.GetInstance());
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
            // This sets the state to the same instance it is already in. The state does not
            // change, but the call still goes through SetCurrentStatus, so the transition is
            // logged like any other.
            MCStatusMachine.SetCurrentStatus(GetInstance());
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
        }

        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
        }


        //Nothing 
        public override void Resume() //EVENT Resume
        {
        }

        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }


    }

    /// <summary>
    /// This is the paused counterpart of the state above. Stop is ignored here as well, so it
    /// behaves the same way as the other paused states.
    /// </summary>
    public class MusicPlayerWithDeactiveBrowserDeactiveStatus : IStatusMachine
    {
        public static readonly MusicPlayerWithDeactiveBrowserDeactiveStatus instance = new MusicPlayerWithDeactiveBrowserDeactiveStatus();
        public static MusicPlayerWithDeactiveBrowserDeactiveStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.MUSICPLAYER_WITH_DEACTIVE_BROWSER_DEACTIVE;
        }
        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
            MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
        }

        public override void Resume() //EVENT Resume
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
        }

        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
            MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserDeactiveStatus.GetInstance());
        }

        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
        }


        //Nothing 
        public override void DMRRequestStop() // EVENT DMR request stop
        {
        }
        public override void Pause() //EVENT Pause
        {
        }
        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }
        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
        }
    }

    /// <summary>
    /// This is the terminal state. A DMR launch request restarts playback as DMR music with an
    /// inactive browser, and launching the browser goes to the browser-active state. USB play is
    /// ignored here.
    /// </summary>
    public class MycontentEndStatus : IStatusMachine
    {
        public static readonly MycontentEndStatus instance = new MycontentEndStatus();
        public static MycontentEndStatus GetInstance()
        {
            return instance;
        }

        public override StatusMachine_Status getStatusType()
        {
            return StatusMachine_Status.MYCONTENT_END;
        }

        /// <summary>
        /// This transition assumes the browser is no longer in the foreground after the content
        /// ended, so it targets the deactive-browser DMR state rather than the active one.
        /// </summary>
        public override void DMRRequestLaunch() //EVENT DMR Request launch
        {
            MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());

        }

        public override void LaunchBrowser() //EVENT launch brower
        {
            MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
        }

        //Nothing 
        public override void USBLauncherPlayMusic() // EVENT play music event from USB-Launcher
        {
        }

        public override void Pause() //EVENT Pause
        {
        }

        public override void Resume() //EVENT Resume
        {
        }

        public override void BrowserSelectMusic() // EVENT Browser select music
        {
        }

        public override void ReturnKeyStopKeyMusicPlayFinish() // EVENT Return key || Stop key || Music play finish
        {
        }

        public override void DisconnectCurrentBrowserDevice() // EVENT Disconnect current browser device
        {
        }

        public override void DMRRequestStop() // EVENT DMR request stop
        {
        }

        public override void DMRRequestPlayNext() //EVENT DMR request play next
        {
        }

        public override void DisconnectCurrentPlayDevice() // EVENT Disconnect current play device
        {
        }

    }

    public class MCStatusMachine
    {
        /// <summary>
        /// Every state is a shared singleton, so this field only ever points at one of the static
        /// instances. Transitions swap the reference and never create objects. Equality checks
        /// against a GetInstance() result are therefore reference comparisons.
        /// </summary>
        private static IStatusMachine currentStatus = InitialStatus.GetInstance();
        /// <summary>
        /// Reading the state has no side effects apart from the log line.
        /// </summary>
        public static StatusMachine_Status GetCurrentStatus()
        {

            // This logs on every read, so frequent polling produces one log line per call.
            MCLogger.E(string.Format("currentStatus: [{0}]", currentStatus.getStatusType()));

            return currentStatus.getStatusType();
        }

        /// <summary>
        /// This is the only place the current state changes. It logs the new state before assigning
        /// it. The current state is read without a lock, so events are expected to arrive in order
        /// from one caller.
        /// </summary>
        public static void SetCurrentStatus(IStatusMachine sm)
        {
            
            MCLogger.E(string.Format("ChangeStatus to currentStatus: [{0}]", sm.getStatusType()));

            currentStatus = sm;
        }

        /// <summary>
        /// All events are dispatched to the current state object. The state alone decides the next
        /// state by calling SetCurrentStatus. An action value that matches no case falls to default
        /// and leaves the state unchanged.
        /// </summary>
        public static void ChangeStatus(StatusMachine_Action eventAction)
        {

            MCLogger.E(string.Format("MyContentsStatusMachine ChangeStatus eventAction: [{0}]", eventAction));
            MCLogger.E(string.Format("MyContentsStatusMachine ChangeStatus currentStatus: [{0}]", currentStatus.getStatusType()));

            switch (eventAction)
            {
                case StatusMachine_Action.LAUNCH_BROWSER:
                    // No shown state reacts to BrowserSelectMusic or DMRRequestPlayNext. Those
                    // events currently leave every state unchanged.
                    currentStatus.LaunchBrowser(); //EVENT launch brower
                    break;
                case StatusMachine_Action.PAUSE:
                    currentStatus.Pause(); //EVENT Pause
                    break;
                case StatusMachine_Action.RESUME:
                    currentStatus.Resume(); //EVENT Resume
                    break;
                case StatusMachine_Action.BROWSER_SELECT_MUSIC:
                    currentStatus.BrowserSelectMusic(); // EVENT Browser select music
                    break;
                // Return key, stop key and natural end of playback share one handler. No state can
                // tell them apart, so they must keep leading to the same next state.
                case StatusMachine_Action.RETURN_KEY:
                case StatusMachine_Action.STOP_KEY:
                case StatusMachine_Action.MUSIC_PLAY_FINISH:
                    currentStatus.ReturnKeyStopKeyMusicPlayFinish(); // EVENT Return key || Stop key || Music play finish
                    break;
                case StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE:
                    currentStatus.DisconnectCurrentBrowserDevice(); // EVENT Disconnect current browser device
                    break;
                case StatusMachine_Action.DMR_REQUEST_LAUNCH:
                    currentStatus.DMRRequestLaunch(); //EVENT DMR Request launch
                    break;
                case StatusMachine_Action.DMR_REQUEST_STOP:
                    currentStatus.DMRRequestStop(); // EVENT DMR request stop
                    break;
                case StatusMachine_Action.DMR_REQUEST_PLAY_NEXT:
                    currentStatus.DMRRequestPlayNext(); //EVENT DMR request play next
                    break;
                case StatusMachine_Action.USB_LAUNCHER_PLAY_MUSIC:
                    currentStatus.USBLauncherPlayMusic(); // EVENT play music event from USB-Launcher
                    break;

                case StatusMachine_Action.DISCONNECT_CURRENT_PLAY_DEVICE:
                    currentStatus.DisconnectCurrentPlayDevice(); // EVENT Disconnect current play device
                    break;
                default:
                    break;
            }
        }
    }
}
