/*
 * Runs a full-screen music player for tracks handed over through DMR events. It builds the
 * thumbnail, title and control layout, plays the given url with a Tizen.TV.Multimedia.Player, and
 * reports playback state back through MPDmrController. RenderView builds the view and starts the
 * first track; later tracks arrive through the "DmrPlayNewSong" event and reuse the same widgets.
 * SetUrl prepares the player, dmrPlayerPrepareCB starts it or seeks to the start position, and a
 * 600 ms timer feeds the play position to the slider and the controller. Exit happens at once or
 * after a 3 second timer, depending on the stop reason, and DestroyView undoes the subscriptions,
 * the player and the widgets.
 */
using System;
using System.Threading.Tasks;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using FLUX = Tizen.TV.FLUX;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using NUI = Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.Multimedia;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    public class MPDmrView : Tizen.NUI.BaseComponents.View, IBaseView
    {
        private FLUX.Component.Layout parent = null;
        private Layout bgView;
        private Layout thumbareaView;
        private Layout dmrPlayViewBg;
        private Layout thumbLayout;
        private ImageBox thumbImage;
        private Layout textLayout;
        private Layout bottomLayout;
        /// <summary>
        /// Parameters of the current track, read with keys such as "url", "title", "artist",
        /// "thumbnailurl", "startingTimePosition" and "playerInstanceId". It is replaced on each
        /// new song and read again by the Info key handler.
        /// </summary>
        private JsonData param;
        /// <summary>
        /// Raw track url as received. It is passed through HttpChangeToDlna each time it goes to
        /// SetUrl, so the previous button, the previous-chapter key and the "Restart" command all
        /// reload this same stream.
        /// </summary>
        private string url = null;
        public TextBox titleText = null;
        public TextBox artistText = null;
        private Layout progressArea = null;
        private Layout bottomBgLayout = null;
        private Layout leftArea = null;
        private Layout rightArea = null;
        public PlaybackSlider slider;
        private MPDmrController dmrController = null;
        public ButtonBasicIcon preiconBtn;
        public ButtonBasicIcon pauseiconBtn;
        public ButtonBasicIcon nexticonBtn;
        public ButtonBasicIcon screeniconBtn;
        public ButtonBasicIcon shuffleiconBtn;
        public ButtonBasicIcon repeaticonBtn;
        private Tooltip prevTooltip;
        private Tooltip nextTooltip;
        private Tooltip pauseTooltip;
        private Tooltip screenTooltip;
        private Tooltip repeatTooltip;
        private Tooltip shuffleTooltip;
        private MPConfigModel appConfig = MPConfigModel.GetInstance();
        /// <summary>
        /// True while the view treats playback as running. exePauseBtnCmd uses it to choose between
        /// pausing and resuming, and only updateDmrButtonPlayIcon and updateDmrButtonPauseIcon
        /// change it.
        /// </summary>
        private bool flagPlay = true;
        /// <summary>
        /// Track duration in milliseconds (progressKeyEvent turns seconds into steps of 1000). It
        /// stays 0 until a duration is known and is set back to 0 by dmrErrorCB, which keeps the
        /// slider at 0.
        /// </summary>
        private int totalTime = 0;
        /// <summary>
        /// Last play position in milliseconds, written only by updateCurrentTime; the
        /// previous-button logic compares it with 3000.
        /// </summary>
        private int curTime = 0;
        /// <summary>
        /// One-shot guards for toggling the previous button around the 3000 ms mark. Each allows
        /// its change once, until both are set back to true for a new track or a restart.
        /// </summary>
        private bool buttonenableflag = true;
        private bool buttondisableflag = true;
        /// <summary>
        /// Name of the view that had focus when the Info popup opened; onSetFocus reads it to put
        /// focus back.
        /// </summary>
        private string focusedWidget = "";
        /// <summary>
        /// Scratch RGBA array that GetHighContrast fills before each background color is built from
        /// it.
        /// </summary>
        private float[] color = new float[4];
        /// <summary>
        /// Position in milliseconds from which the next prepared stream starts; 0 means from the
        /// beginning. It is cleared before each new track and before each previous-button restart.
        /// </summary>
        private int dmrStartPos = 0;
        /// <summary>
        /// Lets only the first button focus in the view's life put the track title in front of the
        /// spoken text.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Track title saved by RenderView for that first spoken prefix; it holds the unknown-text
        /// resource when the parameter title is empty.
        /// </summary>
        private string title = "";
        private char noBreakSpace = '\u00A0';
        /// <summary>
        /// Gate checked by progressKeyEvent before seeking; dmrSeekCompleteCB sets it back to true
        /// after each seek call finishes.
        /// </summary>
        private bool seekFlag = true;
        /// <summary>
        /// Timer that delays leaving the view by 3 seconds after an end-of-play or external-request
        /// exit; StopTimer cancels and disposes it.
        /// </summary>
        private Tizen.NUI.Timer exitTimer;
        public string btnIconPlay = MCResourceController.GetCommonResourcePath("i_icon_function_play");
        public string btnIconPause = MCResourceController.GetCommonResourcePath("i_icon_function_pause");
        public string sliderPlayIcon = MCResourceController.GetCommonResourcePath("i_icon_info_play");
        public string sliderPauseIcon = MCResourceController.GetCommonResourcePath("i_icon_info_pause");
        private string CurTimeTxt = "00:00";
        private TextBox currentTimeObj = null;
        private TextBox totalTimeObj = null;
        public Tizen.TV.Multimedia.Player player = null;
        /// <summary>
        /// Position timer created by StartUpdateTimer; it is null whenever no position updates are
        /// running.
        /// </summary>
        private Tizen.NUI.Timer timerUpdate = null;
        /// <summary>
        /// Player state captured right after PrepareAsync finishes in SetUrl; Ready leads on to
        /// dmrPlayerPrepareCB.
        /// </summary>
        public PlayerState mmplayerStatus;
        /// <summary>
        /// Player instance id from the latest parameters, passed to
        /// MPDmrController.InitializeAsync.
        /// </summary>
        private string instIdFromServApp = "";
        /// <summary>
        /// Marks the DMR player as present, creates the controller and the player, and subscribes
        /// to nine events. No layout exists until RenderView runs, so events that touch widgets
        /// depend on RenderView having run first.
        /// </summary>
        public MPDmrView()
        {
            MCLogger.E("DMRView start!");

            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = true;
            dmrController = new MPDmrController();
            registerPlayer();

            // Every subscription here has a matching EventMediator.Remove in DestroyView. A
            // handler added here also needs its removal there, or it keeps firing after teardown.
            EventMediator.On("DmrSetfocus", onSetFocus);
            EventMediator.On("DmrPlayerFiledone", onExitDmr);
            EventMediator.On("DmrPlayerHide", onHideDmr);
            EventMediator.On("DmrPause", onPause);
            EventMediator.On("DmrResume", onResume);
            EventMediator.On("DmrSeek", onSeek);
            EventMediator.On("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.On("DmrPlayNewSong", onPlayNewSong);
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
        }

        /// <summary>
        /// Creates a fresh player and hooks its completion and error events. Destroy unhooks both
        /// and sets the field to null, which is why onPlayNewSong calls this again when player is
        /// null.
        /// </summary>
        public void registerPlayer()
        {
            player = new Tizen.TV.Multimedia.Player();
            player.PlaybackCompleted += dmrStreamCompletedCB;
            player.ErrorOccurred += Player_ErrorOccurred;
        }
        //dmr callback
        private void onPlayNewSong(object o)
        {
            // Handles a follow-up track pushed while the view exists. It first cancels any pending
            // 3-second exit timer, so a song that arrives after end-of-play keeps the view alive,
            // and it recreates the player that Destroy disposed in that case. It then refreshes
            // the controller, texts, thumbnail and layout from the new parameters, and ends with
            // SetUrl, which prepares the stream and starts it.
            MCLogger.E("...... onPlayNewSong");
            StopTimer();
            EventMediator.Trigger("HidePopup");
            if (player == null)
            {
                MCLogger.E("null player, register new one");
                registerPlayer();
            }

            param = (JsonData)o;
            MCLogger.E(string.Format("onPlayNewSong param = [{0}]", param));
            if (param != null)
            {
                // An empty instance id skips InitializeAsync for this track; the call is not
                // awaited, so this method carries on at once.
                instIdFromServApp = (string)param["playerInstanceId"];
                if (!string.IsNullOrEmpty(instIdFromServApp))
                {
                    MCLogger.E(" InstanceId valid");
                    dmrController.InitializeAsync(instIdFromServApp);
                }

                // Reset before parsing so a track with no start position plays from 0. For
                // example, a "startingTimePosition" of 90000 makes dmrPlayerPrepareCB seek to
                // 90000 ms before playback starts.
                dmrStartPos = 0;
                string startingTimePosition = param["startingTimePosition"].ToString();
                if (!(string.IsNullOrEmpty(startingTimePosition)))
                {
                    dmrStartPos = int.Parse(startingTimePosition, CultureInfo.InvariantCulture);
                }
                MCLogger.E(string.Format(" dmrStartPos = [{0}]", dmrStartPos));

                url = (string)param["url"];
                MCLogger.E(" new song url: [" + url + "]");
                if (!string.IsNullOrEmpty(url))
                {
                    DateTime currentTime = DateTime.Now.ToLocalTime();
                    MCLogger.E("onPlayNewSong to set url");
                    // The controller is given the player only when a url is present. The play-icon
                    // update also notifies the controller and writes the playing status.
                    dmrController.SetPlayer(player);
                    updateDmrButtonPlayIcon();

                    MCLogger.E("onUrlChange Result:  ");
                }

                // An empty thumbnail url falls back to the bundled default profile image, the same
                // rule createThumbAreaView and UpdateMaskView use.
                string localThumbnailPath = (string)param["thumbnailurl"];
                string thumbnailPath = "";
                if (!string.IsNullOrEmpty(localThumbnailPath))
                {
                    thumbnailPath = localThumbnailPath;
                }
                else
                {
                    thumbnailPath = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
                }
                UpdateMaskView(thumbnailPath);

                string musicTitle = param["title"].ToString();
                if (!string.IsNullOrEmpty(musicTitle))
                {
                    titleText.Text = musicTitle;
                }
                else
                {
                    titleText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN; ;
                }

                string artist = param["artist"].ToString();
                if (!string.IsNullOrEmpty(artist))
                {
                    artistText.Text = artist;
                }
                else
                {
                    artistText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                }

                MCLogger.E("onPlayNewSong after update titleText.LineCount = " + titleText.LineCount.ToString());
                // The layout is updated first so LineCount reflects the new title. A wrapped title
                // gets the multiline weights for title and bottom spacer, a single line restores
                // the normal weights, and 0 lines leaves the weights as they were.
                MCCommonFunction.UpdateLayout(textLayout);
                MCLogger.E("onPlayNewSong titleText.LineCount = " + titleText.LineCount.ToString());
                if (titleText.LineCount > 1)
                {
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
                }
                else if (titleText.LineCount == 1)
                {
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
                }
                MCCommonFunction.UpdateLayout(thumbareaView);
                MCLogger.E(" onPlayNewSong title height = " + titleText.UnitSizeHeight.ToString());

                MCLogger.E("onPlayNewSong musicTitle = " + musicTitle);
                // Speaks the raw title from the parameters, even when the label shows the
                // unknown-text resource instead.
                MCTts.Play(musicTitle, false);
            }
            // Re-arms both previous-button guards, so the first position updates of the new track
            // can disable the button and later enable it again.
            buttonenableflag = true;
            buttondisableflag = true;
            this.Show();

            MCCommonFunction.UpdateLayout(textLayout);
            if (this.parent != null)
            {
                MCLogger.E(" update rootlayout ");
                MCCommonFunction.UpdateLayout(this.parent);
            }

            // This also runs when param is null; url then still holds the previous track, and that
            // track is reloaded.
            SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
        }

        public void onHighContrast(object o)
        {
            HighContrast();
        }

        public void HighContrast()
        {
            // Sets three backgrounds from the system high-contrast flag. When it is on, the thumb
            // area is black and the progress and button areas use two dark greys, all with alpha
            // 255; when it is off, all three are black with alpha 0. progressArea and
            // bottomBgLayout are not null-checked, so this needs createPlayView to have run, as
            // RenderView ensures by calling it last.
            bool isHighContrastVisible = MCCommonFunction.IsHighContrast();
            MCLogger.E(string.Format("ThumbArea AppFrameWork highContrast = [{0}]", isHighContrastVisible));

            if (thumbareaView != null)
            {
                color = MPMusicPlayerUtility.Instance.GetHighContrast("#000000", isHighContrastVisible ? 255 : 0);
                thumbareaView.BackgroundColor = new Tizen.NUI.Color(color[0], color[1], color[2], color[3]);
            }

            color = MPMusicPlayerUtility.Instance.GetHighContrast(isHighContrastVisible ? "#363636" : "#000000", isHighContrastVisible ? 255 : 0);
            progressArea.BackgroundColor = new Tizen.NUI.Color(color[0], color[1], color[2], color[3]);
            color = MPMusicPlayerUtility.Instance.GetHighContrast(isHighContrastVisible ? "#262626" : "#000000", isHighContrastVisible ? 255 : 0);
            bottomBgLayout.BackgroundColor = new Tizen.NUI.Color(color[0], color[1], color[2], color[3]);
        }

        private void onSetFocus(object o)
        {
            // Restores focus after the Info popup, using the name the Info key handler saved in
            // focusedWidget. A name that matches none of the cases, including the initial empty
            // string, puts focus on the pause button.
            MCLogger.E("DMRView onSetFocus ");
            switch (focusedWidget)
            {
                case "preicon":
                    SAFFocusMgr.GetInstance().SetFocus(preiconBtn);
                    break;
                case "pauseicon":
                    SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
                    break;
                case "nexticon":
                    SAFFocusMgr.GetInstance().SetFocus(nexticonBtn);
                    break;
                case "screenicon":
                    SAFFocusMgr.GetInstance().SetFocus(screeniconBtn);
                    break;
                case "shuffleicon":
                    SAFFocusMgr.GetInstance().SetFocus(shuffleiconBtn);
                    break;
                case "repeaticon":
                    SAFFocusMgr.GetInstance().SetFocus(repeaticonBtn);
                    break;
                default:
                    MCLogger.E("DMRView onSetFocus use default!");
                    SAFFocusMgr.GetInstance().SetFocus(pauseiconBtn);
                    break;
            }
        }

        /// <summary>
        /// Takes a boxed int position in milliseconds from dmrCurrentPlayTimeCB. It updates the
        /// time label and the slider, toggles the previous button around 3000 ms and forwards the
        /// position to the controller. A non-int argument or any widget failure is logged and the
        /// update is dropped.
        /// </summary>
        private void updateCurrentTime(object o)
        {
            MCLogger.E(" updateCurrentTime");
            try
            {
                curTime = (int)o;
                CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(curTime);

                MCLogger.E("updateCurrentTime curTime: " + curTime.ToString() + ", CurTimeTxt: " + CurTimeTxt);
                if (slider != null)
                {
                    slider.CurrentTime = CurTimeTxt + noBreakSpace.ToString();
                    if (totalTime != 0)
                    {
                        MCLogger.E("DMRView onUpdateCurTime curtime:" + curTime.ToString() + "totalTime:" + totalTime.ToString());
                        MCLogger.E("DMRView onUpdateCurTime curtime/totalTime = " + ((long)((float)curTime / (float)totalTime)).ToString());
                        MCLogger.E("DMRView onUpdateCurTime curtime/totalTime * max value = " + ((long)((float)curTime / (float)totalTime) * slider.MaxValue).ToString());
                        // Scales the position into the slider range. With curTime 60000, totalTime
                        // 240000 and MaxValue 2000, the value is 60000 / 240000 * 2000 = 500.
                        slider.CurrentValue = (int)((float)curTime / (float)totalTime * slider.MaxValue);
                    }
                    else
                    {
                        // A zero duration happens before getDurationDone has run or after
                        // dmrErrorCB, and the slider is then kept at 0.
                        slider.CurrentValue = 0;
                        MCLogger.E(" ...... error case, need to check");
                    }
                    MCLogger.E(string.Format("DMRView onUpdateCurTime slider.CurrentValue = [{0}], slider.MaxValue = [{1}]", slider.CurrentValue, slider.MaxValue));
                }

                // Each branch fires at most once until onPlayNewSong or a restart re-arms both
                // flags. The first update under 3000 ms disables the button, and the first update
                // at 3000 ms or later enables it; a later seek back under 3000 ms leaves it
                // enabled.
                if (curTime >= 3000 && buttonenableflag)
                {
                    MCLogger.E("DMRView update button enable");
                    preiconBtn.Disabled = false;
                    buttonenableflag = false;
                }
                else if (curTime < 3000 && buttondisableflag)
                {
                    MCLogger.E("DMRView update button disable");
                    preiconBtn.Disabled = true;
                    buttondisableflag = false;
                }
                dmrController.updateCurrentTime(curTime);

            }
            catch (Exception ex)
            {
                MCLogger.E("DMRView onUpdateCurTime Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the slider labels for a new duration, with the current label showing dmrStartPos,
        /// and chooses the slider resolution. The MaxValue chosen here is the range
        /// updateCurrentTime scales positions into, and the duration is then passed on to the
        /// controller.
        /// </summary>
        private void getDurationDone(int o)
        {
            totalTime = o;
            CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(dmrStartPos);
            string totalTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(totalTime);
            MCLogger.E("DMRView onGetDurationDone CurTimeTxt = " + CurTimeTxt + " , totaltime:" + totalTime.ToString() + "totalTimeTxt:" + totalTimeTxt);
            if (slider != null)
            {
                slider.CurrentTime = CurTimeTxt;
                slider.TotalTime = totalTimeTxt;
                slider.CurrentValue = 0;
                // Durations above 407070000 get the wider time-label width and a MaxValue of
                // 2000000; all others get the normal width and 2000.
                if (totalTime > 407070000)
                {
                    MCLogger.E("long total time case");
                    if (null != currentTimeObj)
                    {
                        currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                        MCLogger.E("... currentTime.UnitSizeWidth = " + currentTimeObj.UnitSizeWidth.ToString());
                    }
                    if (null != totalTimeObj)
                    {
                        MCLogger.E("... totalTime.UnitSizeWidth = " + totalTimeObj.UnitSizeWidth.ToString());
                        totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDER_LONGTEXT_WIDTH;
                    }
                    slider.MaxValue = 2000000;
                }
                else
                {
                    MCLogger.E("normal time case with few minutes");
                    if (null != currentTimeObj)
                    {
                        currentTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                        MCLogger.E("... current Width = " + currentTimeObj.UnitSizeWidth.ToString());
                    }
                    if (null != totalTimeObj)
                    {
                        MCLogger.E("... totalTime Width = " + totalTimeObj.UnitSizeWidth.ToString());
                        totalTimeObj.UnitSizeWidth = MCOSDDefines.SLIDERTEXT_WIDTH;
                    }
                    slider.MaxValue = 2000;
                }
                MCCommonFunction.UpdateLayout(slider);
            }
            dmrController.updateDuration(totalTime);
        }

        private void onPause(object o)
        {
            // Remote pause request. Pause stops the position timer and the player, then the icons
            // switch to the paused look and the status is written as not playing.
            MCLogger.E("DMRView onPause!");
            Pause();
            updateDmrButtonPauseIcon();
        }

        private void onResume(object o)
        {
            // Remote resume request. The playing icons and status are set even when Resume could
            // not start the player.
            MCLogger.E("DMRView onResume!");
            Resume();
            updateDmrButtonPlayIcon();
        }

        private void onSeek(object o)
        {
            // The payload has to be a boxed int position in milliseconds. The seek task is not
            // awaited, so this returns before the seek finishes and dmrSeekCompleteCB runs later.
            int seektime = (int)o;
            MCLogger.E(string.Format("onSeek seektime = [{0}]", seektime));
            setSeekToAsync(seektime);
        }

        public void OnButtonClick(global::System.Object source)
        {
            // Shared click path for the Return key, touch-up and mouse execute. It dispatches on
            // the button Name, and only the previous, pause and picture buttons act; these are the
            // three buttons AddButton wires to input events, and any other source is ignored.
            MCLogger.E("OnButtonClick source: " + source);
            if (source == null)
            {
                MCLogger.E("null source, return");
                return;
            }
            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                MCLogger.E("null button, return");
                return;
            }
            MCLogger.E("OnButtonClick button.Name = " + button.Name);

            switch (button.Name)
            {
                case "preButton":
                    exePreBtnCmd(button, null);
                    break;
                case "pauseButton":
                    exePauseBtnCmd(button, null);
                    break;
                case "pictureButton":
                    exeScreenBtnCmd(button, null);
                    break;
                default:
                    break;
            }
        }

        public void SetSliderPlayState()
        {
            // Assigns the play icon only when the slider has no icon or a different one, so
            // repeated calls leave an icon that is already shown alone. The three setters below
            // follow the same rule.
            if (slider != null)
            {
                if (string.IsNullOrEmpty(slider.StateIconURL) || (!string.IsNullOrEmpty(slider.StateIconURL) && !slider.StateIconURL.Equals(sliderPlayIcon)))
                {
                    slider.StateIconURL = sliderPlayIcon;
                }
            }
        }

        public void SetSliderPauseState()
        {
            if (slider != null)
            {
                if (string.IsNullOrEmpty(slider.StateIconURL) ||
                    (!string.IsNullOrEmpty(slider.StateIconURL) && !slider.StateIconURL.Equals(sliderPauseIcon)))
                {
                    slider.StateIconURL = sliderPauseIcon;
                }
            }
        }

        public void SetPauseBtnPlayState()
        {
            // Puts the play icon on the pause button, which is the look used while paused. Unlike
            // the slider setters it has no null check, so pauseiconBtn has to exist.
            if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) ||
                (!string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) && !pauseiconBtn.IconResourceURL.Equals(btnIconPlay)))
            {
                pauseiconBtn.IconResourceURL = btnIconPlay;
            }
        }

        public void SetPauseBtnPauseState()
        {
            if (string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) ||
                (!string.IsNullOrEmpty(pauseiconBtn.IconResourceURL) && !pauseiconBtn.IconResourceURL.Equals(btnIconPause)))
            {
                pauseiconBtn.IconResourceURL = btnIconPause;
            }
        }

        private void exePreBtnCmd(object sender, CommandEventArgs e)
        {
            // The previous button restarts the current track. Only past 3000 ms does it reset the
            // icons to playing, re-arm the button guards, clear dmrStartPos and reload the same
            // url through SetUrl; at 3000 ms or less nothing happens. For example, curTime 2500 is
            // ignored, while 12000 restarts the track at 0.
            MCLogger.E("exePreBtnCmd!");
            if (curTime > 3000)
            {
                MCLogger.E("exePreBtnCmd curTime > 3000!");

                if (slider != null)
                {
                    MCLogger.E("exePreBtnCmd update slider icon url");
                    SetSliderPlayState();
                }

                SetPauseBtnPauseState();
                pauseTooltip.Label = TextResources.TextResources.Resources.COM_SID_PAUSE;

                buttonenableflag = true;
                buttondisableflag = true;
                dmrStartPos = 0;

                DateTime currentTime = DateTime.Now.ToLocalTime();
                MCLogger.E(" exePreBtnCmd to set url");
                SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
            }
            else
            {
                MCLogger.E(" exePreBtnCmd curTime < 3000!");
            }
        }

        private void exePauseBtnCmd(object sender, CommandEventArgs e)
        {
            // Toggles on flagPlay, then speaks the action the button offers next: after pausing it
            // reads the play text plus the button word, and after resuming it reads the pause text
            // plus the button word.
            MCLogger.E("exePauseBtnCmd!");
            string voiceText = "";
            if (flagPlay == true)
            {
                MCLogger.E("pause!");
                Pause();
                updateDmrButtonPauseIcon();
                voiceText = TextResources.TextResources.Resources.COM_SID_PLAY + TextResources.TextResources.Resources.TV_SID_BUTTON;
            }
            else
            {
                MCLogger.E("resume!");
                Resume();
                updateDmrButtonPlayIcon();
                voiceText = TextResources.TextResources.Resources.COM_SID_PAUSE + TextResources.TextResources.Resources.TV_SID_BUTTON;
            }

            MCLogger.E("exePauseBtnCmd voiceText: " + voiceText);
            MCTts.Play(voiceText, false);
        }

        private void exeScreenBtnCmd(object sender, CommandEventArgs e)
        {
            // Turns the picture off through MCSealStaticApi; setPictureOn sets it back to normal
            // on exit unless PowerOff is set.
            MCLogger.E("exeScreenBtnCmd!");
            MCSealStaticApi.SetPictureOff();
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            // While the view is shown, the music-player menu is disabled through MCAppControl.
            MCLogger.E("ShowView!");
            MCAppControl.DisableMusicPlayerMenu();
            this.Show();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            // Hiding cancels a pending exit timer and re-enables the menu, but leaves the player
            // and the position timer as they are.
            MCLogger.E("HideView!");
            StopTimer();
            MCAppControl.EnableMenu();
            this.Hide();
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            // Full teardown of the view, ending with a return to the main view when the content
            // browser exists.
            MCLogger.E("DestroyView!");

            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = false;

            // Removes exactly the nine subscriptions the constructor made, before anything is
            // disposed, so a late event cannot reach a view whose player or widgets are already
            // gone.
            EventMediator.Remove("DmrSetfocus", onSetFocus);
            EventMediator.Remove("DmrPause", onPause);
            EventMediator.Remove("DmrResume", onResume);
            EventMediator.Remove("DmrSeek", onSeek);
            EventMediator.Remove("DmrPlayerFiledone", onExitDmr);
            EventMediator.Remove("DmrPlayerHide", onHideDmr);
            EventMediator.Remove("BixbyUpdatePlaymode", onBixbyUpdatePlayMode);
            EventMediator.Remove("DmrPlayNewSong", onPlayNewSong);
            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);

            // Stop followed by Destroy leaves the player disposed and null, with both timers
            // stopped and the player callbacks unhooked.
            Stop();
            Destroy();

            MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;
            StopTimer();
            MCToastPopupView.Instance.HideView();
            // .. write vconf for DMR music player shareinfo, when exited, set it to ""
            Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");

            // Everything from here runs in one try block. An exception anywhere logs a message and
            // skips the rest of the disposal, the ShowMain trigger and dmrController.Stop.
            try
            {
                MCLogger.E("DestroyView to clear focus!");
                Tizen.NUI.FocusManager.Instance.ClearFocus();
                // write to vconf content_playing_info
                writeDmrMusicPlayerStatus(false);

                MCLogger.E("DestroyView to remove component!");
                if (leftArea != null)
                {
                    // Each button is removed from its area, loses the handlers AddButton attached
                    // and its tooltip, and is disposed. The field is then set to null so later
                    // null checks see that it is gone.
                    if (preiconBtn != null)
                    {
                        leftArea.Remove(preiconBtn);
                        preiconBtn.FocusGained -= buttonFocusGained;
                        preiconBtn.KeyEvent -= onBtnKeyEvent;
                        if (MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            preiconBtn.Execute -= btnExecute;
                        }
                        else if (MCGlobal.GetInstance().IsTouchSupport())
                        {
                            preiconBtn.TouchEvent -= btnTouchEvent;
                        }
                        preiconBtn.DettachTooltip(prevTooltip);
                        MCUtility.GetInstance().ComponentDispose(prevTooltip);
                        preiconBtn.Dispose();
                        preiconBtn = null;
                    }

                    if (pauseiconBtn != null)
                    {
                        leftArea.Remove(pauseiconBtn);
                        pauseiconBtn.FocusGained -= buttonFocusGained;
                        pauseiconBtn.KeyEvent -= onBtnKeyEvent;
                        if (MCGlobal.GetInstance().IsTouchSupport())
                        {
                            pauseiconBtn.TouchEvent -= btnTouchEvent;
                        }
                        else if (MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            pauseiconBtn.Execute -= btnExecute;
                        }
                        pauseiconBtn.DettachTooltip(pauseTooltip);
                        MCUtility.GetInstance().ComponentDispose(pauseTooltip);
                        pauseiconBtn.Dispose();
                        pauseiconBtn = null;
                    }
                    if (nexticonBtn != null)
                    {
                        nexticonBtn.FocusGained -= buttonFocusGained;
                        nexticonBtn.DettachTooltip(nextTooltip);
                        MCUtility.GetInstance().ComponentDispose(nextTooltip);
                        leftArea.Remove(nexticonBtn);
                        nexticonBtn.Dispose();
                        nexticonBtn = null;
                    }
                }

                if (rightArea != null)
                {
                    if (screeniconBtn != null)
                    {
                        rightArea.Remove(screeniconBtn);
                        screeniconBtn.FocusGained -= buttonFocusGained;
                        screeniconBtn.KeyEvent -= onBtnKeyEvent;
                        if (MCGlobal.GetInstance().IsTouchSupport())
                        {
                            screeniconBtn.TouchEvent -= btnTouchEvent;
                        }
                        else if (MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            screeniconBtn.Execute -= btnExecute;
                        }
                        screeniconBtn.DettachTooltip(screenTooltip);
                        MCUtility.GetInstance().ComponentDispose(screenTooltip);
                        screeniconBtn.Dispose();
                        screeniconBtn = null;
                    }
                    if (shuffleiconBtn != null)
                    {
                        rightArea.Remove(shuffleiconBtn);
                        shuffleiconBtn.FocusGained -= buttonFocusGained;
                        shuffleiconBtn.DettachTooltip(shuffleTooltip);
                        MCUtility.GetInstance().ComponentDispose(shuffleTooltip);
                        shuffleiconBtn.Dispose();
                        shuffleiconBtn = null;
                    }
                    if (repeaticonBtn != null)
                    {
                        rightArea.Remove(repeaticonBtn);
                        repeaticonBtn.FocusGained -= buttonFocusGained;
                        repeaticonBtn.DettachTooltip(repeatTooltip);
                        MCUtility.GetInstance().ComponentDispose(repeatTooltip);
                        repeaticonBtn.Dispose();
                        repeaticonBtn = null;
                    }
                }

                // Containers are released after their children, from the button areas up to
                // dmrPlayViewBg. The remaining widgets are then handed to ComponentDispose.
                if (bottomBgLayout != null)
                {
                    if (leftArea != null)
                    {
                        bottomBgLayout.Remove(leftArea);
                        leftArea.Dispose();
                        leftArea = null;
                    }
                    if (rightArea != null)
                    {
                        bottomBgLayout.Remove(rightArea);
                        rightArea.Dispose();
                        rightArea = null;
                    }
                }

                if (progressArea != null)
                {
                    if (slider != null)
                    {
                        progressArea.Remove(slider);
                        slider.KeyEvent -= SliderOnKeyPressed;
                        slider.FocusGained -= sliderFocusGained;
                        slider.Dispose();
                        slider = null;
                    }
                }

                if (dmrPlayViewBg != null)
                {
                    if (progressArea != null)
                    {
                        dmrPlayViewBg.Remove(progressArea);
                        progressArea.Dispose();
                        progressArea = null;
                    }
                    if (bottomBgLayout != null)
                    {
                        dmrPlayViewBg.Remove(bottomBgLayout);
                        bottomBgLayout.Dispose();
                        bottomBgLayout = null;
                    }
                }

                MCLogger.E("DMRView DestroyView use common function!");
                MCUtility.GetInstance().ComponentDispose(dmrPlayViewBg);
                MCUtility.GetInstance().ComponentDispose(thumbImage);
                MCUtility.GetInstance().ComponentDispose(thumbLayout);
                MCUtility.GetInstance().ComponentDispose(titleText);
                MCUtility.GetInstance().ComponentDispose(artistText);
                MCUtility.GetInstance().ComponentDispose(textLayout);
                MCUtility.GetInstance().ComponentDispose(thumbareaView);
                MCUtility.GetInstance().ComponentDispose(dmrPlayViewBg);
                MCUtility.GetInstance().ComponentDispose(bgView);
                // The main browser view is shown again only when it exists; otherwise nothing is
                // shown from here.
                if (MCAppStatus.GetInstance().IsContentBrowserExist)
                {
                    EventMediator.Trigger("ShowMain");
                }
                MCLogger.E("DestroyView use common dispose method end!");
                dmrController.Stop();
            }
            catch (Exception err)
            {
                MCLogger.E("DestroyView dispose propertyMapForDmr error: " + err.Message);
            }
        }

        public void createBgView()
        {
            // Builds the root layout of the player, filling its parent and stacking its children
            // vertically. It needs the parent set by RenderView.
            MCLogger.E("createBgView ");
            bgView = new Layout(LayoutTypes.AbsoluteLayout);
            bgView.Name = "DmrBgLayout";

            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            bgView.LayoutParam.ExpandWidthToUIArea = true;
            bgView.Focusable = false;
            bgView.LayoutParam.ItemGap = 0;
            bgView.LayoutParam.Align = Aligns.TOP_CENTER;
            bgView.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            // Keys that children do not consume reach this handler, including back, media and info
            // keys, so all view-wide key handling lives in onKeyPressedEvent.
            bgView.KeyEvent += onKeyPressedEvent; //To support back key
            parent.Add(bgView);
            MCCommonFunction.UpdateLayout(parent);
            MCLogger.E("DMRView createBgView end");
        }

        private void createThumbAreaView()
        {
            // Builds the upper area: a masked thumbnail, then a text layout holding title, artist
            // and an empty bottom spacer. When param is null it returns after adding the empty
            // thumb area, leaving thumbImage, textLayout, titleText, artistText and bottomLayout
            // null.
            MCLogger.E("DMRView createThumbAreaView!");
            thumbareaView = new Layout(LayoutTypes.AbsoluteLayout);
            thumbareaView.Name = "dmrThumbAreaLayout";
            thumbareaView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            thumbareaView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
            thumbareaView.LayoutParam.Weight = MCOSDDefines.THUMB_BG_HEIGHT;
            thumbareaView.LayoutParam.Padding.Left = 5;
            thumbareaView.LayoutParam.Padding.Right = 5;
            thumbareaView.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            bgView.Add(thumbareaView);

            string thumbnailPath = "";
            if (param == null)
            {
                MCLogger.E("DMRView createThumbAreaView param is null, return");
                return;
            }
            else
            {
                string localThumbnailPath = (string)param["thumbnailurl"];
                if (string.IsNullOrEmpty(localThumbnailPath))
                {
                    MCLogger.E("DMRView createThumbAreaView thumbnail_path == null");
                    thumbnailPath = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
                }
                else
                {
                    MCLogger.E("DMRView createThumbAreaView thumbnail_path != null");
                    thumbnailPath = localThumbnailPath;
                }

                thumbLayout = new Layout(LayoutTypes.LinearLayout);
                thumbLayout.Name = "dmrThumbBg";
                thumbLayout.UnitSize = new UnitSize(MCOSDDefines.DMR_THUMB_BG_WIDTH, MCOSDDefines.THUMB_HEIGHT);
                thumbLayout.LayoutParam.Padding.Top = MCOSDDefines.IMAGELAYOUT_TOP;
                thumbLayout.LayoutParam.Padding.Bottom = 0;
                thumbLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                thumbLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
                thumbLayout.LayoutParam.Weight = MCOSDDefines.IMAGELAYOUT_HEIGHT;
                thumbLayout.Focusable = false;
                thumbLayout.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
                thumbLayout.LayoutParam.Align = Aligns.TOP_CENTER;
                thumbareaView.Add(thumbLayout);
                //end of thumbLayout

                textLayout = new Layout(LayoutTypes.AbsoluteLayout);
                textLayout.Name = "dmrTextBg";
                textLayout.LayoutParam.ItemGap = MCOSDDefines.TEXTLAYOUT_ITEMGAP;
                textLayout.LayoutParam.Align = Aligns.TOP_CENTER;
                textLayout.LayoutParam.Padding.Top = MCOSDDefines.TEXTLAYOUT_TOP;
                textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                textLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
                textLayout.LayoutParam.Weight = MCOSDDefines.TEXTLAYOUT_HEIGHT;
                textLayout.Focusable = false;
                textLayout.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
                thumbareaView.Add(textLayout);
                MCCommonFunction.UpdateLayout(thumbareaView);

                // The image background is cleared and player_music_mask.png is set as the alpha
                // mask, which shapes the shown thumbnail.
                thumbImage = new ImageBox();
                thumbImage.Name = "dmrMusicplayerThumb";
                thumbImage.UnitSize = new UnitSize(MCOSDDefines.THUMB_WIDTH, MCOSDDefines.THUMB_HEIGHT);
                thumbImage.ResourceUrl = thumbnailPath;
                thumbImage.Focusable = false;
                MCLogger.E("DMRView createThumbAreaView clear background ");
                thumbImage.ClearBackground();

                string maskImagePath = MCResourceController.GetMyContentsResourcePath("player_music_mask.png");
                thumbImage.AlphaMaskUrl = maskImagePath;
                thumbLayout.Add(thumbImage);
                MCCommonFunction.UpdateLayout(thumbLayout);
                MCLogger.E("createThumbAreaView check thumb");

                //add title text area
                titleText = new TextBox("C_TextBoxMultiLine_01");
                titleText.Name = "dmrMusicplayerTitleText";
                titleText.PointSize = 48;
                titleText.TextColor = Tizen.NUI.Color.White;
                titleText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
                titleText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
                titleText.Focusable = false;
                titleText.MinimumUnitSize = new UnitSize(1,1);
                titleText.MaximumUnitSize.Height = MCOSDDefines.TITLE_MAX_HEIGHT;
                titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                titleText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
                titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                if (!string.IsNullOrEmpty((param["title"]).ToString()))
                {
                    MCLogger.E("[DMRView] createThumbAreaView title = " + titleText.Text);
                    titleText.Text = (param["title"]).ToString();
                }
                else
                {
                    titleText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                }
                // Shrink lets a long title scale down to stay within the maximum height set above.
                titleText.OverflowOption = TextBox.OverflowOptions.Shrink;
                MCCommonFunction.UpdateLayout(titleText);
                textLayout.Add(titleText);

                //add artist text area
                artistText = new TextBox("C_TextBoxSingleLine_01");
                artistText.Name = "dmrMusicplayerArtistText";
                artistText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
                artistText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
                artistText.PointSize = 28;
                artistText.TextColor = Tizen.NUI.Color.White;
                artistText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                artistText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
                artistText.LayoutParam.Weight = MCOSDDefines.ARTIST_WEIGHT;
                artistText.Focusable = false;
                // An exception while reading the artist is logged and leaves the label without
                // text, so the rest of the layout is still built.
                try
                {
                    if (!string.IsNullOrEmpty((param["artist"]).ToString()))
                    {
                        artistText.Text = (param["artist"]).ToString();
                    }
                    else
                    {
                        artistText.Text = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("ThumbareaView exception error:" + e.Message);
                }
                MCCommonFunction.UpdateLayout(artistText);
                textLayout.Add(artistText);

                // bottomLayout holds no content; it is a spacer whose weight is switched together
                // with the title weight.
                bottomLayout = new Layout(LayoutTypes.LinearLayout);
                bottomLayout.Name = "bottomLayout";
                bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                bottomLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
                bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
                MCCommonFunction.UpdateLayout(bottomLayout);
                textLayout.Add(bottomLayout);
                MCCommonFunction.UpdateLayout(textLayout);
                MCCommonFunction.UpdateLayout(thumbareaView);
                MCCommonFunction.UpdateLayout(bgView);
                MCLogger.E("DMRView title text： " + titleText.Text);
                MCLogger.E("DMRView title lineCount： " + titleText.LineCount.ToString());

                // This is the same rule as in onPlayNewSong; the layouts are updated first so
                // LineCount is valid when it is read.
                if (titleText.LineCount > 1)
                {
                    MCLogger.E("DMRView title lineCount > 1 ? = " + titleText.LineCount.ToString());
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
                }
                else if(titleText.LineCount == 1)
                {
                    MCLogger.E("DMRView title lineCount == 1 ? =  " + titleText.LineCount.ToString());
                    titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                    bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
                }
                MCCommonFunction.UpdateLayout(textLayout);
                MCCommonFunction.UpdateLayout(thumbareaView);
                MCLogger.E("DMRView createThumbAreaView title height = " + titleText.UnitSizeHeight.ToString());
                MCLogger.E("DMRView createThumbAreaView end!");
            }
        }


        public void UpdateMaskView(string imageurl)
        {
            // Replaces the thumbnail image and uses the default profile image for an empty url. It
            // needs thumbImage, so createThumbAreaView has to have run with non-null parameters.
            MCLogger.E("DmrView UpdateMaskView imageurl: " + imageurl);
            if (string.IsNullOrEmpty(imageurl))
            {
                MCLogger.E("DmrView UpdateMaskView imageurl = null");
                imageurl = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            }

            thumbImage.ResourceUrl = imageurl;
        }

        private void buttonFocusGained(global::System.Object sender, EventArgs e)
        {
            // Speaks the focused button's label followed by the button word. A name not in the
            // list speaks only the button word, with a leading space.
            MCLogger.E("DmrView buttonFocusGained");
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (null == button)
            {
                MCLogger.E("DmrView buttonFocusGained null button, return");
                return;
            }
            string voiceText = "";
            switch (button.Name)
            {
                case "preButton":
                    voiceText = TextResources.TextResources.Resources.COM_SID_PREVIOUS;
                    break;
                case "pauseButton":
                    voiceText = TextResources.TextResources.Resources.COM_SID_PAUSE;
                    break;
                case "nextButton":
                    voiceText = TextResources.TextResources.Resources.COM_SID_NEXT;
                    break;
                case "pictureButton":
                    voiceText = TextResources.TextResources.Resources.COM_SID_PICTURE_OFF;
                    break;
                case "shuffleButton":
                    voiceText = TextResources.TextResources.Resources.SID_SHUFFLE;
                    break;
                case "repeatButton":
                    voiceText = TextResources.TextResources.Resources.COM_SID_REPEAT;
                    break;
                default:
                    break;
            }
            // The first focus in the view's life puts the title and a comma in front, so the
            // initial focus on the pause button announces the track as well.
            voiceText = voiceText + " " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            if (firstEnter)
            {
                voiceText = title + "," + voiceText;
                firstEnter = false;
            }
            MCLogger.E("DmrView button_FocusGained voiceText = " + voiceText);
            MCTts.Play(voiceText, false);
        }

        private void createPlayView()
        {
            // Builds the lower area: a progress area holding the slider, above a button bar split
            // into a transport group on the left and picture, shuffle and repeat buttons on the
            // right. AddDmrPlayViewChild has to run first, because it creates progressArea and
            // bottomBgLayout, which AddDmrSlider and AddLeftRightBtnArea fill.
            MCLogger.E("DMRView createPlayView!");
            dmrPlayViewBg = new Layout(LayoutTypes.AbsoluteLayout);
            dmrPlayViewBg.Name = "dmrPlayViewBg";
            dmrPlayViewBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            dmrPlayViewBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
            dmrPlayViewBg.LayoutParam.Weight = MCOSDDefines.PLAYBG_HEIGHT;
            dmrPlayViewBg.LayoutParam.Align = Aligns.TOP_CENTER;
            dmrPlayViewBg.Focusable = false;
            dmrPlayViewBg.LayoutParam.ItemGap = 0;
            bgView.Add(dmrPlayViewBg);
            //add progresssbar
            #region "progresssbar area"
            MCLogger.E("DMRView createPlayView progresssbar area!");
            AddDmrPlayViewChild();
            MCCommonFunction.UpdateLayout(dmrPlayViewBg);
            //end of progresssbar area
            #endregion

            #region "pre/play buttons area"
            //pre/play/next buttons
            MCLogger.E("DMRView createPlayView leftright area!");
            AddLeftRightBtnArea();
            MCCommonFunction.UpdateLayout(bottomBgLayout);
            #endregion

            #region "slider"
            AddDmrSlider();
            MCLogger.E("DMRView createPlayView to create slider");
            MCCommonFunction.UpdateLayout(progressArea);
            //end of slider
            #endregion

            #region "button"
            MCLogger.E("DMRView createPlayView create dmr Button");
            // In a reversed layout the transport buttons are added in the opposite order, next
            // first, and the first tooltip's arrow points right instead of left.
            if (MCGlobal.GetInstance().IsReversed)
            {
                // The third argument is the initial disabled state. Next, shuffle and repeat start
                // disabled and nothing here enables them; previous starts disabled until
                // updateCurrentTime sees 3000 ms.
                nexticonBtn = AddButton("nextButton", MCResourceController.GetCommonResourcePath("i_icon_function_next"), true);
                nextTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_NEXT);
                nexticonBtn.AttachTooltip(nextTooltip, Tooltip.ArrowImagePosition.Right);
                leftArea.Add(nexticonBtn);

                pauseiconBtn = AddButton("pauseButton", MCResourceController.GetCommonResourcePath("i_icon_function_pause"), false);
                pauseTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip);
                leftArea.Add(pauseiconBtn);

                preiconBtn = AddButton("preButton", MCResourceController.GetCommonResourcePath("i_icon_function_pre"), true);
                prevTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_PREVIOUS);
                preiconBtn.AttachTooltip(prevTooltip);
                leftArea.Add(preiconBtn);
            }
            else
            {
                preiconBtn = AddButton("preButton", MCResourceController.GetCommonResourcePath("i_icon_function_pre"), true);
                prevTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_PREVIOUS);
                preiconBtn.AttachTooltip(prevTooltip, Tooltip.ArrowImagePosition.Left);
                leftArea.Add(preiconBtn);

                pauseiconBtn = AddButton("pauseButton", MCResourceController.GetCommonResourcePath("i_icon_function_pause"), false);
                pauseTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_PAUSE);
                pauseiconBtn.AttachTooltip(pauseTooltip);
                leftArea.Add(pauseiconBtn);

                nexticonBtn = AddButton("nextButton", MCResourceController.GetCommonResourcePath("i_icon_function_next"), true);
                nextTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_NEXT);
                nexticonBtn.AttachTooltip(nextTooltip);
                leftArea.Add(nexticonBtn);
            }
            MCCommonFunction.UpdateLayout(leftArea);

            screeniconBtn = AddButton("pictureButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_power.svg"), false);
            screenTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_PICTURE_OFF);
            screeniconBtn.AttachTooltip(screenTooltip);
            rightArea.Add(screeniconBtn);

            shuffleiconBtn = AddButton("shuffleButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_shuffleoff.svg"), true);
            shuffleTooltip = AddTooltip(TextResources.TextResources.Resources.SID_SHUFFLE);
            shuffleiconBtn.AttachTooltip(shuffleTooltip);
            rightArea.Add(shuffleiconBtn);

            repeaticonBtn = AddButton("repeatButton", MCResourceController.GetMyContentsResourcePath("icon/player button/player_icon_w_repeatoff.svg"), true);
            repeatTooltip = AddTooltip(TextResources.TextResources.Resources.COM_SID_REPEAT);
            if (MCGlobal.GetInstance().IsReversed)
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.Left);
            }
            else
            {
                repeaticonBtn.AttachTooltip(repeatTooltip, Tooltip.ArrowImagePosition.Right);
            }
            rightArea.Add(repeaticonBtn);
            MCCommonFunction.UpdateLayout(rightArea);
            //end of button

            #endregion

            MCCommonFunction.UpdateLayout(dmrPlayViewBg);

            MCLogger.E("DMRView set focus om pause button");
            // Initial key focus goes to the pause button; ResumeView and the fallback in
            // onSetFocus do the same.
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(pauseiconBtn);

            MCLogger.E("DMRView set focus manager");
            screeniconBtn.Show();

            // set slider next move rule
            SAFFocusMgr.GetInstance().SetNextItemRule(slider, Tizen.NUI.BaseComponents.View.FocusDirection.Down, pauseiconBtn);
        }

        public ButtonBasicIcon AddButton(string btnName, string url, bool disableFlag)
        {
            // Builds a fixed-size icon button, disabled when disableFlag is true, with 6×6 icons
            // for previous and next and 5×5 for the rest. Only previous, pause and picture get
            // input handlers: the Return key always, plus touch when supported, or mouse execute
            // when touch is not supported but pointing is. All buttons announce focus through
            // buttonFocusGained.
            MCLogger.E("DMRView AddButton btnName = " + btnName);
            ButtonBasicIcon newBtn = null;
            ButtonBasicIcon button = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            button.Name = btnName;
            button.UnitSize = new UnitSize(MCOSDDefines.DMR_BTN_WIDTH, MCOSDDefines.DMR_BTN_HEIGHT);
            button.Focusable = true;

            newBtn = button;
            if (btnName == "nextButton" || btnName == "preButton")
            {
                newBtn.IconSize = new UnitSize(6, 6);
            }
            else
            {
                newBtn.IconSize = new UnitSize(5, 5);
            }
            newBtn.Disabled = disableFlag;
            newBtn.IconResourceURL = url;
            newBtn.FocusGained += buttonFocusGained;
            if (!string.IsNullOrEmpty(btnName))
            {
                if (btnName.Equals("preButton") ||btnName.Equals("pauseButton") ||btnName.Equals("pictureButton"))
                {
                    MCLogger.E("DMRView AddButton add button key event for " + btnName);
                    newBtn.KeyEvent += onBtnKeyEvent;

                    if (MCGlobal.GetInstance().IsTouchSupport())
                    {
                        MCLogger.E("register dmr touch event ");
                        // Touch buttons use Repeat pointing behavior and mouse buttons use
                        // NoRepeat; DestroyView unhooks the same handler that was chosen here.
                        newBtn.PointingBehavior = PointingBehaviorMode.Repeat;
                        newBtn.TouchEvent += btnTouchEvent;
                    }
                    else if (MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        MCLogger.E("register dmr mouse event ");
                        newBtn.PointingBehavior = PointingBehaviorMode.NoRepeat;
                        newBtn.Execute += btnExecute;
                    }
                }
            }
            MCCommonFunction.UpdateLayout(newBtn);
            newBtn.Show();
            return newBtn;
        }

        //dmr touch event
        bool btnTouchEvent(object source, TouchEventArgs e)
        {
            MCLogger.E("");
            // Acts only on the Up state of the first touch point, so one press and release gives
            // one click. It returns true only in that case and lets other states pass on.
            MCLogger.E(string.Format("touch state = {0}", e.Touch.GetState(0)));

            if (source == null)
            {
                MCLogger.E("null source, return");
                return false;
            }
            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                MCLogger.E("null button, return");
                return false;
            }
            MCLogger.E("touch button name :" + button.Name);
            if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
            {
                MCLogger.E(" button touch up");
                OnButtonClick(button);
                return true;
            }

            return false;
        }

        //dmr mouse event
        void btnExecute(object sender, Component.ExecuteEventArgs e)
        {
            // Mouse execution goes through the same click path as keys and touch.
            MCLogger.E(" btn excute");
            OnButtonClick(sender);
        }


        public Tooltip AddTooltip(string label)
        {
            // Creates a fixed-size single-line tooltip. The caller attaches it to a button, and
            // DestroyView detaches and disposes it.
            Tooltip tips = new Tooltip("C_TooltipSingleLine_01", label);
            tips.UnitSize = new UnitSize(MCOSDDefines.TOOLTIP_WIDTH, MCOSDDefines.TOOLTIP_HEIGHT);
            return tips;
        }

        public void AddDmrPlayViewChild()
        {
            // Creates the two stacked containers inside dmrPlayViewBg: progressArea for the slider
            // and bottomBgLayout for the buttons. HighContrast later colors both of them.
            MCLogger.E("DMRView AddDmrPlayViewChild");
            progressArea = new Layout(LayoutTypes.LinearLayout);
            progressArea.Name = "dmrProgressArea";
            progressArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            progressArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
            progressArea.LayoutParam.Weight = MCOSDDefines.PRGAREA_HEIGHT;
            progressArea.LayoutParam.Padding.Left = 7;
            progressArea.LayoutParam.Padding.Right = 5;
            progressArea.LayoutParam.Align = Aligns.TOP_CENTER;
            progressArea.Focusable = false;
            dmrPlayViewBg.Add(progressArea);

            //bottom area, a bg for buttons area
            MCLogger.E("DMRView AddDmrPlayViewChild bottom area!");
            bottomBgLayout = new Layout(LayoutTypes.LinearLayout);
            bottomBgLayout.Name = "bottomArea";
            bottomBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bottomBgLayout.LayoutParam.Padding.Left = 5;
            bottomBgLayout.LayoutParam.Padding.Right = 5;
            bottomBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
            bottomBgLayout.LayoutParam.Weight = MCOSDDefines.BTNAREA_HEIGHT;
            bottomBgLayout.Focusable = false;
            bottomBgLayout.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            dmrPlayViewBg.Add(bottomBgLayout);
        }

        public void AddLeftRightBtnArea()
        {
            // Splits the button bar into two equally weighted groups, the left one centred and the
            // right one aligned to the right edge.
            MCLogger.E("DMRView AddLeftRightBtnArea");
            //left buttons area
            leftArea = new Layout(LayoutTypes.LinearLayout);
            leftArea.Name = "leftButtonArea";
            leftArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            leftArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
            leftArea.LayoutParam.Weight = 1;
            leftArea.LayoutParam.ItemGap = 1;
            leftArea.LayoutParam.Align = Aligns.MidCenter;
            bottomBgLayout.Add(leftArea);

            //right buttons area
            MCLogger.E("DMRView AddLeftRightBtnArea right area!");
            rightArea = new Layout(LayoutTypes.LinearLayout);
            rightArea.Name = "rightButtonArea";
            rightArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rightArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED_TO_CHILDREN;
            rightArea.LayoutParam.Weight = 1;
            rightArea.LayoutParam.ItemGap = 1;
            rightArea.LayoutParam.Align = Aligns.MidRight;
            bottomBgLayout.Add(rightArea);
        }

        public void AddDmrSlider()
        {
            // Configures the playback slider with a minimum of 0 and a step of 0; MaxValue is set
            // later by getDurationDone. It also sizes the state icon and hooks left/right key
            // seeking and a spoken position on focus.
            MCLogger.E("DMRView AddDmrSlider");
            slider = new PlaybackSlider("C_PlaybackSlider_01");
            slider.Name = "musicplayerSlide";
            if (slider == null)
            {
            }
            else
            {
                slider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                slider.UnitSizeHeight = 6;
                slider.MinValue = 0;
                slider.CurrentValue = 0;
                slider.Step = 0;
                CurTimeTxt = MPMusicPlayerUtility.Instance.GetTimeString(dmrStartPos);
                MCLogger.E(" initial CurTimeTxt = [" + CurTimeTxt + "]");
                slider.CurrentTime = CurTimeTxt + noBreakSpace.ToString();
                slider.TotalTime = "00:00";
                slider.StateIconURL = sliderPlayIcon;
                slider.Focusable = true;
                ImageBox imagebox = slider.GetElement("StateIcon") as ImageBox;
                if (null != imagebox)
                {
                    imagebox.BackgroundColor = Tizen.NUI.Color.Transparent;
                }
                // The time text elements are kept so getDurationDone can widen them for long
                // durations.
                currentTimeObj = slider.GetElement("CurrentTime") as TextBox;
                totalTimeObj = slider.GetElement("TotalTime") as TextBox;
                Component slide = slider.GetElement("Slider") as Component;
                ImageBox business = slider.GetElement("StateIcon") as ImageBox;
                if (null != business)
                {
                    business.UnitSizeWidth = MCOSDDefines.SLIDERICON_WIDTH;
                    business.UnitSizeHeight = MCOSDDefines.SLIDERICON_WIDTH;
                }
                slider.KeyEvent += SliderOnKeyPressed;
                slider.FocusGained += sliderFocusGained;
                // set slider state icon, current time and total time spacing
                Layout rootLayout = slider.GetElement("RootLayout") as Layout;
                if (null != rootLayout)
                {
                    rootLayout.LayoutParam.ItemGap = 4;
                    MCLogger.E(" ... set DMR slider item gap is 4");
                }
                MCCommonFunction.UpdateLayout(slider);
                progressArea.Add(slider);
            }
        }

        //dmr button event
        private bool onBtnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // A Return key-down acts as a click. The handler always returns false, so the key is
            // not consumed here and can still reach parent handlers such as onKeyPressedEvent.
            MCLogger.E("onBtnKeyEvent key pressed name: " + e.Key.KeyPressedName);
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    OnButtonClick(sender);
                }
            }
            return false;
        }

        private void sliderFocusGained(global::System.Object sender, EventArgs e)
        {
            // Speaks the current position and the duration, as built by GetSliderVoiceText, when
            // the slider gains focus.
            PlaybackSlider slider = sender as PlaybackSlider;
            if (slider == null)
            {
                MCLogger.E("DmrView sliderFocusGained slider is null, return");
                return;
            }
            string voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(curTime, totalTime);
            MCLogger.E("DmrView sliderFocusGained voiceText :" + voiceText);
            MCTts.Play(voiceText, false);
        }

        public bool IsSeekAvailabel()
        {
            MCLogger.E("");
            bool ret = true;
            ret = player.IsSeekAvailable;
            MCLogger.E(string.Format("check seek status ... ret = [{0}]", ret));
            return ret;
        }

        public void SetSliderFocusRule()
        {
            // Runs after each successful prepare. The slider takes focus only when the stream is
            // seekable, so key focus cannot land on a slider whose left/right seeking has nothing
            // to act on.
            MCLogger.E("");
            if (slider == null)
            {
                return;
            }
            else
            {
                if (player.IsSeekAvailable)
                {
                    MCLogger.E("DmrView slider seek avaliable");
                    slider.Focusable = true;
                }
                else
                {
                    MCLogger.E("DmrView slider seek not avaliable");
                    slider.Focusable = false;
                }
            }
        }

        public void RenderView(ViewInfo viewInfo = null)
        {
            // Builds the whole view from viewInfo. The order is parent and parameters, controller
            // setup, start position, the three layout builders, the controller's initial time,
            // then SetUrl to prepare and start playback, the title for the first spoken focus, and
            // finally layout and HighContrast once every background exists. A null viewInfo or a
            // null parameter builds nothing.
            MCLogger.E("...... DMRView RenderView");
            parent = null;
            if (viewInfo != null)
            {
                parent = viewInfo.navigateViewInfo.ParentView;
                param = (JsonData)viewInfo.currentViewInfo.Parameter;
                if (param == null)
                {
                    MCLogger.E("DMRView RenderView param is null, return");
                    return;
                }
                MCLogger.E("DMRView RenderView param = " + param?.ToString());
                // A non-empty instance id binds the controller to this player and initialises it
                // with that id.
                if ((string)param["playerInstanceId"] != "")
                {
                    MCLogger.E("DMRView playerInstanceId != null");
                    instIdFromServApp = (string)param["playerInstanceId"];
                    dmrController.SetPlayer(player);
                    dmrController.InitializeAsync(instIdFromServApp);
                }

                dmrStartPos = 0;
                // The start position is parsed with the invariant culture, so for example "90000"
                // becomes 90000 ms whatever the device locale.
                if (!string.IsNullOrEmpty(param["startingTimePosition"].ToString()))
                {
                    dmrStartPos = int.Parse(param["startingTimePosition"].ToString(), CultureInfo.InvariantCulture);
                }
                MCLogger.E(" the received dmrStartPos = " + dmrStartPos.ToString());

                url = (string)param["url"];
                createBgView();
                createThumbAreaView();
                createPlayView();
                MCLogger.E(" to set start pos");
                // The controller learns the start position before playback begins.
                dmrController.ResetInitialPlayTime(dmrStartPos);

                if (!string.IsNullOrEmpty(url))
                {
                    MCLogger.E("DMRView url: " + url);
                    DateTime currentTime = DateTime.Now.ToLocalTime();
                    MCLogger.E("to set url");
                    SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
                    MCLogger.E("set url end");
                }
                else
                {
                    MCLogger.E("DMRView url is null!");
                }

                // The saved title is used only by the first button focus announcement.
                if (string.IsNullOrEmpty((string)param["title"]))
                {
                    title = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
                }
                else
                {
                    title = (string)param["title"];
                }

                // The parent is top-aligned before both layouts are refreshed.
                parent.LayoutParam.Align = Aligns.TOP_CENTER;
                MCCommonFunction.UpdateLayout(bgView);
                MCCommonFunction.UpdateLayout(parent);
                HighContrast();
            }
            else
            {
                MCLogger.E("viewInfo is null");
            }
        }

        // all player operation
        public void SetUrl(string url)
        {
            // Loads a new stream in place of whatever was playing. The position timer stops first
            // so no tick reads the old stream, then a playing player is stopped and any player
            // that is not Idle is unprepared before the new source is set. A null player makes
            // this return without loading anything.
            MCLogger.E("... new file is player, stop update timer first");
            StopUpdateTimer();
            if (player == null)
            {
                return;
            }
            MCLogger.E("... set url, current status = " + player.State.ToString());
            try
            {
                if (player.State == PlayerState.Playing)
                {
                    Stop();
                    MCLogger.E(string.Format("... stop play,  status = [{0}]", player.State));
                }

                if (player.State != PlayerState.Idle)
                {
                    player.Unprepare();
                    MCLogger.E(string.Format("... unprepare play,  current status = [{0}]", player.State));
                }

                MCLogger.E("... prepare async url = [" + url + "]");

                Tizen.Multimedia.MediaUriSource source = new Tizen.Multimedia.MediaUriSource(url);
                player.SetSource(source);
                MCLogger.E(string.Format("... after set source state = [{0}]", player.State));

                // PrepareAsync is waited on synchronously, which blocks the calling thread until
                // it completes. Ready continues in dmrPlayerPrepareCB, while Idle or an exception
                // is only logged, leaving playback stopped.
                player.PrepareAsync().Wait();
                MCLogger.E(string.Format("... after prepare async, status = [{0}]", player.State));
                mmplayerStatus = player.State;
                MCLogger.E(string.Format("...mmplayerStatus = [{0}]", mmplayerStatus));
                if (mmplayerStatus == PlayerState.Ready)
                {
                    MCLogger.E("... to trigger player prepare cb ");
                    dmrPlayerPrepareCB();
                }
                else if (mmplayerStatus == PlayerState.Idle)
                {
                    MCLogger.E("....... prepare async failed, Idle status");
                }
            }
            catch (Exception e)
            {
                MCLogger.E(" set url exception error : [" + e.Message + "]");
            }
        }

        public void Start()
        {
            // Starts the player unless it is already playing, and always restarts the position
            // timer. There is no null check, so the player has to exist.
            MCLogger.E(string.Format("... start playing current status = [{0}]", player.State));
            if (player.State != PlayerState.Playing)
            {
                player.Start();
                MCLogger.E(string.Format("... after playing current status = [{0}]", player.State));
            }
            MCLogger.E(string.Format("current status = [{0}]", player.State));
            StartUpdateTimer();
        }

        public void Pause()
        {
            // The timer stops before the null check, so position ticks end even when the player is
            // gone; only a Playing player is actually paused.
            MCLogger.E("... pause playing, to stop update timer first");
            StopUpdateTimer();
            if (player == null)
            {
                MCLogger.E("... null player, return");
                return;
            }
            if (player.State == PlayerState.Playing)
            {
                player.Pause();
                MCLogger.E("finish pause");
            }
            MCLogger.E(string.Format("... after pause  state = [{0}]", player.State));
        }

        public void Resume()
        {
            // Starts a Ready or Paused player, then restarts the timer only when the player really
            // reached Playing. Failures are logged and leave the timer off.
            MCLogger.E("... resume");
            try
            {
                if (player.State == PlayerState.Ready || player.State == PlayerState.Paused)
                {
                    player.Start();
                    MCLogger.E(string.Format("... after playing current dmr playing status = [{0}]", player.State));
                }
                if (player.State == PlayerState.Playing)
                {
                    MCLogger.E(" playing status, re start update time");
                    StartUpdateTimer();
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("... resume message infor :  [" + ex.Message + "]");
            }
        }

        public void Stop()
        {
            // Only a Paused or Playing player is stopped, and other states are left alone.
            // Unpreparing is left to SetUrl and Destroy, and the timer is not touched here.
            MCLogger.E("... stop playing");
            if (player == null)
            {
                MCLogger.E("... null player, return");
                return;
            }
            if (player.State == PlayerState.Paused || player.State == PlayerState.Playing)
            {
                MCLogger.E("... valid status, to stop playing");
                player.Stop();
            }
        }

        async public Task setSeekToAsync(int pos)
        {
            // Seeks to pos milliseconds when the player is Playing, Ready or Paused, then calls
            // dmrSeekCompleteCB even when the seek failed or the state did not allow it. Only a
            // negative pos returns without that callback. The callback resumes a Paused or Ready
            // player, so a seek made while paused at 30000 to 60000 ends with playback running
            // from 60000.
            MCLogger.E(string.Format(" ...... dmr Seek to ... pos = [{0}]", pos));
            if (pos < 0)
            {
                MCLogger.E("pos is negative, return");
                return;
            }
            try
            {
                MCLogger.E(string.Format("current state ...  = [{0}]", player.State));
                if ((player.State == PlayerState.Playing)
                    || (player.State == PlayerState.Ready)
                    || (player.State == PlayerState.Paused))
                {
                    // The true argument asks the player for an accurate seek to the exact
                    // position.
                    await player.SetPlayPositionAsync(pos, true);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("set seek play position error = [" + e.Message + "]");
            }
            MCLogger.E(string.Format("To set Seek completely ... pos = [{0}]", pos));
            dmrSeekCompleteCB();
        }

        public void Destroy()
        {
            // Cancels both timers, unhooks the player callbacks, then unprepares and disposes the
            // player and sets it to null. registerPlayer, called from onPlayNewSong, creates a new
            // one.
            MCLogger.E("... unprepare and dispose player");
            StopTimer();
            StopUpdateTimer();

            if (player != null)
            {
                MCLogger.E("... dispose player");
                player.PlaybackCompleted -= dmrStreamCompletedCB;
                player.ErrorOccurred -= Player_ErrorOccurred;
                player.Unprepare();
                player.Dispose();
                player = null;
            }
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
            // Returning to this view puts focus back on the pause button.
            MCLogger.E("DMRView ResumeView!");
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(pauseiconBtn);
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DMRView PauseView!");
        }

        // player progress key handling
        private void progressKeyEvent(string keyname, int sec)
        {
            // Seeks sec seconds away from curTime. A rewind below 0 lands at 1000 ms: curTime 4000
            // with sec 10 gives -6000, so the seek goes to 1000. A forward step past the end lands
            // 1000 ms before it: curTime 235000 with totalTime 240000 gives 245000, so the seek
            // goes to 239000. Any other key name leaves seektime at 0.
            MCLogger.E("DMRView progressKeyEvent keyname = " + keyname + ", sec = " + sec.ToString());
            MCLogger.E("DMRView CurrentTime " + curTime.ToString() + " TotalTime " + totalTime.ToString());
            // While seekFlag is false the key press is ignored and nothing is spoken.
            if (!seekFlag)
            {
                MCLogger.E("DmrView seek block! ");
                return;
            }
            int seektime = 0;
            if (keyname.Equals("Left") || keyname.Equals("XF86AudioRewind"))
            {
                //rewind
                seektime = curTime - sec * 1000;
                if (seektime < 0)
                {
                    seektime = 1000;
                }
            }
            else if (keyname.Equals("Right") || keyname.Equals("XF86AudioNext"))
            {
                //fast forward
                seektime = curTime + sec * 1000;
                if (seektime > totalTime)
                {
                    seektime = totalTime - 1000;
                }
            }
            MCLogger.E("DMRView seektime " + seektime.ToString());
            MCLogger.E("...... set seek to async");
            setSeekToAsync(seektime);
            string voiceText = MPMusicPlayerUtility.Instance.GetSliderVoiceText(seektime);
            MCLogger.E("DMRView progressKeyEvent voiceText = " + voiceText);
            MCTts.Play(voiceText, false);
        }

        //add for keyevent
        public bool SliderOnKeyPressed(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // On a focused slider, a Left or Right key-down seeks by 10 seconds. Returning false
            // lets the key continue to parent handlers.
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                MCLogger.E("DMRView SliderOnKeyPressed keyName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("Left") || e.Key.KeyPressedName.Equals("Right"))
                {
                    MCLogger.E("DMRView OnKeyPressed keyName = " + e.Key.KeyPressedName);
                    progressKeyEvent(e.Key.KeyPressedName, 10);
                }
            }
            return false;
        }

        //add for fullkeyevent
        private void showToast()
        {
            // Shows the not-available toast, used when a fast-forward or rewind key arrives for a
            // stream that cannot seek.
            MCLogger.E("[DMRView] showToast start");
            String textData = TextResources.TextResources.Resources.COM_SID_NOT_AVAILABLE;
            MCToastPopupView.Instance.ShowView("P_PopupToast_01", textData);
        }

        //add for keypressed event
        private bool onKeyPressedEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Root key handler. Back and stop end the view, Info opens the details popup,
            // fast-forward and rewind seek 10 seconds, previous-chapter restarts the track, and
            // the play, pause and playback keys control the player. Handled key-downs and every
            // key-up return true; unhandled key-downs return false.
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                MCLogger.E("DMRView onKeyPressedEvent e.KeyPressedName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86AudioStop")
                {
                    // The status machine is told first, then onExitDmr runs with the
                    // user-interrupt reason, which takes its immediate-exit branch.
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                    onExitDmr(MCCommonDefine.DMR_STOP_REASON_USER_INTERRUPT);
                }
                else if (e.Key.KeyPressedName == "XF86Info")
                {
                    MCLogger.E("[DMRView] OnKeyPressed Info key pressed!");
                    // Fields that the parameters do not carry are shown as "-", and fileSize is
                    // parsed as a long. The current focus name is saved so onSetFocus can restore
                    // it after the popup.
                    JsonData retJsonData = new JsonData();
                    retJsonData["Title"] = (string)param["title"];
                    retJsonData["Artist"] = (string)param["artist"];
                    retJsonData["Album"] = (string)param["album"];
                    retJsonData["Genre"] = "-";
                    retJsonData["Duration"] = "-";
                    retJsonData["LastSaved"] = (string)param["creationDate"];
                    retJsonData["Format"] = "-";
                    retJsonData["Size"] = long.Parse(param["fileSize"].ToString(), CultureInfo.InvariantCulture);
                    MCLogger.E("DMRView OnKeyPressed Info key, currnet focused view name = " + Tizen.NUI.FocusManager.Instance.GetCurrentFocusView()?.ToString());
                    if (Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() != null)
                    {
                        focusedWidget = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView().Name;
                    }
                    MCLogger.E("DMRView OnKeyPressed Info key, focusedWidget = " + focusedWidget);
                    MPMusicPlayerUtility.Instance.ShowInfoPopup(MCCommonDefine.PopupType.DmrInforPopup, retJsonData);
                }
                else if (e.Key.KeyPressedName == "XF86AudioNext" || e.Key.KeyPressedName == "XF86AudioRewind")
                {
                    if (player.IsSeekAvailable == true)
                    {
                        progressKeyEvent(e.Key.KeyPressedName, 10);
                    }
                    else
                    {
                        MCLogger.E("DMRView XF86AudioNext seek not available,show toast");
                        showToast();
                    }
                }
                else if (e.Key.KeyPressedName == "XF86PreviousChapter")
                {
                    MCLogger.E("DMRView XF86PreviousChapter!");
                    // The same restart rule as exePreBtnCmd, except that the previous button is
                    // disabled immediately instead of waiting for the next position update.
                    if (curTime > 3000)
                    {
                        MCLogger.E("DMRView exePreBtnCmd curTime > 3000!");

                        if (slider != null)
                        {
                            MCLogger.E("exePreBtnCmd update slider icon url");
                            SetSliderPlayState();
                        }

                        SetPauseBtnPauseState();
                        pauseTooltip.Label = TextResources.TextResources.Resources.COM_SID_PAUSE;

                        preiconBtn.Disabled = true;
                        buttonenableflag = true;
                        buttondisableflag = true;
                        dmrStartPos = 0;

                        DateTime currentTime = DateTime.Now.ToLocalTime();
                        MCLogger.E("DMRView exePreBtnCmd to set url");
                        SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
                    }
                    else
                    {
                        MCLogger.E("DMRView exePreBtnCmd curTime < 3000!");
                    }
                }
                else if (e.Key.KeyPressedName == "XF863XSpeed" || e.Key.KeyPressedName == "XF86AudioPlay")
                {
                    Resume();
                    updateDmrButtonPlayIcon();
                }
                else if (e.Key.KeyPressedName == "XF86AudioPause")
                {
                    Pause();
                    updateDmrButtonPauseIcon();
                }
                else if (e.Key.KeyPressedName == "XF86PlayBack")
                {
                    MCLogger.E("DMRView XF86PlayBack!");
                    // Toggles on the real player state rather than on flagPlay; states other than
                    // Playing, Paused and Ready are ignored.
                    PlayerState state = player.State;
                    if (state == PlayerState.Playing)
                    {
                        Pause();
                        updateDmrButtonPauseIcon();
                    }
                    else if (state == PlayerState.Paused || state == PlayerState.Ready)
                    {
                        Resume();
                        updateDmrButtonPlayIcon();
                    }
                }
                else
                {
                    MCLogger.E("DMRView not handle!");
                    return false;
                }
            }
            return true;
        }

        private void dmrPlayerPrepareCB()
        {
            // Runs after a successful prepare. It reads the duration to set up the slider, writes
            // the playing status and sets whether the slider can take focus before playback
            // starts.
            MCLogger.E("DMRView dmrPlayerPrepareCB dmrStartPos : " + dmrStartPos.ToString());
            dmrGetDuration();

            // set player status for seek not available and not pop up toast
            MCLogger.E(" to write play status");
            writeDmrMusicPlayerStatus(true);
            SetSliderFocusRule();

            // A start position of 0, or a stream that cannot seek, plays at once from the
            // beginning. Otherwise it seeks from Ready, and dmrSeekCompleteCB then starts
            // playback. For example, dmrStartPos 90000 on a seekable stream seeks to 90000, then
            // Resume starts the Ready player there.
            if (dmrStartPos == 0 || (dmrStartPos != 0 && !player.IsSeekAvailable))
            {
                MCLogger.E("play directly, start pos = 0, or not seekavailable");
                Start();
            }
            else
            {
                MCLogger.E("Play from some point");
                if (player.IsSeekAvailable)
                {
                    MCLogger.E("to seek from that point");
                    setSeekToAsync(dmrStartPos);
                }
            }
        }

        private void Player_ErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            // The player may raise this off the UI thread. An empty task is chained to a
            // continuation on the UI task scheduler, so dmrErrorCB changes widgets on the UI
            // thread.
            MCLogger.E(string.Format("... error code : [{0}]", e.Error));

            Task.Factory.StartNew(() =>
                {
                    MCLogger.E("Error occurs, Send event to main thread.");
                }
            ).ContinueWith(
            (Task task) =>
            {
                MCLogger.E(" dmr play error occured");
                dmrErrorCB(null);
                MCLogger.E("call error CB end");
            },
            UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private void dmrStreamCompletedCB(object sender, EventArgs e)
        {
            // Uses the same hand-over to the UI thread. There it stops the position timer and
            // exits with the end-of-play reason, which schedules the 3-second teardown.
            MCLogger.E(string.Format("Dmr play completely, current status = [{0}]", player.State));

            Task.Factory.StartNew(() =>
                {
                    MCLogger.E("Play complete, Send event to main thread.");
                }
            ).ContinueWith(
            (Task task) =>
            {
                MCLogger.E("play finish, to stop update slider timer, and play next");
                StopUpdateTimer();
                onExitDmr(MCCommonDefine.DMR_STOP_REASON_END_OF_PLAY);
            },
            UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        public void StartUpdateTimer()
        {
            // Replaces any running position timer with a new one that fires every 600 ms.
            if (timerUpdate != null)
            {
                StopUpdateTimer();
            }
            MCLogger.E("begin update timer every 500 milliseconds");
            timerUpdate = new Tizen.NUI.Timer(600);
            timerUpdate.Tick += updateCurrentPlayPos;
            timerUpdate.Start();
        }

        public void StopUpdateTimer()
        {
            // Does nothing when no timer exists, so callers can call it without checking first.
            MCLogger.E("Stop update player Timer");
            if (timerUpdate != null)
            {
                timerUpdate.Stop();
                timerUpdate.Tick -= updateCurrentPlayPos;
                timerUpdate.Dispose();
                timerUpdate = null;
            }
            MCLogger.E("Stop update player Timer end!");
        }

        public bool updateCurrentPlayPos(object source, EventArgs e)
        {
            // On each tick it reads the player position, wraps it as a string under "rsp" (the
            // shape dmrCurrentPlayTimeCB parses), then calls StartUpdateTimer, which disposes this
            // timer and creates a new one. Returning false ends this timer's own repetition.
            MCLogger.E("to update current play pos");
            long retValue = 0;
            //receive engine interface for current player pos
            retValue = player.GetPlayPosition();
            MCLogger.E(string.Format("... current play posiotion = [{0}]", retValue));
            JsonData rspJsonData = new JsonData();
            rspJsonData["rsp"] = ((int)retValue).ToString();
            dmrCurrentPlayTimeCB(rspJsonData);
            //continue to start update current play timer
            StartUpdateTimer();
            return false;
        }

        //dmr player cb
        private void dmrStreamCompletedCB(JsonData RetValue)
        {
            MCLogger.E("DMRView dmrStreamCompletedCB");
            onExitDmr(MCCommonDefine.DMR_STOP_REASON_END_OF_PLAY);
        }

        private void dmrCurrentPlayTimeCB(JsonData RetValue)
        {
            // Parses the "rsp" value into milliseconds, for example "61500" becomes 61500, and
            // passes it to updateCurrentTime, which updates the field. A null value gives 0, and a
            // parse failure is logged without any update.
            MCLogger.E(" dmrCurrentPlayTimeCB RetValue = " + RetValue);
            try
            {
                int curTime = 0;
                if (RetValue != null)
                {
                    curTime = int.Parse((string)RetValue["rsp"], CultureInfo.InvariantCulture);
                }

                MCLogger.E("DMRView CurrentPlayTimeCB curTime:" + curTime.ToString());
                updateCurrentTime(curTime);
            }
            catch (Exception ex)
            {
                MCLogger.E("DMRView dmrCurrentPlayTimeCB Error: " + ex.Message);
            }
        }

        private void dmrGetDuration()
        {
            // Reads the duration from the stream info and hands it to getDurationDone.
            totalTime = player.StreamInfo.GetDuration();
            MCLogger.E(string.Format("DMRView dmrGetDuration totalTime = [{0}]", totalTime));
            getDurationDone(totalTime);
        }

        private void dmrSeekCompleteCB()
        {
            // Reopens seeking, then resumes a Paused or Ready player and sets the playing icons. A
            // player that is already Playing just continues.
            seekFlag = true;
            PlayerState state = player.State;
            MCLogger.E(string.Format("dmrSeekCompleteCB state [{0}]", state));

            if (state == PlayerState.Paused || state == PlayerState.Ready)
            {
                MCLogger.E("dmrSeekCompleteCB Resume");
                Resume();
                updateDmrButtonPlayIcon();
            }
        }

        private void dmrErrorCB(JsonData RetValue)
        {
            // Resets the slider to a zero duration and shows the error popup with the
            // unsupported-format message and no skip option. Playback is not stopped here.
            MCLogger.E(" dmrErrorCB RetValue: " + RetValue);
            string voice = TextResources.TextResources.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
            getDurationDone(0);
            JsonData data = new JsonData();
            data["msgContent"] = voice;
            data["showskip"] = false;
            MPMusicPlayerUtility.Instance.SetPopupShow(true);
            PopupController.ShowPopup(MCCommonDefine.PopupType.MusicplayerErrorPopup, null, data);
        }

        private PlayerState getState()
        {
            PlayerState ret = PlayerState.Idle;
            try
            {
                ret = player.State;
                MCLogger.E("current state: " + ret.ToString());
                return ret;
            }
            catch (Exception e)
            {
                MCLogger.E("getState Error: " + e);
                return ret;
            }
        }

        private void setPictureOn()
        {
            // Sets the picture back to normal only when the TV is not in power-off state.
            MCLogger.E("DMRView setPictureOn poweroff:" + MCGlobal.GetInstance().PowerOff.ToString());
            if (!MCGlobal.GetInstance().PowerOff)
            {
                MCLogger.E("DMRView setPictureOn  it is not power off");
                MCSealStaticApi.SetPictureNormal();
            }
        }

        //dmr event handler
        private void onExitDmr(object o)
        {
            // An empty or missing reason makes this a no-op, so the sender is not told anything.
            // Some senders give the reason as its DmrPlayerStoppedReason number (0..4, in the order
            // of the DMR_STOP_REASON_* strings).
            string exitReason = o is int reason && reason >= 0 && reason <= 4
                ? new[] { MCCommonDefine.DMR_STOP_REASON_END_OF_PLAY, MCCommonDefine.DMR_STOP_REASON_USER_INTERRUPT, MCCommonDefine.DMR_STOP_REASON_ERROR,
                    MCCommonDefine.DMR_STOP_REASON_EXTERNAL_REQUEST, MCCommonDefine.DMR_STOP_REASON_UNKNOWN }[reason]
                : o as string;
            MCLogger.E("onExitDmr exitReason: " + exitReason);
            if (string.IsNullOrEmpty(exitReason))
            {
                MCLogger.E("null exitReason, invalid status, return");
                return;
            }

            // The stop reason is reported and the controller detached before any local teardown;
            // when there is no controller, nothing else happens.
            if (dmrController != null)
            {
                dmrController.sendStopReason(exitReason);
                dmrController.detachDMR();
            }
            else
            {
                MCLogger.E("onExitDmr dmrController == null");
                return;
            }

            // End-of-play and external-request exits tear down playback now but leave the view 3
            // seconds later through exitTimerTick. Destroy calls StopTimer, so the exit timer is
            // created only after it; in the other order it would be cancelled at once. A new song
            // during those 3 seconds cancels the timer in onPlayNewSong.
            if (exitReason.Equals(MCCommonDefine.DMR_STOP_REASON_END_OF_PLAY) || exitReason.Equals(MCCommonDefine.DMR_STOP_REASON_EXTERNAL_REQUEST))
            {
                EventMediator.Trigger("HidePopup");
                MCLogger.E("Stop reason is end of playing or external request, add 3s timer to destory DMR view");
                //destroy dmr view since playback ended
                Stop();
                Destroy();
                StopTimer();

                exitTimer = new Tizen.NUI.Timer(3000);
                exitTimer.Tick += exitTimerTick;
                exitTimer.Start();
            }
            else
            {
                // User interrupts, errors and unknown reasons leave at once: the picture is
                // restored, then the whole process exits when the terminate status is set, or else
                // the router goes back and the source update is triggered. The player is not
                // stopped in this branch.
                MCLogger.E("EXIT_DMR_MUSICPLAYER");
                EventMediator.Trigger("HidePopup");
                setPictureOn();
                if (MCGlobal.GetInstance().GetTerminateStatus())
                {
                    MCLogger.E("EXIT_MYCONTENTS_PROCESS");
                    EventMediator.Trigger("ExitMycontentsProcess");
                }
                else
                {
                    MCRouter.GetInstance().Back();
                    MCLogger.E("exitTimerTick browser is exist, update current source");
                    EventMediator.Trigger("SetEdenSource");
                }

                MCAppStatus.GetInstance().IsDMRMusicPlayerExist = false;
            }
        }

        private void onHideDmr(object o)
        {
            // Reports a user interrupt and goes back. It skips the picture, presence-flag and
            // timer steps that onExitDmr performs.
            MCLogger.E("onHideDmr");
            if (dmrController != null)
            {
                dmrController.sendStopReason(MCCommonDefine.DMR_STOP_REASON_USER_INTERRUPT);
                dmrController.detachDMR();
            }

            MCRouter.GetInstance().Back();
        }

        private bool exitTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            // Runs once. StopTimer disposes this timer and returning false ends it. The remaining
            // steps match the immediate branch of onExitDmr, preceded by the status-machine stop.
            MCLogger.E("exitTimerTick");

            MCStatusMachine.ChangeStatus(StatusMachine_Action.DMR_REQUEST_STOP);

            StopTimer();

            MCLogger.E("to destroy dmr musicplayer");
            //to update router
            MCRouter.GetInstance().Back();

            setPictureOn();

            if (MCGlobal.GetInstance().GetTerminateStatus())
            {
                MCLogger.E("to exit mycontents process");
                EventMediator.Trigger("ExitMycontentsProcess");
            }
            else
            {
                MCLogger.E("exitTimerTick browser is exist, update current source");
                EventMediator.Trigger("SetEdenSource");
            }
            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = false;
            return false;
        }

        public void StopTimer()
        {
            // Cancels and disposes the 3-second exit timer and does nothing when none is pending.
            // It is called on a new song, on hide, on destroy and from the tick itself.
            MCLogger.E("StopTimer");
            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Tick -= exitTimerTick;
                exitTimer.Dispose();
                exitTimer = null;
            }
        }

        private void onBixbyUpdatePlayMode(object o)
        {
            // Only "Restart" is handled: it reloads the same url, and the prepare callback starts
            // it again; the slider gets the play icon. Other commands are ignored, and a payload
            // that is not a string fails the cast.
            string bixbyCmd = (string)o;
            MCLogger.E("onBixbyUpdateMode type = " + bixbyCmd);
            switch(bixbyCmd)
            {
                case "Restart":
                    DateTime currentTime = DateTime.Now.ToLocalTime();
                    MCLogger.E("DMRView onBixbyUpdateMode currentTime :  " + currentTime.ToString());
                    SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));

                    if (slider != null)
                    {
                        MCLogger.E("[PlayView] exePreBtnCmd update slider icon url");
                        SetSliderPlayState();
                    }
                    break;
                default:
                    break;
            }
        }

        private void onVoiceCommandChangePlayMode(object o)
        {
            string musicplayerStatus = (string)o;
            MCLogger.E("onGlobalCommandUpdatePlayMode type = " + musicplayerStatus);
            if (musicplayerStatus.Equals(TextResources.TextResources.Resources.UID_PICTURE_OFF))
            {
                MCSealStaticApi.SetPictureOff();
                MCLogger.E("onGlobalCommandUpdatePlayMode picture off");
            }
        }

        //keyevent add
        private void updateDmrButtonPlayIcon()
        {
            // Sets the playing look: the pause icon and "Pause" tooltip on the button (the action
            // it offers), the play icon on the slider, flagPlay true, a controller notification
            // and a playing status write. pauseTooltip has to exist.
            MCLogger.E("update dmr button play btn icon");

            SetPauseBtnPauseState();
            pauseTooltip.Label = TextResources.TextResources.Resources.COM_SID_PAUSE;

            //update slider, in play state
            SetSliderPlayState();
            flagPlay = true;
            dmrController.updatePlayState();
            writeDmrMusicPlayerStatus(true);
        }

        private void updateDmrButtonPauseIcon()
        {
            // The paused mirror image: the play icon and "Play" tooltip on the button, the pause
            // icon on the slider, flagPlay false, then the controller notification and a
            // not-playing status write.
            MCLogger.E("update dmr button pause btn icon");

            SetPauseBtnPlayState();
            pauseTooltip.Label = TextResources.TextResources.Resources.COM_SID_PLAY;

            //update slider, in pause
            SetSliderPauseState();
            flagPlay = false;
            dmrController.updatePlayState();
            writeDmrMusicPlayerStatus(false);
        }

        public void writeDmrMusicPlayerStatus(bool playing)
        {
            // Publishes the playback state as JSON under the vconf key
            // "memory/iot/thing/content_playing_info". Playing with title X writes a "player"
            // object with is_playing "yes", content_name X and media_type "music"; when not
            // playing, is_playing is "no" and name and type are empty. A vconf failure is logged.
            MCLogger.E("writeDmrMusicPlayerStatus set content_playing_info playing: " + playing.ToString());
            string strValue;
            JsonData content_playing_info;
            string curDeviceType = MCLaunchParamters.GetInstance().DeviceTypeString;
            MCLogger.E("writeDmrMusicPlayerStatus deviceType = " + curDeviceType);
            if (curDeviceType == "USB_PVR")
            {
                curDeviceType = "USB";
            }

            string curTitle = "";
            if (titleText != null)
            {
                curTitle = titleText.Text;
            }

            content_playing_info = new JsonData();
            content_playing_info["player"] = new JsonData();
            content_playing_info["player"]["app_name"] = "My Content DMR Music Player";
            // The title comes from the label, so it can be the unknown-text resource rather than
            // the parameter title.
            content_playing_info["player"]["is_playing"] = playing ? "yes" : "no";
            content_playing_info["player"]["content_name"] = playing ? curTitle : "";
            content_playing_info["player"]["media_type"] = playing ? "music" : "";

            strValue = content_playing_info.ToJson();
            MCLogger.E("writeDmrMusicPlayerStatus strValue:" + strValue);
            try
            {
                int temp = Vconf.SetString("memory/iot/thing/content_playing_info", strValue);
            }
            catch (Exception ex)
            {
                MCLogger.E("writeDmrMusicPlayerStatus set content_playing_info error: " + ex);
            }
        }
    }
}
