/*
 * Drives the on-screen control bar of the music player: it builds a playback slider with previous,
 * pause and next buttons (plus picture-off, shuffle and repeat on the right) and sends remote
 * keys, touch or mouse input, content-panel commands and mediator events to the shared player API
 * and a play view model. Seeking is debounced: key presses and taps pause the player, gather a
 * target in seekTime and restart a 100 ms timer whose tick issues one async seek; seekCompleteCB
 * then resumes playback. Position and duration arrive as millisecond events, and progress updates
 * are ignored until the seek status machine is back in its play status. The view shares curTime,
 * totalTime, flagPlay, Collection and waitcontent across these paths. It expects this order: the
 * constructor with a non-null parent, then RenderView, createRightAreaBtn, UpdateView and
 * InitPlayView, and DestroyView last to stop timers, remove listeners and dispose controls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MultimediaPlayer = Tizen.Multimedia;
using Tizen.TV;
using Tizen.TV.Application.Common;
using Tizen.TV.Multimedia.MediaStore;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.Information;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Logger;
using TextResources;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.UIFW.UIConfig.Input;
using Tizen.TV.UIFW.UIConfig.Feedback;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Control-bar view on FluxView; Show and Hide come from the base, and every mediator handler
    /// below runs against the controls that RenderView and createRightAreaBtn create.
    /// </summary>
    class MPPlayControlView : FluxView
    {
        /// <summary>
        /// Parent layout from the constructor; RenderView adds the progress and button areas to it,
        /// and HighContrast uses it as its only null guard.
        /// </summary>
        private Layout playControlLayout = null;
        /// <summary>
        /// View model that owns the playing index and performs next, previous and restart; it is
        /// created only when the constructor gets a non-null parent.
        /// </summary>
        private MPPlayViewModel playViewModel = null;
        /// <summary>
        /// Shared config whose ShuffleMode holds "true"/"false" and RepeatMode holds
        /// "off"/"one"/"all" strings; every handler that changes a mode calls Save right away, so
        /// the choice persists across tracks.
        /// </summary>
        public MPConfigModel appConfig = MPConfigModel.GetInstance();
        private Layout progress_area = null;
        private Layout button_area = null;
        /// <summary>
        /// The six buttons are public and created by RenderView (previous, pause, next) or
        /// createRightAreaBtn (picture, shuffle, repeat); handlers reach them without null checks
        /// in most paths.
        /// </summary>
        public ButtonBasicIcon preiconBtn = null;
        public ButtonBasicIcon pauseiconBtn = null;
        public ButtonBasicIcon nexticonBtn = null;
        public ButtonBasicIcon screeniconBtn = null;
        public ButtonBasicIcon shuffleiconBtn = null;
        public ButtonBasicIcon repeaticonBtn = null;
        private Layout leftbtnArea = null;
        private Layout rightbtnArea = null;
        private string[] playBtnTextString = { TextResources.TextResources.Resources.COM_SID_PLAY, TextResources.TextResources.Resources.COM_SID_PAUSE};
        /// <summary>
        /// Playback slider with range 0..2000; its CurrentValue is curTime scaled to that range,
        /// e.g. 60000 ms of 240000 ms gives 500.
        /// </summary>
        public PlaybackSlider slider;
        /// <summary>
        /// True while playback is treated as running; UpdateButtonPlayIcon sets it and
        /// updateButtonPauseIcon clears it, and the pause button and content-panel actions read it
        /// to decide between pause and resume.
        /// </summary>
        private bool flagPlay = true;
        /// <summary>
        /// Playback position in milliseconds, from UpdateCurtime events or set directly by seek,
        /// drag and track start; the 3000 ms previous-button rule reads it.
        /// </summary>
        private int curTime = 0;
        /// <summary>
        /// Track duration in milliseconds from the DurationDone event; it stays 0 before the first
        /// duration, and the slider math skips the division in that case.
        /// </summary>
        private int totalTime;
        private Tooltip prevTooltip = null;
        private Tooltip nextTooltip = null;
        private Tooltip pauseTooltip = null;
        private Tooltip screenTooltip = null;
        private Tooltip repeatTooltip = null;
        private Tooltip shuffleTooltip = null;
        /// <summary>
        /// Same list reference passed to UpdateView and the view model; items are cast to
        /// MCContentBaseModel, and index checks compare against its Count.
        /// </summary>
        private List<object> Collection = null;
        /// <summary>
        /// Once-per-track latch: the first time a position past 3000 ms is shown, updateButton runs
        /// again so the previous button is enabled, and the flag is cleared; InitPlayView sets it
        /// back.
        /// </summary>
        private bool updatebuttonflag = true;
        /// <summary>
        /// Title and save time taken from RenderView parameters; writeMusicPlayerStatus falls back
        /// to them when the collection cannot give the playing item.
        /// </summary>
        private string title = "";
        private long lastsaved = 0;
        /// <summary>
        /// Makes only the first button focus speak the track title before the button label.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Set when a next request could not start a track; onPlayNext (MusicPlayerDataReady)
        /// consumes it and retries once.
        /// </summary>
        private bool waitcontent = false;
        /// <summary>
        /// Last text sent to TTS; several handlers set it and then play it.
        /// </summary>
        private String voiceText = "";
        private TextBox currentTimeObj = null;
        private TextBox totalTimeObj = null;
        /// <summary>
        /// Target of a pending key or tap seek in milliseconds; 0 means nothing is pending, so the
        /// next seek starts from curTime.
        /// </summary>
        private int seekTime = 0;
        /// <summary>
        /// Debounce timer for seeks; each seek input restarts it and only its tick issues
        /// SetSeekToAsync.
        /// </summary>
        private Timer seekTimer = null;
        /// <summary>
        /// True from the moment a new duration arrives until the first accepted position update;
        /// seeks are refused while it is set.
        /// </summary>
        private bool newMusicIsPlaying = false;
        /// <summary>
        /// Set by the FIRST and LAST toasts; the next previous or next button action skips its
        /// slider icon update once and clears the flag.
        /// </summary>
        private bool toastShow = false;
        /// <summary>
        /// No-break space added after every time text written to the slider.
        /// </summary>
        private char noBreakSpace = '\u00A0';
        /// <summary>
        /// Player state read just before a decision in the key, seek and drag handlers.
        /// </summary>
        private MultimediaPlayer.PlayerState state = MultimediaPlayer.PlayerState.Idle;
        /// <summary>
        /// Name of the last clicked button; the next-timer tick reads it to choose between previous
        /// and next.
        /// </summary>
        private string curClickBtn = "";

        // input drag & drop mode; 0 is drag, 1 is drag stopped.
        PanGestureState.DragAndDropMode lastState = PanGestureState.DragAndDropMode.Stopped;
        /// <summary>
        /// True between a drag release and its seek completion; seekCompleteCB uses it to pick the
        /// drag path, and taps are ignored while it is set.
        /// </summary>
        private bool dragFlag = false;

        /// <summary>
        /// With a null parent nothing is created or registered, so playViewModel stays null and
        /// every later call that uses it would throw.
        /// </summary>
        public MPPlayControlView(Layout parent = null)
        {
            MCLogger.E("");
            if (null == parent)
            {
                MCLogger.E("null parent, return");
                return;
            }
            playControlLayout = parent;
            playViewModel = new MPPlayViewModel();
            // Listeners are registered here, so every instance must reach DestroyView to remove
            // them again.
            AddListener();
        }

        /// <summary>
        /// Each mediator event registered here has a matching Remove in RemoveListener; adding one
        /// without the other leaves a handler bound to a disposed view.
        /// </summary>
        private void AddListener()
        {
            EventMediator.On("WriteMusicPlayerstatus", wirteMusicStatus);
            EventMediator.On("UpdateCurtime", onUpdateCurTime);
            EventMediator.On("DurationDone", onGetDurationDone);
            EventMediator.On("ShowToast", showToast);
            EventMediator.On("EventTypePlayNextMusic", SkipPlayNext);
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.On("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.On("MusicPlayerDataReady", onPlayNext);
            EventMediator.On("seekcompleteCB", seekCompleteCB);


            EventMediator.On("keyLeftFromMusiclist", onKeyLeftFromList);
            EventMediator.On("contentPanelRepeatCB", onContentPanelRepeat);

            EventMediator.On("contentPanelShuffleCB", onContentPanelShuffle);
            EventMediator.On("contentPanelAction", onContentPanelAction);
            EventMediator.On("avcontrolCommand", onAvControlCmd);

        }

        /// <summary>
        /// Mirror of AddListener, called from DestroyView; handler references must be the same
        /// delegates so removal matches.
        /// </summary>
        private void RemoveListener()
        {
            EventMediator.Remove("WriteMusicPlayerstatus", wirteMusicStatus);
            EventMediator.Remove("UpdateCurtime", onUpdateCurTime);
            EventMediator.Remove("DurationDone", onGetDurationDone);
            EventMediator.Remove("ShowToast", showToast);
            EventMediator.Remove("EventTypePlayNextMusic", SkipPlayNext);
            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.Remove("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.Remove("MusicPlayerDataReady", onPlayNext);
            EventMediator.Remove("seekcompleteCB", seekCompleteCB);

            EventMediator.Remove("keyLeftFromMusiclist", onKeyLeftFromList);
            EventMediator.Remove("contentPanelRepeatCB", onContentPanelRepeat);

            EventMediator.Remove("contentPanelShuffleCB", onContentPanelShuffle);
            EventMediator.Remove("contentPanelAction", onContentPanelAction);
            EventMediator.Remove("avcontrolCommand", onAvControlCmd);
        }
        
        /// <summary>
        /// A playing index of -1 means no item is selected yet, so the request is parked in
        /// waitcontent and true is returned so the caller treats it as handled; otherwise the model
        /// advances with the non-manual flag.
        /// </summary>
        public bool AutoPlayNext()
        {
            MCLogger.E("");
            if (playViewModel.GetPlayingIndex() == -1)
            {
                waitcontent = true;
                return true;
            }
            return playViewModel.PlayingNext(false);
        }

        /// <summary>
        /// Handler for EventTypePlayNextMusic; the payload must be a boxed bool (manual or not),
        /// since the cast throws on null or any other type.
        /// </summary>
        public void SkipPlayNext(Object o)
        {
            bool manualOpreator = true;

            manualOpreator = (bool)o;
            MCLogger.E("skip next manualOpreator = [" + manualOpreator + "]");

            if (pauseiconBtn != null)
            {
                MCLogger.E("set focus to pause button");
                // Focus goes to the pause button first, so focus stays on a live control even when
                // the skip leads to exit.
                SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
            }

            MCLogger.E("skip next, to change status from error to button pressed status!");
            // The status machine is moved to the pressed-next status and any toast is hidden
            // before the model is asked to advance.
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PressNextBtn);
            MCToastPopupView.Instance.HideView();

            // When the model cannot advance, the player finishes and exits through the
            // ExitMusicplayer event instead of waiting.
            if (!playViewModel.PlayingNext(manualOpreator))
            {
                waitcontent = true;
                MCLogger.E("To exit musicplayer from error popup");
                MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                EventMediator.Trigger("ExitMusicplayer", null);
            }
            else
            {
                if (slider == null)
                {
                    MCLogger.E("this.recordicon == null");
                }
                else
                {
                    MCLogger.E("...... update slider icon when skip next");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
        }

        /// <summary>
        /// Retry path for a next request that found no content: it acts only if waitcontent is set
        /// and clears the flag before trying, so each pending request gets one attempt; failure
        /// finishes playback and exits.
        /// </summary>
        public void onPlayNext(Object o)
        {
            MCLogger.E("");
            if (!waitcontent)
            {
                MCLogger.E("do not handle");
                return;
            }
            MCLogger.E("waitcontent is true");
            waitcontent = false;
            if (!playViewModel.PlayingNext(true))
            {
                MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                EventMediator.Trigger("ExitMusicplayer", null);
            }
        }
        /// <summary>
        /// Next action after the 150 ms click delay or a tick from NextTimerTick; sender and args
        /// are not used, so it is called with nulls.
        /// </summary>
        private void exeNextBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("exeNextBtnCmd!");
            // A press that arrives while the player is still in its prepare-callback status is
            // first recorded as a next press in the status machine.
            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() ==  MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
            {
                MCLogger.E("change to press status from playerPrepare!");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PressNextBtn);
            }
            MCKpiLogger.AddEventLog("MP_NEXT", null);
            // On failure the request is parked in waitcontent so a later MusicPlayerDataReady
            // event can retry it.
            if (!playViewModel.PlayingNext(true))
            {
                waitcontent = true;
                MCLogger.E("wait content data");
            }
            else
            {
                MCLogger.E(" ... next toastShow = [" + toastShow + "]");
                // When a FIRST or LAST toast has set toastShow, the slider icon is left unchanged
                // and the flag is consumed; otherwise the icon is reset to play only if it
                // differs.
                if (slider != null && !toastShow)
                {
                    if (string.IsNullOrEmpty(slider.StateIconURL) || !slider.StateIconURL.Equals(MCResourceController.GetCommonResourcePath("i_icon_info_play")))
                    {
                        MCLogger.E("to update slider icon url");
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                }
                else
                {
                    toastShow = false;
                }
            }
        }

        /// <summary>
        /// Screen-off action; it is also reached from the picture_off AV-control command with null
        /// arguments, so it must not use them.
        /// </summary>
        private void exeScreenBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("");
            
            // add kpi log
            MCKpiLogger.AddEventLog("SCREEN_MUTE", null);
            MCLogger.E("to set picture off");
            MCSealStaticApi.SetPictureOff();

        }

        /// <summary>
        /// Toggles shuffle: only the exact string "true" counts as on, so any other stored value
        /// switches to on; the icon, spoken text, KPI detail and content-panel state follow the new
        /// value.
        /// </summary>
        private void exeShuffleBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("");
            string detailContent = "";

            if (appConfig.ShuffleMode == "true")
            {
                appConfig.ShuffleMode = "false";
                appConfig.Save();
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");
                voiceText = TextResources.TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_OFF;
                detailContent = "off";
                MPContentPanelController.GetInstance().SetShuffleMode(false);
            }
            else
            {
                appConfig.ShuffleMode = "true";
                appConfig.Save();
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");
                voiceText = TextResources.TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_ON;
                detailContent = "On";
                MPContentPanelController.GetInstance().SetShuffleMode(true);
            }
            MCLogger.E("voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);
            JsonData data = new JsonData();
            data["detail"] = detailContent;
            // add kpi log
            MCKpiLogger.AddEventLog("MP_SHUFFLE", data);
            // Shuffle changes whether previous and next can be disabled at list edges, so button
            // states are recomputed.
            updateButton();
        }

        /// <summary>
        /// Cycles repeat off → all → one → off; e.g. "all" becomes "one", and any value other than
        /// "one" or "all" becomes "all". Each step saves the config, swaps the icon, speaks the
        /// mode and tells the content panel.
        /// </summary>
        private void exeRepeatBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("");
            String detailContent = "";

            if (appConfig.RepeatMode == "one")
            {
                appConfig.RepeatMode = "off";
                appConfig.Save();
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");
                voiceText = TextResources.TextResources.Resources.TV_SID_REPEAT_OFF;
                detailContent = "none";
                MPContentPanelController.GetInstance().SetRepeatMode(MCCommonDefine.ContentPanelRepeatType.Off);
                MCLogger.E(" notify contentpanel to set repeat off");
            }
            else if (appConfig.RepeatMode == "all")
            {
                appConfig.RepeatMode = "one";
                appConfig.Save();
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");
                voiceText = TextResources.TextResources.Resources.TV_SID_REPEAT_ONE;
                detailContent = "One";
                MPContentPanelController.GetInstance().SetRepeatMode(MCCommonDefine.ContentPanelRepeatType.OneMedia);
                MCLogger.E(" notify contentpanel to set repeat one");
            }
            else
            {
                appConfig.RepeatMode = "all";
                appConfig.Save();
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");
                voiceText = TextResources.TextResources.Resources.TV_SID_REPEAT_ALL;
                detailContent = "all";
                MPContentPanelController.GetInstance().SetRepeatMode(MCCommonDefine.ContentPanelRepeatType.On);
                MCLogger.E(" notify contentpanel to set repeat on");
            }
            MCLogger.E("voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);
            JsonData data = new JsonData();
            data["detail"] = detailContent;
            // add kpi log
            MCKpiLogger.AddEventLog("MP_REPEAT", data);
            // Repeat mode takes part in the first and last item disabling rules, so button states
            // are recomputed.
            updateButton();

        }

        /// <summary>
        /// Replaces any running next timer before starting a new one, so several quick previous or
        /// next clicks collapse into a single action 150 ms after the last click.
        /// </summary>
        public void StartNextTimer(uint millisecond = 150)
        {
            MCLogger.E("start next timer");
            StopNextTimer();
            nextTimer = new Timer(millisecond);
            nextTimer.Tick += NextTimerTick;
            nextTimer.Start();
            MCLogger.End("start next timer! ");
        }

        /// <summary>
        /// Unsubscribes the tick before disposing so a stopped timer cannot call back; safe to call
        /// when no timer exists.
        /// </summary>
        public void StopNextTimer()
        {
            MCLogger.E(" Stop next Timer! ");
            if (nextTimer != null)
            {
                nextTimer.Stop();
                nextTimer.Tick -= NextTimerTick;
                nextTimer.Dispose();
                nextTimer = null;
            }
            MCLogger.End("Stop next Timer");
        }

        /// <summary>
        /// Public one-shot delay timer used for the previous and next buttons.
        /// </summary>
        public Timer nextTimer = null;

        /// <summary>
        /// Returning false stops the NUI timer, so each start gives one tick; only preButton and
        /// nextButton names act, and an empty name does nothing.
        /// </summary>
        public bool NextTimerTick(object source, EventArgs e)
        {
            MCLogger.E("curClickBtn = [" + curClickBtn + "] timer tick");
            if (String.IsNullOrEmpty(curClickBtn))
            {
                MCLogger.E("null curClickBtn, return");
                return false;
            }
            if (curClickBtn.Equals("preButton"))
            {
                exePreBtnCmd(null, null);
            }
            else if (curClickBtn.Equals("nextButton"))
            {
                exeNextBtnCmd(null, null);
            }

            return false;
        }

        /// <summary>
        /// True during the first 3000 ms of a track, e.g. 2999 gives true and 3000 gives false;
        /// after that, previous restarts the current track.
        /// </summary>
        private bool checkCanPlayPreviousByCurTime()
        {
            return curTime < 3000;
        }
        /// <summary>
        /// Recomputes enabled states from index, position and modes; it also shows the picture
        /// button when it exists.
        /// </summary>
        private void updateButton()
        {
            int index = playViewModel.GetPlayingIndex();
            if (screeniconBtn != null)
            {
                MCLogger.E("screeniconBtn exist");
                screeniconBtn.Show();
            }
            if (null != preiconBtn)
            {
                // Previous is disabled only when all hold: within the first 3 s, repeat off or
                // one, first item, shuffle "false". E.g. index 0 at 1500 ms with repeat off is
                // disabled; at 3500 ms it is enabled because previous then restarts the track.
                if (checkCanPlayPreviousByCurTime() && (appConfig.RepeatMode == "off" || appConfig.RepeatMode == "one") && index == 0 && appConfig.ShuffleMode == "false")
                {
                    MCLogger.E("disable preiconBtn ");
                    preiconBtn.Disabled = true;
                }
                else
                {
                    MCLogger.E("enable preiconBtn");
                    preiconBtn.Disabled = false;
                }
            }
            else
            {
                MCLogger.E("preiconBtn is null");
            }
            if (null != nexticonBtn)
            {
                if (null == Collection)
                {
                    MCLogger.E("Collection is null:");
                }
                else
                {
                    MCLogger.E("Collection.Count:" + Collection.Count.ToString());
                    // Next is disabled only on the last item (Count - 1) with repeat off or one
                    // and shuffle "false"; with a null collection its state is left unchanged.
                    if ((appConfig.RepeatMode == "off" || appConfig.RepeatMode == "one") && index == Collection.Count - 1 && appConfig.ShuffleMode == "false")
                    {
                        MCLogger.E("nexticonBtn disable");
                        nexticonBtn.Disabled = true;
                    }
                    else
                    {
                        MCLogger.E("nexticonBtn enable");
                        nexticonBtn.Disabled = false;
                    }

                }
            }
            else
            {
                MCLogger.E("nexticonBtn is null");
            }

        }


        /// <summary>
        /// Toast for FIRST and LAST edges or an unavailable seek; the payload must be a string.
        /// Only FIRST and LAST set toastShow, and an unknown type still shows a toast with empty
        /// text.
        /// </summary>
        private void showToast(Object o)
        {
            string type = (string)o;
            MCLogger.E("type: " + type);
            String toastContent = "";

            switch (type)
            {
                case "FIRST":
                    toastContent = TextResources.TextResources.Resources.TV_SID_THIS_FIRST_FILE;
                    toastShow = true;
                    break;
                case "LAST":
                    toastContent = TextResources.TextResources.Resources.TV_SID_THIS_LAST_FILE;
                    toastShow = true;
                    break;
                case "SEEK":
                    toastContent = TextResources.TextResources.Resources.COM_SID_NOT_AVAILABLE;
                    break;
                default:
                    break;

            }
            MCToastPopupView.Instance.ShowView("P_PopupToast_01",toastContent);
            MCLogger.E("end");
        }
        /// <summary>
        /// Runs when the player reports that an async seek finished; the drag path and the key/tap
        /// path both resume playback and move the seek status machine to play.
        /// </summary>
        private void seekCompleteCB(Object RetValue)
        {
            MCLogger.E("seekTime = [" + seekTime + "]");
            // After a drag release the player is resumed directly and dragFlag is cleared, which
            // lets taps seek again.
            if (dragFlag)
            {
                MCLogger.E("...... to resume music player after drag");
                MPMmplayerApi.GetInstance().Resume();
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
                UpdateButtonPlayIcon();

                dragFlag = false;
            }
            else
            {
                // While a new track is in its prepare-callback status the completion is ignored
                // and the player is not resumed here.
                if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
                {
                    MCLogger.E("return");
                    return;
                }
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_SEEK_COMPLETE);
                MCLogger.E("to resume music player after seek");

                MPMmplayerApi.GetInstance().Resume();
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
                UpdateButtonPlayIcon();
            }
        }

        /// <summary>
        /// Info popup for the playing item: a negative index is treated as 0 and the current
        /// totalTime is written into the item's Duration before the popup is shown, only while some
        /// view holds focus.
        /// </summary>
        private void showinfopopup()
        {
            int index = playViewModel.GetPlayingIndex();
            MCLogger.E("index = [" + index + "]");
            if (index < 0)
            {
                MCLogger.E("index < 0 !");
                index = 0;
            }
            if (Collection != null)
            {
                MCContentBaseModel musicItem = (MCContentBaseModel)Collection[index];
                if (musicItem != null)
                {
                    MCContentModel content = musicItem.ItemData;
                    MCLogger.E("F86Info totalTime = " + totalTime);
                    String totalTimeText = MPMusicPlayerUtility.Instance.GetTimeString(totalTime);
                    MCLogger.E("XF86Info totalTimeText = [" + totalTimeText + "]");
                    content.Duration = totalTime;
                    MCLogger.E("XF86Info musicItem.Duration = [" + content.Duration + "]");
                    if (FocusManager.Instance.GetCurrentFocusView() != null)
                    {
                        MCLogger.E("to show infor  popup");
                        MPMusicPlayerUtility.Instance.ShowInfoPopup(MCCommonDefine.PopupType.InfoPopup, null, musicItem);
                    }
                }
            }
        }


        /// <summary>
        /// Next-chapter key action: same as the next button but without KPI logging, status-machine
        /// change or toast check; failure parks the request in waitcontent.
        /// </summary>
        private void playnextchapter()
        {
            MCLogger.E(" ... playnextchapter");
            if (!playViewModel.PlayingNext(true))
            {
                waitcontent = true;
                MCLogger.E("wait content data");
            }
            else
            {
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
        }
        /// <summary>
        /// Previous-chapter key action: after the first 3 s it restarts the current item by setting
        /// the same index again; otherwise it steps back, and failure finishes and exits.
        /// </summary>
        private void playpreviouschapter()
        {
            MCLogger.E(" playpreviouschapter");
            if (!checkCanPlayPreviousByCurTime())
            {
                MCLogger.E("play current song!");
                int playingIndex = playViewModel.GetPlayingIndex();
                playViewModel.SetPlayingIndex(playingIndex);
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
            else
            {

                if (!playViewModel.PlayingPrev(true))
                {
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                    EventMediator.Trigger("ExitMusicplayer", null);
                }
                else
                {
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
        }

        /// <summary>
        /// Unsubscribes and disposes the seek timer; calling it with no timer is a no-op.
        /// </summary>
        public void StopKeyEventTimer()
        {
            MCLogger.E("");
            if(null != seekTimer)
            {
                seekTimer.Stop();
                seekTimer.Tick -= keyEventTimerTick;
                seekTimer.Dispose();
                seekTimer = null;
            }
        }

        /// <summary>
        /// Restarting the timer on every seek input means repeated presses within 100 ms of each
        /// other end in one seek, e.g. three forward presses give one seek of +30 s.
        /// </summary>
        public void StartKeyEventTimer(uint millisecond = 100)
        {
            StopKeyEventTimer();
            MCLogger.E("");
            seekTimer = new Timer(millisecond);
            seekTimer.Tick += keyEventTimerTick;
            seekTimer.Start();
        }

        /// <summary>
        /// Seek timer tick: it acts only while the seek status machine is in its pause-and-timer
        /// status, so a return key or new track in the meantime cancels the seek.
        /// </summary>
        private bool keyEventTimerTick(object source, EventArgs e)
        {
            MCLogger.E("");
            if(MPMusicPlayerSeekStatusMachine.getStatus() != SeekMachineStatus.STATUS_PAUSE_SET_TIMER)
            {
                MCLogger.E("Not timer status, return");
                return false;
            }

            if (seekTime >= 0)
            {
                MCLogger.E("SeekTo : [" + seekTime + "]， curTime : [" + curTime + "]");
                // curTime takes the target now; seekTime is kept so onUpdateCurTime can skip
                // reports that land within 50 ms of it.
                curTime = seekTime;
                MCLogger.E("latest curTime : [" + curTime + "]");
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_TIMER_OUT);
                // no need to update UI time,  because weston will send seek complete callback when seeking approve.
                MPMmplayerApi.GetInstance().SetSeekToAsync(seekTime);
                MCLogger.E("can not know the seek result");

            }
            // Returning false makes the tick one-shot.
            return false;
        }

        /// <summary>
        /// Publishes the playing state as a JSON "player" object to the
        /// MultimediaContentPlayingInfo system setting; when not playing, content_name, media_type
        /// and date are empty strings. A failure to write is logged and not rethrown.
        /// </summary>
        public void writeMusicPlayerStatus(bool playing)
        {
            MCLogger.E("set  content_playing_info playing: [" + playing + "]");
            // set SYSTEMINFO_PROPERTY_CONTENT_PLAYING_INFO
            string strValue;
            string deviceType = MCLaunchParamters.GetInstance().DeviceTypeString;
            MCLogger.E("set  deviceType = [" + deviceType + "]");
            // USB_PVR devices are reported as plain USB.
            if (deviceType == "USB_PVR")
            {
                deviceType = "USB";
            }
            // These locals hide the fields of the same names; the fields are read only in the
            // fallback branch below.
            string title = "";
            long lastsaved = 0;
            if (playViewModel != null)
            {
                int playingIndex = playViewModel.GetPlayingIndex();
                // The playing item is used only when the index is valid for the collection;
                // otherwise the title and date from RenderView are reported, and if playViewModel
                // is null both stay empty and 0.
                if (playingIndex != -1 && Collection != null && playingIndex < Collection.Count)
                {
                    MCLogger.E("Collection.Count = [" + Collection.Count + "]");
                    MCContentBaseModel itembase = (MCContentBaseModel)Collection[playingIndex];
                    MCContentModel musicItem = null;
                    if (itembase != null)
                    {
                        musicItem = itembase?.ItemData;
                    }
                    else
                    {
                        MCLogger.E(" null itembase");
                    }
                    if (musicItem != null)
                    {
                        title = musicItem?.ContentTitle;
                        lastsaved = musicItem.Lastsaved;
                    }
                    else
                    {
                        MCLogger.E(" null music item");
                    }
                }
                else
                {
                    MCLogger.E("collection maybe null");
                    title = this.title; ;
                    lastsaved = this.lastsaved;
                }
            }
            JsonData contentPlayingInfo = new JsonData();
            contentPlayingInfo["player"] = new JsonData();
            contentPlayingInfo["player"]["app_name"] = "My Content Music Player";
            contentPlayingInfo["player"]["source_type"] = deviceType;
            contentPlayingInfo["player"]["is_playing"] = playing ? "yes" : "no";
            contentPlayingInfo["player"]["content_name"] = playing ? title : "";
            contentPlayingInfo["player"]["media_type"] = playing ? "music" : "";
            contentPlayingInfo["player"]["date"] = playing ? MPMusicPlayerUtility.Instance.GetDateString(lastsaved) : "";
            strValue = contentPlayingInfo.ToJson();

            MCLogger.E("set  content_playing_info strValue: [" + strValue + "]");
            
            try
            {
                int ret = SystemSettings.SetValueString(SystemSettingsKey.MultimediaContentPlayingInfo, strValue);
            }
            catch (Exception e)
            {
                MCLogger.E("set content_playing_info error: " + e);
            }
        }
        /// <summary>
        /// Pressing Down on the slider moves focus to the pause button.
        /// </summary>
        private void setButtonFocusRule()
        {
            MCLogger.E("set focus rule for slider");
            SAFFocusMgr.GetInstance().SetNextItemRule(slider, View.FocusDirection.Down, pauseiconBtn);
        }

        /// <summary>
        /// Seek availability decides whether the slider can take focus; Slider_ValueChangedEvent
        /// also reads Focusable as the seek-available flag.
        /// </summary>
        public void SetSliderFocusRule()
        {
            MCLogger.E("");
            bool seekAskingStatus = MPMmplayerApi.GetInstance().IsSeekAvailabel();
            if (seekAskingStatus)
            {
                MCLogger.E("seek available");
                slider.Focusable = true;
            }
            else
            {
                MCLogger.E("player seek not avaliable, can not focus up to slider");
                // If the slider holds focus when seeking becomes unavailable, focus moves to the
                // pause button before the slider is made unfocusable, so focus is not left on a
                // control that cannot take it.
                if (SAFFocusMgr.GetInstance().GetFocus() != null)
                {
                    MCLogger.E(" current focus name  = [" + SAFFocusMgr.GetInstance().GetFocus().Name + "]");
                    if (!String.IsNullOrEmpty(SAFFocusMgr.GetInstance().GetFocus().Name))
                    {
                        if (SAFFocusMgr.GetInstance().GetFocus().Name.Equals(slider.Name))
                        {
                            MCLogger.E(" current music file can not be seeked, set focus to pause button");
                            SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
                        }
                        else
                        {
                            MCLogger.E(" focus changed, may be popup exist");
                        }
                    }
                }
                slider.Focusable = false;

            }
        }


        /// <summary>
        /// Speaks the focused button's label followed by the word for button; unknown names speak
        /// only that word, and the shuffle button also raises the left background via
        /// leftBgRaiseToTop.
        /// </summary>
        private void buttonFocusGained(object sender, EventArgs e)
        {
            ButtonBasicIcon btnObj = sender as ButtonBasicIcon;
            if (btnObj == null)
            {
                MCLogger.E("button is null, return");
                return;
            }
            String text = "";
            switch (btnObj.Name)
            {
                case "preButton":
                    text = TextResources.TextResources.Resources.COM_SID_PREVIOUS;
                    break;
                case "pauseButton":
                    text = TextResources.TextResources.Resources.COM_SID_PAUSE;
                    break;
                case "nextButton":
                    text = TextResources.TextResources.Resources.COM_SID_NEXT;
                    break;
                case "pictureButton":
                    text = TextResources.TextResources.Resources.COM_SID_PICTURE_OFF;
                    break;
                case "shuffleButton":
                    text = TextResources.TextResources.Resources.SID_SHUFFLE;
                    EventMediator.Trigger("leftBgRaiseToTop", null);
                    break;
                case "repeatButton":
                    text = TextResources.TextResources.Resources.COM_SID_REPEAT;
                    break;
                default:
                    break;
            }
            text += " " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            // Only the first focus after creation prefixes the title, e.g. "<title>,<label>
            // <button>".
            if (firstEnter)
            {
                text = title + "," + text;
                firstEnter = false;
            }
            MCLogger.E("voiceText = [" + text + "]");
            MCTts.Play(text);
        }

        /// <summary>
        /// Focus coming left out of the music list lands on the repeat button.
        /// </summary>
        private void onKeyLeftFromList(Object o)
        {
            MCLogger.E("set focus on repeat button");
            SAFFocusMgr.GetInstance().SetFocus(repeaticonBtn);
        }

        /// <summary>
        /// Button key handler; nothing is done while the app is paused, and it always returns false
        /// so the key keeps propagating to OnKeyPressedEvent.
        /// </summary>
        private bool btnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            MCLogger.E("key pressed name: [" + e.Key.KeyPressedName + "]");

            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                MCLogger.E("pause staus");
                return false;
            }

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                MCLogger.E("blockPlay : " + MPMusicPlayerUtility.Instance.blockPlay);
                MCLogger.E("check contentready : " + MPMusicPlayerUtility.Instance.contentready);
                // Return acts as a click only when play is not blocked and content is ready.
                if (!MPMusicPlayerUtility.Instance.blockPlay && MPMusicPlayerUtility.Instance.contentready && e.Key.KeyPressedName == "Return")
                {
                    onButtonClick(sender);
                }
                else if (e.Key.KeyPressedName == "XF86Home")
                {
                    MCLogger.E("key home");
                    // Home stops the pending next action, tells other UI to stop and releases the
                    // player.
                    StopNextTimer();
                    EventMediator.Trigger("stopMusicUiOperation", null);

                    MPMmplayerApi.GetInstance().ReleasePlayer();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Common click path for keys, touch and mouse: it records the button name, defers previous
        /// and next by 150 ms through the next timer, and runs the other buttons at once;
        /// non-button sources are ignored.
        /// </summary>
        public void onButtonClick(object source)
        {
            MCLogger.E("source: " + source);
            if (source == null)
            {
                MCLogger.E("null source, return");
                return;
            }

            ButtonBasicIcon btn = source as ButtonBasicIcon;
            if (null == btn)
            {
                MCLogger.E("null button, return");
                return;
            }

            curClickBtn = btn.Name;
            MCLogger.E("curClickBtn Name = [" + curClickBtn + "]");

            switch (btn.Name)
            {
                case "preButton":
                    StartNextTimer(150);
                    break;

                case "pauseButton":
                    exePauseBtnCmd(btn, null);

                    break;
                case "nextButton":
                    StartNextTimer(150);
                    break;
                case "repeatButton":
                    exeRepeatBtnCmd(btn, null);
                    break;
                case "shuffleButton":
                    exeShuffleBtnCmd(btn, null);
                    break;
                case "pictureButton":
                    exeScreenBtnCmd(btn, null);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// View and model keep the same list reference, so index checks here and in the model see
        /// the same items.
        /// </summary>
        public void UpdateView(List<Object> dataList)
        {
            MCLogger.E("!");
            Collection = dataList;
            playViewModel.SetCollection(dataList);
        }

        /// <summary>
        /// Starts a track: it publishes the playing status, resets position and flags, tells the
        /// content panel, sets the model's index and refreshes buttons. pauseiconBtn must already
        /// exist, so RenderView has to run first.
        /// </summary>
        public void InitPlayView(int index)
        {
            MCLogger.E("");
            writeMusicPlayerStatus(true);
            curTime = 0;
            MCLogger.E("To notify content panel playing");
            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing, curTime);
            MCLogger.E("notify contentpanel to begin playing status");

            flagPlay = true;
            updatebuttonflag = true;
            playViewModel.InitPlayIndex(index);
            updateButton();
            MCLogger.E(" check if it is pause btn icon or not");
            // Both branches leave the pause icon showing, as expected for a track that starts
            // playing.
            if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_pause");
            }
            else if (!string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) && !pauseiconBtn.IconResourceURL.Equals(MCResourceController.GetCommonResourcePath("i_icon_function_pause")))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_pause");
            }
        }

        /// <summary>
        /// Global key handler for the play view. Key-up events and handled keys return true; Left,
        /// Right and unhandled keys return false so other handlers still see them.
        /// </summary>
        public bool OnKeyPressedEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            MCLogger.E("");

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                MCLogger.E("e.KeyPressedName = " + e.Key.KeyPressedName);
                // Back and Stop both mark a return in the status machines and exit the player.
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86AudioStop")
                {
                    MCLogger.E("to return back");
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                    MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_RETURN);
                    EventMediator.Trigger("ExitMusicplayer", null);
                }
                else if (e.Key.KeyPressedName == "XF86Info")
                {
                    MCLogger.E("Info key pressed!");

                    // Info is consumed whether or not the popup is shown, because a skipped popup
                    // still falls through to the final true.
                    if (FocusManager.Instance.GetCurrentFocusView() != null)
                    {
                        MCLogger.E("to show infor  popup");
                        showinfopopup();
                        return true;
                    }
                }
                else if ("XF86AudioNext" == e.Key.KeyPressedName || "XF86AudioForward" == e.Key.KeyPressedName)
                {
                    MCLogger.E("  to handle mmplayer C# seek");
                    // Media next, forward, previous and rewind seek 10 s when the player allows
                    // seeking; otherwise a SEEK toast is shown.
                    if (MPMmplayerApi.GetInstance().IsSeekAvailabel())
                    {
                        handleSeekTime(true, 10);
                    }
                    else
                    {
                        MCLogger.E("XF86AudioNext seek not available,show toast");
                        showToast("SEEK");
                    }
                }
                else if ("XF86AudioRewind" == e.Key.KeyPressedName || "XF86AudioPrev" == e.Key.KeyPressedName )
                {
                    if (MPMmplayerApi.GetInstance().IsSeekAvailabel())
                    {
                        handleSeekTime(false, 10);
                    }
                    else
                    {
                        MCLogger.E("seek not available,show toast");
                        showToast("SEEK");
                    }
                }
                else if (e.Key.KeyPressedName == "XF86NextChapter")
                {
                    MCLogger.E(" XF86NextChapter!");
                    playnextchapter();
                }
                else if (e.Key.KeyPressedName == "XF86PreviousChapter")
                {
                    MCLogger.E(" XF86PreviousChapter!");
                    playpreviouschapter();
                }
                else if (e.Key.KeyPressedName == "XF863XSpeed" || e.Key.KeyPressedName == "XF86AudioPlay")
                {
                    MCLogger.E(" key speed or play to resume player!");
                    MPMmplayerApi.GetInstance().Resume();
                    UpdateButtonPlayIcon();
                }
                else if (e.Key.KeyPressedName == "XF86AudioPause")
                {

                    MCLogger.E(" to pause player!");
                    MPMmplayerApi.GetInstance().Pause();
                    updateButtonPauseIcon();
                }
                else if ("XF86PlayBack" == e.Key.KeyPressedName || "XF86AudioPlayPause" == e.Key.KeyPressedName)
                {
                    MCLogger.E(" XF86PlayBack / XF86AudioPlayPause!");

                    // Play/pause toggles on the player's own state: Playing pauses, while Paused
                    // or Idle resume; other states do nothing.
                    state = MPMmplayerApi.GetInstance().player.State;
                    MCLogger.E(" state = [" + state + "]!");

                    if (state == MultimediaPlayer.PlayerState.Playing)
                    {
                        MPMmplayerApi.GetInstance().Pause();
                        updateButtonPauseIcon();
                    }
                    else if (state == MultimediaPlayer.PlayerState.Paused || state == MultimediaPlayer.PlayerState.Idle)
                    {
                        MPMmplayerApi.GetInstance().Resume();
                        UpdateButtonPlayIcon();
                    }
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    return false;
                }
                else if (e.Key.KeyPressedName == "Left")
                {
                    MCLogger.E("key left");
                    // With reversed layout, Left from the slider is consumed here and Left from
                    // the repeat button is passed on so the focus moves to the list.
                    if (SAFFocusMgr.GetInstance().GetFocus() != null)
                    {
                        MCLogger.E(" current focus name is : [" + SAFFocusMgr.GetInstance().GetFocus().Name + "]");
                        if (SAFFocusMgr.GetInstance().GetFocus().Name == "repeaticon" && MCGlobal.GetInstance().IsReversed)
                        {
                            MCLogger.E("Move focus to list automatically");
                        }
                        else if (SAFFocusMgr.GetInstance().GetFocus().Name == slider.Name && MCGlobal.GetInstance().IsReversed)
                        {
                            MCLogger.E("Not process if focus comes from slider");
                            return true;
                        }
                    }
                    return false;

                }
                else
                {
                    MCLogger.E(" not handle!");
                    // or consume key will cause handle method becomes nonworking
                    return false;
                }
            }
            MCLogger.E("to return TRUE");
            return true;
        }

        /// <summary>
        /// Moves the pending seek target by sec seconds, clamped to 0..totalTime, then previews it
        /// on the slider, speaks it and restarts the 100 ms seek timer. Nothing is done while a new
        /// track's duration is settling or a seek is still in progress.
        /// </summary>
        private void handleSeekTime(bool fastForward, int sec)
        {
            MCLogger.E("sec = " + sec + "CurrentTime " + curTime + " TotalTime " + totalTime);
            if (newMusicIsPlaying)
            {
                MCLogger.E("new music is updating total time, and should not process seek");
                return;
            }

            // last seek is not complete ; do not do such operations
            if (MPMusicPlayerSeekStatusMachine.getStatus() == SeekMachineStatus.STATUS_DO_SEEK)
            {
                MCLogger.E("last seek is not complete , just return ");
                return;
            }
            state = MPMmplayerApi.GetInstance().player.State;
            MCLogger.E("current state = [" + state + "]");
            string voiceText;
            // The player is paused during seeking; seekCompleteCB resumes it.
            if (state == MultimediaPlayer.PlayerState.Playing)
            {
                MCLogger.E("to pause");
                MPMmplayerApi.GetInstance().Pause();
            }
            else
            {
                MCLogger.E("already pause state, no need to pause again");
            }
            // this condition can not remove, consider the case that C# seek is faster than seek api return from mmplayer handle.
            if (seekTime == 0)
            {
                MCLogger.E("curTime： " + curTime);
                seekTime = curTime;
            }

            if (!fastForward)
            {
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_FAST_REWIND);
                seekTime = seekTime - sec * 1000;
                if (seekTime < 0)
                {
                    seekTime = 0;
                }
            }
            else
            {
                MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_FAST_FORWARD);
                seekTime = seekTime + sec * 1000;
                // Forward is clamped to the duration, e.g. 235000 + 10000 on a 240000 ms track
                // gives 240000.
                if (seekTime > totalTime)
                {
                    seekTime = totalTime;
                }
            }
            MCLogger.E("seekTime = " + seekTime);
            updateSliderUI(seekTime);
            voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(seekTime, 0);
            MCLogger.E("voiceText = [" + voiceText + "]");
            MCTts.Play(voiceText);

            StartKeyEventTimer(100);
        }

        /// <summary>
        /// Tap seek: the slider value is converted to milliseconds and used as the target, then the
        /// same preview, speech and 100 ms timer as key seeks follow. The argument is only logged;
        /// the value is read from the slider itself.
        /// </summary>
        private void handleMouseSeekTime(int slidercurValue)
        {
            MCLogger.E("slidercurValue = " + slidercurValue + ", curTime " + curTime + ". TotalTime " + totalTime);
            if (newMusicIsPlaying)
            {
                MCLogger.E("new music is updating total time, and should not process seek");
                return;
            }

            // last seek is not complete ; do not do such operations
            if (MPMusicPlayerSeekStatusMachine.getStatus() == SeekMachineStatus.STATUS_DO_SEEK)
            {
                MCLogger.E("last seek is not complete , just return ");
                return;
            }
            state = MPMmplayerApi.GetInstance().player.State;
            MCLogger.E("current state = [" + state + "]");
            string voiceText;
            if (state == MultimediaPlayer.PlayerState.Playing)
            {
                MCLogger.E("to pause");
                MPMmplayerApi.GetInstance().Pause();
            }
            else
            {
                MCLogger.E("already pause state, no need to pause again");
            }

            MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_MOUSE_TAPPED);
            if (totalTime > 0)
            {
                // The long cast keeps value × duration from overflowing int, e.g. 2000 × 2000000
                // ms; 500 of 2000 on a 240000 ms track gives 60000. With totalTime 0, curTime is
                // left unchanged.
                curTime = (int)((long)slider.CurrentValue * totalTime / slider.MaxValue);
            }
            MCLogger.E(String.Format("......curTime : {0}", curTime));
            // this condition can not remove, consider the case that C# seek is faster than seek api return from mmplayer handle.

            seekTime = curTime;
            MCLogger.E("seekTime = " + seekTime);
            updateSliderUI(seekTime);
            voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(seekTime, 0);
            MCLogger.E("voiceText = [" + voiceText + "]");
            MCTts.Play(voiceText);

            StartKeyEventTimer(100);
        }

        /// <summary>
        /// Slider keys: Left and Right seek 10 s on key down and repeat; they are consumed when the
        /// music status is neither playing nor paused, and otherwise return false after seeking.
        /// </summary>
        public bool SliderOnKeyPressed(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            MCLogger.E("key pressed name = [" + e.Key.KeyPressedName + "], key state = [" + e.Key.State + "]");
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                MCLogger.E("key Down keyName = [" + e.Key.KeyPressedName + "]");
                // handle seek, 10s when key pressed or key repeat
                #region seek
                if (e.Key.KeyPressedName.Equals("Left"))
                {
                    MCLogger.E(" to seek left");
                    if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Playing
                        && MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Paused)
                    {
                        MCLogger.E("key down -> left, music is not playing status, no need to response key event, return");
                        return true; // key down -> left, music is not playring status, consume key
                    }
                    // Left also refuses while a new track is starting; for Right the same check is
                    // left to handleSeekTime.
                    if (newMusicIsPlaying)
                    {
                        MCLogger.E("new music is ready for playing, not process, return");
                        return true;
                    }
                    handleSeekTime(false, 10);
                }
                else if (e.Key.KeyPressedName.Equals("Right"))
                {

                    if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Playing
                                        && MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Paused)
                    {
                        MCLogger.E("key down -> right, music is not playring status, no need to response key event, return");
                        return true; // key down -> right, music is not playring status, consume key
                    }

                    handleSeekTime(true, 10);
                }
                #endregion
            }

            return false;
        }

        /// <summary>
        /// Mediator handler that reapplies contrast colours when the setting changes.
        /// </summary>
        public void onHighContrast(Object o)
        {
            HighContrast();
        }

        /// <summary>
        /// Colours the progress and button backgrounds: high contrast gets opaque grey tones (alpha
        /// 255), normal gets alpha 0. It uses progress_area and button_area, which RenderView
        /// creates before calling it.
        /// </summary>
        public void HighContrast()
        {
            float[] colorf = new float[4];
            MCLogger.E("PlayView highContrast = [" + MCCommonFunction.IsHighContrast() + "]");
            if (playControlLayout != null)
            {
                string progressBarBgColorHigh = MCCommonFunction.IsHighContrast() ? "#363636" : "#000000";
                string progressBarBgColorNoraml = MCCommonFunction.IsHighContrast() ? "#262626" : "#000000";
                int progressBarBgColorAlphaHigh = MCCommonFunction.IsHighContrast() ? 255 : 0;
                colorf = MPMusicPlayerUtility.Instance.GetHighContrast(progressBarBgColorHigh, progressBarBgColorAlphaHigh);

                progress_area.BackgroundColor = new Color(colorf[0], colorf[1], colorf[2],colorf[3]);


                colorf = MPMusicPlayerUtility.Instance.GetHighContrast(progressBarBgColorNoraml, progressBarBgColorAlphaHigh);
                button_area.BackgroundColor = new Color(colorf[0], colorf[1], colorf[2], colorf[3]);
            }
        }

        /// <summary>
        /// Position report handler with a millisecond int payload; reports are ignored unless the
        /// seek status machine is in play status, so nothing overwrites the slider during a seek.
        /// </summary>
        private void onUpdateCurTime(object o)
        {
            MCLogger.E("");
            StreamLineLog.Start(50, Interop.Streamline.AnnotateColor.Red, "PlayControlView.onUpdateCurTime");
            if (MPMusicPlayerSeekStatusMachine.getStatus() != SeekMachineStatus.STATUS_PLAY)
            {
                MCLogger.E("not playing status, no need to update time, return");
                return;
            }
            curTime = (int)o;
            MCLogger.E("curTime = [" + curTime + "]");
            // Right after a seek, reports within 50 ms of the target keep the preview as is; e.g.
            // target 52000 and report 52030 returns early, while a report of 53000 clears the
            // target and updates the slider.
            if (seekTime > 0)
            {
                int diffTime = Math.Abs(seekTime - curTime);
                MCLogger.E("diffTime = " + diffTime + ", seekTime = " + seekTime + ", curTime = " + curTime);
                if (diffTime < 50)
                {
                    MCLogger.E(" onUpdateCurTime no need to update time, return");
                    return; //no need to update
                }
                seekTime = 0;
            }
            try
            {
                String CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                MCLogger.E("CurTimeTxt: [" + CurTimeTxt + "]");
                
                slider.CurrentTime = CurTimeTxt + noBreakSpace;

                if (totalTime != 0)
                {
                    MCLogger.E("totalTime: [" + totalTime + "]");
                    // Slider value = position / duration × 2000, e.g. 60000 / 240000 gives 500.
                    slider.CurrentValue = (int)((float)curTime / (float)totalTime * slider.MaxValue);
                }

                MCLogger.E(String.Format(" slider.CurrentValue = [{0}]", slider.CurrentValue));
                if (!checkCanPlayPreviousByCurTime() && updatebuttonflag == true)
                {
                    updateButton();
                    updatebuttonflag = false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("update current time Error: " + e);
            }
            StreamLineLog.End(50);
            // The first accepted report of a new track clears newMusicIsPlaying, which allows
            // seeking again; early returns above leave it set.
            if(newMusicIsPlaying)
            {
                newMusicIsPlaying = false;
            }
        }

        /// <summary>
        /// Shows a seek preview with the same text and slider math as position reports, without
        /// changing curTime.
        /// </summary>
        private void updateSliderUI(int updateTime)
        {
            MCLogger.E("update slider UI");
            try
            {
                String CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(updateTime);
                MCLogger.E("updateTime = "+updateTime+", CurTimeTxt: " + CurTimeTxt);
                slider.CurrentTime = CurTimeTxt + noBreakSpace;
                if (totalTime != 0)
                {
                    MCLogger.E(String.Format("updateTimer = [{0}], totalTime = [{1}]", updateTime, totalTime) );
                    slider.CurrentValue = (int)((float)updateTime / (float)totalTime * slider.MaxValue);
                }
                MCLogger.E(String.Format(" slider.CurrentValue  = [{0}]", slider.CurrentValue));
                if (!checkCanPlayPreviousByCurTime() && updatebuttonflag == true)
                {
                    updateButton();
                    updatebuttonflag = false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Error: " + e);
            }
        }

        /// <summary>
        /// New-track duration handler with a millisecond int payload: it resets the slider text and
        /// value, sizes the time text boxes, blocks seeks until the first position report and moves
        /// the seek status machine to play.
        /// </summary>
        private void onGetDurationDone(Object o)
        {
            totalTime = (int)o;
            String totalTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(totalTime);
            MCLogger.E("totaltime:" + totalTime + "totalTimeTxt:" + totalTimeTxt);

            slider.CurrentValue = 0;
            slider.CurrentTime = "00:00";
            slider.TotalTime = totalTimeTxt;
            // Durations above 407070000 use the wider SLIDER_LONGTEXT_WIDTH for both time texts;
            // others use SLIDERTEXT_WIDTH.
            if(totalTime > 407070000)
            {
                MCLogger.E("long total time case");
                if (currentTimeObj != null)
                {
                    currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                    
                    MCLogger.E("currentTime.UnitSizeWidth = " + currentTimeObj.UnitSizeWidth);
                }
                if (totalTimeObj != null)
                {
                    MCLogger.E("totalTime.UnitSizeWidth = " + totalTimeObj.UnitSizeWidth);
                    totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                }
            }
            else
            {
                if (currentTimeObj != null)
                {
                    currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                    MCLogger.E("currentTime.UnitSizeWidth = " + currentTimeObj.UnitSizeWidth);
                }
                
                if (totalTimeObj != null)
                {
                    MCLogger.E("totalTime.UnitSizeWidth = " + totalTimeObj.UnitSizeWidth);
                    totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                }
            }
            MCCommonFunction.UpdateLayout(slider);
            newMusicIsPlaying = true;
            curTime = 0;
            MCLogger.E("new music is playing, current seek machine status = " + MPMusicPlayerSeekStatusMachine.getStatus());
            MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
        }

        /// <summary>
        /// Previous action after the 150 ms click delay: after 3 s it restarts the current item,
        /// otherwise it steps back; failure finishes and exits.
        /// </summary>
        private void exePreBtnCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("exePreBtnCmd!");
            // A press during the prepare-callback status is first recorded as a previous press in
            // the status machine.
            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
            {
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PressPreviousBtn);
            }
            // add kpi log
            MCKpiLogger.AddEventLog("MP_PREV", null);
            if (!checkCanPlayPreviousByCurTime())
            {
                MCLogger.E("play current song!");
                int playingIndex = playViewModel.GetPlayingIndex();
                playViewModel.SetPlayingIndex(playingIndex);
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
            else
            {
                if (!playViewModel.PlayingPrev(true))
                {
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                    EventMediator.Trigger("ExitMusicplayer", null);
                }
                else
                {
                    MCLogger.E(String.Format("toastShow = [{0}]", toastShow));
                    // Same toastShow rule as the next button: a FIRST toast skips the icon update
                    // once and clears the flag.
                    if (slider != null && !toastShow)
                    {
                        MCLogger.E("update slider icon url");
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                    else
                    {
                        toastShow = false;
                    }
                }
            }
        }

        /// <summary>
        /// Pause button toggle driven by flagPlay; it updates the status machine, player, icons and
        /// content panel. The spoken text names the action the button now offers, e.g. after
        /// pausing it says the play label.
        /// </summary>
        private void exePauseBtnCmd(object sender, CommandEventArgs e)
        {

            MCLogger.E(String.Format("flagPlay : {0}", flagPlay));
            // add kpi log
            MCKpiLogger.AddEventLog("MP_PP", null);
            if (flagPlay)
            {
                MCLogger.E("pause!");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Pause);
                MCLogger.E("pause C# API!");
                MPMmplayerApi.GetInstance().Pause();
                updateButtonPauseIcon();
                voiceText = TextResources.TextResources.Resources.COM_SID_PLAY + " " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Paused, curTime);
            }
            else
            {
                MCLogger.E("resume!");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Play);
                MCLogger.E("to resume C# api!");
                MPMmplayerApi.GetInstance().Resume();
                UpdateButtonPlayIcon();
                voiceText = TextResources.TextResources.Resources.COM_SID_PAUSE + " " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing, curTime);
            }

            MCLogger.E("voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Shows the pause icon and play state on the slider, sets flagPlay and republishes the
        /// playing status and equalizer. A null icon URL is left unchanged, and pauseTooltip and
        /// slider must already exist.
        /// </summary>
        public void UpdateButtonPlayIcon()
        {
            MCLogger.E("update button play icon");

            if (pauseiconBtn.IconResourceURL != null && !pauseiconBtn.IconResourceURL.Equals(MCResourceController.GetCommonResourcePath("i_icon_function_pause")))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_pause");
                pauseTooltip.Label = TextResources.TextResources.Resources.COM_SID_PAUSE;
            }
            if (!string.IsNullOrEmpty(slider.StateIconURL) && !slider.StateIconURL.Equals(MCResourceController.GetCommonResourcePath("i_icon_info_play")))
            {
                MCLogger.E(" slider not play status, update it");
                slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
            }
            flagPlay = true;
            writeMusicPlayerStatus(flagPlay);
            EventMediator.Trigger("UpdateEqualizer", true);
        }

        /// <summary>
        /// Shows the play icon, pause state on the slider and Play tooltip, clears flagPlay and
        /// republishes the status and equalizer; an empty icon URL is also set.
        /// </summary>
        private void updateButtonPauseIcon()
        {
            MCLogger.E("update pause icon");
            if (!string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) && !pauseiconBtn.IconResourceURL.Equals(MCResourceController.GetCommonResourcePath("i_icon_function_play")))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_play");
            }
            else if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL))
            {
                pauseiconBtn.IconResourceURL = MCResourceController.GetCommonResourcePath("i_icon_function_play");
            }
            pauseTooltip.Label = TextResources.TextResources.Resources.COM_SID_PLAY;
            slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_pause");
            flagPlay = false;
            writeMusicPlayerStatus(flagPlay);

            EventMediator.Trigger("UpdateEqualizer", false);
        }

        /// <summary>
        /// Mediator handler that republishes the current playing state on request.
        /// </summary>
        private void wirteMusicStatus(Object o)
        {
            writeMusicPlayerStatus(flagPlay);
        }

        /// <summary>
        /// Builds the control bar from the view parameters; it returns before creating anything
        /// when viewInfo or its JsonData parameter is null, leaving every control null.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(84, Interop.Streamline.AnnotateColor.Red, "PlayControlView.RenderView");
            MCLogger.E(" RenderView");
            JsonData param = null;
            if (viewInfo != null)
            {
                param = (JsonData)viewInfo.currentViewInfo.Parameter;
                MCLogger.E("param = " + param);
                if (param == null)
                {
                    MCLogger.E("param is null, return");
                    return;
                }
            }
            else
            {
                MCLogger.E(" RenderView viewInfo is null, return");
                return;
            }

			// A title that is absent, null or an empty string falls back to the unknown label.
			if ((!param.ContainsKey("title") || param["title"] == null) || ((param.ContainsKey("title") && param["title"] != null) && string.IsNullOrEmpty(param["title"].ToString())))
            {
                title = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }
            else
            {
                title = (String)param["title"];
            }
            if ((param.ContainsKey("lastsaved") && param["lastsaved"] != null))
            {
                // lastsaved must be numeric text; it is parsed with invariant culture so the
                // result does not depend on the device locale, and non-numeric text throws.
                lastsaved = long.Parse(param["lastsaved"].ToString(), CultureInfo.InvariantCulture);

                MCLogger.E(String.Format("... lastsaved = [{0}]", lastsaved));
            }
            MCLogger.E("to initialize content panel");
            MPContentPanelController.GetInstance().Initialize();
            // The progress and button areas share the parent by weight (PRGAREA_HEIGHT and
            // BTNAREA_HEIGHT) and are not focusable, so focus goes only to the slider and buttons.
            progress_area = new Layout(LayoutTypes.Linear) { Name = "progressArea" };
            progress_area.LayoutParam.Padding.Left = 7;
            progress_area.LayoutParam.Padding.Right = 5;
            progress_area.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            progress_area.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToPadding;
            progress_area.LayoutParam.Weight = MCOSDDefines.PRGAREA_HEIGHT;
            progress_area.LayoutParam.Align = Aligns.CenterCenter;
            progress_area.Focusable = false;
            playControlLayout.Add(progress_area);

            button_area = new Layout(LayoutTypes.Linear) { Name = "BtnAreaBg", };
            button_area.Focusable = false;
            button_area.LayoutParam.Padding.Left = 5;
            button_area.LayoutParam.Padding.Right = 5;
            button_area.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            button_area.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToPadding;
            button_area.LayoutParam.Weight = MCOSDDefines.BTNAREA_HEIGHT;
            button_area.LayoutParam.Rearrange = RearrangeRules.CenterHorizontal;
            playControlLayout.Add(button_area);

            createSlider();
            MCLogger.E("RenderView to create slider");

            progress_area.Add(slider);
            MCLogger.E(String.Format("RenderView create slider.UnitSizeHeight = [{0}]", slider.UnitSizeHeight));


            // Left area holds previous, pause and next; the right area built next is filled later
            // by createRightAreaBtn, which relies on it already existing.
            leftbtnArea = new Layout(LayoutTypes.Linear) { Name = "leftButtonArea", MinimumUnitSize = new UnitSize(1,1) };
            leftbtnArea.Focusable = false;
            leftbtnArea.LayoutParam.Align = Aligns.CenterLeft;
            leftbtnArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            leftbtnArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToPadding;
            leftbtnArea.LayoutParam.Weight = MCOSDDefines.LEFTBTNAREA_WIDTH;
            leftbtnArea.LayoutParam.Rearrange = RearrangeRules.CenterHorizontal;
            button_area.Add(leftbtnArea);


            
            rightbtnArea = new Layout(LayoutTypes.Linear) { Name = "rightButtonArea", MinimumUnitSize = new UnitSize(1, 1) };
            rightbtnArea.Focusable = false;
            rightbtnArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rightbtnArea.LayoutParam.Align = Aligns.CenterRight;
            button_area.Add(rightbtnArea);
            rightbtnArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToPadding;
            rightbtnArea.LayoutParam.Weight = MCOSDDefines.LEFTBTNAREA_WIDTH;
            rightbtnArea.LayoutParam.Rearrange = RearrangeRules.CenterHorizontal;

            MCLogger.E("to add button");
            // With IsReversed set the left buttons are added as next, pause, previous and some
            // tooltip arrows change; otherwise the order is previous, pause, next.
            if (MCGlobal.GetInstance().IsReversed)
            {
                MCLogger.E("add button in reverse language");

                nexticonBtn = createButton("nextButton", MCResourceController.GetCommonResourcePath("i_icon_function_next"));

                nextTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_NEXT);
                nexticonBtn.AttachTooltip(nextTooltip, Tooltip.ArrowImagePosition.Up);

                leftbtnArea.Add(nexticonBtn);

                pauseiconBtn = createButton("pauseButton", MCResourceController.GetCommonResourcePath("i_icon_function_pause"));

                pauseTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip, Tooltip.ArrowImagePosition.Left);
                leftbtnArea.Add(pauseiconBtn);


                preiconBtn = createButton("preButton", MCResourceController.GetCommonResourcePath("i_icon_function_pre"));
                prevTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_PREVIOUS);
                preiconBtn.AttachTooltip(prevTooltip, Tooltip.ArrowImagePosition.Left);
                MCLogger.E("reverse state : create preiconBtn and tooltip end");
                

                leftbtnArea.Add(preiconBtn);
                
            }
            else
            {

                preiconBtn = createButton("preButton", MCResourceController.GetCommonResourcePath("i_icon_function_pre"));
                prevTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_PREVIOUS);
                preiconBtn.AttachTooltip(prevTooltip, Tooltip.ArrowImagePosition.Right);
                MCLogger.E("create preiconBtn and tooltip end");
                

                leftbtnArea.Add(preiconBtn);

                pauseiconBtn = createButton("pauseButton", MCResourceController.GetCommonResourcePath("i_icon_function_pause"));
                pauseTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip, Tooltip.ArrowImagePosition.Left);

                leftbtnArea.Add(pauseiconBtn);
                nexticonBtn = createButton("nextButton", MCResourceController.GetCommonResourcePath("i_icon_function_next"));

                nextTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_NEXT);
                nexticonBtn.AttachTooltip(nextTooltip, Tooltip.ArrowImagePosition.Left);

                leftbtnArea.Add(nexticonBtn);
            }

            MCLogger.E(" preiconBtn name = " + preiconBtn.Name);
            // The pause button gets the first focus, then contrast colours and the slider's Down
            // focus rule are applied to the new controls.
            FocusManager.Instance.SetCurrentFocusView(pauseiconBtn);
            HighContrast();
            setButtonFocusRule();

            MCLogger.E(" end");
            StreamLineLog.End(84);
        }

        /// <summary>
        /// Adds the picture, shuffle and repeat buttons to rightbtnArea, so it must run after
        /// RenderView; the shuffle and repeat icons are chosen from the saved config.
        /// </summary>
        public void createRightAreaBtn()
        {
            MCLogger.E("create RightArea Btn ");
            screeniconBtn = createButton("pictureButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_power.svg"));

            screenTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_PICTURE_OFF);
            screeniconBtn.AttachTooltip(screenTooltip, Tooltip.ArrowImagePosition.Left);

            rightbtnArea.Add(screeniconBtn);

            shuffleiconBtn = createButton("shuffleButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg"));

            shuffleTooltip = createBtnTooltip(TextResources.TextResources.Resources.SID_SHUFFLE);
            shuffleiconBtn.AttachTooltip(shuffleTooltip, Tooltip.ArrowImagePosition.Left);
            if (appConfig.ShuffleMode == "true")
            {
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");
            }
            else
            {
                shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");
            }
            MCLogger.E("add shuffleiconBtn");
            rightbtnArea.Add(shuffleiconBtn);

            MCLogger.E("create repeaticonBtn");
            // The icon given at creation is replaced below by the one for the saved repeat mode.
            repeaticonBtn = createButton("repeatButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg"));

            repeatTooltip = createBtnTooltip(TextResources.TextResources.Resources.COM_SID_REPEAT);
            MCLogger.E("end create repeat tooltip");
            if (MCGlobal.GetInstance().IsReversed)
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.Right);
            }
            else
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.Up);
            }
            // Any repeat value other than "one" or "all" shows the off icon.
            if (appConfig.RepeatMode == "one")
            {
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");
            }
            else if (appConfig.RepeatMode == "all")
            {
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");
            }
            else
            {
                repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");
            }
            MCLogger.E(" end create repeaticon Btn");
            rightbtnArea.Add(repeaticonBtn);

            MCLogger.E(String.Format(" rightbtnArea pos X = [{0}], Y = [{1}]", rightbtnArea.UnitPositionX, rightbtnArea.UnitPositionY));
            MCLogger.E("show screen btn ");
            screeniconBtn.Show();
            MCCommonFunction.UpdateLayout(rightbtnArea);

        }

        /// <summary>
        /// Creates the slider with range 0..2000 and step 0; ValueChangedEvent is hooked only when
        /// touch or mouse pointing is supported, and the key and focus handlers are always hooked.
        /// </summary>
        private void createSlider()
        {
            MCLogger.E("");
            slider = new PlaybackSlider("C_PlaybackSlider_01")
            {
                Name = "musicplayerSlide",
            };

            slider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            slider.UnitSizeHeight = 6;
            slider.LayoutParam.ExpandWidthToUIArea = true;
            slider.MinValue = 0;
            slider.MaxValue = 2000;
            slider.Step = 0;
            slider.CurrentValue = 0;
            slider.CurrentTime = "00:00";
            slider.TotalTime = "00:00";

            slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");

            slider.Focusable = true;
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                slider.ValueChangedEvent += Slider_ValueChangedEvent;
            }
            slider.KeyEvent += SliderOnKeyPressed;
            slider.FocusGained += SliderFocusGained;

            // The time text boxes are kept so onGetDurationDone can widen them for long durations.
            currentTimeObj = slider.GetElement("CurrentTime") as TextBox;
            totalTimeObj = slider.GetElement("TotalTime") as TextBox;
            ImageBox icon = slider.GetElement("StateIcon") as ImageBox;
            if (icon != null)
            {
                MCLogger.E(String.Format("the initial icon width = [{0}], height = [{1}]", icon.UnitSizeWidth, icon.UnitSizeHeight));
                icon.UnitSizeWidth = MCOSDDefines.SLIDERICON_WIDTH;
                icon.UnitSizeHeight = MCOSDDefines.SLIDERICON_WIDTH;
                MCLogger.E("current icon height = " + icon.UnitSizeHeight);
            }

            Layout rootLayout = slider.GetElement("RootLayout") as Layout;

            if (rootLayout != null)
            {
                rootLayout.LayoutParam.ItemGap = 3;
                MCLogger.E("set slider item gap is 3");
            }
        }

        /// <summary>
        /// Drag and tap input on the slider. While dragging the player is paused and only the time
        /// text follows; on release after a drag an async seek is issued and seekCompleteCB
        /// resumes; a tap goes through handleMouseSeekTime.
        /// </summary>
        void Slider_ValueChangedEvent(object sender, PlaybackSlider.ValueChangedArgs e)
        {
            MCLogger.E("slider current value = " + e.CurrentValue);
            MCLogger.E("0 is dragging, 1 is dropped, current slider mode  = " + e.DragAndDropMode);

            // Focusable doubles as the seek-available flag set by SetSliderFocusRule, so input is
            // ignored when the track cannot seek.
            if(!slider.Focusable)
            {
                MCLogger.E(" seek not available, return");
                return;
            }

            // input drag & drop mode; 0 is drag, 1 is drag stopped.
            var currentState = e.DragAndDropMode;
            MCLogger.E(String.Format("lastState = {0}", lastState));
            MCLogger.E(String.Format("currentState = {0}", currentState));
            if (currentState == 0)//drag
            {
                MCLogger.E("...... beging draging, to pause playing");

                // cache Player State
                state = MPMmplayerApi.GetInstance().player.State;
                MCLogger.E(String.Format(" current state = [{0}]", state));
                if (state == MultimediaPlayer.PlayerState.Playing)
                {
                    MCLogger.E("pause playing");
                    MPMmplayerApi.GetInstance().Pause();
                }
                else
                {
                    MCLogger.E("already pause state");
                }

                // Drag preview: e.g. value 1000 of 2000 on a 240000 ms track gives 120000 ms.
                curTime = (int)((long)e.CurrentValue * totalTime / slider.MaxValue);
                String CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                MCLogger.E(String.Format("... draging to curTime: [{0}], CurTimeTxt: [{1}]", curTime, CurTimeTxt));
                slider.CurrentTime = CurTimeTxt + noBreakSpace;
            }
            else if (lastState == 0 && currentState == PanGestureState.DragAndDropMode.Stopped)//drag dropped
            {
                MCLogger.E("...... draging stopped, to play music");
                // dragFlag routes the coming seek completion to the drag resume path and blocks
                // taps until then.
                dragFlag = true;
                try
                {
                    curTime = (int)((long)slider.CurrentValue * totalTime / slider.MaxValue);
                    String CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);
                    MCLogger.E(String.Format("...... draging stopped curTime: [{0}], CurTimeTxt: [{1}]", curTime, CurTimeTxt));
                    slider.CurrentTime = CurTimeTxt + noBreakSpace;
                    if (!checkCanPlayPreviousByCurTime() && updatebuttonflag == true)
                    {
                        MCLogger.E(" after drag, to update button.");
                        updateButton();
                        updatebuttonflag = false;
                    }

                    MPMmplayerApi.GetInstance().SetSeekToAsync(curTime);
                }
                catch (Exception ex)
                {
                    MCLogger.E("slider value changed error: " + ex);
                }
            }
            else if (currentState == PanGestureState.DragAndDropMode.Tapped)
            {
                // A tap while a drag seek is still completing is dropped.
                if(dragFlag)
                {
                    MCLogger.E("draging not completed, return");
                    return;
                }
                MCLogger.E("tapped status, to check seek");
                handleMouseSeekTime(slider.CurrentValue);
            }

            // Remembering the mode lets a Stopped event count as a drop only when the previous
            // event was a drag.
            lastState = currentState;
        }

        /// <summary>
        /// Creates a named focusable button; touch support takes precedence over mouse pointing,
        /// and ReleaseButton uses the same checks to remove the handler added here.
        /// </summary>
        private ButtonBasicIcon createButton(string name, string btnIconUrl)
        {
            // button focus img
            ButtonBasicIcon btn = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            btn.Name = name;
            btn.Focusable = true;
            btn.UnitSize = new UnitSize(MCOSDDefines.BTN_WIDTH, MCOSDDefines.BTN_HEIGHT);
            btn.MinimumUnitSize = new UnitSize(1, 1);

            btn.IconResourceURL = btnIconUrl;
            btn.FocusGained += buttonFocusGained;
            btn.KeyEvent +=  btnKeyEvent;

            if (MCGlobal.GetInstance().IsTouchSupport())
            {
                MCLogger.E(" register touch event ");
                btn.PointingBehavior = PointingBehaviorMode.Execute;
                btn.TouchEvent += btnTouchEvent;
            }
            else if (MCGlobal.GetInstance().IsMousePointingSupport())
            {
                MCLogger.E(" register mouse event ");
                btn.PointingBehavior = PointingBehaviorMode.MousePointing;
                btn.Execute += btnExecute;
            }
            return btn;
        }

        /// <summary>
        /// Mouse execute path that feeds onButtonClick.
        /// </summary>
        private void btnExecute(object sender, Component.ExecuteEventArgs e)
        {
            MCLogger.E(String.Format("excute type = {0}", e.GetType()));
            ButtonBasicIcon btn = sender as ButtonBasicIcon;
            if (null == btn)
            {
                MCLogger.E(" null button, return");
                return;
            }
            else
            {
                onButtonClick(btn);
            }
        }
        /// <summary>
        /// Touch clicks fire on the first point's Up state and only that state is consumed.
        /// </summary>
        private bool btnTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            MCLogger.E(String.Format("touch state = {0}", e.Touch.GetState(0)));
            ButtonBasicIcon btn = source as ButtonBasicIcon;
            if (source == null)
            {
                MCLogger.E("null source, return");
                return false;
            }
            if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
            {
                MCLogger.E(" button touch up");
                onButtonClick(btn);
                return true;

            }
            else
            {
                return false;
            }
        }

        private Tooltip createBtnTooltip(String label)
        {
            Tooltip tooltip = new Tooltip("C_TooltipSingleLine_01", label);

            tooltip.UnitSize = new UnitSize(MCOSDDefines.TOOLTIP_WIDTH, MCOSDDefines.TOOLTIP_HEIGHT);
            return tooltip;
        }

        /// <summary>
        /// On slider focus, speaks the current position and total duration.
        /// </summary>
        public void SliderFocusGained(object sender, EventArgs e)
        {
            MCLogger.E("");
            PlaybackSlider sliderObj = sender as PlaybackSlider;

            if (sliderObj == null)
            {
                MCLogger.E("sliderObj is null, return");
                return;
            }
            String voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(curTime, totalTime);
            MCLogger.E("voiceText : [" + voiceText + "]");
            MCTts.Play(voiceText);
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView!");
            Show();
        }
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            Hide();
        }

        /// <summary>
        /// Undoes createButton's subscriptions, detaches and disposes the tooltip, then the button;
        /// a null button leaves its tooltip untouched.
        /// </summary>
        public void ReleaseButton(ButtonBasicIcon btn, Tooltip toTip)
        {
            MCLogger.E("");
            if (btn != null)
            {
                btn.DettachTooltip(toTip);
                btn.FocusGained -= buttonFocusGained;
                btn.KeyEvent -= btnKeyEvent;

                if (MCGlobal.GetInstance().IsTouchSupport())
                {
                    btn.TouchEvent -= btnTouchEvent;
                }
                else if (MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    btn.Execute -= btnExecute;
                }
                MCUtility.GetInstance().ComponentDispose(toTip);
                MCUtility.GetInstance().ComponentDispose(btn);
            }
        }
        /// <summary>
        /// Teardown order: timers first so no tick runs on disposed controls, then toast,
        /// listeners, focus and a not-playing status; buttons, areas and slider are disposed last,
        /// and errors in the final disposals are logged.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" DestroyView!");
            StopKeyEventTimer();
            StopNextTimer();
            MCToastPopupView.Instance.HideView();
            RemoveListener();

            MCLogger.E(" to clear focus");
            FocusManager.Instance.ClearFocus();
            MCLogger.E(" clear focus end");
            writeMusicPlayerStatus(false);
            
            ReleaseButton(preiconBtn, prevTooltip);

            ReleaseButton(pauseiconBtn, pauseTooltip);

            ReleaseButton(nexticonBtn, nextTooltip);

            ReleaseButton(screeniconBtn, screenTooltip);

            ReleaseButton(shuffleiconBtn, shuffleTooltip);

            ReleaseButton(repeaticonBtn, repeatTooltip);
            
            MCUtility.GetInstance().ComponentDispose(leftbtnArea);
            MCUtility.GetInstance().ComponentDispose(rightbtnArea);
            try
            {

                if (slider != null)
                {
                    slider.KeyEvent -= SliderOnKeyPressed;
                    slider.FocusGained -= SliderFocusGained;
                    if (MCGlobal.GetInstance().IsTouchSupport()|| MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        slider.ValueChangedEvent -= Slider_ValueChangedEvent;
                    }
                    MCUtility.GetInstance().ComponentDispose(slider);
                }

                MCUtility.GetInstance().ComponentDispose(progress_area);
                MCUtility.GetInstance().ComponentDispose(button_area);
            }
            catch (Exception e)
            {
                MCLogger.E("remove component error: [" + e.Message + "]");
            }
            MCLogger.E("end !!!");
        }

        /// <summary>
        /// Repeat change coming from the content panel, with an int enum payload: Off, OneMedia,
        /// and anything else as all. It saves, updates icon, speech, KPI and buttons, but does not
        /// call SetRepeatMode back on the panel controller.
        /// </summary>
        private void onContentPanelRepeat(Object o)
        {
            MCCommonDefine.ContentPanelRepeatType type = (MCCommonDefine.ContentPanelRepeatType)(int)o;
            MCLogger.E(String.Format("onRepeat type = [{0}]", type));
            try
            {
                String detailContent = "";
                if (MCCommonDefine.ContentPanelRepeatType.Off == type)
                {
                    appConfig.RepeatMode = "off";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");

                    voiceText = TextResources.TextResources.Resources.TV_SID_REPEAT_OFF;
                    detailContent = "none";
                }
                else if (MCCommonDefine.ContentPanelRepeatType.OneMedia == type)
                {
                    appConfig.RepeatMode = "one";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");
                    voiceText = TextResources.TextResources.Resources.TV_SID_REPEAT_ONE;
                    detailContent = "One";
                }
                else
                {
                    appConfig.RepeatMode = "all";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");
                    voiceText = TextResources.TextResources.Resources.TV_SID_REPEAT_ALL;
                    detailContent = "all";
                }
                MCLogger.E("voiceText: [" + voiceText + "]");
                MCTts.Play(voiceText);
                JsonData data = new JsonData();
                data["detail"] = detailContent;
                // add kpi log
                MCKpiLogger.AddEventLog("MP_REPEAT", data);
                updateButton();
            }
            catch (Exception e)
            {
                MCLogger.E(" error: " + e.Message);
            }
        }

        /// <summary>
        /// Shuffle change coming from the content panel, with a bool payload; it mirrors
        /// exeShuffleBtnCmd without calling SetShuffleMode back on the panel controller.
        /// </summary>
        private void onContentPanelShuffle(Object o)
        {
            Boolean type = (Boolean)o;
            MCLogger.E("type = " + type);
            try
            {
                MCLogger.E("from conten panel shuffle command");
                string detailContent = "";

                if (type == false)
                {
                    appConfig.ShuffleMode = "false";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");
                    voiceText = TextResources.TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_OFF;
                    detailContent = "off";
                }
                else
                {
                    appConfig.ShuffleMode = "true";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");
                    voiceText = TextResources.TextResources.Resources.TV_SID_VOICEGUIDE_SUFFLE_TURNED_ON;
                    detailContent = "On";
                }
                MCLogger.E("voiceText: [" + voiceText + "]");
                MCTts.Play(voiceText);
                JsonData data = new JsonData();
                data["detail"] = detailContent;
                // add kpi log
                MCKpiLogger.AddEventLog("MP_SHUFFLE", data);
                updateButton();
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
            }
        }

        /// <summary>
        /// Content-panel commands with an int enum payload. Play acts only when paused and Pause
        /// only when playing, so repeated commands do nothing; Stop, FastForward and Rewind are
        /// only logged.
        /// </summary>
        private void onContentPanelAction(Object o)
        {
            MCCommonDefine.ContentPanelAction type = (MCCommonDefine.ContentPanelAction)(int)o;
            MCLogger.E(" type = " + type);
            try
            {
                MCLogger.E("");
                if (MCCommonDefine.ContentPanelAction.Play == type)
                {
                    if (!flagPlay)
                    {
                        MCLogger.E("to play");
                        exeContentPanelPauseCmd(pauseiconBtn, null);
                    }
                    else
                    {
                        MCLogger.E("current contentpanel is playing, do nothing");
                    }
                }
                else if (MCCommonDefine.ContentPanelAction.Pause == type)
                {
                    if (flagPlay)
                    {
                        MCLogger.E("to pause");
                        exeContentPanelPauseCmd(pauseiconBtn, null);
                    }
                    else
                    {
                        MCLogger.E("current contentpanel is pause, do nothing");
                    }
                }
                else if (MCCommonDefine.ContentPanelAction.Previous == type)
                {
                    exeContentPanelPreviousCmd(preiconBtn);
                }
                else if (MCCommonDefine.ContentPanelAction.Next == type)
                {
                    exeContentPanelNextCmd(nexticonBtn);
                }
                else if (MCCommonDefine.ContentPanelAction.Stop == type)
                {
                    MCLogger.E(" contentpanel Stop");
                }
                else if (MCCommonDefine.ContentPanelAction.FastForward == type)
                {
                    MCLogger.E(" contentpanel FastForward");
                }
                else if (MCCommonDefine.ContentPanelAction.Rewind == type)
                {
                    MCLogger.E(" contentpanel Rewind");
                }
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
            }
        }
        
        /// <summary>
        /// Previous from the content panel: same 3 s restart rule and exit on failure as the
        /// button, without the status-machine or toast handling.
        /// </summary>
        private void exeContentPanelPreviousCmd(object sender)
        {
            MCLogger.E("");
            MCKpiLogger.AddEventLog("MP_PREV", null);
            if (!checkCanPlayPreviousByCurTime())
            {
                MCLogger.E("play current song!");
                int playingIndex = playViewModel.GetPlayingIndex();
                playViewModel.SetPlayingIndex(playingIndex);
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
            }
            else
            {
                if (!playViewModel.PlayingPrev(true))
                {
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                    EventMediator.Trigger("ExitMusicplayer", null);
                    
                }
                else
                {
                    if (slider != null)
                    {
                        MCLogger.E("update slider icon url");
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                }
            }
            MCLogger.E("end!");
        }

        /// <summary>
        /// Play/pause from the content panel, driven by flagPlay; unlike exePauseBtnCmd it does not
        /// change the music player status machine, and the spoken label and button word are joined
        /// without a space.
        /// </summary>
        private void exeContentPanelPauseCmd(object sender, CommandEventArgs e)
        {
            MCLogger.E("");
            // add kpi log
            MCKpiLogger.AddEventLog("MP_PP", null);
            if (flagPlay)
            {
                MCLogger.E("pause!");
                MPMmplayerApi.GetInstance().Pause();
                updateButtonPauseIcon();
                voiceText = TextResources.TextResources.Resources.COM_SID_PLAY + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.E("to notify mobile pause!");
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Paused, curTime);
            }
            else
            {
                MCLogger.E("resume!");
                MPMmplayerApi.GetInstance().Resume();
                UpdateButtonPlayIcon();
                voiceText = TextResources.TextResources.Resources.COM_SID_PAUSE + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.E("to notify mobile play!");
                MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing, curTime);
            }
            MCLogger.E("voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText);
        }

        /// <summary>
        /// Next from the content panel; MovingToNext with position 0 is sent to the panel even when
        /// the request was parked in waitcontent.
        /// </summary>
        private void exeContentPanelNextCmd(object sender)
        {
            MCLogger.E("");
            MCKpiLogger.AddEventLog("MP_NEXT", null);
            if (!playViewModel.PlayingNext(true))
            {
                waitcontent = true;
                MCLogger.E("wait content data");
            }
            else
            {
                if (slider != null)
                {
                    MCLogger.E("update slider icon url");
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                }
                else
                {
                    MCLogger.E("recordicon is null");
                }
            }
            MCLogger.E("end");
            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.MovingToNext, 0);

            MCLogger.E("NextCmd for test, notify content panel to move to next");
        }

        /// <summary>
        /// AV-control command handler with a string payload: empty or null is ignored,
        /// "picture_off" turns the screen off and "stop" exits through the return-key path.
        /// </summary>
        private void onAvControlCmd(Object o)
        {
            string cmd = o as string;
            MCLogger.E(" AVControl cmd = [" + cmd + "]");
            if (String.IsNullOrEmpty(cmd))
            {

            }
            else if (cmd.Equals("picture_off"))
            {
                MCLogger.E("Pircture off cmd from avcontrol");
                exeScreenBtnCmd(null, null);
            }
            else if (cmd.Equals("stop"))
            {
                MCLogger.E("to stop avcontrol, ");
                MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                EventMediator.Trigger("ExitMusicplayer", null);
            }
        }

        /// <summary>
        /// Play-mode commands with a string payload. Repeat and shuffle cases save the config, swap
        /// the icon and refresh buttons without speech, KPI or panel sync; PlayPrevious and
        /// PlayNext hide popups first and exit on failure, and Restart sets the same index again.
        /// </summary>
        private void onBixbyUpdatePlayMode(Object o)
        {
            string type = (string)o;
            MCLogger.E(" bixby update play mode, type = " + type);

            switch (type)
            {
                case "RepeatOne":
                    appConfig.RepeatMode = "one";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeat1.svg");
                    updateButton();
                    break;
                case "RepeatAll":
                    appConfig.RepeatMode = "all";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatall.svg");
                    updateButton();
                    break;
                case "RepeatOff":
                    appConfig.RepeatMode = "off";
                    appConfig.Save();
                    repeaticonBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg");
                    updateButton();
                    break;
                case "ShuffleOn":
                    appConfig.ShuffleMode = "true";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleon.svg");
                    updateButton();
                    break;
                case "ShuffleOff":
                    appConfig.ShuffleMode = "false";
                    appConfig.Save();
                    shuffleiconBtn.IconResourceURL = MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg");
                    updateButton();
                    break;
                case "PlayPrevious":
                    EventMediator.Trigger("HidePopup", null);
                    if (!playViewModel.PlayingPrev(true))
                    {
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                        EventMediator.Trigger("ExitMusicplayer", null);
                    }
                    else
                    {
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                    break;
                case "PlayNext":
                    EventMediator.Trigger("HidePopup", null);
                    if (!playViewModel.PlayingNext(true))
                    {
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                        EventMediator.Trigger("ExitMusicplayer", null);
                    }
                    else
                    {
                        slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    }
                    break;
                case "Restart":
                    int playingIndex = playViewModel.GetPlayingIndex();
                    playViewModel.SetPlayingIndex(playingIndex);
                    slider.StateIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_play");
                    break;

                default:
                    break;
            }


        }
    }
}
