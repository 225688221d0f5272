/*
 * Shows the sound banner for one multiview screen, sorting each incoming banner data into one of
 * five display states and rebuilding its child views to match. The children are a speaker icon, an
 * animated TV speaker equalizer, a volume up/down indicator and the level text. Update is the
 * central path: it drops data meant for another screen, classifies the rest into
 * currentBannerStatus, then either rebuilds the children or only rewrites the text. Two 3-second
 * timers run beside it: one removes the up/down indicator once the volume key reads "none", the
 * other dims the banner to 0.3 opacity when a distribution level is shown on a screen without
 * audio focus. currentData holds the last accepted data, so a null update re-applies it.
 */
using MSView.TextResource;
using MSView.Common;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Views.MVLayout;
using static MSView.Utils.EraseUtil;

namespace MSView.Views.MVLayout
{
    internal class SoundBannerView : Layout
    {
        /// <summary>
        /// Compared against Volume.mute; only this exact value forces the Mute state, and any other
        /// value leaves the classification alone.
        /// </summary>
        private const string TEXT_ON = "on";
        private const string TEXT_OFF = "off";
        private const string TEXT_UP = "up";
        private const string TEXT_DOWN = "down";
        /// <summary>
        /// Marks an absent volume level or volume key; a "none" level is shown as empty text and
        /// returned as "" by GetVolumeLevel.
        /// </summary>
        private const string TEXT_NONE = "none";

        private ImageBox speakerImage;
        private ImageBox volumeUpDownImage;
        private FrameImageBox tvSpeakerImage;
        private TextBox volumeLevelText;
        /// <summary>
        /// Runs 3000 ms and stops itself in its handler, so each start removes the up/down
        /// indicator at most once.
        /// </summary>
        private Timer volumeUpDownTimer;
        /// <summary>
        /// Runs 3000 ms and, like the volume timer, stops itself after dimming the banner once.
        /// </summary>
        private Timer soundDistributionSubTimer;
        /// <summary>
        /// Only data whose CurrentScreen equals this value is accepted; UpdatePosition can rebind
        /// it.
        /// </summary>
        private MVScreenPosition currentScreen;
        /// <summary>
        /// Null until the first accepted Update; read by UpdateLayoutSpeakerVolume before it is
        /// replaced.
        /// </summary>
        private SoundBannerData currentData;
        private BannerStatus currentBannerStatus;
        /// <summary>
        /// Written only after a full rebuild, so a text-only update leaves it as the last rebuilt
        /// state; starts at the enum default, TvSpeaker_Text.
        /// </summary>
        private BannerStatus previousBannerStatus;

        /// <summary>
        /// Each value selects one arrangement of children in UpdateLayoutByBannerStatus.
        /// </summary>
        private enum BannerStatus
        {
            TvSpeaker_Text,
            Speaker_Text,
            Speaker_Volume,
            Speaker_Only,
            Mute
        }

        /// <summary>
        /// Timers and all four children are created first; AddLayouts then attaches only the
        /// speaker icon and text, and later updates swap children by state.
        /// </summary>
        public SoundBannerView(MVScreenPosition currentScreen) : base(LayoutTypes.Normal)
        {
            FSLogger.Error($"[{currentScreen}] Create");
            this.currentScreen = currentScreen;
            CreateLayout();
            CreateVolumeUpDownTimer();
            CreateSoundDistributionSubTimer();
            CreateSpeakerImage();
            CreateVolumeUpDownImageBox();
            CreateTVSpeakerFrameImageBox();
            CreateVolumeLevelText();
            AddLayouts();
        }

        public void ShowView(SoundBannerData soundBannerData)
        {
            FSLogger.Error($"[{currentScreen}] ShowView");

            // Full opacity is restored when the banner was dimmed by the distribution timer or
            // this screen holds audio focus; stopping the timer first keeps a pending tick from
            // dimming it again right away.
            if (Opacity == 0.3f || IsCurrentScreenAudioFocused())
            {
                StopSoundDistributionSubTimer();
                Opacity = 1.0f;
            }

            // Data is applied before the visibility checks, so even a banner that stays hidden
            // keeps its state current.
            Update(soundBannerData, SoundBannerConstants.UpdateReason.ShowChange);

            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(currentScreen))
            {
                FSLogger.Error($"{currentScreen} is empty zone");
                return;
            }

            if (CommonConfig.IsNoSoundModel())
            {
                return;
            }

