/*
 * Drives a separate overlay window, layered as LcdFakeOverlayWindow, that plays black show and
 * hide transitions by sending signals to an Edje layout. ShowBlackWind creates the overlay on
 * first use through GetWind, records the transition type and arms a fallback timer. HideBlackWind
 * starts the hide animation, and OnEdjeSignalDone reacts when either animation finishes: it hides
 * the overlay while the app is resumed and destroys it while the app is paused. The transition
 * type, animation flag and deferred-hide flag are shared across these paths and are reset together
 * in HideWind and RemoveWind, mostly under lockForWind.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.ArtApp.DataManagement;
using ScreenManagerAmbientappTerminateReason = Tizen.TV.System.Screen.ScreenManagerAmbientappTerminateReason;
using ScreenManagerAmbientScreenPictureType = Tizen.TV.System.Screen.ScreenManagerAmbientScreenPictureType;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class BlackWindowControl
    {
        private const string FILE_GROUP = "base";

        /// <summary>
        /// Source name used for every signal sent to and received from the Edje layout. The set
        /// signals are sent when animation is not wanted and the motion signals when it is, and the
        /// fin signals are registered as completion callbacks.
        /// </summary>
        private const string SIG_SOURCE = "prog";
        private const string SIG_SHOW = "show,set";
        private const string SIG_HIDE = "hide,set";
        private const string SIG_SHOW_ANIM = "show,motion";
        private const string SIG_HIDE_ANIM = "hide,motion";
        private const string SIG_SHOW_ANIM_DONE = "show,motion,fin";
        private const string SIG_HIDE_ANIM_DONE = "hide,motion,fin";

        private Wind wind = null;
        private BlackWindowConfig config = null;
        /// <summary>
        /// Milliseconds before the fallback timer hides or removes the overlay if nothing else has
        /// done so; 10000 is ten seconds.
        /// </summary>
        private const uint AutoHideTimeout = 10000;
        private Tizen.NUI.Timer autoHideTimer;

        private BlackWindowAnimCallback blackWindowAnimCB = null;

        public delegate void BlackWindowAnimCallback (BlackWindowAnimEventArgs args);

        private TransitionType curAnimType = TransitionType.None;

        /// <summary>
        /// True from the start of a show or hide animation until its completion signal arrives or
        /// the overlay is hidden or removed; HideBlackWind will not start while it is set.
        /// </summary>
        public bool CurAnimStatus { get; private set; } = false;
        /// <summary>
        /// Transition that currently owns the overlay. None means idle, and ShowBlackWind ignores
        /// new requests until HideWind or RemoveWind sets it back to None.
        /// </summary>
        public TransitionType CurWindType { get; private set; } = TransitionType.None;

        public static BlackWindowControl Instance { get; } = new BlackWindowControl ();

        /// <summary>
        /// Last visibility reported by BlackWindVisibilityCB, stored only as Unobscured or
        /// FullyObscured; HideBlackWind does nothing while it is FullyObscured.
        /// </summary>
        private WindVisibility windState;

        private readonly object lockForWind = new object ();

        /// <summary>
        /// Set when a hide is requested while an EnterBlack show animation is still running, so
        /// that OnEdjeSignalDone replays HideBlackWind once the show animation ends.
        /// </summary>
        private bool isNeedHideAnim = false;

        public BlackWindowControl ()
        {
            Initialize ();
        }

        /// <summary>
        /// Builds the Edje configuration only once. The layout comes from black_transition.edj in
        /// the app's resource directory and uses the base group.
        /// </summary>
        void Initialize ()
        {
            lock (lockForWind)
            {
                if(config == null)
                {
                    config = new BlackWindowConfig();
                    config.Title = "BlackWind";
                    config.Edje = new BlackWindowConfig.EdjeInfo
                    {
                        File = new BlackWindowConfig.EdjeInfo.EdjeFile
                        {
                            Group = FILE_GROUP,
                            Path = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "black_transition.edj"
                        },
                        Signal = new BlackWindowConfig.EdjeInfo.EdjeSignal
                        {
                            Source = SIG_SOURCE,
                            Show = SIG_SHOW,
                            Hide = SIG_HIDE,
                            ShowAnimation = SIG_SHOW_ANIM,
                            HideAnimation = SIG_HIDE_ANIM,
                            ShowAnimationDone = SIG_SHOW_ANIM_DONE,
                            HideAnimationDone = SIG_HIDE_ANIM_DONE
                        },
                    };
                    CurAnimStatus = false;
                    CurWindType = TransitionType.None;
                }
            }
        }

        /// <summary>
        /// Creates the overlay on first use and caches it until RemoveWind clears the field. Both
        /// animation-done signals are routed to OnEdjeSignalDone, and auto-show is tied to the
        /// resource id of the main NUI window with the Always option.
        /// </summary>
        private Wind GetWind ()
        {
            lock (lockForWind)
            {
                if (wind == null)
                {
                    ArtLog.E ("Create wind");
                    wind = Wind.Instance(Tizen.TV.Application.Window.WindType.Invisible);
                    wind.SetWindLayer (WindLayer.LcdFakeOverlayWindow);
                    wind.SetWindTitle (config.Title);
                    wind.SetWindBoostMode (true);
                    wind.SetIgnoreRotTransform(true);
                    wind.SetWindEdjeFile (config.Edje.File.Path, config.Edje.File.Group);
                    wind.AddWindEdjeSignalCallback (config.Edje.Signal.ShowAnimationDone, config.Edje.Signal.Source,
                        OnEdjeSignalDone, IntPtr.Zero);
                    wind.AddWindEdjeSignalCallback (config.Edje.Signal.HideAnimationDone, config.Edje.Signal.Source,
                        OnEdjeSignalDone, IntPtr.Zero);
                    wind.SetAutoShow (true, TVWindow.GetResourceID (Tizen.NUI.Window.Instance),
                       WindAutoShowVisibilityOption.Always);
                    wind.AddVisibilityChangeCallback (BlackWindVisibilityCB, IntPtr.Zero);
                }
                return wind;
            }
        }

        /// <summary>
        /// Starts a transition unless a guard rejects it. Rejected cases are an animated EnterBlack
        /// while the app is resumed (skipped when forced), an ExitBlack while the app is not
        /// resumed (even when forced), and any request while another transition is still recorded.
        /// For example, ShowBlackWind(ExitBlack) while resumed and idle emits Hide, shows the
        /// overlay, emits the show animation and arms the ten-second timer.
        /// </summary>
        public void ShowBlackWind (TransitionType type, BlackWindowAnimCallback blackCb = null, bool isAnimSupport = true, bool forced = false)
        {
            ArtLog.E ($"ShowBlackWind type {type}, anim support : {isAnimSupport}");
            lock (lockForWind)
            {
                if (forced == false)
                {
                    if (isAnimSupport && WindowControl.Instance.IsResumed &&
                        type == TransitionType.EnterBlack)
                    {
                        ArtLog.E (" Artapp is already resumed ");
                        return;
                    }
                }
                if (!WindowControl.Instance.IsResumed && type == TransitionType.ExitBlack)
                {
                    ArtLog.E (" Artapp is already Paused ");
                    return;
                }
                if (CurWindType != TransitionType.None)
                {
                    ArtLog.E ($"Wind is progressing {CurWindType}");
                    return;
                }
                
                // Puts the layout into its hidden state first, so the show signal that follows
                // starts from there.
                GetWind ().EmitWindEdjeSignal (config.Edje.Signal.Hide, config.Edje.Signal.Source);
                CurWindType = type;
                blackWindowAnimCB = blackCb;
                GetWind ().ShowWind ();
                if (isAnimSupport)
                {
                    CurAnimStatus = true;
                    curAnimType = type;
                    GetWind ().EmitWindEdjeSignal (config.Edje.Signal.ShowAnimation, config.Edje.Signal.Source);
                }
                else
                {
                    GetWind ().EmitWindEdjeSignal (config.Edje.Signal.Show, config.Edje.Signal.Source);
                }

                // Fallback in case the show-done signal never arrives. Each call replaces the
                // timer instead of adding another.
                StartAutoHideTimer (AutoHideTimeout);
            }
        }

        /// <summary>
        /// Starts the hide animation; when it completes, OnEdjeSignalDone decides whether the
        /// overlay is hidden or destroyed. Nothing happens when no overlay exists or it was last
        /// reported fully obscured. While an animation runs the request is dropped, except during
        /// an EnterBlack transition, where it is deferred through isNeedHideAnim.
        /// </summary>
        public void HideBlackWind ()
        {
            ArtLog.E ($"HideBlackWind . ArtApp Resumed ? : {WindowControl.Instance.IsResumed}");
            lock (lockForWind)
            {
                if (wind == null)
                {
                    ArtLog.E ($"Wind is Already Null");
                    return;
                }
                if(windState == WindVisibility.FullyObscured)
                {
                    ArtLog.E ($"Wind is Already Hidden");
                    return;
                }
                if (CurAnimStatus)
                {
                    ArtLog.E ($"Animation is progressing {curAnimType}");
                    if(CurWindType == TransitionType.EnterBlack)
                    {
                        isNeedHideAnim = true;
                    }
                    return;
                }
                CurAnimStatus = true;
                GetWind().EmitWindEdjeSignal(config.Edje.Signal.HideAnimation, config.Edje.Signal.Source);
                // Leaves an empty marker file at /tmp/artmode_done once the hide animation has
                // started; an existing file is left untouched.
                this.CreateArtModeFile("/tmp/artmode_done");
            }
        }

        /// <summary>
        /// Receives both done signals registered in GetWind and tells them apart by comparing the
        /// signal name.
        /// </summary>
        public void OnEdjeSignalDone (IntPtr data, string signal)
        {
            ArtLog.E ("ScreenEffectorEvent: " + signal);
            if (signal == config.Edje.Signal.HideAnimationDone)
            {
                ArtLog.E ("Hide animation done");
                CurAnimStatus = false;
                // While the app is resumed the overlay is only hidden and kept for reuse.
                // Otherwise it is destroyed, after first clearing a Music UI status left by an
                // EnterBlack transition.
                if(WindowControl.Instance.IsResumed) 
                {
                    HideWind ();
                }
                else
                {
                    if (Instance.CurWindType == TransitionType.EnterBlack && DataManagement.DataAPI.GetUIStatus() == AppUIStatus.Music)
                    {
                        DataManagement.DataAPI.SetUIStatus(AppUIStatus.None, false);
                    }
                    RemoveWind ();
                }
            }
            else if (signal == config.Edje.Signal.ShowAnimationDone)
            {
                ArtLog.E ("Show animation done");
                CurAnimStatus = false;
                // A saved ambient picture type other than None is used up here: it is reset to
                // None and the Music art picture setting is applied.
                if (DataManagement.DataAPI.GetSavedPictureType () != ScreenManagerAmbientScreenPictureType.None)
                {
                    DataManagement.DataAPI.UpdateAmbientScreenPictureType (ScreenManagerAmbientScreenPictureType.None);
                    DataManagement.DataAPI.SetArtPictureSettting (AppUIStatus.Music, true, true);
                }
                // The caller's callback receives the transition type that was recorded when the
                // animation started.
                blackWindowAnimCB?.Invoke (new BlackWindowAnimEventArgs (curAnimType)); 
                // A hide requested during the animation runs now, because CurAnimStatus is false
                // and HideBlackWind no longer drops it.
                if (isNeedHideAnim)
                {
                    isNeedHideAnim = false;
                    HideBlackWind();
                }
            }
        }

        /// <summary>
        /// Hides the overlay but keeps it and its callbacks for the next ShowBlackWind, then clears
        /// all transition state and the timer. The Show signal is emitted after hiding, so the
        /// layout stays in its shown state while the window is invisible.
        /// </summary>
        void HideWind ()
        {
            lock (lockForWind)
            {
                ArtLog.E ("Hide WIND!!!");
                if (wind != null)
                {
                    wind.HideWind ();
                    wind.EmitWindEdjeSignal (config.Edje.Signal.Show, config.Edje.Signal.Source);
                }

                CurWindType = TransitionType.None;
                CurAnimStatus = false;
                isNeedHideAnim = false;
                StopAutoHideTimer ();
            }
        }

        /// <summary>
        /// Unregisters the done callbacks and destroys the overlay so that the next GetWind builds
        /// a fresh one, then clears the same state as HideWind.
        /// </summary>
        void RemoveWind ()
        {
            lock (lockForWind)
            {
                ArtLog.E ("Remove WIND!!!");
                if (wind != null)
                {
                    wind.DeleteWindEdjeSignalCallback (config.Edje.Signal.ShowAnimationDone, config.Edje.Signal.Source,
                        OnEdjeSignalDone);
                    wind.DeleteWindEdjeSignalCallback (config.Edje.Signal.HideAnimationDone, config.Edje.Signal.Source,
                        OnEdjeSignalDone);
                    wind.HideWind ();
                    wind.DestroyWind ();
                    wind = null;
                }

                CurWindType = TransitionType.None;
                CurAnimStatus = false;
                isNeedHideAnim = false;
                StopAutoHideTimer ();
            }
        }

        /// <summary>
        /// Any running timer is stopped and dropped before a new one is created, so only one tick
        /// handler from this method is pending at a time.
        /// </summary>
        private void StartAutoHideTimer (uint timeout = AutoHideTimeout)
        {
            ArtLog.E ("StartAutoHideTimer");
            if (autoHideTimer != null)
            {
                StopAutoHideTimer ();
            }

            autoHideTimer = new Tizen.NUI.Timer (timeout);
            autoHideTimer.Tick += AutoHideTimerCB;
            autoHideTimer.Start ();
        }

        private void StopAutoHideTimer ()
        {
            ArtLog.E ("StopAutoHideTimer");
            if (autoHideTimer != null)
            {
                autoHideTimer.Stop ();
                autoHideTimer = null;
            }
        }

        /// <summary>
        /// Fallback timeout. While the app is resumed it only hides the overlay; otherwise it
        /// removes it. If the recorded transition is still EnterBlack and the device has the
        /// frame-TV or ambient-screen feature, it first calls RaiseMainWindow(false) and applies
        /// the Music picture setting with both flags false. Returning false stops the timer after
        /// this tick.
        /// </summary>
        private bool AutoHideTimerCB (object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            ArtLog.E ($"AutoHideTimerCB. is resumed ? {WindowControl.Instance.IsResumed}");
            if (WindowControl.Instance.IsResumed)
            {
                HideWind ();
            }
            else
            {
                if (CurWindType == TransitionType.EnterBlack)
                {
                    bool isFrameTv = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
                    bool isAmbient = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support");
                    if (isFrameTv || isAmbient)
                    {
                        WindowControl.Instance.RaiseMainWindow(false);
                        DataManagement.DataAPI.SetArtPictureSettting(AppUIStatus.Music, false, false);
                    }
                }
                RemoveWind ();
            }

            return false;
        }

        /// <summary>
        /// Records the overlay's visibility. Any value other than Unobscured is treated as fully
        /// obscured.
        /// </summary>
        private void BlackWindVisibilityCB (IntPtr data, WindVisibility visibility)
        {
            ArtLog.E ($"BlackWindVisibilityCB : {visibility} , cur wind type : {CurWindType} , cur anim status : {CurAnimStatus}");
            if (visibility == WindVisibility.Unobscured)
            {
                windState = WindVisibility.Unobscured;
                // The overlay became visible without an active ShowBlackWind transition. Pending
                // view destruction is carried out, the None picture setting is applied, and the
                // overlay is hidden or removed after 500 ms.
                if (CurWindType == TransitionType.None)
                {
                    if (ViewControl.Instance.RequestedDestoryAllView)
                    {
                        ViewControl.Instance.DestroyAllView();
                    }

                    DataManagement.DataAPI.SetArtPictureSettting (AppUIStatus.None, true, false);
                    StartAutoHideTimer (500);
                }
                else if (CurWindType == TransitionType.EnterBlack)
                {
                    // During EnterBlack the Music picture setting is applied at once only if no
                    // animation is running.
                    if(CurAnimStatus == false)
                    {
                        DataManagement.DataAPI.SetArtPictureSettting (AppUIStatus.Music, true, false);
                    }
                }
            }
            else
            {
                windState = WindVisibility.FullyObscured;
            }
        }

        /// <summary>
        /// Creates an empty file when it does not already exist; any I/O error is logged and not
        /// rethrown.
        /// </summary>
        private void CreateArtModeFile(string filename)
        {
            try
            {
                if (System.IO.File.Exists(filename))
                {
                    return;
                }

                FSLogger.CheckTime(filename);
                using (var fp = new System.IO.BinaryWriter(System.IO.File.Open(filename, System.IO.FileMode.Create)) )
                {
                    // create file
                }

                FSLogger.Info(filename + " is generated");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
