/*
 * Shows content as an image tile and can play a trailer video over it. UpdateView reads the
 * entity's UI JSON extension to get the video URL, the hover flag, the hover delay, the playback
 * window and the notification interval, and stores KPI data in a static dictionary keyed by URL.
 * When hover is on, OnFocused starts a NUI timer. Its tick checks the time window and calls
 * PlayVideo, which binds the URL (creating or removing the FSVideoView) and then runs
 * StartVideoPlay. Separate cancellation token sources for play, pause and stop let a newer request
 * cancel an older awaited one. OnUnfocused, Destroy and playback completion stop the timer and
 * either stop the player or dispose the view.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;

using ContentsBrowser.Common;

using Tizen.Applications;
using Tizen.Multimedia;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;

using Timer = Tizen.NUI.Timer;

#pragma warning disable 0414
namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Adds hover-triggered video playback to the image tile, drawing the video and a focus inner
    /// line on the ImageBackground the base class provides.
    /// </summary>
    internal class VPContentVideoView : VPContentImageView
    {
        public static readonly string CLASS_ID = "VPContentVideoView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Content Video in Contents Browser.";

        /// <summary>
        /// Counter shared by all instances. Each constructor increments it, so every tile gets a
        /// distinct label for logs and for its FSVideoView.
        /// </summary>
        private static int baseLabel = 0;
        private readonly int label;

        /// <summary>
        /// Set in the constructor when ViewPluginBase exposes a FocusLine property, found by
        /// reflection. It chooses the video resize policy and whether an inner line is drawn at
        /// all.
        /// </summary>
        private bool isSupportFocusLine = false;
        private ImageBox innerLineImageBox = null;

        private FSVideoView videoView = null;
        /// <summary>
        /// Cancels an in-flight Prepare. StartVideoPlay compares its current token after a
        /// cancellation to decide whether to stop the player.
        /// </summary>
        private CancellationTokenSource playVideoCts = null;
        /// <summary>
        /// Only used while resuming a paused player: it cancels that path's 1000 ms delay and is
        /// cleared once the resume finishes.
        /// </summary>
        private CancellationTokenSource stopVideoCts = null;
        private CancellationTokenSource pauseVideoCts = null;
        string videoUrl = null;
        private bool onHover = false;
        private Timer playVideoTimer = null;
        /// <summary>
        /// Focus delay in milliseconds before the timer tick may start playback. UpdateView never
        /// lets it go below 1000.
        /// </summary>
        private uint hoverTime = 1000; // 1 sec
        private bool playAudio = false;
        /// <summary>
        /// Shared by all instances and keyed by video URL. TryAdd keeps the first entry stored for
        /// a URL, so later updates with the same URL do not replace it.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> kpiDataStorage = new Dictionary<string,Dictionary<string,string>>(); // Update kpi data when mainview creates entity. // Store kpi data and send/erase when performed the action
        public Dictionary<string, string> kpiData = null;
        /// <summary>
        /// Unix-second strings from the extension. They are only parsed when the timer ticks.
        /// </summary>
        private string startTime = "";
        private string endTime = "";
        /// <summary>
        /// Passed to FSVideoView.Prepare. It stays 0 until an extension supplies a value, and is
        /// then at least 1000.
        /// </summary>
        private uint notiInterval = 0;

        /** @brief Constructor */
        public VPContentVideoView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.InfoC("[CBHome] VPContentVideoView Constructor");

            using (new CheckTime("Create VPContentVideoView"))
            {
                // The first tile created gets label 1, the next 2, and so on.
                label = ++baseLabel;

                // Focus2.0
                if (typeof(ViewPluginBase).GetProperty("FocusLine") != null)
                {
                    isSupportFocusLine = true;
                }
            }
        }

        /**
        * @brief Create New instance
        *
        * @param[in] instanceId Instance ID of View.
        *
        * @return Returns instance of VPContentVideoView
        */
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC("[CBHome] Alloc : %s1 - %s2", instanceId, CLASS_ID);
            return new VPContentVideoView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Checks the playback window and starts playback at most once per timer start. Example:
        /// with start "100" and end "200", a current time of 150 plays, while 100 or 200 does not
        /// because both bounds are exclusive. A string that fails to parse leaves 0, which also
        /// blocks playback.
        /// </summary>
        private bool PlayVideoTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.InfoC("[CBHome] [%d1] PlayVideoTimerTick", label);
            try
            {
                if (string.IsNullOrEmpty(startTime) || string.IsNullOrEmpty(endTime))
                {
                    FSLogger.InfoC("[CBHome] startTime or endTime null");
                    return false;
                }
                var currentTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                long.TryParse(startTime, NumberStyles.Any, CultureInfo.InvariantCulture, out long from);
                long.TryParse(endTime, NumberStyles.Any, CultureInfo.InvariantCulture, out long until);
                FSLogger.InfoC($"[CBHome] currentTime({currentTime}) - from({from}) - until({until})");
                if (from == 0 || until == 0 || currentTime <= from || currentTime >= until)
                {
                    FSLogger.InfoC("[CBHome] Time is not reached or over. do not play trailler");
                    return false;
                }
                // The task is discarded, so the catch below only sees exceptions raised before
                // PlayVideo first awaits.
                var _ = PlayVideo();
            }
            catch (Exception e2)
            {
                FSLogger.ErrorC($"[CBHome] error is: {e2.Message}");
            }
            return false; // Prevent auto repeat by issue in NUI Timer.
        }

        /// <summary>
        /// Binds the URL first, because binding may create, keep or remove the video view. Playback
        /// starts only if a view remains.
        /// </summary>
        private async Task PlayVideo()
        {
            FSLogger.InfoC($"[CBHome] [{label}] PlayVideo (videoView:{(videoView != null ? "VALID" : "NULL")}), url={videoUrl}");

            await BindVideoUrl();

            if (videoView != null)
            {
                await StartVideoPlay();
            }

            FSLogger.InfoC($"[CBHome] [{label}] PlayVideo End");
        }

        /// <summary>
        /// Creates the view once and reuses it. It adds the view to ImageBackground and raises it
        /// above the image, then raises the inner line above the video so the focus line stays
        /// visible.
        /// </summary>
        private void CreateVideoViewIfNotExists()
        {
            FSLogger.InfoC($"[CBHome] [{label}] CreateVideoViewIfNotExists");

            if (videoView == null)
            {
                videoView = new FSVideoView(label);
                videoView.PlayBackCompleted += OnVideoPlayCompleted;

                if (isSupportFocusLine == true)
                {
                    videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
                    videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
                }
                else
                {
                    videoView.WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent;
                    videoView.HeightResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent;   
                }
                ImageBackground.Add(videoView);
                videoView.RaiseToTop();

                if (innerLineImageBox == null)
                {
                    CreateInnerLineImageBox();
                }
                innerLineImageBox?.RaiseToTop();
            }
        }

        /// <summary>
        /// The field is cleared before cancelling and disposing. A StartVideoPlay still awaiting
        /// then sees a null view and returns, and the cleared playVideoCts routes its cancellation
        /// to the branch that does not call stop.
        /// </summary>
        private void RemoveVideoViewIfExists()
        {
            FSLogger.InfoC($"[CBHome] [{label}] RemoveVideoViewIfExists");

            var oldVideoView = videoView;
            videoView = null;

            playVideoCts?.Cancel();
            playVideoCts = null;

            if (oldVideoView != null)
            {
                oldVideoView.PlayBackCompleted -= OnVideoPlayCompleted;
                VPTileView.DisposeAndErase(ref oldVideoView);
            }
        }

        /// <summary>
        /// Setting the same URL again is skipped. A null URL with no view also matches here and
        /// returns. A blank URL removes any existing view. Otherwise a view is created when needed
        /// and given the URL.
        /// </summary>
        private async Task BindVideoUrl()
        {
            FSLogger.InfoC($"[CBHome] [{label}] BindVideoUrl");

            if (videoUrl == videoView?.VideoUrl)
            {
                FSLogger.InfoC($"[CBHome] [{label}] same video url - {videoUrl}");
                return;
            }

            if (string.IsNullOrWhiteSpace(videoUrl))
            {
                RemoveVideoViewIfExists();
                FSLogger.InfoC($"[CBHome] [{label}] videoUrl is null");
                return;
            }

            CreateVideoViewIfNotExists();

            await videoView.SetVideoUrl(videoUrl);
        }

        /// <summary>
        /// Event handler from the video view. On completion it stops the player through
        /// PauseVideoPlay.
        /// </summary>
        private async void OnVideoPlayCompleted()
        {
            FSLogger.InfoC($"[CBHome] [{label}] OnVideoPlayCompleted");

            if (videoView != null)
            {
                await PauseVideoPlay();
            }
        }

        /// <summary>
        /// Starts fresh playback or resumes a paused player. A fresh start cancels any earlier play
        /// and takes a new play token. A resume keeps the current play token and adds a new pause
        /// token. Either path cancels a pending stop.
        /// </summary>
        private async Task StartVideoPlay()
        {
            FSLogger.InfoC($"[CBHome] [{label}] StartVideoPlay");
            if (videoView == null || string.IsNullOrWhiteSpace(videoView.VideoUrl))
            {
                FSLogger.ErrorC($"[CBHome] [{label}] videoView has been removed, no need try preparing now");
                return;
            }

            // Read before any awaits, so the branch choice matches the player's state at the time
            // of the call.
            var resume = videoView.GetPlayerState() == PlayerState.Paused;

            pauseVideoCts?.Cancel();
            if (resume == false)
            {
                pauseVideoCts = null;
                playVideoCts?.Cancel();
                playVideoCts = new CancellationTokenSource();
            }
            else
            {
                pauseVideoCts = new CancellationTokenSource();
            }
            stopVideoCts?.Cancel();
            stopVideoCts = null;


            // Captured so the cancellation handling below can tell whether playVideoCts still
            // belongs to this call.
            CancellationToken cancellationToken = playVideoCts.Token;
            bool cancelled = false;

#pragma warning disable CS0168 // Suppresses 'OperationCanceledException' unused exception warning below.
            try
            {
                // A resume waits at least 1000 ms, cancellable through the pause token. A fresh
                // play waits only 10 ms.
                var awaitVideo = resume ?
                    Task.Delay(1000, pauseVideoCts.Token) :
                    Task.Delay(10, cancellationToken);

                var awaitVideo2 = videoView.AwaitPrepareIfNeeded();

                await Task.WhenAny(
                    awaitVideo,
                    awaitVideo2);
                // Waits for AwaitPrepareIfNeeded to finish, whichever of the two tasks completed
                // first.
                await awaitVideo2;

                // The view may have been removed by unfocus or Destroy during the awaits above.
                if (videoView == null)
                {
                    FSLogger.ErrorC($"[CBHome] [{label}] videoView has been removed, no need try preparing now");
                    return;
                }

                var awaitVideo1 = videoView.Prepare(cancellationToken, notiInterval);

                // Both tasks must finish. A cancelled delay or prepare throws
                // OperationCanceledException (TaskCanceledException derives from it), which is
                // caught below.
                await Task.WhenAll(
                    awaitVideo1,
                    awaitVideo);
                pauseVideoCts = null;
            }
            catch (OperationCanceledException)
            {
                cancelled = true;
            }
            // Chooses how to handle a cancellation. A cancelled resume is only logged. If
            // playVideoCts still holds this call's token, the cancel came without a newer play
            // (PauseVideoPlay cancels but does not replace it), so the player is stopped.
            // Otherwise a newer play or a removal has replaced it.
            if (cancelled == false) ;
            else if (resume == true)
            {
                // Do not cancel 'Resume' even if recived 'Play' request.
                FSLogger.ErrorC($"[CBHome] [{label}] Player is paused and not restarted.");
            }
            else if (playVideoCts?.Token == cancellationToken)
            {
                FSLogger.ErrorC($"[CBHome] [{label}] Cancelled previous Play.");

                // issue 272774 recovery code
                await InvokeCancelableStop();
            }
            else
            {
                // Should not reach here. 'Play'/'Stop' should be called paired.
                FSLogger.ErrorC($"[CBHome] [{label}] Player another video, but not stop previous one.");
            }
#pragma warning restore CS0168

            FSLogger.InfoC($"[CBHome] [{label}] StartVideoPlay End");
        }

        /// <summary>
        /// Cancels any in-flight play and the pending hover timer, then stops the player.
        /// </summary>
        private async Task PauseVideoPlay()
        {
            FSLogger.InfoC("[CBHome] PauseVideoPlay");
            playVideoCts?.Cancel();
            playVideoTimer?.Stop();
            await InvokeCancelableStop();
        }

        /// <summary>
        /// Each call cancels the previous stop and gets a fresh token, so only the latest stop runs
        /// to completion. A cancelled stop is logged rather than rethrown.
        /// </summary>
        private async Task InvokeCancelableStop()
        {
            FSLogger.InfoC($"[CBHome] [{label}] InvokeCancelableStop");

            if (videoView == null)
            {
                FSLogger.ErrorC($"[CBHome] [{label}] videoView is null");
                return;
            }

            stopVideoCts?.Cancel();
            stopVideoCts = new CancellationTokenSource();

            try
            {
                await videoView.Stop(stopVideoCts.Token);
            }
            catch (OperationCanceledException)
            {
                FSLogger.ErrorC($"[CBHome] [{label}] Cancelled previous Stop");
            }
        }

        /// <summary>
        /// The base is created first, so ImageBackground and the other base members exist before
        /// UpdateView reads the entity.
        /// </summary>
        public override void Create(FluxView myView, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.InfoC($"[CBHome] Create {ClassID} - {InstanceID}");

            base.Create(myView, entity);

            using (new CheckTime("Create ContentImageView"))
            {
                UpdateView(entity);
            }
        }

        /// <summary>
        /// Stops and disposes the timer before removing the view, so no tick can start playback on
        /// a view that is being torn down.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.InfoC($"[CBHome] [{label}] Destroy");

            if (playVideoTimer != null)
            {
                playVideoTimer.Stop();
                playVideoTimer.Dispose();
                playVideoTimer = null;
            }
            DestoryInnerLineImageBox();
            RemoveVideoViewIfExists();
            base.Destroy();
        }

        private void DestoryInnerLineImageBox()
        {
            EraseUtil.DisposeAndErase(ref innerLineImageBox);
        }

        /// <summary>
        /// Only when hover playback is enabled and the video is not already playing. The timer is
        /// created once, keeps its first interval, and is restarted on each focus.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.InfoC($"[CBHome] OnFocused {ClassID} - {InstanceID}");
            UpdateInnerLine(true);
            base.OnFocused(notifyEvent);
            if (onHover && !IsVideoPlaying())
            {
                if (playVideoTimer == null)
                {
                    playVideoTimer = new Timer(hoverTime);
                    playVideoTimer.Tick += PlayVideoTimerTick;
                }
                playVideoTimer.Start();
            }
        }

        /// <summary>
        /// Unfocus with hover enabled stops the pending timer and disposes the view. The next focus
        /// binds the URL again from scratch.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.InfoC($"[CBHome] OnUnfocused {ClassID} - {InstanceID}");
            UpdateInnerLine(false);
            base.OnUnfocused(selected, notifyEvent);
            if (onHover)
            {
                playVideoTimer?.Stop();
                RemoveVideoViewIfExists();
            }
        }

        /// <summary>
        /// JSON shape of the UI extension. The property names match the JSON keys, and every value
        /// arrives as a string.
        /// </summary>
        internal class ContentVideoViewUiExtension
        {
            public string videoUrl { get; set; }
            public string on_hover { get; set; }
            public string audio_on { get; set; }
            public string video_playback_noti_interval { get; set; }
            public string hover_time { get; set; }
            public string start_time { get; set; }
            public string end_time { get; set; }
        }

        /// <summary>
        /// Re-reads the extension on every Create and Update. It returns early without touching the
        /// fields when the UI JSON does not parse to an object.
        /// </summary>
        public void UpdateView(Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            using (new CheckTime("BindData ContentImageView"))
            {
                // METADATA
                var uiJson = JsonMapper.ToObject(entity?.CurrentElement?.UIJson);

                if (uiJson == null)
                {
                    FSLogger.ErrorC($"[CBHome] uiJson is null");
                    return;
                }
                FSLogger.InfoC($"[CBHome] uiJson: {uiJson}");

                // EXTENSION
                var uiExtension = uiJson["extension"]?.ToObject<ContentVideoViewUiExtension>();

                // A missing extension sets the times and the URL to null, which blocks playback at
                // the timer tick.
                startTime = uiExtension?.start_time;
                endTime = uiExtension?.end_time;
                FSLogger.InfoC($"[CBHome] starttime({startTime}), endTime({endTime})");
                
                videoUrl = uiExtension?.videoUrl;
                // Only the exact string "1" enables hover. Only "true" enables audio.
                onHover = uiExtension?.on_hover == "1";
                playAudio = uiExtension?.audio_on == "true";

                // A missing hover_time gives 1000. "500" is raised to 1000 and "2500" is kept.
                // This parse is outside the try below, so a non-numeric value throws out of
                // UpdateView.
                hoverTime = uint.Parse(uiExtension?.hover_time ?? "1000", CultureInfo.InvariantCulture);
                if (hoverTime < 1000)
                {
                    hoverTime = 1000;
                }
                // When the key is absent, the previous interval is kept.
                if (uiExtension?.video_playback_noti_interval != null)
                {
                    notiInterval = uint.Parse(uiExtension.video_playback_noti_interval, CultureInfo.InvariantCulture);
                    if (notiInterval < 1000)
                    {
                        notiInterval = 1000;
                    }
                }
                FSLogger.InfoC($"[CBHome] onHover={{{(onHover ? "TRUE" : "FALSE")}}}, audio={{{(playAudio ? "TRUE" : "FALSE")}}}, hoverTime={{{hoverTime}}}, notiInterval={{{notiInterval}}}");

                // KPI data
                try
                {
                    // A new dictionary is built on each update. The keys are always present and
                    // hold empty strings when the source field is missing.
                    kpiData = new Dictionary<string, string>();
                    kpiData["pp"] = "";
                    kpiData["cp"] = "CBHome";
                    kpiData["group_title"] = uiJson.ContainsKey("title") ? uiJson["title"]?.ToString() : "";
                    FSLogger.InfoC($"[CBHome] group_title: {kpiData["group_title"]}");
                    if (uiJson.ContainsKey("content_detail"))
                    {
                        kpiData["group_pos"] = uiJson["content_detail"].ContainsKey("category_position") ? uiJson["content_detail"]["category_position"]?.ToString() : "";
                        kpiData["group_tag"] = uiJson["content_detail"].ContainsKey("row_identifier") ? uiJson["content_detail"]["row_identifier"]?.ToString() : "";
                        kpiData["entity_id"] = uiJson["content_detail"].ContainsKey("program_id") ? uiJson["content_detail"]["program_id"]?.ToString() : "";
                        // Rewrites separators, for example "a=1;b=2" becomes "a:1,b:2".
                        kpiData["track_info"] = uiJson["content_detail"].ContainsKey("track_id") ? uiJson["content_detail"]["track_id"]?.ToString().Replace(";", ",").Replace("=", ":") : "";
                        // Strips parentheses, for example "(3)" becomes "3".
                        kpiData["entity_pos"] = uiJson["content_detail"].ContainsKey("contents_position") ? uiJson["content_detail"]["contents_position"]?.ToString().Replace("(", "").Replace(")", "") : "";
                    }
                    else
                    {
                        kpiData["group_pos"] = "";
                        kpiData["group_tag"] = "";
                        kpiData["entity_id"] = "";
                        kpiData["track_info"] = "";
                        kpiData["entity_pos"] = "";
                    }
                    kpiData["action_info"] = "play:" + videoUrl;
                    // A null videoUrl makes TryAdd throw ArgumentNullException, which the catch
                    // below logs.
                    kpiDataStorage.TryAdd(videoUrl, kpiData);

                    var memory = GC.GetTotalMemory(false);
                    FSLogger.DebugC("[CBHome] memory = %d1", memory);
                    return;
                }
                catch(Exception e)
                {
                    FSLogger.InfoC("[CBHome] " + e.Message);
                }
            }
        }

        /// <summary>
        /// Does nothing unless FocusLine support was detected and no box exists yet. It starts at
        /// the base's unfocused size, fills the parent's width and sits on top of ImageBackground.
        /// </summary>
        private void CreateInnerLineImageBox()
        {
            FSLogger.InfoC($"[CBHome] isSupportFocusLine {(isSupportFocusLine ? "TRUE" : "FALSE")}");

            if (innerLineImageBox == null && isSupportFocusLine == true)
            {
                FSLogger.InfoC($"[CBHome]");

                innerLineImageBox = new ImageBox();
                innerLineImageBox.Name = "innerLine";
                innerLineImageBox.UnitSize = unfocusedUnitSize;
                innerLineImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                ImageBackground.Add(innerLineImageBox);
                innerLineImageBox.UpdateLayout();
                innerLineImageBox.RaiseToTop();
                ImageBackground.UpdateLayout();
            }
        }

        /// <summary>
        /// In high contrast, the box is kept and toggled between the focused and unfocused images.
        /// Otherwise unfocus disposes it and the next focus recreates it.
        /// </summary>
        private void UpdateInnerLine(bool focus)
        {
            FSLogger.InfoC($"[CBHome] focus: {(focus ? "TRUE" : "FALSE")}, isSupportFocusLine: {(isSupportFocusLine ? "TRUE" : "FALSE")}");

            if (isSupportFocusLine == false)
            {
                return;
            }
            try
            {
                CreateInnerLineImageBox();
                if (innerLineImageBox == null)
                {
                    return;
                }

                if (SystemProperty.Instance.HighContrast == true)
                {
                    FSLogger.InfoC($"[CBHome] HighContrast");

                    if (focus == true)
                    {
                        innerLineImageBox.ResourceUrl = VPGUIDef.FOCUSED_INNERLINE;
                        innerLineImageBox.Show();
                    }
                    else
                    {
                        innerLineImageBox.ResourceUrl = VPGUIDef.UNFOCUSED_INNERLINE;
                        innerLineImageBox.Hide();
                    }

                    innerLineImageBox.UpdateLayout();
                    innerLineImageBox.RaiseToTop();
                }
                else
                {
                    FSLogger.InfoC($"[CBHome] !HighContrast, focus:{(focus ? "TRUE" : "FALSE")}");

                    if (focus == true)
                    {
                        innerLineImageBox.ResourceUrl = VPGUIDef.FOCUSED_RECT_INNERLINE;
                        innerLineImageBox.Show();
                    }
                    else
                    {
                        DestoryInnerLineImageBox();
                    }                    
                }
            }
            catch (Exception e)
            {
                FSLogger.InfoC($"[CBHome] Exception - {e.Message}");
            }
        }

        /// <summary>
        /// Copies the field first, so a concurrent removal cannot null it between the check and the
        /// call. With no view, the result is false.
        /// </summary>
        private bool IsVideoPlaying()
        {
            var view = videoView;
            return view?.GetPlayerState() == PlayerState.Playing;
        }

        /// <summary>
        /// The base updates first, then this tile re-reads the URL, the timing values and the KPI
        /// data from the new entity.
        /// </summary>
        public override void Update(Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            FSLogger.InfoC($"[CBHome] Update {ClassID} - {InstanceID}");
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Returns the static description string declared above.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
