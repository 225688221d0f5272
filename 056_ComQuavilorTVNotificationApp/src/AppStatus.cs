/*
 * Holds the app's global display status and the single exit timer that ends the process once
 * nothing is shown. Setting a view status reconfigures the window type, notification level, UI
 * type and a vconf key, and the virtual screen where it is supported; Background hides the window.
 * TryExitAfter starts a one-shot timer and moves to Background. When the timer fires with no views
 * left, the status becomes Exit and TryExit lets PreExit handlers cancel before the application
 * exits. Changing back to a view status while waiting stops the timer.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.NUI;
using Tizen.TV.System;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class AppStatus
    {
        /// <summary>
        /// Values strictly between None and Background are view states. IsViewShowing and CanExit
        /// rely on this ordering, so a new view state must stay inside that range.
        /// </summary>
        public static class StatusValue
        {
            public const int Exit = -1;
            /// <summary>
            /// no view, do not exit
            /// </summary>
            public const int None = 0;
            public const int Banner = 1;
            public const int Center = 2;
            public const int Setting = 3;

            public const int Background = 100;
        }

        private static int status = StatusValue.None;
        public static int PrevStatus { get; private set; } = StatusValue.None;
        /// <summary>
        /// Assigning the current value does nothing. A change from Background or Exit to a view
        /// state shows and activates the window and stops the pending exit. Banner uses a
        /// notification window at the high level, while Center and Setting use a normal window at
        /// the base level, and all three write the status to vconf. None and Exit write 0.
        /// </summary>
        public static int CurrentStatus
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    NotiLogger.Info("status : " + value);
                    PrevStatus = status;

                    if (PrevStatus == AppStatus.StatusValue.Background || PrevStatus == AppStatus.StatusValue.Exit)
                    {
                        if (value > AppStatus.StatusValue.None && value < AppStatus.StatusValue.Background)
                        {
                            NotiLogger.Error("Show Window");
                            Window.Instance.Show();
                            Window.Instance.Activate();
                            StopWaitingTimer();
                        }
                    }

                    status = value;
                    switch (status)
                    {
                        case StatusValue.Banner:
                            Window.Instance.Type = WindowType.Notification;
                            Window.Instance.SetNotificationLevel(NotificationLevel.High);
                            AppContextExtension.SetUIType(UIType.Notification);
                            Vconf.SetInt("memory/notification/current_state", status);
                            SetOrChangeVirtualScreenId(status);
                            break;
                        case StatusValue.Center:
                        case StatusValue.Setting:
                            Window.Instance.Type = WindowType.Normal;
                            Window.Instance.SetNotificationLevel(NotificationLevel.Base);
                            AppContextExtension.SetUIType(UIType.Default);
                            Vconf.SetInt("memory/notification/current_state", status);
                            SetOrChangeVirtualScreenId(status);
                            break;
                        case StatusValue.Background:
                            Window.Instance.Hide();
                            break;
                        default:
                            if (status <= StatusValue.None)
                            {
                                Vconf.SetInt("memory/notification/current_state", 0);
                            }
                            break;
                    }
                }
            }
        }

        public static bool FlagKeyGrab { get; set; } = false;
        public static bool IsNewNotification { get; set; } = false;
        /// <summary>
        /// One-shot flag set by SetOrChangeVirtualScreenId before it hides a visible window.
        /// AppMain.OnPause consumes it and shows the window again instead of removing the views.
        /// </summary>
        public static bool WantToPreventAppTerminatingOnPauseOnce { get; set; } = false;
        public static bool IsFirstEnterIntoNotificationCenter { get; internal set; } = true;
        public static long firstShownNotificationTime = -1;
        /// <summary>
        /// Created once and reused across waits; Finish disposes it and resets it to null, so a
        /// later wait creates a new one.
        /// </summary>
        private static Timer exitTimer = null;
        /// <summary>
        /// Id of the virtual-screen auxiliary hint; it holds UInt32.MaxValue until AddAuxiliaryHint
        /// returns an id.
        /// </summary>
        public static uint virtualWindowId = UInt32.MaxValue;

        public static bool CanExit
        {
            get
            {
                // True for None, Exit and Background; any view state blocks exit.
                if (CurrentStatus <= StatusValue.None || CurrentStatus == StatusValue.Background) return true;
                else return false;
            }
        }

        public static bool IsViewShowing { get => CurrentStatus > StatusValue.None && CurrentStatus < StatusValue.Background; }

        /// <summary>
        /// Raised by TryExit after isTerminating is set. A handler can cancel the exit by setting a
        /// view status.
        /// </summary>
        public static event Action PreExit;

        /// <summary>
        /// Refused while a view is showing. The delay is clamped to the range 3 to 10 seconds: 0
        /// becomes 3, 7 stays 7 and 30 becomes 10. The timer is then started and the status set to
        /// Background, which hides the window.
        /// </summary>
        static internal void TryExitAfter(uint second)
        {
            if (IsViewShowing)
            {
                NotiLogger.Error("Failed to change the state to Waiting.");
                return;
            }

            if (second <= 3)
            {
                second = 3;
            }
            // case of over ten
            else if (second > 10)
            {
                second = 10;
            }

            NotiLogger.Info(second.ToString());
            if (exitTimer == null)
            {
                NotiLogger.Info(second.ToString() + "s timer start");
                CreateExitTimer(second);
            }
            else
            {
                if (exitTimer.Interval != second)
                {
                    exitTimer.Stop();
                    exitTimer.Interval = second * 1000;
                }
            }

            exitTimer.Start();
            CurrentStatus = StatusValue.Background;
        }

        /// <summary>
        /// CanExit is checked again after PreExit, so a handler that shows a view cancels the exit.
        /// </summary>
        static async private void TryExit()
        {
            if (!AppStatus.CanExit)
            {
                NotiLogger.Error("Failed to exit : Current AppStatus is " + AppStatus.CurrentStatus);
                return;
            }

            if (AppStatus.CanExit)
            {
                NotiLogger.Info("Try Exit");
                AppMain.isTerminating = true;
                PreExit?.Invoke();
                if (!AppStatus.CanExit)
                {
                    NotiLogger.Error("Termination Cancelled!!");
                    return;
                }

                NotiLogger.Error("Exit");
                Tizen.Applications.Application.Current.Exit();
            }
        }

        /// <summary>
        /// The interval is given in milliseconds. The tick handler always returns false, so the
        /// timer fires once per Start.
        /// </summary>
        static private void CreateExitTimer(uint second)
        {
            if (!(exitTimer is null))
            {
                // don't have to create new one.
                return;
            }


            exitTimer = new Timer(second * 1000);
            exitTimer.Tick += OnTimedEvent;
        }

        internal static void StopWaitingTimer()
        {
            if (null != exitTimer)
            {
                exitTimer.Stop();
                return;
            }
        }

        internal static void Finish()
        {
            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Dispose();
                exitTimer = null;
            }
        }

        /// <summary>
        /// Works only where SystemConfig.TheWallSupport is set. Banner maps to the top screen area,
        /// and Center and Setting map to the center area. Other values, or a hint that already has
        /// the wanted value, do nothing. If the window is visible, it is hidden after the hint is
        /// set, and the one-shot flag makes the resulting OnPause show it again instead of ending
        /// the session.
        /// </summary>
        internal static void SetOrChangeVirtualScreenId(int value)
        {
            if (!SystemConfig.TheWallSupport)
                return;

            var virtualScreenType = "";
            switch(value)
            {
                case 1 : 
                    virtualScreenType = "Top_RightEdge_80";
                    break;
                case 2 : 
                case 3: 
                    virtualScreenType = "Center_RightEdge_80";
                    break;
                default : 
                    return;
            }
            if(Window.Instance.GetAuxiliaryHintValue(virtualWindowId) == virtualScreenType)
            {
                NotiLogger.Info("no need to change");
                return;
            }

            if (!AppMain.isHidden)
            {
                NotiLogger.Info("Need to Hide window!");
                WantToPreventAppTerminatingOnPauseOnce = true;
            }
            NotiLogger.Info("virtualScreenType is (" + virtualScreenType + ")");

            // If setting the hint by the stored id fails, for example while the id is still
            // UInt32.MaxValue, a new hint is added and its id kept.
            if (!Window.Instance.SetAuxiliaryHintValue(virtualWindowId, virtualScreenType))
            {
                virtualWindowId = Window.Instance.AddAuxiliaryHint("wm.virtualscreen.id", virtualScreenType);
            }
            if (WantToPreventAppTerminatingOnPauseOnce)
            {
                NotiLogger.Error("Hide Window");
                Window.Instance.Hide();
            }
        }

        /// <summary>
        /// If the status left Background in the meantime, the timer is simply stopped. Otherwise
        /// the app exits only when the view manager holds no views; if views remain, it stays in
        /// Background and this handler arms no new timer.
        /// </summary>
        static bool OnTimedEvent(object sender, Timer.TickEventArgs e)
        {
            if (AppStatus.CurrentStatus != AppStatus.StatusValue.Background)
            {
                NotiLogger.Info("Stop waiting Status :" + AppStatus.CurrentStatus);
                StopWaitingTimer();
                return false; // false means halt the timer.
            }

            NotiLogger.Info("time's up");
            if (ViewManager.Instance.ViewCount == 0)
            {
                AppStatus.CurrentStatus = AppStatus.StatusValue.Exit;
                TryExit();
            }
            return false; // false means halt the timer. 
        }
    }
}
