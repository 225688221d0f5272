/*
 * Shows a live broadcast tile that holds the video plane in a MediaComponent while focused and
 * overlays title, subtitle or error text on it, all driven by an entity's UI JSON. Create builds
 * the media component and runs UpdateView, and Update runs UpdateView again for each new entity.
 * UpdateView turns the JSON "extension" object into a VideoViewExtension, resolves icons, rebuilds
 * the text area, and then calls ShowMedia or HideMedia depending on lock, focus, isSetMedia and
 * whether text is showing. Focus changes switch text visibility, start or stop a 300 ms progress
 * timer and hide the media; SetMediaControl and UpdateMedia set isSetMedia and show it. The
 * progress bar and its data are static, so every instance shares them, and a LAST_SERVICE config
 * listener blanks the title in dummy TV-plus mode.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Doxygen
    /// </summary>
    internal class VPVideoView : VPFlexibleViewBase, IConfigStrListener
    {
        /// <summary>
        /// Class Id of VPVideoView
        /// </summary>
        public static readonly string CLASS_ID = "VideoPreview";
        /// <summary>
        /// Doxygen
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display current broadcast.";

        /// <summary>
        /// For updating VPView
        /// </summary>
        protected class VideoViewExtension
        {
            public string btn_text { get; set; }
            /// <summary>
            /// UpdateProgress treats only the exact string "1" as on, and also needs display_from
            /// and display_until to be non-empty; "true" or "yes" counts as off.
            /// </summary>
            public string is_progress { get; set; }
            public string display_from { get; set; }
            public string display_until { get; set; }
            public string display_current { get; set; } = null;
            public string source_icon_url { get; set; }
            public bool icon_fit { get; set; }
            public string icon_type { get; set; } = "round";
            public bool force_play { get; set; } = false;
            public bool is_lock { get; set; } = false;
            public bool info_display { get; set; } = true;
            /// <summary>
            /// GetTitleShowAttribute returns this value unless dummy TV-plus mode forces
            /// "UnfocusedOnly"; only "AlwaysOn" and "UnfocusedOnly" change visibility, but any
            /// non-null value still makes UpdateTextArea create the title box.
            /// </summary>
            public string title_display_mode { get; set; }
            /// <summary>
            /// Copied into subtitleShowAttribute; a non-null value lets subtitle boxes be created,
            /// and only "UnfocusedOnly" makes them visible.
            /// </summary>
            public string subtitle_display_mode { get; set; }
            public string error_msg { get; set; }
            public string default_focused_icon { get; set; }
            public string lock_focused_icon { get; set; }
            public string no_signal_focused_icon { get; set; }
            public string no_signal_title { get; set; }
            public string audio_only_focused_icon { get; set; }
            public string audio_only_title { get; set; }
            public string not_supported_focused_icon { get; set; }
            public string not_supported_title { get; set; }
            public int source_type { get; set; }
            public bool is_tvplus { get; set; }
            public int mbr_index { get; set; }
            public string action_play_url { get; set; }
            public string action_type { get; set; }
            public string source_name { get; set; }
            public string source_icon_path { get; set; }
            public bool is_atsc30 { get; set; }
            /// <summary>
            /// Copied into isRecent by UpdateTextArea; it decides text styling, muting on hide and
            /// whether ShowMedia is ignored while the recent-app view is up.
            /// </summary>
            public bool is_recent { get; set; } = false;
            public string tvplus_antenna_mode { get; set; }
            public string tvplus_service_mode { get; set; }
            /// <summary>
            /// A non-blank value, together with an empty JSON title and a last service of
            /// "vc-service", switches on dummy TV-plus mode, and the value then becomes the title.
            /// </summary>
            public string tvplus_text { get; set; }
        }

        /// <summary>
        /// Each reason mutes differently in HideMedia: Unfocused depends on focus, shown state and
        /// setMedia, UpdateView mutes A/V only when content was attached, and ClearMedia mutes
        /// video only.
        /// </summary>
        enum HideMediaReason
        {
            Unfocused,
            ClearMedia,
            UpdateView
        }

        /// <summary>
        /// AudioOnly only unmutes audio and leaves the video view detached; SetMedia and UpdateView
        /// share the branch that attaches the video view.
        /// </summary>
        enum ShowMediaReason
        {
            SetMedia,
            UpdateView,
            AudioOnly
        }
        /// <summary>
        /// Entity ID saved by UpdateView; UpdateMedia acts only on messages whose compId equals it.
        /// </summary>
        private string Id;

        /// <summary>
        /// Hidden single-line box added to the root view in Create; UpdateView writes the current
        /// title into it only when the text differs.
        /// </summary>
        private TextBox titleForVI = null;
        private Layout textLayout;
        private TextBox titleTextBox;
        private TextBox subTitle1TextBox; // The title.
        private TextBox subTitle2TextBox; // The program name.
        private Layout subtitle1Layout;
        /// <summary>
        /// Set on every UpdateTextArea and cleared by OnChange; "AlwaysOn" also mutes audio on
        /// focus and in HideMedia with the UpdateView reason.
        /// </summary>
        private string titleShowAttribute;
        private string subtitleShowAttribute;
        /// <summary>
        /// Title shown by the title box; null when no title box is needed and empty after a
        /// LAST_SERVICE change in dummy mode.
        /// </summary>
        private string titleStr = null;
        /// <summary>
        /// Error text from GetViewDataForSourceState; when it is non-null it takes priority over
        /// the title while focused and switches the title box to error styling.
        /// </summary>
        private string errorMsg = null;

        /// <summary>
        /// Created on the first focus and reused; OnUnfocused stops it and Destroy disposes it.
        /// </summary>
        private Timer progressUpdateTimer = null;

        /// <summary>
        /// Built lazily; every show and hide path calls CreateMedia first when it is null, and
        /// Destroy disposes it.
        /// </summary>
        protected MediaComponent media = null;
        /// <summary>
        /// Ends up holding the local path from GetLocalPath, which UpdateResource sets as the
        /// media's AlternativeResourceURL.
        /// </summary>
        private string unfocusedIcon = null;
        private bool isLock = false;
        /// <summary>
        /// True after an AudioOnly show; both the Unfocused and UpdateView hides mute audio again
        /// and reset it.
        /// </summary>
        private bool audioOnly = false;
        /// <summary>
        /// Set by SetMediaControl or UpdateMedia and cleared on unfocus; UpdateView shows media
        /// only while it is true and no text is shown.
        /// </summary>
        protected bool isSetMedia = false;
        private bool isRecent = false;
        private bool isAtsc30 = false;
        private bool isDummyTVPlusMode = false;
        /// <summary>
        /// Keeps registration with the config adapter to one at a time; UnregisterConfigStrChanged
        /// does nothing while it is false.
        /// </summary>
        private bool registerConfigStrChanged = false;
        /// <summary>
        /// Records that UpdateResource turned on synchronous loading of the thumbnail, so the next
        /// call turns it off first.
        /// </summary>
        bool isIBoxSynchronousLoading = false;
        /// <summary>
        /// Per-instance number used to tell instances apart in logs and CheckTime scopes.
        /// </summary>
        protected string label;

        /// <summary>
        /// Static, so all instances share one bar; ProgressBarVisibility and OnUnfocused skip it
        /// while it is null.
        /// </summary>
        protected static ProgressBarStack progressBar = null;
        /// <summary>
        /// Static and shared; the first Create allocates it, and each UpdateProgress call replaces
        /// the data with that caller's extension.
        /// </summary>
        static private ProgressBarData progressData = null;

        /// <summary>
        /// Incremented once per constructed instance and never reset, so the first instance gets
        /// label "1", the second "2", and so on.
        /// </summary>
        static int baseLabel = 0;

        public VPVideoView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            baseLabel++;
            label = baseLabel.ToString();
        }

        /// <summary>
        /// Hides the base static Alloc with new; it returns a VPHomeVideoView built with CLASS_ID
        /// and the given instance id.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, instanceId, CLASS_ID, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "Alloc", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 69);
            return new VPHomeVideoView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            // The base Create must run first so that viewSize, CurrentState and the root view are
            // ready for the text and media setup below.
            base.Create(myView, entity);

            // Shared progress data is allocated only by the first instance to be created and is
            // kept for all later ones.
            if (progressData == null)
            {
                progressData = new ProgressBarData();
            }
            NoListEffect = true;

            // The root view must be a Container, because the hidden title box is added to it
            // directly.
            titleForVI = new TextBox("C_TextBoxSingleLine_01");
            (myView as Container).Add(titleForVI);
            titleForVI.Hide();

            using (new CheckTime("[" + label + "] Create VideoView"))
            {
                // The media component is built only when absent, so a component that already
                // exists is reused rather than replaced.
                if (media == null)
                {
                    CreateMedia();
                }
                // Runs after media exists, because CreateTextLayout adds the text layout into the
                // media component.
                UpdateView(entity);
            }
        }

        /// <summary>
        /// Starts with no alternative resource; UpdateResource later sets the icon path. Touch and
        /// tap are switched off so that the media component does not take those inputs.
        /// </summary>
        private void CreateMedia()
        {
            media = new MediaComponent("C_Media_01")
            {
                Name = "Media",
                AlternativeResourceURL = null
            };

            media.InputEnabler["Touch"] = false;
            media.InputEnabler["Tap"] = false;
        }

        /// <summary>
        /// Unregisters the config listener first so that OnChange cannot touch text boxes being
        /// disposed, then disposes child boxes before the layouts that hold them, and calls base
        /// Destroy last.
        /// </summary>
        public override void Destroy()
        {
            UnregisterConfigStrChanged();

            EraseUtil.DisposeAndErase<TextBox>(ref subTitle1TextBox);
            EraseUtil.DisposeAndErase<TextBox>(ref subTitle2TextBox);
            EraseUtil.DisposeAndErase<Layout>(ref subtitle1Layout);
            EraseUtil.DisposeAndErase<TextBox>(ref titleTextBox);
            EraseUtil.DisposeAndErase<Layout>(ref textLayout);
            EraseUtil.DisposeAndErase<MediaComponent>(ref media);
            EraseUtil.DisposeAndEraseTimer<Timer>(ref progressUpdateTimer);

            EraseUtil.DisposeAndErase<TextBox>(ref titleForVI);

            base.Destroy();
        }

        /// <summary>
        /// Passes tile focus on to each text box that exists; the null-conditional calls skip boxes
        /// the current text setup did not create.
        /// </summary>
        private void TextOverflow(bool isFocused)
        {
            if (isFocused)
            {
                subTitle1TextBox?.SetFocus();
                subTitle2TextBox?.SetFocus();
                titleTextBox?.SetFocus();
            }
            else
            {
                subTitle1TextBox?.KillFocus();
                subTitle2TextBox?.KillFocus();
                titleTextBox?.KillFocus();
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // The base handler runs first so that Focused is already true when TextTileVisibility
            // reads it.
            base.OnFocused(notifyEvent);

            TextTileVisibility(true);
            TextOverflow(true);

            // With a title that is always on, the text covers the tile while focused, and audio is
            // muted here just as HideMedia does for the UpdateView reason.
            if (titleShowAttribute == "AlwaysOn")
            {
                Singleton<TVServiceController>.GetInstance().MuteAudio(true);
            }

            // The timer is created once per instance and reused, and it is stopped in OnUnfocused.
            // Every 300 ms it advances UTC-based progress and refreshes the bar. Returning true
            // keeps the timer running.
            if (progressUpdateTimer == null)
            {
                progressUpdateTimer = new Timer(300);
                progressUpdateTimer.Tick += (source, e) =>
                {
                    if (progressData.UsingUTC == true)
                    {
                        progressData.UpdateProgress();
                    }
                    ProgressBarVisibility();

                    return true;
                };
            }
            // Started on every focus, whether the timer is new or reused.
            progressUpdateTimer.Start();

            // Passes the entity ID, which is null when there is no entity.
            Singleton<AutoTuneTimeManager>.GetInstance().UpdateAutoTuneTime(MyEntity?.ID);
        }

        /// <summary>
        /// Stops the timer and hides the bar first so that a pending tick cannot show the bar
        /// again. HideMedia runs while isSetMedia is still set so it can mute A/V, and base
        /// OnUnfocused runs last so the hide logic sees the state from before the base class
        /// handles the unfocus.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            //Focused == false
            progressUpdateTimer?.Stop();
            progressBar?.Hide();

            TextTileVisibility(false);
            TextOverflow(false);

            HideMedia(HideMediaReason.Unfocused);
            isSetMedia = false;

            // Recent tiles ask the TV window to update the player asynchronously once focus
            // leaves.
            if (isRecent == true)
            {
                TvWindowView.GetInstance().AsynchronousPlayerUpdate(true);
            }

            // Only for ATSC 3.0 content on the "OSCARS" chipset while the window has focus: the
            // source is deactivated and the shared HomeVideoController flag records it.
            if (isAtsc30 == true && CurrentState.WindowFocused && FSSystemProperty.Chipset == "OSCARS")
            {
                FSLogger.DebugC("", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnUnfocused", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 178);
                Singleton<TVServiceController>.GetInstance().DeactivateSource();
                HomeVideoController.deactivateATSC3_0 = true;
            }

            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Any non-blank ScrollStarted value hides the media and any non-blank ScrollFinished value
        /// shows it again; ScrollStarted is checked first, so if both keys are present only the
        /// hide happens.
        /// </summary>
        public override void UpdateAttribute(JObject json)
        {
            base.UpdateAttribute(json);

            if (!string.IsNullOrWhiteSpace(json["ScrollStarted"]?.ToString()))
            {
                //ScrollStarted
                HideMedia(HideMediaReason.Unfocused);
            }
            else if (!string.IsNullOrWhiteSpace(json["ScrollFinished"]?.ToString()))
            {
                //ScrollFinished
                ShowMedia(ShowMediaReason.UpdateView);
            }
        }

        /// <summary>
        /// All three reasons create the media if needed and detach the video view if it is
        /// attached, then mute according to the reason.
        /// </summary>
        private void HideMedia(HideMediaReason reason)
        {
            FSLogger.InfoC("[%s1] HideMedia - reason=%s2, focused=%s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, FSLogger.GetEnumName(reason), Focused ? "T" : "F", null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "HideMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 200);
            switch (reason)
            {
                case HideMediaReason.Unfocused:
                    if (media == null)
                    {
                        CreateMedia();
                    }
                    if (media.MainContentView != null)
                    {
                        media.HideMainContent();
                        media.MainContentView = null;
                    }

                    // Audio-only playback is muted and the flag is reset no matter the focus;
                    // otherwise muting happens only while focused and shown, A/V when setMedia was
                    // used and audio alone for recent tiles.
                    if (audioOnly)
                    {
                        Singleton<TVServiceController>.GetInstance().MuteAudio(true);
                        audioOnly = false;
                    }
                    else if (Focused && CurrentState.Shown)
                    {
                        if (isSetMedia)
                        {
                            Singleton<TVServiceController>.GetInstance().MuteAV(true);
                        }
                        else if (isRecent)
                        {
                            Singleton<TVServiceController>.GetInstance().MuteAudio(true);
                        }
                    }
                    break;
                case HideMediaReason.UpdateView:
                    if (media == null)
                    {
                        CreateMedia();
                    }
                    if (media.MainContentView != null)
                    {
                        media.HideMainContent();
                        media.MainContentView = null;
                        // A/V is muted only when a video view was actually detached, so a repeated
                        // hide does not mute again.
                        Singleton<TVServiceController>.GetInstance().MuteAV(true);
                    }

                    if (audioOnly)
                    {
                        Singleton<TVServiceController>.GetInstance().MuteAudio(true);
                        audioOnly = false;
                    }
                    // An always-on title mutes audio even when no video view was attached.
                    if (titleShowAttribute == "AlwaysOn")
                    {
                        Singleton<TVServiceController>.GetInstance().MuteAudio(true);
                    }
                    break;
                // Mutes only video; audio and the audioOnly flag are left as they are.
                case HideMediaReason.ClearMedia:
                    if (media == null)
                    {
                        CreateMedia();
                    }

                    if (media.MainContentView != null)
                    {
                        media.HideMainContent();
                        media.MainContentView = null;
                        Singleton<TVServiceController>.GetInstance().MuteVideo(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Empty hook that ShowMedia calls after the video view is attached and A/V is unmuted.
        /// </summary>
        protected virtual void ShowMainContent()
        {
        }

        private void ShowMedia(ShowMediaReason reason)
        {
            // Nothing is shown while locked, unfocused or not shown, or for a recent tile while
            // the recent-app view is up; for example, a focused tile with is_lock true logs and
            // returns.
            if (isLock || !Focused || !CurrentState.Shown ||
                ((CurrentState.ShownWithRecentApp != RecentAppSupportType.None) && isRecent)/* Home key long pressed with NotSupported RecentApp */
                )
            {
                FSLogger.DebugC("Ignore ShowMedia - lock=%s1, focused=%s2, shown=%s3, shownWithRecentApp=%s4, isRecent=%s5", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isLock ? "T" : "F", Focused ? "T" : "F", CurrentState.Shown ? "T" : "F", FSLogger.GetEnumName(CurrentState.ShownWithRecentApp), isRecent ? "T" : "F", 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "ShowMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 277);
                return;
            }

            FSLogger.ErrorC("[%s1] ShowMedia - reason=%s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, FSLogger.GetEnumName(reason), null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "ShowMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 281);
            switch (reason)
            {
                // Unmutes audio without attaching video; setting audioOnly makes the next
                // Unfocused or UpdateView hide mute audio again.
                case ShowMediaReason.AudioOnly:
                    FSLogger.DebugC("Unmute only audio", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "ShowMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 285);
                    Singleton<TVServiceController>.GetInstance().MuteAudio(false);
                    audioOnly = true;
                    break;
                default:
                    if (media == null)
                    {
                        CreateMedia();
                    }

                    // Attaches the TV window's video view only when none is attached; if one is
                    // already attached the call only logs, so repeated shows change nothing.
                    if (media.MainContentView == null)
                    {
                        media.MainContentView = TvWindowView.GetInstance().VideoView() as FluxView;
                        // Passes the current flag and then sets it to true below, so the first
                        // show passes its previous value and every later show passes true.
                        TvWindowView.GetInstance().DisableAutoUpdateVideoGeometry(CurrentState.DisableAutoUpdateVideoGeometry);
                        FSLogger.DebugC("[%s1] ShowMedia 1 - %d1, %d2", media.UnitSizeWidth, media.UnitSizeHeight, 9999999L, 9999999L, 9999999L, label, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "ShowMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 300);

                        // When the media is narrower than the focused tile width, for portrait or
                        // landscape, the work goes to the virtual ShowWithMorphing, which is empty
                        // in this class; otherwise the main content is shown at once.
                        if (media.UnitSizeWidth < GetFocusedWidth())
                        {
                            // Show with Morphing. Needs delay for morphing
                            ShowWithMorphing();
                        }
                        else
                        {
                            media.ShowMainContent();
                        }

                        FSLogger.DebugC("ShowMedia 2 - UnmuteAV", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "ShowMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 309);
                        // A/V is unmuted only after the video view is attached and the content
                        // show has been requested.
                        Singleton<TVServiceController>.GetInstance().MuteAV(false);
                        FSLogger.DebugC("ShowMedia End", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "ShowMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 311);
                        ShowMainContent();
                        CurrentState.DisableAutoUpdateVideoGeometry = true;
                    }
                    else
                    {
                        FSLogger.DebugC("Now show state", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "ShowMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 317);
                    }
                    break;
            }
        }

        /// <summary>
        /// Empty hook used by ShowMedia when the media is narrower than the focused width.
        /// </summary>
        protected virtual void ShowWithMorphing()
        {
        }

        /// <summary>
        /// The base version returns nulls, so UpdateView falls back to the JSON focused_icon and
        /// unfocused_icon and uses no error text.
        /// </summary>
        protected virtual void GetViewDataForSourceState(VideoViewExtension extension, out string focusedIcon, out string unfocusedIcon, out string errorMsg)
        {
            focusedIcon = null;
            unfocusedIcon = null;
            errorMsg = null;
        }

        /// <summary>
        /// A missing extension or a missing is_lock gives false, so the tile counts as unlocked.
        /// </summary>
        protected virtual bool GetLockState(VideoViewExtension extension)
        {
            var isLockTmp = extension?.is_lock == true ? true : false;
            return isLockTmp;
        }

        private void UpdateView(Entity entity)
        {
            using (new CheckTime("[" + label + "] UpdateView"))
            {
                // Saved before parsing so that UpdateMedia can match messages to this entity.
                Id = entity?.ID;

                var uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
                // Null when the JSON has no "extension" key; every later reader uses
                // null-conditional access and falls back to defaults.
                var extension = uiJson["extension"]?.ToObject<VideoViewExtension>();

                // Get View data
                GetViewDataForSourceState(extension, out var focusedIcon, out unfocusedIcon, out var error_msg);
                // Icons from the source-state hook win, and the JSON values are used only when the
                // hook gives null or empty.
                if (string.IsNullOrEmpty(focusedIcon))
                {
                    focusedIcon = uiJson["focused_icon"]?.ToString();
                }
                if (string.IsNullOrEmpty(unfocusedIcon))
                {
                    unfocusedIcon = uiJson["unfocused_icon"]?.ToString();
                }
                // The unfocused icon is replaced by its local path; the focused icon path is only
                // logged here.
                rmInstance.GetLocalPath(entity, focusedIcon, unfocusedIcon, out var focusedIconPath, out unfocusedIcon);
                FSLogger.DebugC("[%s1] focus=%s2, unfocus=%s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, focusedIconPath, unfocusedIcon, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UpdateView", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 361);
                // Runs before the text area is rebuilt, so the title and isRecent it uses still
                // come from the previous update; UpdateTextArea then refreshes them.
                UpdateResource();
                CalculateImageSize(unfocusedIcon);

                var showText = false;
                // Set Text properties
                CheckDummyTVPlusMode(uiJson, extension);
                string title = GetTitle(uiJson, extension);
                if (titleForVI.Text != title)
                {
                    titleForVI.Text = title;
                }
                showText = UpdateTextArea(uiJson, extension, error_msg);

                isLock = GetLockState(extension);
                isAtsc30 = extension?.is_atsc30 == true;

                FSLogger.DebugC("[%s1] isAtsc30 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, isAtsc30 ? "T" : "F", null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UpdateView", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 373);
                FSLogger.DebugC("[%s1] isLock - %s2, newLock - %s3 Focused - %s4", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, isLock ? "T" : "F", extension?.is_lock == true ? "T" : "F", Focused ? "T" : "F", null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UpdateView", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 375);
                FSLogger.DebugC("[%s1] showText - %s2 isSetMedia - %s3 isRecent - %s4", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, showText ? "T" : "F", isSetMedia ? "T" : "F", isRecent ? "T" : "F", null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UpdateView", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 376);

                // Locked or unfocused tiles always hide. An unlocked, focused tile shows media
                // only when setMedia was used and no text is shown; for example, an "AlwaysOn"
                // title makes showText true, so the media is hidden.
                if (isLock || !Focused)
                {
                    // force hide media - callback cycle is StartPlay->UpdateView->CreateMedia(Execute)->UpdateView->(LockChanged)->ShowMedia
                    HideMedia(HideMediaReason.UpdateView);
                }
                else
                {
                    if (isSetMedia && showText == false)
                    {
                        ShowMedia(ShowMediaReason.UpdateView);
                    }
                    else
                    {
                        // In Unlock State, hide media only if setMedia is not used
                        HideMedia(HideMediaReason.UpdateView);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputed on every update: dummy mode needs non-blank tvplus_text, an empty JSON title
        /// and a last service of "vc-service". Entering the mode registers the listener once, and
        /// leaving it unregisters.
        /// </summary>
        private void CheckDummyTVPlusMode(JObject uiJson, VideoViewExtension extension)
        {
            isDummyTVPlusMode = false;
            if (!string.IsNullOrWhiteSpace(extension?.tvplus_text) && string.IsNullOrEmpty(uiJson["title"]?.ToString() ?? string.Empty))
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LAST_SERVICE, out var lastService);
                if (lastService == "vc-service")
                {
                    isDummyTVPlusMode = true;
                }
            }

            if (isDummyTVPlusMode)
            {
                if (registerConfigStrChanged == false)
                {
                    FSLogger.InfoC("RegisterConfig lastService [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isDummyTVPlusMode ? "T" : "F", null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "CheckDummyTVPlusMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 411);
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LAST_SERVICE, this);
                    registerConfigStrChanged = true;
                }
            }
            else
            {
                UnregisterConfigStrChanged();
            }
        }

        /// <summary>
        /// In dummy mode the TV-plus text replaces the JSON title; both paths return an empty
        /// string rather than null.
        /// </summary>
        private string GetTitle(JObject uiJson, VideoViewExtension extension)
        {
            if (isDummyTVPlusMode)
            {
                return extension?.tvplus_text ?? string.Empty;
            }
            return uiJson["title"]?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Dummy mode forces "UnfocusedOnly", so the TV-plus text shows only while the tile is
        /// unfocused.
        /// </summary>
        private string GetTitleShowAttribute(VideoViewExtension extension)
        {
            if (isDummyTVPlusMode)
            {
                return "UnfocusedOnly";
            }
            return extension?.title_display_mode;
        }

        /// <summary>
        /// String form of SetMediaControl: it ignores messages for other IDs and unknown controls,
        /// and treats only audioOnly "1" as audio-only. Unlike SetMediaControl, it writes no
        /// media_control key.
        /// </summary>
        private void UpdateMedia(string compId, string control, string audioOnly)
        {
            FSLogger.DebugC("[%s1] compId: %s2, control: %s3, audio_only: %s4", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, compId, control, audioOnly, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UpdateMedia", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 441);
            if (compId == Id)
            {
                if (control == "setMedia")
                {
                    isSetMedia = true;
                    TextTileVisibility(Focused);
                    ShowMedia(audioOnly == "1" ? ShowMediaReason.AudioOnly : ShowMediaReason.SetMedia);
                }
                else if (control == "clearMedia")
                {
                    HideMedia(HideMediaReason.ClearMedia);
                }
            }
        }

        // return true if showTextView, false if hideTextView
        private bool UpdateTextArea(JObject uiJson, VideoViewExtension extension, string error_msg)
        {
            // These fields feed TextTileVisibility, HideMedia and CreateTitleTextBox, so they are
            // refreshed before any text box is built.
            titleShowAttribute = GetTitleShowAttribute(extension);
            subtitleShowAttribute = extension?.subtitle_display_mode;
            errorMsg = error_msg;
            isRecent = extension?.is_recent == true;

            // don't create text layout
            if (string.IsNullOrEmpty(titleShowAttribute) && string.IsNullOrEmpty(subtitleShowAttribute) && string.IsNullOrEmpty(errorMsg))
            {
                EraseUtil.DisposeAndErase<Layout>(ref textLayout);
                EraseUtil.DisposeAndErase<TextBox>(ref titleTextBox);
                EraseUtil.DisposeAndErase<TextBox>(ref subTitle1TextBox);
                EraseUtil.DisposeAndErase<TextBox>(ref subTitle2TextBox);
                EraseUtil.DisposeAndErase<Layout>(ref subtitle1Layout);
                return false;  // hide
            }

            // Tests for null rather than empty, so an empty-string title mode still creates a
            // title box; the title mode wins over the error, for example a null mode with error
            // "X" gives the text "X".
            if (titleShowAttribute != null || errorMsg != null)
            {
                titleStr = GetTitle(uiJson, extension);
                string title = titleShowAttribute != null ? titleStr : errorMsg;
                CreateTextLayout();
                CreateTitleTextBox(title);
            }
            else
            {
                titleStr = null;
                EraseUtil.DisposeAndErase<TextBox>(ref titleTextBox);
            }

            FSLogger.InfoC("[%s1] title_display_mode : %s2, subtitle_display_mode : %s3, error_msg : %s4, title_str : %s5", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, titleShowAttribute, subtitleShowAttribute, errorMsg, titleStr, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UpdateTextArea", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 486);
            if (subtitleShowAttribute != null)
            {
                string subtitle1 = uiJson["subtitle"]?.ToString() ?? string.Empty;
                string subtitle2 = uiJson["subtitle2"]?.ToString() ?? string.Empty;
                // Boxes are created only when at least one subtitle has text; when both are empty,
                // any boxes already there are kept.
                if (!string.IsNullOrEmpty(subtitle1) || !string.IsNullOrEmpty(subtitle2))
                {
                    CreateTextLayout();
                    CreateSubtitleTextBox(subtitle1, subtitle2);
                }
            }
            else
            {
                EraseUtil.DisposeAndErase<TextBox>(ref subTitle1TextBox);
                EraseUtil.DisposeAndErase<TextBox>(ref subTitle2TextBox);
                EraseUtil.DisposeAndErase<Layout>(ref subtitle1Layout);
            }

            // Lays out the text again after boxes may have been added or disposed, before
            // visibility is decided.
            textLayout?.UpdateLayout();

            return TextTileVisibility(Focused);
        }

        /// <summary>
        /// The layout is created once and added into the media component, then resized to viewSize
        /// and hidden on every call; TextTileVisibility decides when it is shown.
        /// </summary>
        private void CreateTextLayout()
        {
            if (textLayout == null)
            {
                textLayout = new Layout(LayoutTypes.VBox);
                textLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                textLayout.LayoutParam.Align = Aligns.Fill;
                textLayout.LayoutParam.ItemGap = 0;
                media.Add(textLayout);
            }
            textLayout.UnitSize = viewSize;
            textLayout.Hide();
        }

        /// <summary>
        /// Created once at the tile height, then restyled on each call: error text uses
        /// CC_Basic180, weight 500 and size T16 in portrait or T20 in landscape. A title uses
        /// weight 700 for recent tiles and 600 otherwise, with sizes T28 or T20 in portrait and T44
        /// or T24 in landscape.
        /// </summary>
        private void CreateTitleTextBox(string title)
        {
            if (titleTextBox == null)
            {
                titleTextBox = new TextBox("C_TextBoxMultiLine_01")
                {
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    PointSize = Constant.T44,
                    UnitSizeHeight = viewSize.Height,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center
                };
                titleTextBox.InputEnabler["Touch"] = false;
                titleTextBox.InputEnabler["Tap"] = false;
                textLayout.Add(titleTextBox);
            }
            if (errorMsg != null)
            {
                titleTextBox.ThemeTextColorChip = "CC_Basic180";
                titleTextBox.TextWeight = "QuavilorOneUI_500";
                titleTextBox.PointSize = PortraitMode ? Constant.T16 : Constant.T20;
            }
            else
            {
                titleTextBox.ThemeTextColorChip = "CC_Basic1100";
                titleTextBox.TextWeight = isRecent ? "QuavilorOneUI_700" : "QuavilorOneUI_600";
                if(PortraitMode)
                {
                    titleTextBox.PointSize = isRecent ? Constant.T28 : Constant.T20;
                }
                else
                {
                   titleTextBox.PointSize = isRecent ? Constant.T44 : Constant.T24;
                }
            }
            titleTextBox.Text = title;
            // Width leaves the text padding free, for example viewSize.Width minus 4 units in
            // landscape.
            titleTextBox.UnitSizeWidth = viewSize.Width - GetTextPadding();
        }

        /// <summary>
        /// Subtitle2 is added to the text layout before the subtitle1 container, so it comes first
        /// in the vertical box. Each box is created once, and size and text are updated on every
        /// call, with portrait using smaller point sizes.
        /// </summary>
        private void CreateSubtitleTextBox(string subtitle1, string subtitle2)
        {
            if (subTitle2TextBox == null)
            {
                subTitle2TextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    UnitSizeHeight = 7,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    OverflowOption = 4,
                };
                subTitle2TextBox.InputEnabler["Touch"] = false;
                subTitle2TextBox.InputEnabler["Tap"] = false;
                textLayout.Add(subTitle2TextBox);
            }
            subTitle2TextBox.PointSize = PortraitMode ? Constant.T32 : Constant.T36;
            subTitle2TextBox.Text = subtitle2;
            subTitle2TextBox.UnitSizeWidth = viewSize.Width - GetTextPadding();

            if (subtitle1Layout == null)
            {
                subtitle1Layout = new Layout(LayoutTypes.VBox) { UnitSizeHeight = 5 };
                subtitle1Layout.LayoutParam.Align = Aligns.CenterLeft;
                textLayout.Add(subtitle1Layout);
            }
            subtitle1Layout.UnitSizeWidth = viewSize.Width;

            if (subTitle1TextBox == null)
            {
                subTitle1TextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = "CC_Basic180",
                    TextWeight = "QuavilorOneUI_500",
                    PointSize = Constant.T28,
                    UnitSizeHeight = 6,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    OverflowOption = 1,
                }; // title
                subTitle1TextBox.InputEnabler["Touch"] = false;
                subTitle1TextBox.InputEnabler["Tap"] = false;
                subtitle1Layout.Add(subTitle1TextBox);
            }
            // Subtitle1 height switches between 5 units in portrait and 6 in landscape, overriding
            // the value given when it was created.
            subTitle1TextBox.UnitSizeHeight = PortraitMode ? 5 : 6;
            subTitle1TextBox.PointSize = PortraitMode ? Constant.T24 : Constant.T28;
            subTitle1TextBox.Text = subtitle1;
            subTitle1TextBox.UnitSizeWidth = viewSize.Width - GetTextPadding();

            subtitle1Layout.UpdateLayout();   // To extend the marquee text
        }

        // return true if showTextView, false if hideTextView
        private bool TextTileVisibility(bool isFocused)
        {
            if (textLayout == null)
            {
                return false;
            }

            bool showTextView = false;

            if (isFocused)
            {
                if ((errorMsg != null) || (titleShowAttribute == "AlwaysOn"))
                {
                    // The error takes priority over the title text, and CreateTitleTextBox applies
                    // error styling because errorMsg is set.
                    CreateTitleTextBox(errorMsg != null ? errorMsg : titleStr);
                    textLayout.Show();

                    subTitle2TextBox?.Hide();
                    subtitle1Layout?.Hide();

                    showTextView = true;
                }
                else if ((titleShowAttribute == "UnfocusedOnly") ||
                        (subtitleShowAttribute == "UnfocusedOnly"))
                {
                    if (isSetMedia || !isRecent)
                    {
                        textLayout.Hide();
                        showTextView = false;
                    }
                    else
                    {
                        textLayout.Show();
                        showTextView = true;
                    }
                }
            }
            else
            {
                // CreateTitleTextBox chooses its style from errorMsg, so an unfocused always-on
                // title is drawn in error styling whenever an error is also present.
                if (titleShowAttribute == "UnfocusedOnly" || titleShowAttribute == "AlwaysOn")
                {
                    CreateTitleTextBox(titleStr);
                    textLayout.Show();
                    showTextView = true;
                }
                else if (subtitleShowAttribute == "UnfocusedOnly")
                {
                    subTitle2TextBox?.Show();
                    subtitle1Layout?.Show();
                    textLayout.Show();
                    showTextView = true;
                }
                else if (errorMsg != null)
                {
                    textLayout.Hide();
                }
            }

            textLayout.UpdateLayout();
            return showTextView;
        }

        /// <summary>
        /// Horizontal padding in units taken off the text box widths: 2 in portrait and 4 in
        /// landscape.
        /// </summary>
        private int GetTextPadding()
        {
            return PortraitMode ? 2 : 4;
        }

        /// <summary>
        /// The base update runs first, so UpdateView sees the new entity state before re-reading
        /// its UI JSON.
        /// </summary>
        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        protected void UpdateProgress(VideoViewExtension extension)
        {
            // For example, is_progress "1" with both display times set gives true; a missing
            // extension gives false.
            bool isProgress = (extension?.is_progress == "1" && string.IsNullOrEmpty(extension?.display_from) == false
                && string.IsNullOrEmpty(extension?.display_until) == false);
            FSLogger.DebugC("[%s1] isProgress=%s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, label, isProgress ? "T" : "F", null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UpdateProgress", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 690);
            // Writes to the static progress data, so the instance that called last decides what
            // every tile's timer shows.
            progressData.UpdateData(isProgress, extension?.display_from, extension?.display_until, extension?.display_current);
        }

        /// <summary>
        /// Called on each timer tick: the bar appears only while focused, but its value is updated
        /// whenever progress is enabled, and it is hidden as soon as progress is off.
        /// </summary>
        private void ProgressBarVisibility()
        {
            if (progressBar != null)
            {
                if (progressData.ShowProgress == true)
                {
                    if (Focused)
                    {
                        progressBar.Show();
                    }
                    progressBar.CurrentValue = progressData.GetProgress();
                }
                else
                {
                    progressBar.Hide();
                }
            }
        }

        /// <summary>
        /// Executed by VideoPlane Class
        /// </summary>
        /// <param name="control">
        /// Multi Live Carousel control method
        /// </param>
        /// <param name="audioOnly">
        /// Audio only switch
        /// </param>
        public void SetMediaControl(MediaControlType control, bool audioOnly)
        {
            // Records the request as the Vdb custom key "media_control", with the control name and
            // audio_only set to "1" or empty, before marking setMedia and showing the media;
            // clearMedia only hides and records nothing.
            if (control == MediaControlType.setMedia)
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("control", control.ToString());
                data.Add("audio_only", audioOnly ? "1" : "");
                Singleton<Vdb>.GetInstance().SetCustomKey("media_control", data);

                isSetMedia = true;
                // Text visibility is recomputed first because isSetMedia changes the UnfocusedOnly
                // branch of TextTileVisibility.
                TextTileVisibility(Focused);
                ShowMedia(audioOnly ? ShowMediaReason.AudioOnly : ShowMediaReason.SetMedia);
            }
            else if (control == MediaControlType.clearMedia)
            {
                HideMedia(HideMediaReason.ClearMedia);
            }
        }

        /// <summary>
        /// Update loaded view resouces when tiles is focused or unfocused.
        /// </summary>
        internal override void UpdateResource()
        {
            base.UpdateResource();
            // Needs media to exist, because the thumbnail is looked up in it directly.
            if (isIBoxSynchronousLoading)
            {
                ImageBox icon = media.GetElement("ThumbnailImage") as ImageBox;
                if (icon != null)
                {
                    icon.SynchronousLoading = false;
                    isIBoxSynchronousLoading = false;
                }
            }

            if (isRecent && CurrentState.IsColdBoot)
            {
                ImageBox icon = media.GetElement("ThumbnailImage") as ImageBox;
                if (icon != null)
                {
                    icon.SynchronousLoading = true;
                    isIBoxSynchronousLoading = true;
                }
            }

            if (isDummy)
            {
                if (media?.AlternativeResourceURL != null)
                {
                    media.AlternativeResourceURL = null;
                }
                if (titleTextBox != null)
                {
                    titleTextBox.Text = "";
                }
            }
            else
            {
                // Assigns only on change, so an unchanged icon path is not set again.
                if (media != null && media.AlternativeResourceURL != unfocusedIcon)
                {
                    media.AlternativeResourceURL = unfocusedIcon;
                }
                if (titleTextBox != null && titleTextBox.Text != titleStr)
                {
                    titleTextBox.Text = titleStr;
                }
                TextTileVisibility(Focused);
            }
        }

        /// <summary>
        /// Focused width used by ShowMedia to choose morphing, picked by orientation from the GUI
        /// defaults.
        /// </summary>
        protected int GetFocusedWidth()
        {
            return PortraitMode ? VPGUIDef.DEFAULT_ONNOW_TILE_WIDTH_PORTRAIT : VPGUIDef.DEFAULT_ONNOW_TILE_WIDTH;
        }

        public override string Doxygen() { return DOXYGEN; }

        /// <summary>
        /// Does nothing unless registered, so Destroy and CheckDummyTVPlusMode can call it
        /// repeatedly.
        /// </summary>
        private void UnregisterConfigStrChanged()
        {
            if (registerConfigStrChanged)
            {
                FSLogger.InfoC("UnregisterConfig lastService [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isDummyTVPlusMode ? "T" : "F", null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "UnregisterConfigStrChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 835);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LAST_SERVICE, this);
                registerConfigStrChanged = false;
            }
        }

        /// <summary>
        /// Acts on any LAST_SERVICE change while in dummy mode: it blanks the title text and clears
        /// the title mode so later visibility checks ignore the title, then unregisters, so it acts
        /// only once per registration even when no title box exists.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.LAST_SERVICE)
            {
                if (isDummyTVPlusMode)
                {
                    if (titleTextBox != null)
                    {
                        FSLogger.InfoC("lastService[%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, changedValue, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnChange", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/ViewPluginFullHomeTiles/ViewPluginFullHomeTiles/VPVideoView.cs", 849);
                        // Display default thumbnail and blank to text view.
                        titleStr = string.Empty;
                        titleShowAttribute = null;
                        titleTextBox.Text = string.Empty;
                        titleTextBox.UpdateLayout();
                    }
                    UnregisterConfigStrChanged();
                }
            }
        }
    }
}