            FSLogger.Error($"[{currentScreen}] Show");
            Show();
            UpdateLayout();
        }

        /// <summary>
        /// Re-shows the banner without new data; the equalizer resumes only if it is currently a
        /// child and not already playing.
        /// </summary>
        public void ShowView()
        {
            Show();
            PlayTVSpeakerImageAnimation();
        }

        /// <summary>
        /// Hiding also rewinds the equalizer to its first frame, so the next ShowView starts it
        /// from the beginning.
        /// </summary>
        public void HideView()
        {
            FSLogger.Error($"[{currentScreen}] HideView");
            Hide();
            StopTVSpeakerImageAnimation();
        }


        /// <summary>
        /// A null argument re-applies currentData, for example to redraw after a show without new
        /// values.
        /// </summary>
        public void Update(SoundBannerData soundBannerData, SoundBannerConstants.UpdateReason updateReason)
        {
            if(soundBannerData == null)
            {
                soundBannerData = currentData;
            }

            // Data for another screen is ignored and does not replace currentData.
            if (currentScreen != soundBannerData.CurrentScreen)
            {
                FSLogger.Error($"[{currentScreen}] It's not current screen data.");
                return;
            }

            FSLogger.Error($"[{currentScreen}] OnSoundBannerDataChanged {soundBannerData.ToString()}");
            // Status must be set before UpdateBannerView, which compares it against
            // previousBannerStatus to choose rebuild or text-only.
            UpdateCurrentBannerStatus(soundBannerData);
            UpdateBannerView(soundBannerData, updateReason);
            // Stored last, so during the first accepted update currentData is still null and
            // UpdateLayoutSpeakerVolume stops after the speaker icon.
            currentData = soundBannerData;
        }

        private void UpdateBackgroundImage()
        {
            // Chooses the 4k nine-patch background on high-dimension displays and the standard one
            // otherwise.
            string path = ResourceUtility.IsHighDimension ? $"sound_banner/4k/multiview_img_bg_soundbanner.9.png" : $"sound_banner/multiview_img_bg_soundbanner.9.png";
            BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", path);
        }

        private void CreateVolumeUpDownTimer()
        {
            volumeUpDownTimer = new Timer(3000);
            volumeUpDownTimer.Tick += OnVolumeUpDownTimer;
        }

        /// <summary>
        /// Stops, unhooks, disposes and clears the timer; reached only from an explicit Dispose.
        /// </summary>
        private void DestoryVolumeUpDownTimer()
        {
            volumeUpDownTimer.Stop();
            volumeUpDownTimer.Tick -= OnVolumeUpDownTimer;
            volumeUpDownTimer.Dispose();
            volumeUpDownTimer = null;
        }

        private bool OnVolumeUpDownTimer(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.Error($"[{currentScreen}] OnVolumeUpDownTimer");
            StopVolumeUpDownTimer();

            // Only the up/down indicator is removed; the icon and text stay until the next update.
            Remove(volumeUpDownImage);
            UpdateLayout();
            return true;
        }

        private void CreateSoundDistributionSubTimer()
        {
            soundDistributionSubTimer = new Timer(3000);
            soundDistributionSubTimer.Tick += OnSoundDistributionSubTimer;
        }

        private void DestorySoundDistributionSubTimer()
        {
            soundDistributionSubTimer.Stop();
            soundDistributionSubTimer.Tick -= OnSoundDistributionSubTimer;
            soundDistributionSubTimer.Dispose();
            soundDistributionSubTimer = null;
        }

        private bool OnSoundDistributionSubTimer(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.Error($"[{currentScreen}] OnSoundDistributionSubTimer");
            // ShowView checks for exactly this 0.3 value to recognise the dimmed state and undo
            // it.
            Opacity = 0.3f;
            StopSoundDistributionSubTimer();
            return true;
        }

