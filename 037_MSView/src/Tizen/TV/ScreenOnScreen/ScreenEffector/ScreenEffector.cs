/*
 * Shows and hides one notification window drawn from an Edje layout, and counts nested show
 * requests so the window is removed only when every show has a matching hide. Show and
 * ShowAnimation raise the count, create the window on first use through GetWind, emit the
 * configured Edje signal and arm a one-shot auto-hide timer. Hide, HideAnimation, the timer and
 * the Edje done callback lower or reset the count and end in RemoveWind. The window and timer are
 * guarded by one lock and the count by another; when both are held, the window lock is taken
 * first. The listener is told of each finished animation and each window removal.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;

using Timer = Tizen.NUI.Timer;

namespace Tizen.TV.ScreenOnScreen.ScreenEffector
{
    public class ScreenEffector
    {
        private ScreenEffectorConfig seConfig = null;
        private IScreenEffector listener = null;
        private Wind wind = null;
        private Dictionary<string, ScreenEffectorEvent> signalAndEventList = new Dictionary<string, ScreenEffectorEvent>();
        private const int MIN_SHOW_TIME = 1500;
        private int showStartTime = 0;
        /// <summary>
        /// This is the number of outstanding show requests. It is touched only under
        /// lockForRefCount, and DecreaseRefCount keeps it at zero or above.
        /// </summary>
        private int refCount = 0;
        private object lockForRefCount = new object();
        private object lockForWind = new object();
        private Timer autoHideTimer = null;
        private const int HIDE_DELAY_TIME = 0;
        /// <summary>
        /// Holds the cached auto-hide multiplier, which stays null until Factor first computes it.
        /// </summary>
        private float? factor = null;
        private static nint userData;
        /// <summary>
        /// ShowAnimation uses this timeout instead of the scaled AutoHideTimeout when it is called
        /// with delay set.
        /// </summary>
        private const uint MAX_AUTO_HIDE_TIMEOUT = 30000;

        /// <summary>
        /// Gives a locked read of the outstanding-show count for Hide, RemoveWind and the timer
        /// callback.
        /// </summary>
        public int RefCount
        {
            get
            {
                lock(lockForRefCount)
                {
                    return refCount;
                }
            }
        }

        /// <summary>
        /// ValidateConfig must run before Initialize, because Initialize reads the done-signal
        /// names from seConfig. An invalid config throws before any state is set up.
        /// </summary>
        public ScreenEffector(ScreenEffectorConfig config, IScreenEffector listener)
        {
            this.listener = listener;
            ValidateConfig(config);
            Initialize();
        }

        /// <summary>
        /// The listener is cleared first so that the RemoveWind reached through Terminate sends no
        /// RemoveWind event.
        /// </summary>
        ~ScreenEffector()
        {
            listener = null;
            Terminate();
        }

        public void Show(bool useTimer = true)
        {
            lock(lockForWind)
            {
                // The count goes up even when the window is already shown, so each Show needs its
                // own Hide. A repeated Show logs and returns without emitting the signal again or
                // restarting the timer.
                if (IncreaseRefCount() > 1)
                {
                    FSLogger.Error("Already in Show!");
                    return;
                }
                using (new CheckTime($"Show ScreenEffector ({useTimer})"))
                {
                    // GetWind builds the window on first use and takes lockForWind again. That is
                    // allowed because C# lock is reentrant on the same thread.
                    GetWind().ShowWind();
                    GetWind().EmitWindEdjeSignal(seConfig.Edje.Signal.Show, seConfig.Edje.Signal.Source);
                    if (useTimer)
                    {
                        // With useTimer false no timer is armed, so only a matching Hide or
                        // StopScreenEffector ends the show.
                        StartAutoHideTimer();
                    }
                }
            }
        }

        public void Hide(bool doHide, bool delay = false)
        {
            lock (lockForWind)
            {
                // DecreaseRefCount returns the value before clamping, so -1 means Hide was called
                // while nothing was shown.
                if (DecreaseRefCount() < 0)
                {
                    ResetRefCount();
                    FSLogger.Error("Not in Show!");
                    return;
                }
                // Another show is still outstanding. For example, two Shows and one Hide leave the
                // count at 1, so the window stays.
                if (RefCount > 0)
                {
                    FSLogger.Error("Still in Show -> Do NOT Hide!!!");
                    return;
                }
                if (delay)
                {
                    // This measures the time since the window was created. With showStartTime
                    // 10000 and currTime 10400, gap is 400 and remain is 1100, so the thread
                    // sleeps 1100 ms while holding lockForWind. A gap of 0 or less, or of 1500 or
                    // more, gives no sleep.
                    int currTime = (int)(FSLogger.CurrentTime() / 1000);
                    int gap = currTime - showStartTime;
                    int remain = MIN_SHOW_TIME - gap;
                    FSLogger.Info($"TI:{currTime}|{showStartTime}|{gap}->{remain}");
                    if (0 < remain && remain < MIN_SHOW_TIME)
                    {
                        Thread.Sleep(remain);
                    }
                }
                // With doHide false only the count is lowered. The window stays until another
                // path, such as StopScreenEffector or TryToStopScreenEffector, calls RemoveWind.
                if (doHide)
                {
                    DoHide();
                }
            }
        }

        /// <summary>
        /// Emits the hide signal and removes the window right away, without waiting for an Edje
        /// completion signal. It is reached only from Hide after the count has dropped to zero.
        /// </summary>
        private void DoHide()
        {
            using (new CheckTime("Hide ScreenEffector"))
            {
                GetWind().EmitWindEdjeSignal(seConfig.Edje.Signal.Hide, seConfig.Edje.Signal.Source);
                RemoveWind();
            }
        }

        /// <summary>
        /// Counts exactly as Show does but always arms the timer. With delay true the timer runs
        /// for MAX_AUTO_HIDE_TIMEOUT (30000) instead of the scaled AutoHideTimeout.
        /// </summary>
        public void ShowAnimation(bool delay = false)
        {
            lock (lockForWind)
            {
                if (IncreaseRefCount() > 1)
                {
                    FSLogger.Error("Already in Show!");
                    return;
                }
                using (new CheckTime("Show ScreenEffector ANIM"))
                {
                    GetWind().ShowWind();
                    GetWind().EmitWindEdjeSignal(seConfig.Edje.Signal.ShowAnimation, seConfig.Edje.Signal.Source);
                    StartAutoHideTimer(delay);
                }
            }
        }

        /// <summary>
        /// Only emits the hide-animation signal. The window is removed later, when Edje reports
        /// HideAnimationDone and OnEdjeSignalDone calls RemoveWind.
        /// </summary>
        public void HideAnimation()
        {
            lock (lockForWind)
            {
                if (DecreaseRefCount() < 0)
                {
                    ResetRefCount();
                    FSLogger.Error("Not in Show!");
                    return;
                }
                if (RefCount > 0)
                {
                    FSLogger.Error("Still in Show -> Do NOT HideAnimation!!!");
                    return;
                }
                using (new CheckTime("Hide ScreenEffector ANIM"))
                {
                    GetWind().EmitWindEdjeSignal(seConfig.Edje.Signal.HideAnimation, seConfig.Edje.Signal.Source);
                }
            }
        }

        private void Initialize()
        {
            ResetRefCount();
            // Maps each done-signal name to the event passed on to the listener. The two names
            // must differ, or Add throws ArgumentException on the duplicate key.
            signalAndEventList.Add(seConfig.Edje.Signal.ShowAnimationDone, ScreenEffectorEvent.ShowAnimationDone);
            signalAndEventList.Add(seConfig.Edje.Signal.HideAnimationDone, ScreenEffectorEvent.HideAnimationDone);
        }

        private void Terminate()
        {
            StopScreenEffector();
        }

        /// <summary>
        /// The start time is set only here, when the window is created, so Hide's delay is measured
        /// from creation and not from the latest Show.
        /// </summary>
        private Wind GetWind()
        {
            lock(lockForWind)
            {
                if (wind == null)
                {
                    FSLogger.Error("WIND is not created yet! --> Create!!!");
                    wind = Wind.Instance(WindType.Notification);
                    wind.SetWindBoostMode(true);
                    wind.SetIgnoreRotTransform(true);
                    wind.SetWindTitle(seConfig.Title);
                    wind.SetWindEdjeFile(seConfig.Edje.File.Path, seConfig.Edje.File.Group);
                    wind.SetWindEdjeImageContent(seConfig.Edje.ImageContent.Part, seConfig.Edje.ImageContent.Path);
                    wind.SetWindGeometry(seConfig.Geometry.X, seConfig.Geometry.Y, seConfig.Geometry.W, seConfig.Geometry.H);
                    // Both done signals go to the same handler, which tells them apart by the
                    // signal string.
                    wind.AddWindEdjeSignalCallback(seConfig.Edje.Signal.ShowAnimationDone, seConfig.Edje.Signal.Source, new CbSignalDone(OnEdjeSignalDone), userData);
                    wind.AddWindEdjeSignalCallback(seConfig.Edje.Signal.HideAnimationDone, seConfig.Edje.Signal.Source, new CbSignalDone(OnEdjeSignalDone), userData);
                    FSLogger.Debug("--->" + seConfig.Edje.ToString());
                    showStartTime = (int)(FSLogger.CurrentTime() / 1000);
                }
                return wind;
            }
        }

        /// <summary>
        /// Does nothing while any show is outstanding. Otherwise it unregisters the done callbacks,
        /// hides and destroys the window, clears the start time, stops the timer and notifies the
        /// listener, even when no window existed.
        /// </summary>
        private void RemoveWind([CallerMemberName] string caller = "")
        {
            lock(lockForWind)
            {
                if (RefCount != 0)
                {
                    FSLogger.Error($"DO NOT Remove WIND!!! RefCount:[{RefCount}] ...by {caller}");
                    return;
                }
                FSLogger.Error($"Remove WIND!!! RefCount:[{RefCount}] ...by {caller}");
                if (wind != null)
                {
                    wind.DeleteWindEdjeSignalCallback(seConfig.Edje.Signal.ShowAnimationDone, seConfig.Edje.Signal.Source, new CbSignalDone(OnEdjeSignalDone));
                    wind.DeleteWindEdjeSignalCallback(seConfig.Edje.Signal.HideAnimationDone, seConfig.Edje.Signal.Source, new CbSignalDone(OnEdjeSignalDone));
                    wind.HideWind();
                    wind.DestroyWind();
                    wind = null;
                }
                showStartTime = 0;
                StopAutoHideTimer();
                listener?.OnScreenEffectorEvent(ScreenEffectorEvent.RemoveWind);
            }
        }

        /// <summary>
        /// Removes the window only if the count is already zero, and unlike StopScreenEffector it
        /// leaves the count unchanged.
        /// </summary>
        public void TryToStopScreenEffector()
        {
            RemoveWind();
        }

        /// <summary>
        /// Sets the count to zero first so that RemoveWind's count check passes, which drops any
        /// outstanding shows.
        /// </summary>
        public void StopScreenEffector()
        {
            ResetRefCount();
            RemoveWind();
        }

        /// <summary>
        /// The window calls this for the two registered done signals. Any other signal makes the
        /// dictionary lookup throw KeyNotFoundException. For HideAnimationDone the window is
        /// removed first, so with a zero count the listener gets RemoveWind before
        /// HideAnimationDone.
        /// </summary>
        public void OnEdjeSignalDone(nint data, string signal)
        {
            FSLogger.Error($"ScreenEffectorEvent:{signal}|{signalAndEventList[signal]}");
            if (signal == seConfig.Edje.Signal.HideAnimationDone)
            {
                RemoveWind();
            }
            listener.OnScreenEffectorEvent(signalAndEventList[signal]);
        }

        /// <summary>
        /// Throws on the first failed check and stores the config only after every check passes. A
        /// null Geometry or Edje throws NullReferenceException at the IsValid call.
        /// </summary>
        private void ValidateConfig(ScreenEffectorConfig config)
        {
            if (config == null)
            {
                throw new NullReferenceException("ScreenEffectorConfig is null");
            }
            if (string.IsNullOrEmpty(config.Title))
            {
                throw new ArgumentException("Invalid Title");
            }
            if (!config.Geometry.IsValid())
            {
                throw new ArgumentException("Invalid Geometry:" + config.Geometry.ToString());
            }
            if (!config.Edje.IsValid())
            {
                throw new ArgumentException("Invalid Edje:" + config.Edje.ToString());
            }
            seConfig = config;
        }

        private void ResetRefCount()
        {
            lock (lockForRefCount)
            {
                refCount = 0;
            }
        }

        /// <summary>
        /// Returns the new count, so a result of 1 means this call started the first show.
        /// </summary>
        private int IncreaseRefCount([CallerMemberName] string caller = "")
        {
            lock (lockForRefCount)
            {
                ++refCount;
                FSLogger.Debug($"ScreeEffector ++ RefCount:[{refCount}] ...by {caller}");
                return refCount;
            }
        }

        /// <summary>
        /// Returns the value before clamping. From 0 it returns -1 but stores 0, which lets callers
        /// detect an unmatched hide.
        /// </summary>
        private int DecreaseRefCount([CallerMemberName] string caller = "")
        {
            lock (lockForRefCount)
            {
                int decreased = --refCount;
                if (refCount < 0)
                {
                    refCount = 0;
                }
                FSLogger.Debug($"ScreeEffector -- RefCount:[{decreased}|{refCount}] ...by {caller}");
                return decreased;
            }
        }

        /// <summary>
        /// This multiplier for AutoHideTimeout is computed once. It is 2 for ijpeg images and 1
        /// otherwise, and it doubles on low-performance chipsets, giving 1, 2 or 4 and timeouts of
        /// 5000, 10000 or 20000 ms.
        /// </summary>
        private float Factor
        {
            get
            {
                if (factor == null)
                {
                    factor = (MSView.Common.CommonConfig.ImageType == MSView.Common.MVConfig.ImageType.ijpeg) ? 2f : 1;
                    if (MSView.Common.CommonConfig.IsLowPerformanceChipset)
                    {
                        factor *= 2;
                    }
                    FSLogger.Debug($"AutoHideTimer delay factor:{factor}");
                }
                return (float)factor;
            }
        }

        /// <summary>
        /// Stops any running timer before replacing it, so only the newest timeout can fire.
        /// Tizen.NUI.Timer takes its interval in milliseconds.
        /// </summary>
        private void StartAutoHideTimer(bool delay = false)
        {
            uint autoHideTimeout = delay ? MAX_AUTO_HIDE_TIMEOUT : (uint)(AutoHideTimeout * Factor);
            FSLogger.Error($"StartAutoHideTimer ({autoHideTimeout})");
            if (autoHideTimer != null)
            {
                autoHideTimer.Stop();
            }
            autoHideTimer = new Timer(autoHideTimeout);
            autoHideTimer.Tick += AutoHideTimerCB;
            autoHideTimer.Start();
        }

        private void StopAutoHideTimer()
        {
            FSLogger.Error("StopAutoHideTimer");
            if (autoHideTimer != null)
            {
                autoHideTimer.Stop();
                autoHideTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer after this tick. While a show is outstanding, it
        /// forces the count to zero and removes the window; if the count is already zero, it does
        /// nothing.
        /// </summary>
        private bool AutoHideTimerCB(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("AutoHideTimerCB");
            if (RefCount > 0)
            {
                ResetRefCount();
                RemoveWind();
            }
            return false;
        }

        private const int AutoHideTimeout = 5000;
    }
}
