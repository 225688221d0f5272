/*
 * Plays local video files on the TV window through one shared Tizen TV player, muted with audio
 * deactivated, looping, and drawn into a centred region sized and rotated for the screen
 * orientation. Initialize must run first: it reads the OSD size and creates the player that
 * SetupPlayer, PlayVideo and StopVideo use. PlayVideo and StopVideo both hold a named mutex while
 * they drive the player. PlayVideo records a PlayContentInfo only after a successful start. The
 * query methods and PlayCurrentContentAgain read that record, and it is cleared whenever playback
 * starts over or stops.
 */
using System;
using System.IO;
using System.Threading;
using EzcalApp.Configs;
using static EzcalApp.Configs.Enums;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Service.Rotator;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using _Rectangle = Tizen.Multimedia.Rectangle;
using _Rotation = Tizen.Multimedia.Rotation;

namespace EzcalApp.Service.Multimedia
{
    internal class MultimediaManager : Singleton<MultimediaManager>
    {
        /// <summary>
        /// A named system mutex created unowned. Mutex ownership belongs to a thread, so each
        /// WaitOne must be paired with ReleaseMutex on the same thread; every return path in
        /// PlayVideo and StopVideo releases it exactly once.
        /// </summary>
        private static Mutex mutex = new Mutex(false, "mutexMutimedia");
        private int osdWidth;
        private int osdHeight;
        /// <summary>
        /// Area factor for the display region, set by PlayVideo just before SetupPlayer reads it.
        /// </summary>
        private double Scale = 1.0;

        public Tizen.TV.Multimedia.Player videoPlayer;
        /// <summary>
        /// Holds the last video that started successfully; null while nothing is playing or after a
        /// failed attempt.
        /// </summary>
        public PlayContentInfo CurPlayContentInfo;
        public MultimediaManager()
        {
            FSLogger.Error("MultimediaManager created");
        }

        private void DisposeVideoPlayer()
        {
            FSLogger.Error("DisposeVideoPlayer");
        }

        public void Initialize()
        {

            FSLogger.Error("Initialize");
            CurPlayContentInfo = null;
            // SetupPlayer sizes its region from these values, so they must be read before the
            // first PlayVideo.
            osdWidth = BasicInfoManager.GetInstance().BasicInfo.fmsInfo.osdWidth;
            osdHeight = BasicInfoManager.GetInstance().BasicInfo.fmsInfo.osdHeight;

            // Brings a previous player out of Playing, Paused or Ready before the field is
            // replaced with a new instance.
            if (videoPlayer != null && videoPlayer.State != PlayerState.Idle)
            {
                if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    videoPlayer.Stop();
                }

                if (videoPlayer.State == PlayerState.Ready || videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    videoPlayer.Unprepare();
                }
                FSLogger.Error("Stop Video");
            }

            videoPlayer = new Tizen.TV.Multimedia.Player
            {
                Display = new Display(Window.Instance),
            };

            // Lets the first frame appear while preparing, not only after Start.
            videoPlayer.DisplaySettings.SetVisibleAtPreparing(true);
            videoPlayer.IsLooping = true;
            videoPlayer.Muted = true;
            videoPlayer.StreamControl.Audio.Deactivate();
        }

        public void Dispose()
        {
            if (videoPlayer == null)
            {
                return;
            }

            FSLogger.Error("Dispose");
            StopVideo();
            videoPlayer?.Dispose();
            videoPlayer = null;
        }

        public void PlayCurrentContentAgain()
        {
            // The saved values are passed as arguments before PlayVideo clears CurPlayContentInfo,
            // so clearing it does not lose them.
            if (CurPlayContentInfo != null)
            {
                PlayVideo(CurPlayContentInfo.uri, CurPlayContentInfo.scale, CurPlayContentInfo.useAlternativeResource, CurPlayContentInfo.isRolling);
            }
        }

        public string GetCurrentUri()
        {
            if (CurPlayContentInfo == null)
            {
                return null;
            }

            return CurPlayContentInfo.uri;
        }

