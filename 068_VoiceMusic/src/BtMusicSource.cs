/*
 * Adapts a Bluetooth music source to the voice-music framework. Remote keys, GUI buttons and
 * readiness signals become key names sent to the app manager under this source's mode and CP. UI
 * events are tagged with the sound-wall flag and the mirroring device name, then passed to the UI
 * manager. The current TV mode decides whether an exit restores the screen the sound wall started
 * from (light home or art) or just requests destruction. The constructor subscribes to GUI events
 * and publishes the CP id; Destroy unsubscribes, may stop the player and resets the CP id to
 * unknown.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Newtonsoft.Json.Linq;

namespace VoiceMusic
{
    internal class BtMusicSource : MusicSource
    {
        private const string LogTag = "VOICEMUSIC";

        private IAppManager _AppManager;
        private IInputManager _InputManager;
        private UIManager _UIManager;

        /// <summary>
        /// CP id used in every HandleKey call from this source, copied from GetCpId at
        /// construction.
        /// </summary>
        public CPId CurrentCP;

        /// <summary>
        /// Cleared only in ProcessStopMusicPlayer, so that Destroy skips sending Exit on that path.
        /// </summary>
        private bool m_bNeedStopPlayer = true;

        public BtMusicSource(IAppManager appManager, IInputManager inputManager, UIManager uiManager)
                : base(SourceMode.UI, CPId.CP_ID_BLUETOOTH)
        {
            // The same id is stored both locally and in the shared Settings.CurrentCpId, which
            // Destroy later resets.
            CPId cpId = GetCpId();
            Log.Debug(LogTag, "cpId:" + cpId.ToString());
            _AppManager = appManager;
            _InputManager = inputManager;
            _UIManager = uiManager;
            CurrentCP = cpId;
            Settings.CurrentCpId = cpId;

            // Destroy removes the handler with a new delegate; this works because delegates
            // compare equal when target and method match.
            _UIManager.guiEvent += new EventHandler<GuiEventArgs>(GuiEventHandler);
        }

        public override void Destroy()
        {
            Log.Info(LogTag, "");
            _UIManager.guiEvent -= new EventHandler<GuiEventArgs>(GuiEventHandler);
            if (m_bNeedStopPlayer)
            {
                StopPlayer();
            }

            // Resetting the shared CP id shows code that reads Settings that no source CP is
            // active.
            Settings.CurrentCpId = CPId.CP_ID_UNKNOWN;
            VMKPILogger.setEndTime();
            Log.Debug(LogTag, "Finish");
        }

        public override void RequestDestroy()
        {
            Log.Info(LogTag, "");
            // Destruction is requested through the base class rather than by calling Destroy
            // directly.
            SendRequestSourceDestroy();
        }

        public override void StopPlayer()
        {
            Log.Info(LogTag, "");
            // Stopping is expressed as a synthetic Exit key to the app manager.
            _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("Exit"));

            VMKPILogger.setEndTime();
        }

        public void StopPlayerRequested()
        {
            Log.Info(LogTag, "");

            // Only MusicFlex mode restores the starting screen. It passes false so no destroy is
            // requested here, since ProcessStopMusicPlayer requests it itself.
            if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex)
            {
                Log.Info(LogTag, "RestoreState by exiting from SoundWall HMP StartingFromParameter.StartingFrom:" + StartingFromParameter.StartingFrom.ToString());
                SoundWallExitRestoreState(false);
                ExternalApi.PictureOn();
            }

            VMKPILogger.setEndTime();
        }

        public override void ProcessKeyEvent(object sender, KeyEventArgs s)
        {
            Log.Info(LogTag, s?.ToString() ?? "");
            // Stop and Exit are handled in the first branches, so they are not forwarded to the
            // app manager. In MusicFlex mode both restore the sound-wall starting screen and
            // request destruction.
            if (s.KeyName == "Stop")
            {
                if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex)
                {
                    Log.Info(LogTag, "SoundWallRestoreState by remote key");
                    SoundWallExitRestoreState(true);
                }
                else
                {
                    RequestDestroy();
                }
            }
            else if (s.KeyName == "Exit")
            {
                if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex)
                {
                    Log.Info(LogTag, "SoundWallRestoreState by remote key");
                    SoundWallExitRestoreState(true);
                }
                else
                {
                    // Outside MusicFlex, Exit handling is delegated to MusicSourceUtil.
                    MusicSourceUtil.HandleExitKey(this);
                }
            }
            else if (s.KeyName == "PowerOff")
            {
                RequestDestroy();
            }
            else if (s.KeyName == "LongPlay")
            {
                // Not supported;
            }
            else if (s.KeyName == "Pause" || s.KeyName == "Play" || s.KeyName == "PlayBack"
                    || s.KeyName == "Next" || s.KeyName == "Previous" || s.KeyName == "Restart"
                    || s.KeyName == "Stop" || s.KeyName == "Terminate" || s.KeyName == "Exit"
                    || s.KeyName == "Info" || s.KeyName == "can_play")
            {
                // Playback keys pass straight through to the app manager unchanged.
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, s);
            }
            else
            {
                Log.Debug(LogTag, "Unsupported key:" + s.KeyName);
            }

            // Every key, whether handled above or not, also reaches the UI manager when it is set.
            _UIManager?.ProcessKeyEvent(sender, s);
        }

        public override void ProcessAppExitEvent(object sender, EventArgs ea)
        {
            Log.Info(LogTag, "");
            RequestDestroy();
        }

        public override void ProcessReadyToPlay(object sender, EventArgs ea)
        {
            Log.Info(LogTag, "");
            // Readiness is signalled to the app manager as a "can_play" key.
            _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("can_play"));
        }

        public override void ProcessInitialUiEvent(object sender, UIEventArgs uiEvent, bool ReadyToPlay)
        {
            Log.Info(LogTag, "uiEvent.CP" + uiEvent.CP.ToString() + "  ReadyToPlay:" + ReadyToPlay.ToString());
            // Only MusicFlex (sound wall true) and Ambient (sound wall false) are accepted here.
            // Any other mode requests destroy and returns before KPI logging or can_play.
            bool bSoundWall = false;
            if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex)
            {
                bSoundWall = true;
            }
            else if (TvModeManager.GetTvModeEnum() != TvMode.TvModeEnum.Ambient)
            {
                Log.Info(LogTag, "Not proper mode, exit");
                RequestDestroy();
                return;
            }
            uiEvent.SoundWall = bSoundWall;

            Log.Info(LogTag, "NoMediaUI:" + uiEvent.NoMediaUI.ToString());
            // The UI manager gets the initial event only when NoMediaUI is set, and the mirroring
            // device name is filled in first.
            if (uiEvent.NoMediaUI)
            {
                String deviceName = "";
                BmPlayer.GetSoundMirroringDeviceInfo(ref deviceName);
                uiEvent.SoundMirroringDeviceName = deviceName;
                _UIManager.ProcessEvent(uiEvent);
            }

            // KPI start time is recorded here; StopPlayer, StopPlayerRequested and Destroy record
            // the end time.
            VMKPILogger.setCP(CurrentCP);
            VMKPILogger.setMDE(false);
            VMKPILogger.setStartTime();
            // When not yet ready, ProcessReadyToPlay later sends the same can_play key.
            if (ReadyToPlay)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("can_play"));
            }
        }

        public override void ProcessUIEvent(object sender, UIEventArgs uiEvent)
        {
            Log.Info(LogTag, "");

            // Unlike the initial event, every UI event is forwarded and no mode causes
            // destruction; the device name is re-read each time.
            MusicSourceUtil.UpdatePlayingState(uiEvent);

            bool bSoundWall = false;
            if (TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex)
            {
                bSoundWall = true;
            }
            uiEvent.SoundWall = bSoundWall;

            string deviceName = "";
            BmPlayer.GetSoundMirroringDeviceInfo(ref deviceName);
            uiEvent.SoundMirroringDeviceName = deviceName;
            _UIManager.ProcessEvent(uiEvent);
        }

        public void GuiEventHandler(object sender, GuiEventArgs ea)
        {
            Log.Info(LogTag, ea.ToString() ?? "");
            // GUI buttons are mapped to the same key names used for remote keys.
            if (ea.Button == GuiEventArgs.ButtonEnum.Previous)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("Previous"));
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.Pause)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("Pause"));
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.Play)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("Play"));
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.Next)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("Next"));
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.SoundWallMini)
            {
                // Switches the player to mini mode, then leaves MusicFlex. It goes to light home
                // if started there; otherwise it sets Ambient and shows art mode on Frame-capable
                // TVs or the ambient splash screen elsewhere.
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("to_mini_mode"));

                if (StartingFromParameter.StartingFrom == StartingFromParameter.StartingFromEnum.LuxoLightHome)
                {
                    UIExceptional.MusicFlexToAmbientStarting();
                    TvModeManager.SetMode(TvMode.TvModeEnum.LuxoLightHome);
                    Luxo.RestoreLightHome();
                }
                else
                {
                    UIExceptional.MusicFlexToAmbientStarting();
                    TvModeManager.SetMode(TvMode.TvModeEnum.Ambient);
                    if (FrameTvApi.IsFrameSupportedTv())
                    {
                        FrameTvApi.LaunchArtMode();
                    }
                    else
                    {
                        AmbientModeApi.LaunchAmbientSplashScreen();
                    }
                }
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.PictureOff)
            {
                ExternalApi.PictureOff();
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.Exit)
            {
                // The mini player is hidden before the starting screen is restored and destruction
                // is requested.
                _UIManager.HideMiniPlayer();
                SoundWallExitRestoreState(true);
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.Back)
            {
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.ToSoundWall)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("to_soundwall_mode"));
            }
            else if (ea.Button == GuiEventArgs.ButtonEnum.ToMiniByFullHomeMenu
                    || ea.Button == GuiEventArgs.ButtonEnum.ToAmbient)
            {
                _AppManager.HandleKey(GetSourceMode(), CurrentCP, new KeyEventArgs("to_mini_mode"));
            }
        }

        /// <summary>
        /// Restores light home or art mode when the sound wall started from one of them; other
        /// starting points restore nothing. When the flag is true, destruction is requested
        /// afterwards.
        /// </summary>
        private void SoundWallExitRestoreState(bool bBmpExitAndDestroyHmp)
        {
            Log.Info(LogTag, "StartingFrom:" + StartingFromParameter.StartingFrom.ToString());
            if (StartingFromParameter.StartingFrom == StartingFromParameter.StartingFromEnum.LuxoLightHome)
            {
                Luxo.RestoreLightHome();
            }
            else if (StartingFromParameter.StartingFrom == StartingFromParameter.StartingFromEnum.Art)
            {
                FrameTvApi.LaunchArtMode();
            }

            if (bBmpExitAndDestroyHmp)
            {
                RequestDestroy();
            }
        }

        public override void ProcessStopMusicPlayer(object sender, EventArgs e)
        {
            Log.Info(LogTag, "");
            // Restore the screen first, then clear the flag before requesting destroy, so a later
            // Destroy does not send a second Exit.
            StopPlayerRequested();
            m_bNeedStopPlayer = false;
            RequestDestroy();
        }

        public override void ProcessPopupEvent(object sender, PopupUI.PopupEventArgs popupEvent)
        {
            Log.Info(LogTag, popupEvent?.ToString() ?? "");
            // Only a SoundWallExit popup that confirms app exit acts; every other popup is
            // ignored.
            if (popupEvent.PopupType == PopupUI.PopupTypeEnum.SoundWallExit
                    && popupEvent.AppExit == true)
            {
                _UIManager.HideMiniPlayer();
                SoundWallExitRestoreState(true);
            }
        }
    }
}