        /// <summary>
        /// Forwards to the protected Dispose so callers inside the assembly can pick the dispose
        /// type.
        /// </summary>
        internal virtual void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }
        /// <summary>
        /// On an explicit dispose the timers are torn down first, then each child through
        /// DisposeAndErase; other dispose types only reach the base class.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");
            if (type == DisposeTypes.Explicit)
            {
                DestoryVolumeUpDownTimer();
                DestorySoundDistributionSubTimer();
                DisposeAndErase(ref speakerImage);
                DisposeAndErase(ref volumeUpDownImage);
                DisposeAndErase(ref tvSpeakerImage);
                DisposeAndErase(ref volumeLevelText);
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Sets the base size used when no distribution level is shown and stacks the children
        /// centered at the top without gaps.
        /// </summary>
        private void CreateLayout()
        {
            Name = $" Layout";
            UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_VIEW_W, SoundBannerConstants.SOUND_BANNER_VIEW_H);
            LayoutParam.ItemGap = 0;
            LayoutParam.Align = Aligns.CenterTop;

            UpdateBackgroundImage();
        }


        private void CreateSpeakerImage()
        {
            speakerImage = new ImageBox("C_ImageBox_01");
            speakerImage.Name = $" SpeakerImage";
            speakerImage.UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_INDICATOR_W, SoundBannerConstants.SOUND_BANNER_INDICATOR_H);
            speakerImage.SynchronousLoading = true;
        }

        /// <summary>
        /// Rebinds the view to another screen; from then on Update accepts only data for the new
        /// position.
        /// </summary>
        internal void UpdatePosition(MVScreenPosition currentPosition)
        {
            currentScreen = currentPosition;
        }

        private void CreateVolumeUpDownImageBox()
        {
            volumeUpDownImage = new ImageBox("C_ImageBox_01");
            volumeUpDownImage.Name = $" VolumeUpDownImage";
            volumeUpDownImage.UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_UPDOWN_W, SoundBannerConstants.SOUND_BANNER_UPDOWN_H);
            volumeUpDownImage.SynchronousLoading = true;
            // Default up/down icon; UpdateLayoutSpeakerVolume falls back to the same file when the
            // volume key has no mapped icon.
            volumeUpDownImage.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_bt_pm.png");
            volumeUpDownImage.UpdateLayout();
        }

        private void CreateTVSpeakerFrameImageBox()
        {
            tvSpeakerImage = new FrameImageBox();
            tvSpeakerImage.Name = $" TVSpeakerImage";
            tvSpeakerImage.UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_INDICATOR_W_TV_SPEAKER, SoundBannerConstants.SOUND_BANNER_INDICATOR_H_TV_SPEAKER);
            tvSpeakerImage.JsonFilePath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "ic_s_equalizer.json");
            tvSpeakerImage.Focusable = false;
            tvSpeakerImage.LoopCount = -1;
            tvSpeakerImage.UpdateLayout();
        }

        private void CreateVolumeLevelText()
        {
            volumeLevelText = new TextBox("C_TextBoxSingleLine_01");
            volumeLevelText.Name = $" VolumeLevel";
            volumeLevelText.UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_TEXT_W, SoundBannerConstants.SOUND_BANNER_TEXT_H);
            volumeLevelText.PointSize = Constant.T16;
            volumeLevelText.ThemeTextColorPreset = "CP_Info190";
            volumeLevelText.TextWeight = "QuavilorOneUI_700";
            volumeLevelText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            volumeLevelText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            volumeLevelText.OverflowOption = 3;
        }

        /// <summary>
        /// Initial children only; the first full rebuild clears and replaces them according to the
        /// banner state.
        /// </summary>
        private void AddLayouts()
        {
            Add( speakerImage);
            Add( volumeLevelText);
            UpdateLayout();
        }

        /// <summary>
        /// Plays only when the equalizer is attached and not already playing, so repeated calls do
        /// not restart it.
        /// </summary>
        private void PlayTVSpeakerImageAnimation()
        {
            if (FindChildByName(tvSpeakerImage.Name) != null
                && tvSpeakerImage.AnimationState != FrameImageBox.AnimationStates.Playing)
            {
                tvSpeakerImage.Play();
            }
        }

        /// <summary>
        /// Stops at the initial frame, and only when attached and not already stopped.
        /// </summary>
        private void StopTVSpeakerImageAnimation()
        {
            if (FindChildByName(tvSpeakerImage.Name) != null
                && tvSpeakerImage.AnimationState != FrameImageBox.AnimationStates.Stopped)
            {
                tvSpeakerImage.Stop(FrameImageBox.EndActions.StopAtInitialFrame);
            }
        }

        /// <summary>
        /// Any value other than "none", including an empty string, counts as a present level.
        /// </summary>
        private bool IsVolumeLevelExist(string volumeLevel)
        {
            return volumeLevel != TEXT_NONE;
        }

        /// <summary>
        /// Internal speaker and internal headphone both use the equalizer with level text.
        /// </summary>
        private bool IsTvSpeaker(SoundTvOutputRoute speaker)
        {
            return speaker == SoundTvOutputRoute.TvInternalSpeaker || speaker == SoundTvOutputRoute.TvInternalHeadphone;
        }

        private bool IsOnlySpeakerCase(SoundTvOutputRoute speaker)
        {
            return speaker == SoundTvOutputRoute.Other;
        }

        /// <summary>
        /// With a level present, a TV route gives TvSpeaker_Text and any other route Speaker_Text;
        /// without one, route Other gives Speaker_Only and the rest Speaker_Volume; mute "on"
        /// overrides all. Example: level "none", route Other, mute "off" gives Speaker_Only.
        /// </summary>
        private BannerStatus UpdateCurrentBannerStatus(SoundBannerData soundBannerData)
        {
            currentBannerStatus = BannerStatus.TvSpeaker_Text;
            if (IsVolumeLevelExist(soundBannerData.Volume.volumeLevel) == true)
            {
                if (IsTvSpeaker(soundBannerData.Speaker))
                {
                    currentBannerStatus = BannerStatus.TvSpeaker_Text;
                }
                else
                {
                    currentBannerStatus = BannerStatus.Speaker_Text;
                }
            }
            else
            {
                if (IsOnlySpeakerCase(soundBannerData.Speaker))
                {
                    currentBannerStatus = BannerStatus.Speaker_Only;
                }
                else
                {
                    currentBannerStatus = BannerStatus.Speaker_Volume;
                }
            }

            if (soundBannerData.Volume.mute == TEXT_ON)
            {
                currentBannerStatus = BannerStatus.Mute;
            }

            return currentBannerStatus;
        }
        
        /// <summary>
        /// Every reason other than VolumeChange rebuilds. A volume change rebuilds only in
        /// Speaker_Volume, whose indicator and timer follow volumeKey, or when the state changed.
        /// Example: levels 20 then 21, both TvSpeaker_Text, rewrite the text only.
        /// </summary>
        private bool IsNeedToUpdateLayout(SoundBannerConstants.UpdateReason updateReason)
        {
            FSLogger.Error($"UpdateReason : {updateReason}, prev : {previousBannerStatus}, curr : {currentBannerStatus}");

            if (updateReason != SoundBannerConstants.UpdateReason.VolumeChange)
            {
                return true;
            }
            else if (currentBannerStatus == BannerStatus.Speaker_Volume)
            {
                return true;
            }
            else if (previousBannerStatus != currentBannerStatus)
            {
                return true;   
            }

            return false;
        }

        private void UpdateBannerView(SoundBannerData soundBannerData, SoundBannerConstants.UpdateReason updateReason)
        {
            //If we need to update layout
            if(IsNeedToUpdateLayout(updateReason))
            {
                UpdateLayoutByBannerStatus(soundBannerData);
            }
            else
            {
                UpdateVolumeLevelText(soundBannerData);
            }
        }

        private void UpdateLayoutByBannerStatus(SoundBannerData soundBannerData)
        {
            FSLogger.Error($"[{currentScreen}] UpdateLayoutWithBannerStatus prev : {previousBannerStatus}, curr : {currentBannerStatus}");
            // Every rebuild starts from an empty banner so no child of the previous state is left
            // behind.
            RemoveAllViewsFromLayout();

            switch (currentBannerStatus)
            {
                case BannerStatus.TvSpeaker_Text:
                    UpdateLayoutTvSpeakerText(soundBannerData);
                    break;
                case BannerStatus.Speaker_Text:
                    UpdateLayoutSpeakerText(soundBannerData);
                    break;
                case BannerStatus.Speaker_Volume:
                    UpdateLayoutSpeakerVolume(soundBannerData);
                    break;
                case BannerStatus.Speaker_Only:
                    UpdateLayoutSpeakerOnly(soundBannerData);
                    break;
                case BannerStatus.Mute:
                    UpdateLayoutMute();
                    break;
                default:
                    FSLogger.Error("There is no BannerStatus");
                    break;
            }

            // Recorded only after a rebuild, giving IsNeedToUpdateLayout the state actually on
            // screen.
            previousBannerStatus = currentBannerStatus;
        }

        /// <summary>
        /// Equalizer plus level text; the up/down timer is stopped because this state never shows
        /// the indicator.
        /// </summary>
        private void UpdateLayoutTvSpeakerText(SoundBannerData soundBannerData)
        {
            Add( tvSpeakerImage);
            Add( volumeLevelText);

            UpdateVolumeLevelText(soundBannerData);
            PlayTVSpeakerImageAnimation();
            StopVolumeUpDownTimer();
        }

        private void UpdateLayoutSpeakerText(SoundBannerData soundBannerData)
        {
            // The route's icon comes from SpeakerIconMap; a route without an entry falls back to
            // the animated equalizer.
            if (SoundBannerConstants.SpeakerIconMap.TryGetValue(soundBannerData.Speaker, out var resourceUrl))
            {
                Add( speakerImage);
                SetSpeakerImageResource(resourceUrl);
            }
            else
            {
                Add(tvSpeakerImage);
            }

            Add( volumeLevelText);                

            UpdateVolumeLevelText(soundBannerData);
        }

        private void UpdateLayoutSpeakerVolume(SoundBannerData soundBannerData)
        {
            if (SoundBannerConstants.SpeakerIconMap.TryGetValue(soundBannerData.Speaker, out var resourceUrl))
            {
                Add( speakerImage);
                SetSpeakerImageResource(resourceUrl);
            }
            else
            {
                Add(tvSpeakerImage);
            }

            // On the first accepted update only the speaker icon or equalizer is shown, with no
            // indicator or text.
            if (currentData == null)
                return;
            
            Add( volumeUpDownImage);

            // The indicator icon follows volumeKey through VolumeIconMap, with the default file
            // for unmapped keys.
            if (SoundBannerConstants.VolumeIconMap.TryGetValue(soundBannerData.Volume.volumeKey, out var resourceUrl2))
            {
                SetVolumeUpDownResource(resourceUrl2);
            }
            else
            {
                SetVolumeUpDownResource(ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_bt_pm.png"));
            }

            // The text is added only with sound distribution on; otherwise the banner shrinks to
            // its base width.
            if (soundBannerData.IsSoundDistributionOn == true)
            {
                Add( volumeLevelText);
                UpdateVolumeLevelText(soundBannerData);
            }
            else
            {
                UpdateSoundBannerWidth(false);
            }

            // Runs after the indicator is attached, so the timer can remove it 3 seconds after
            // volumeKey becomes "none".
            UpdateVolumeImageTimer(soundBannerData.Volume.volumeKey);
        }

        private void UpdateLayoutSpeakerOnly(SoundBannerData soundBannerData)
        {
            if (SoundBannerConstants.SpeakerIconMap.TryGetValue(soundBannerData.Speaker, out var resourceUrl))
            {
                Add( speakerImage);
                SetSpeakerImageResource(resourceUrl);
            }
            else
            {
                Add(tvSpeakerImage);
            }

            // Same width rule as Speaker_Volume: text only with distribution on, base width
            // otherwise.
            if (soundBannerData.IsSoundDistributionOn == true)
            {
                Add( volumeLevelText);
                UpdateVolumeLevelText(soundBannerData);
            }
            else
            {
                UpdateSoundBannerWidth(false);
            }
        }

        private void UpdateVolumeImageTimer(string volumeKey)
        {
            // "none" starts the removal countdown; any other key keeps the indicator and cancels a
            // pending removal.
            if (volumeKey == TEXT_NONE)
            {
                StartVolumeUpDownTimer();
            }
            else
            {
                StopVolumeUpDownTimer();
            }
        }

        /// <summary>
        /// Mute shows only the speaker icon with the mute image at base width and cancels any
        /// pending indicator removal.
        /// </summary>
        private void UpdateLayoutMute()
        {
            Add( speakerImage);
            UpdateSoundBannerWidth(false);

            SetSpeakerImageResource(ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_icon_mute.png"));
            StopVolumeUpDownTimer();
        }

        private void SetVolumeUpDownResource(string resourceUrl)
        {
            volumeUpDownImage.ResourceUrl = resourceUrl;
            volumeUpDownImage.UpdateLayout();
        }

        private void SetSpeakerImageResource(string resourceUrl)
        {
            speakerImage.ResourceUrl = resourceUrl;
            speakerImage.UpdateLayout();
        }

        /// <summary>
        /// Clears all four children regardless of which state added them.
        /// </summary>
        private void RemoveAllViewsFromLayout()
        {
            Remove( speakerImage);
            Remove(tvSpeakerImage);
            Remove( volumeLevelText);
            Remove( volumeUpDownImage);
        }

        /// <summary>
        /// The wider size leaves room for the combined volume and distribution text.
        /// </summary>
        private void UpdateSoundBannerWidth(bool isDistributionMode)
        {
            if (isDistributionMode == true)
            {
                UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_VIEW_WITH_DISTRIBUTIONLEVEL_W, SoundBannerConstants.SOUND_BANNER_VIEW_H);
            }
            else
            {
                UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_VIEW_W, SoundBannerConstants.SOUND_BANNER_VIEW_H);
            }
            UpdateLayout();
        }

        /// <summary>
        /// Banner and text widths change together so the text always fits the banner.
        /// </summary>
        private void UpdateVolumeLevelTextSize(bool isDistributionMode)
        {
            UpdateSoundBannerWidth(isDistributionMode);

            if (isDistributionMode == true)
            {
                volumeLevelText.UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_TEXT_WITH_DISTRIBUTIONLEVEL_VIEW_W, SoundBannerConstants.SOUND_BANNER_TEXT_H);
            }
            else
            {
                volumeLevelText.UnitSize = new UnitSize(SoundBannerConstants.SOUND_BANNER_TEXT_W, SoundBannerConstants.SOUND_BANNER_TEXT_H);
            }
            UpdateLayout();
        }

        private void UpdateVolumeLevelText(SoundBannerData soundBannerData)
        {
            SetVolumeLevelText(soundBannerData.IsSoundDistributionOn, soundBannerData.Volume.volumeLevel, soundBannerData.SoundDistributionLevel, soundBannerData.Volume.mute == TEXT_ON);
        }

        private void SetVolumeLevelText(bool isDistributionMode, string volumeLevel, string distributionLevel, bool isMute)
        {
            FSLogger.Error($"UpdateVolumeLevelText mode:[{isDistributionMode}], volumeLevel:[{volumeLevel}], distributionLevel:[{distributionLevel}]");

            // "none" is shown as empty text, and the empty value then skips the speech
            // notification below.
            volumeLevel = volumeLevel == TEXT_NONE ? string.Empty : volumeLevel;

            // The combined format needs both distribution mode and a non-empty distribution level;
            // otherwise the plain level is shown and the mismatch is logged.
            if (isDistributionMode && string.IsNullOrEmpty(distributionLevel) == false)
            {
                UpdateVolumeLevelTextSize(true);
                volumeLevelText.Text = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_A_B_PER, volumeLevel, distributionLevel);
                UpdateLayout();

                // The dim countdown starts only for a screen without audio focus that is still
                // fully opaque, so a dimmed banner is not dimmed again.
                if (IsCurrentScreenAudioFocused() == false && this.Opacity == 1.0f)
                {
                    this.StartSoundDistributionSubTimer();
                }
            }
            else
            {
                if (isDistributionMode)
                {
                    FSLogger.Error("Distribution level is not set although it is in Distribution mode.");
                }

                UpdateVolumeLevelTextSize(false);

                //Whenever VolumeLevel gets changed, it will call TTS api.
                if (volumeLevelText.Text != volumeLevel
                    && string.IsNullOrEmpty(volumeLevel) == false
                    && currentScreen == Singleton<MSView.Controls.Layout.FocusControl>.GetInstance().GetCurrentFocus())
                {
                    Singleton<MSView.Controls.Voice.TTSControl>.GetInstance().NotifyScreenVolumeChanged(this.currentScreen, volumeLevel);
                }

                volumeLevelText.Text = volumeLevel;
                UpdateLayout();
            }
        }

        private void StartVolumeUpDownTimer()
        {
            volumeUpDownTimer.Start();
        }

        private void StopVolumeUpDownTimer()
        {
            volumeUpDownTimer.Stop();
        }

        private void StartSoundDistributionSubTimer()
        {
            soundDistributionSubTimer.Start();
        }

        private void StopSoundDistributionSubTimer()
        {
            soundDistributionSubTimer.Stop();
        }

        /// <summary>
        /// Returns "" before any accepted data and when the level is "none", otherwise the stored
        /// level string.
        /// </summary>
        public string GetVolumeLevel()
        {
            if (currentData == null)
            {
                return "";
            }
            else if(currentData.Volume.volumeLevel == TEXT_NONE)
            {
                return "";
            }
            else
            {
                return currentData.Volume.volumeLevel;
            }
        }
        /// <summary>
        /// True when the resource center's current audio focus is this view's screen.
        /// </summary>
        private bool IsCurrentScreenAudioFocused()
        {
            return Singleton<MSView.Controls.Mobile.ResourceCenterControl>.GetInstance().CurrentAudioFocus == this.currentScreen;
        }
    }
}