        public bool IsShownCompleteMovie()
        {
            if (CurPlayContentInfo == null)
            {
                return false;
            }

            // String.Contains is ordinal and case-sensitive, so "Complete" would not match.
            if (CurPlayContentInfo.uri.Contains("complete"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With no containStr, returns true whenever any video is recorded. With containStr, the
        /// recorded uri must contain it and the recorded scale must equal the given one exactly, as
        /// a double comparison.
        /// </summary>
        public bool IsShowVideo(string containStr = null, double scale = 1.0)
        {
            if (CurPlayContentInfo == null || CurPlayContentInfo.uri == null)
            {
                return false;
            }

            //Only main view is check scale
            if (containStr != null)
            {
                if (!CurPlayContentInfo.uri.Contains(containStr)|| CurPlayContentInfo.scale != scale)
                {
                    return false;
                }
            }

            return true;
        }


        public void SetupPlayer()
        {
            FSLogger.Error("SetupPlayer");
            // 서비스 중에 보여지는 반복 영상은 무한 반복 재생 해야함.
            videoPlayer.IsLooping = true;
            videoPlayer.Muted = true;
            videoPlayer.StreamControl.Audio.Deactivate();

            // Scale multiplies the region's area, so each side uses its square root. For example,
            // a 1920x1080 OSD with Scale 0.25 gives sides multiplied by 0.5, a 960x540 region at
            // (480, 270).
            if (RotatorManager.GetInstance().IsLandscape()) //Landscape
            {
                int roiWidth = CommonHelper.DoubleToInt32(osdWidth * Math.Sqrt(Scale));
                int roiHeight = CommonHelper.DoubleToInt32(osdHeight * Math.Sqrt(Scale));
                videoPlayer.DisplaySettings.SetRoi(new _Rectangle((osdWidth - roiWidth) / 2, (osdHeight - roiHeight) / 2, roiWidth, roiHeight));
                videoPlayer.DisplaySettings.Rotation = _Rotation.Rotate0;
            }
            else //Portrait
            {
                // In portrait the OSD sides are swapped before scaling. With the same 1920x1080
                // OSD and Scale 0.25, this gives a 540x960 region at (270, 480).
                int roiWidth = CommonHelper.DoubleToInt32(osdHeight * Math.Sqrt(Scale));
                int roiHeight = CommonHelper.DoubleToInt32(osdWidth * Math.Sqrt(Scale));
                videoPlayer.DisplaySettings.SetRoi(new _Rectangle((osdHeight - roiWidth) / 2, (osdWidth - roiHeight) / 2, roiWidth, roiHeight));

                FSLogger.Error(string.Format("CurrentRotationStatus: {0}", RotatorManager.GetInstance().CurrentRotationStatus));
                // Any status other than PORTRAIT_REVERSED falls back to Rotate90.
                switch (RotatorManager.GetInstance().CurrentRotationStatus)
                {
                    case ROTATION_STATUS.PORTRAIT: videoPlayer.DisplaySettings.Rotation = _Rotation.Rotate90; break; //옆으로 누우면서 카메라가 오른쪽을 바라볼 때
                    case ROTATION_STATUS.PORTRAIT_REVERSED: videoPlayer.DisplaySettings.Rotation = _Rotation.Rotate270; break;
                    default: videoPlayer.DisplaySettings.Rotation = _Rotation.Rotate90; break;
                }

            }
            // The region set above only takes effect in Roi display mode.
            videoPlayer.DisplaySettings.Mode = PlayerDisplayMode.Roi;
        }

        public void PlayVideo(string uri, double scale = 1.0, bool useAlternativeResource = false, bool isRolling = false)
        {
            string filePath = uri; 
            mutex.WaitOne();
            FSLogger.Error("PlayVideo");

            // Cleared at the start, so any early return or failure leaves no recorded video.
            CurPlayContentInfo = null;

            if (videoPlayer == null)
            {
                FSLogger.Error(string.Format("videoPlayer is null. Skip play video. filePath: {0}, isRolling: {1}", filePath, isRolling));
                mutex.ReleaseMutex();
                return;
            }

            FSLogger.Error(string.Format("useAlternativeResource: {0}, filePath: {1}, isRolling: {2})", useAlternativeResource, filePath, isRolling));

            // Only local paths that exist are played; uri is used directly as a file path.
            if (!File.Exists(filePath))
            {
                FSLogger.Exception(new Exception("File is not exist. filePath: " + filePath));
                mutex.ReleaseMutex();
                return;
            }

            using (new CheckTime("PlayVideo checkTime"))
            {
                try
                {
                    FSLogger.Error(string.Format("Try play video. State: {0}", videoPlayer.State));
                    // Stop and Unprepare must come in this order to bring the player back to Idle.
                    // Source, region and resource settings below are applied only from Idle.
                    if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                    {
                        FSLogger.Error("Stop. url: " + uri);
                        videoPlayer.Stop();
                    }

                    if (videoPlayer.State == PlayerState.Ready || videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                    {
                        FSLogger.Error("Unprepare. url: " + uri);
                        videoPlayer.Unprepare();
                    }

                    FSLogger.Error(string.Format("before PrepareAsync. State: {0}, url: {1}", videoPlayer.State, uri));
                    // Preparing
                    if (videoPlayer.State == PlayerState.Idle)
                    {
                        var prepareTryCnt = 0;
                        FSLogger.Error(string.Format("SetupPlayer. prepareTryCnt: {0}, url: {1}", prepareTryCnt, uri));
                        // Stored before SetupPlayer because SetupPlayer reads the Scale field
                        // rather than a parameter.
                        Scale = scale;
                        SetupPlayer();

                        FSLogger.Error(string.Format("SetSource. prepareTryCnt: {0}, url: {1}", prepareTryCnt, uri));
                        videoPlayer.SetSource(new MediaUriSource(filePath));

                        if (useAlternativeResource)
                        {
                            // Asks the player to use the alternative video resource for this
                            // source.
                            videoPlayer.StreamControl.Video.UseAlternativeResource();
                        }

                        FSLogger.Error(string.Format("Start PrepareAsync.  videoPlayer.State: {0}, prepareTryCnt: {1}, url: {2}", videoPlayer.State, prepareTryCnt, uri));
                        // Waits up to 10 seconds for the prepare task. If the player is still
                        // Preparing, the loop polls every 100 ms for up to 100 more tries, about
                        // another 10 seconds. The Ready check inside the loop cannot be true while
                        // the loop condition holds, so the loop ends through the condition or the
                        // try limit.
                        videoPlayer.PrepareAsync().Wait(10000);
                        while (videoPlayer.State == PlayerState.Preparing)
                        {
                            if (videoPlayer.State == PlayerState.Ready)
                            {
                                break;
                            }

                            if (prepareTryCnt >= 100)
                            {
                                FSLogger.Error(string.Format("Fail to Prepare.  videoPlayer.State: {0}, prepareTryCnt: {1}", videoPlayer.State, prepareTryCnt));
                                break;
                            }

                            prepareTryCnt++;
                            Thread.Sleep(100);
                        }
                        FSLogger.Error(string.Format("End PrepareAsync. videoPlayer.State: {0}, prepareTryCnt: {1}, url: {2}", videoPlayer.State, prepareTryCnt, uri));
                    }

                    // Catches both a timed-out prepare and a player that never reached Idle above.
                    if (videoPlayer.State != PlayerState.Ready)
                    {
                        FSLogger.Error(string.Format("Fail to prepare. state is not ready. state: {0}", videoPlayer.State));
                        mutex.ReleaseMutex();
                        return;
                    }

                    FSLogger.Error(string.Format("Start. videoPlayer.State: {0}, url: {1}", videoPlayer.State, uri));
                    videoPlayer.Start();

                    var startTryCnt = 0;
                    // Start may return before the state changes, so the state is polled for up to
                    // 30 tries of 100 ms, about 3 seconds.
                    while (videoPlayer.State != PlayerState.Playing)
                    {
                        if (startTryCnt >= 30)
                        {
                            FSLogger.Error(string.Format("Fail to start play video. state is not playing {0}", videoPlayer.State));
                            mutex.ReleaseMutex();
                            return;
                        }

                        startTryCnt++;
                        Thread.Sleep(100);
                    }

                    // A non-rolling video is started and then paused straight away, so it stays on
                    // a single frame while the player remains prepared.
                    if (!isRolling)
                    {
                        FSLogger.Error("Pause. url: " + uri);
                        videoPlayer.Pause();
                    }

                    // Reads the stream's video size for the log. An exception here is handled by
                    // the catch block, which also releases the mutex.
                    var videoSize = videoPlayer.StreamInfo.GetVideoProperties().Size;
                    FSLogger.Error(string.Format("Success to play video. videoSize. Width:{0}, Height: {1}, videoPlayer.State: {2}", videoSize.Width, videoSize.Height, videoPlayer.State));
                    // Recorded only on this success path, so IsShowVideo and
                    // PlayCurrentContentAgain reflect only videos that actually started.
                    CurPlayContentInfo = new PlayContentInfo(filePath, scale, useAlternativeResource, isRolling);
                    mutex.ReleaseMutex();
                }
                catch (Exception e)
                {
                    // Release images only log the message; other image types report it through
                    // FSLogger.Exception.
                    if (EzcalConfig.GetInstance().ImageType == IMAGE_TYPE.RELEASE)
                    {
                        FSLogger.Error("Fail to play video. " + e.Message);
                    }
                    else
                    {
                        FSLogger.Exception(new Exception("Fail to play video. " + e.Message));
                    }
                    mutex.ReleaseMutex();
                    return;
                }
            }
        }

        public void StopVideo()
        {
            mutex.WaitOne();
            try
            {

                FSLogger.Error("StopVideo. [step1] videoPlayer.State: " + videoPlayer?.State);
                // Cleared even if the player is null or stopping fails.
                CurPlayContentInfo = null;

                if (videoPlayer == null)
                {
                    FSLogger.Error("videoPlayer is null. Skip Stop video");
                    // This return skips the ReleaseMutex at the end, so the mutex is released here
                    // instead.
                    mutex.ReleaseMutex();
                    return;
                }

                //Pausing or Playing
                if (videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    // Same order as in PlayVideo: Stop first, then Unprepare, which leaves the
                    // player Idle for the next PlayVideo.
                    videoPlayer.Stop();
                }

                FSLogger.Error("StopVideo. [step2] videoPlayer.State: " + videoPlayer?.State);

                // Ready or Playing or Pausing
                if (videoPlayer.State == PlayerState.Ready || videoPlayer.State == PlayerState.Playing || videoPlayer.State == PlayerState.Paused)
                {
                    videoPlayer.Unprepare();
                }

                FSLogger.Error("StopVideo. [step3] videoPlayer.State: " + videoPlayer?.State);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the mutex below is still released and
                // Dispose can go on to dispose the player.
                FSLogger.Error("Fail to Stop Video. err: " + e.Message);
            }
            mutex.ReleaseMutex();
        }
    }
}
