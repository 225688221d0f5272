/*
 * Owns the root layout and the five child layouts (guide, measure-complete, movie, mute and
 * debug), and switches between them. Initialize must run first; until then, and after DisposeAll,
 * every Show and Hide method logs and returns because its field is null. Showing the guide,
 * measure-complete or movie view hides the other two and the mute view, then shows the root. Mute
 * and debug are shown on top without hiding anything. Hide methods call RenderOnce so the change
 * is drawn at once. A rotation change re-lays out each view and restarts the completion movie if
 * it was showing.
 */
using static EzcalApp.Configs.Enums;
using EzcalApp.Layouts;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service.Multimedia;
using EzcalApp.Service.Rotator;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Controls
{
    internal class ViewControl : Singleton<ViewControl>
    {
        /// <summary>
        /// Set to true only at the end of Initialize, and back to false in the constructor and in
        /// DisposeAll.
        /// </summary>
        public bool IsInitDone { get; set; }

        /// <summary>
        /// The root layout owns the window. Its inner rootLayout view is the parent of the guide,
        /// measure-complete, movie and mute layouts; the debug layout is built without a parent.
        /// </summary>
        public EzcalRootLayout rootLayout;
        public GuideLayout guideLayout;
        public MovieLayout movieLayout;
        public MeasureCompleteLayout measureCompleteLayout;
        public MuteLayout muteLayout;
        public DebugLayout debugLayout;

        public ViewControl()
        {
            FSLogger.Error("ViewControl created");
            IsInitDone = false;
        }

        private void RotationStatusHandler(ROTATION_STATUS from, ROTATION_STATUS to)
        {
            FSLogger.Error($"RotationStatus is changed from: {from.ToString()} to {to.ToString()}");
            // Read once, before any relayout. Both the stop before UpdateMovieLayout and the
            // replay after it depend on this single value.
            bool needUpdateComplete = Singleton<MultimediaManager>.GetInstance().IsShownCompleteMovie();

            rootLayout?.rootLayout.UpdateLayout();
            guideLayout?.UpdateGuideLayout();
            measureCompleteLayout?.UpdateMeasureCompleteLayout();
            if (needUpdateComplete)
            {
                // Playback is stopped before the movie layout is resized, then restarted by
                // ShowCompleteMovie with no filename, so the resource lookup receives null.
                Singleton<MultimediaManager>.GetInstance().StopVideo();
            }
            movieLayout?.UpdateMovieLayout();
            if (needUpdateComplete)
            {
                ShowCompleteMovie();
            }
        }

        private void RenderOnce()
        {
            if (rootLayout == null)
                return;

            // Forces a single frame to render, so a hide shows on screen without waiting for
            // another redraw.
            rootLayout.window.RenderOnce();
        }

        public void Initialize()
        {
            // The root must be created first, because four of the child layouts are built on its
            // inner view.
            rootLayout = new EzcalRootLayout();
            debugLayout = new DebugLayout();
            guideLayout = new GuideLayout(rootLayout.rootLayout);
            measureCompleteLayout = new MeasureCompleteLayout(rootLayout.rootLayout);
            movieLayout = new MovieLayout(rootLayout.rootLayout);
            muteLayout = new MuteLayout(rootLayout.rootLayout);

            // Unsubscribing before subscribing keeps a single handler attached when Initialize
            // runs again after DisposeAll.
            Singleton<RotatorManager>.GetInstance().OnRotationStautsChange -= RotationStatusHandler;
            Singleton<RotatorManager>.GetInstance().OnRotationStautsChange += RotationStatusHandler;
            IsInitDone = true;
        }

        public void UpdateTextResource()
        {
            guideLayout?.UpdateTextResource();
            measureCompleteLayout?.UpdateTextResource();
        }

        public void HideAll()
        {
            FSLogger.Error();
            // Children are hidden before the root. A frame is then rendered before the window is
            // lowered, so it does not come back showing stale content.
            HideDebugLayout();
            HideGuideLayout();
            HideMeasureCompleteLayout();
            HideMovieLayout();
            HideMuteLayout();
            HideRootLayout();
            RenderOnce();
            LowerWindow();
        }

        public void LowerWindow()
        {
            if (rootLayout == null)
            {
                FSLogger.Error($"rootLayout is null. skip LowerWindow");
                return;
            }
            FSLogger.Error();
            rootLayout?.LowerWindow();
        }

        public void ShowRootLayout()
        {
            if (rootLayout == null)
            {
                FSLogger.Error($"rootLayout is null. skip ShowRootLayout");
                return;
            }
            FSLogger.Error();
            rootLayout.Show();
        }

        public void HideRootLayout()
        {
            if (rootLayout == null)
            {
                FSLogger.Error($"rootLayout is null. skip HideRootLayout");
                return;
            }
            FSLogger.Error();
            rootLayout.Hide();
            RenderOnce();
        }

        public void ShowGuideLayout()
        {
            if (guideLayout == null)
            {
                FSLogger.Error($"guideLayout is null. skip ShowGuideLayout");
                return;
            }

            // The KPI content-in event is sent on every call, even if the guide is already
            // visible.
            Singleton<KPIManger>.GetInstance().SendKpiContentIn();

            HideMeasureCompleteLayout();
            HideMovieLayout();
            HideMuteLayout();
            guideLayout.Show();
            ShowRootLayout();
        }

        public void HideGuideLayout()
        {
            if (guideLayout == null)
            {
                FSLogger.Error($"guideLayout is null. skip HideGuideLayout");
                return;
            }
            guideLayout.Hide();
            RenderOnce();
        }
        public void ShowMeasureCompleteLayout()
        {
            if (measureCompleteLayout == null)
            {
                FSLogger.Error($"measureCompleteLayout is null. skip ShowMeasureCompleteLayout");
                return;
            }
            HideGuideLayout();
            HideMovieLayout();
            HideMuteLayout();
            measureCompleteLayout.Show();
            ShowRootLayout();
        }

        public void HideMeasureCompleteLayout()
        {
            if (measureCompleteLayout == null)
            {
                FSLogger.Error($"measureCompleteLayout is null. skip HideMeasureCompleteLayout");
                return;
            }
            measureCompleteLayout.Hide();
            RenderOnce();
        }

        public void ShowMovieLayout(string uri, double scale = 1.0, bool rolling = false)
        {
            if (movieLayout == null)
            {
                FSLogger.Error($"movieLayout is null. skip ShowMovieLayout");
                return;
            }
            HideMeasureCompleteLayout();
            HideGuideLayout();
            HideMuteLayout();
            // The layout is shown before playback starts. Any later Show call that hides the movie
            // layout also stops the video through HideMovieLayout.
            movieLayout.Show();
            ShowRootLayout();
            Singleton<MultimediaManager>.GetInstance().PlayVideo(uri, scale, false, rolling);
        }

        public void ShowCompleteMovie(string filename = null)
        {
            FSLogger.Error($"ShowCompleteMovie. filename : {filename}");
            // A null path from the resource lookup skips the movie entirely, leaving the current
            // views unchanged.
            var moviePath = Singleton<ResourceCtrl>.GetInstance().GetCompleteMovieResource(filename);
            if (moviePath == null)
            {
                FSLogger.Error("moviePath is null. skip show completeMovie");
                return;
            }
            // The completion movie always plays at scale 1 with rolling set to true.
            ShowMovieLayout(moviePath, 1, true);
        }

        public void HideMovieLayout()
        {
            if (movieLayout == null)
            {
                FSLogger.Error($"movieLayout is null. skip HideMovieLayout");
                return;
            }
            movieLayout.Hide();
            // Stopping here means every path that hides the movie view also ends playback.
            Singleton<MultimediaManager>.GetInstance().StopVideo();
            RenderOnce();
        }

        public void ShowMuteLayout(Color color)
        {
            if (muteLayout == null)
            {
                FSLogger.Error($"muteLayout is null. skip ShowMuteLayout");
                return;
            }
            // Nothing else is hidden, so the mute layout covers whatever view is already showing.
            muteLayout.Show(color);
            ShowRootLayout();
        }

        public void HideMuteLayout()
        {
            if (muteLayout == null)
            {
                FSLogger.Error($"muteLayout is null. skip HideMuteLayout");
                return;
            }
            muteLayout.Hide();
            RenderOnce();
        }

        public void ShowDebugLayout()
        {
            if (debugLayout == null)
            {
                FSLogger.Error($"debugLayout is null. skip ShowDebugLayout");
                return;
            }
            debugLayout.Show();
            ShowRootLayout();
        }

        public void HideDebugLayout()
        {
            if (debugLayout == null)
            {
                FSLogger.Error($"debugLayout is null. skip HideDebugLayout");
                return;
            }
            debugLayout.Hide();
            RenderOnce();
        }

        public void UpdateDebugMsg(string msg)
        {
            FSLogger.Error($"UpdateDebugMsg. msg: {msg}");
            debugLayout?.UpdateDebugMessage(msg);
        }

        public void UpdateCameraDebugMsg(XYY xyY, RGB rgb, double cct)
        {
            FSLogger.Error("UpdateCameraDebugMsg.");
            // CCT is cast to int, which truncates: 6499.9 becomes 6499. The format "0.0000" gives
            // four decimals, and "0000.00" zero-pads to at least four integer digits with two
            // decimals, so 12.5 prints as 0012.50.
            var str = $"[CCT: {((int)cct).ToString()}] "
                + $"[xyY: {Helpers.CommonHelper.Pad(xyY.x, 4).ToString("0.0000")}, {Helpers.CommonHelper.Pad(xyY.y, 4).ToString("0.0000")}, {Helpers.CommonHelper.Pad(xyY.Y, 4).ToString("0.0000")}] "
                + $"[RGB: {Helpers.CommonHelper.Pad(rgb.R, 2).ToString("0000.00")}, {Helpers.CommonHelper.Pad(rgb.G, 2).ToString("0000.00")}, {Helpers.CommonHelper.Pad(rgb.B, 2).ToString("0000.00")}]";
            debugLayout?.UpdateDebugMessage(str);
        }

        public void DisposeAll()
        {
            // Views are hidden and the window lowered while the layouts still exist. The root is
            // terminated last, because the other layouts hang off its inner view.
            HideAll();
            debugLayout?.Terminate();
            guideLayout?.Terminate();
            measureCompleteLayout?.Terminate();
            movieLayout?.Terminate();
            muteLayout?.Terminate();
            rootLayout?.Terminate();

            // With the fields null, Show and Hide calls become logged no-ops until Initialize runs
            // again. The rotation handler stays subscribed, and its null-conditional calls skip
            // the cleared layouts.
            rootLayout = null;
            debugLayout = null;
            guideLayout = null;
            measureCompleteLayout = null;
            movieLayout = null;
            muteLayout = null;
            IsInitDone = false;
        }
    }
}
