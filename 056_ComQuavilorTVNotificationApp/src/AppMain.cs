/*
 * Runs a transparent overlay application that shows notification banners, a notification center
 * and a settings popup, and it acts mostly on app-control requests. At startup it boosts the
 * process and clears stored notifications when a system setting reports a fresh reset. It then
 * initializes the config, settings, data provider, UI and voice modules in a fixed order. Each
 * app-control extra-data key goes to its own handler, and afterwards the app asks AppStatus to
 * schedule an exit unless a view is showing. Pause removes every view and moves to Background,
 * while AppStatus owns the status and the exit timer that these handlers read and change.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using Tizen.NUI;
using Tizen.System;
using Tizen.TV.Application;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.NUI;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using Tizen.TV.System.Information;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Tests;
using Com.Quavilor.TV.NotificationApp.Voice;

namespace Com.Quavilor.TV.NotificationApp
{
    class AppMain : FluxApplication
    {
        /// <summary>
        /// Captured on the thread that runs OnCreate so other code can post work back to it; it
        /// stays null until Initialize has run.
        /// </summary>
        public static SynchronizationContext UISynchronizationContext { get; private set; } = null;

        public AppMain() : base(NUIApplication.WindowMode.Transparent) { }

        /// <summary>
        /// Sets up the window before any view exists: notification type at the high level,
        /// compositor effect hint off, overlay ambient type, transparent background and no focus.
        /// AppStatus later switches the type and level for each status.
        /// </summary>
        protected override void OnPreCreate()
        {
            base.OnPreCreate();

            Window.Instance.Type = WindowType.Notification;
            Window.Instance.SetNotificationLevel(NotificationLevel.High);
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetAcceptFocus(false);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            NotiLogger.Info($"OnCreate!! ");
            // The reset check runs before any module is initialized, so none of them starts while
            // the old notifications are still present.
            CheckNeedToResetNoti();
            Initialize();
        }

        /// <summary>
        /// Set by AppStatus.TryExit just before the PreExit handlers run; while it is true, OnPause
        /// skips its teardown.
        /// </summary>
        static public bool isTerminating = false;
        /// <summary>
        /// The order matters to the modules that follow: config and settings come first, then the
        /// data provider, then the UI singleton and the voice module. The UI synchronization
        /// context is captured last.
        /// </summary>
        static private void Initialize()
        {
            SystemConfig.Init();
            NotificationSetting.Init();
            NotificationDataProvider.Init();
            NotificationApp.Instance.Init();
            BixbyManager.Init();
            UISynchronizationContext = SynchronizationContext.Current;
            Tizen.TV.NUI.AudioFeedback.Instance.StateAudioFeedbackEnable = true;
        }

        /// <summary>
        /// Handles every key of the extra data in turn, so one request can carry several commands;
        /// unknown keys are ignored. Afterwards TryExitAfter(5) arms the exit timer unless the
        /// status is already Background. TryExitAfter itself returns early while a banner, center
        /// or setting view is showing, so a request that opened a view keeps the app alive.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            var receivedAppControl = e.ReceivedAppControl;
            if (receivedAppControl is null || receivedAppControl.ExtraData is null)
            {
                NotiLogger.Info("Invalid appcontrol param!");
                return;
            }

            var extraDataKeys = receivedAppControl.ExtraData.GetKeys();
            foreach (string key in extraDataKeys)
            {
                NotiLogger.Info("Appcontrol received key " + key);
                var value = receivedAppControl?.ExtraData?.Get(key) as string;
                switch (key)
                {
                    case "view":
                        OnDrawViewRequested(value, receivedAppControl);
                        break;
                    case "NOTIFICATION_PRIVATE_ID":
                        OnNotificationEventReceived(value);
                        break;
                    case "preload":
                        {
                            // A non-numeric value schedules nothing. A numeric one is clamped by
                            // TryExitAfter, so "60" gives a 10-second timer and "1" a 3-second
                            // one.
                            var preloadSuccess = uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint seconds);
                            if (preloadSuccess == true)
                            {
                                AppStatus.TryExitAfter(seconds);
                            }
                        }
                        break;
                    // Both reset triggers run the same check, and it acts only when the setting
                    // says the clear has not yet been done.
                    case "smarthub_reset":
                        {
                            NotiLogger.Info($"{key}");
                            CheckNeedToResetNoti();
                        }
                        break;
                    case "firstboot":
                        {
                            NotiLogger.Info($"{key}");
                            CheckNeedToResetNoti();
                        }
                        break;
                    case "service_register":
                        NotificationSetting.RegisterService(value);
                        break;
                    case "service_unregister":
                        NotificationSetting.UnregisterService(value);
                        break;
                    case "memory":
                        // A full garbage collection is forced only for the exact value "clear".
                        if (value == "clear")
                        {
                            GC.Collect();
                        }
                        break;
                    case "tomato":
                        {
                            Test.Instance.TomatoTest();
                        }
                        break;
                    case "expired_notification":
                        {
                            NotiLogger.Error($"[Alarm] Expired");
                            OnExpiredNotiAlarmReceived(value);
                        }
                        break;
                    case "testtest":
                        if (value == "send") Test.Instance.SendDummyNotification();
                        else if (value == "send2") Test.Instance.TestVideoNotification();
                        break;
                }
            }

            // In Background nothing is rescheduled here. In other states TryExitAfter still
            // refuses while a view is showing.
            if (AppStatus.CurrentStatus != AppStatus.StatusValue.Background)
            {
                AppStatus.TryExitAfter(5);
            }

            base.OnAppControlReceived(e);
        }

        /// <summary>
        /// Only the first notification id is processed: once initialUniqueNumber is no longer -99,
        /// every later id is ignored. The parse result is not checked, so a non-numeric id becomes
        /// 0 and is looked up as 0, while -1 marks a deleted notification. The id is stored only
        /// after the listener returns event args, so an id that is not found leaves later ids
        /// eligible.
        /// </summary>
        static void OnNotificationEventReceived(string uniqueId)
        {
            NotiLogger.Info(uniqueId ?? "");

            int.TryParse(uniqueId, NumberStyles.Any, CultureInfo.InvariantCulture, out int uniqueNumber);

            if (NotificationDataProvider.initialUniqueNumber != -99)
            {
                NotiLogger.Error($"ignored");
                return;
            }

            if (uniqueNumber == -1)
            {
                NotiLogger.Info($"notification has been deleted");
                return;
            }

            try
            {
                // Exceptions from the listener lookup or from processing are logged and swallowed.
                var args = NotificationListenerManager.GetNotificationEventArgs(uniqueNumber);
                if (args is null)
                {
                    NotiLogger.Error($"notification {uniqueNumber} not found.");
                    return;
                }

                NotificationDataProvider.initialUniqueNumber = uniqueNumber;
                NotiLogger.Info($"call ProcessNotificationAddEvent");
                NotificationDataProvider.ProcessNotificationAddEvent(args);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to GetNotificationEventArgs :" + e.Message);
            }
        }

        /// <summary>
        /// Deletes an expired notification given as "uid,appId"; for example "42,someapp" yields
        /// uid 42 and appId "someapp". Nothing happens while the notification center is open or
        /// when info is null. Otherwise a 3-second exit is scheduled whether parsing succeeds or
        /// not. A value without a comma throws on the second element and is only logged, and a
        /// non-numeric uid becomes 0.
        /// </summary>
        static void OnExpiredNotiAlarmReceived(string info)
        {
            if (AppStatus.CurrentStatus == AppStatus.StatusValue.Center)
            {
                return;
            }

            if (info is null)
            {
                return;
            }

            try
            {
                try
                {
                    var datas = info.Split(",");
                    int.TryParse(datas[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int uid);

                    var appId = datas[1];
                    // Listeners receive the delete event before the stored entry is removed.
                    NotificationDataController.Instance.SendDeleteEventToUid(uid);
                    NotificationDataController.Instance.Delete(appId, uid);
                }
                catch
                {
                    NotiLogger.Error("Failed to parse expiredInfo");
                }
            }
            finally
            {
                AppStatus.TryExitAfter(3);
            }
        }

        /// <summary>
        /// Null or unknown view names do nothing. For "setting", the "focus_to" value is passed on
        /// without checking the TryGet result, so it may be null. For "banner", a test notification
        /// is built from the request.
        /// </summary>
        static void OnDrawViewRequested(string viewName, ReceivedAppControl appControl)
        {
            switch (viewName)
            {
                case "center": NotificationApp.Instance.ShowNotificationCenter(); break;
                case "setting":
                    var ecd = appControl.ExtraData;
                    if (ecd != null)
                    {
                        ecd.TryGet("focus_to", out string focus);
                        NotificationApp.Instance.ShowSettingPopup(focus);
                    };
                    break;
                case "banner":
                    NotiLogger.Info("[BannerView Type Check] Start");
                    Test.Instance.SendBannerViewTestNotification(appControl);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Follows window visibility through the pause/resume cycle. It starts true, and
        /// SetOrChangeVirtualScreenId reads it to decide whether the window must be hidden and
        /// shown again.
        /// </summary>
        public static bool isHidden = true;
        /// <summary>
        /// A pause caused by SetOrChangeVirtualScreenId hiding the window is undone here: the
        /// window is shown and activated again, the one-shot flag is cleared and nothing else runs.
        /// A real pause in a non-Background state pauses the views from last to first and removes
        /// them all. It then switches to Background, which hides the window, and schedules an exit
        /// after 5 seconds. All of this is skipped once TryExit has started terminating.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            // VirtualScreen 변경 시 CurrentStatus가 background가 아닌데 Hide()에 의해 OnResume() 호출 - 배너 미표기됨
            if (AppStatus.WantToPreventAppTerminatingOnPauseOnce)
            {
                NotiLogger.Info("Show Window");
                Window.Instance.Show();
                Window.Instance.Activate();
                AppStatus.WantToPreventAppTerminatingOnPauseOnce = false;
                return;
            }
            isHidden = true;

            NotiLogger.Info($"OnPause");
            if (AppStatus.CurrentStatus != AppStatus.StatusValue.Background)
            {
                if (!isTerminating)
                {
                    // Views are paused from a snapshot taken before RemoveAll, walking the
                    // manager's order backwards.
                    var viewsCopy = ViewManager.Instance.GetViews().ToList();
                    for (int idx = viewsCopy.Count - 1; idx >= 0; idx--)
                    {
                        var view = viewsCopy[idx];
                        view.Pause();
                    }

                    ViewManager.Instance.RemoveAll();
                    AppStatus.CurrentStatus = AppStatus.StatusValue.Background;
                    AppStatus.TryExitAfter(5);
                }
            }
        }

        /// <summary>
        /// Marks the window visible, starts the view manager's hide timer and sends a resume boost.
        /// </summary>
        protected override void OnResume()
        {
            isHidden = false;
            NotiLogger.Error($"OnResume");
            base.OnResume();
            
            ViewManager.Instance.HideTimer.StartTimer();
            BoostRequest(false);
        }

        /// <summary>
        /// Stops the data provider's retry timer and disposes the exit timer before the voice and
        /// config modules are shut down, then lets the base class finish.
        /// </summary>
        protected override void OnTerminate()
        {
            NotiLogger.Info($"OnTerminate");
            NotificationDataProvider.RemoveRetryTimer();
            AppStatus.Finish();
            BixbyManager.DeInit();
            SystemConfig.DeInit();
            base.OnTerminate();
        }

        /// <summary>
        /// Sets the text resources' culture from the converted Tizen locale. Any failure in the
        /// conversion or in building the CultureInfo falls back to en-US, and a null locale leaves
        /// the culture as it was.
        /// </summary>
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            NotiLogger.Info($"Local has been changed to : {e.Locale} . CurrentCulture is {CultureInfo.CurrentCulture}");
            try
            {
                if (e.Locale != null)
                    NotificationAppTextResources.Resources.Culture = new CultureInfo(e.Locale.ConvertTizenLocaleToDotnetLocale());
            }
            catch
            {
                NotiLogger.Error("Failed to change culture info. restart required.");
                NotificationAppTextResources.Resources.Culture = new CultureInfo("en-US");
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            NotiLogger.Error($"{e.LowMemoryStatus} LowMemory !!!{GC.CollectionCount(0)}");
            base.OnLowMemory(e);
        }

        /// <summary>
        /// The launch boost is requested before the application object exists. Run returns only
        /// when the app loop ends, after which the app is disposed.
        /// </summary>
        static void Main(string[] args)
        {
            NotiLogger.Error($"Start Main");
            BoostRequest(true);

            var appMain = new AppMain();
            appMain.Run(args);

            NotiLogger.Info("Dispose appMain");
            appMain.Dispose();
        }

        /// <summary>
        /// Clears all notification state once after a reset. A return of 0 from GetValueInt means
        /// the read succeeded, and a flag value of 0 means the clear is still pending. The method
        /// sends delete events, deletes every notification, sets the reset key to 0 and deletes the
        /// top-level files of the shared resource directory. Only after that does it set the flag
        /// to 1, so a failure midway leaves the flag at 0 and the clear runs again on the next
        /// check. Exceptions are logged and swallowed.
        /// </summary>
        static void CheckNeedToResetNoti()
        {
            try
            {
                var getSuccess = SystemSettings.GetValueInt(SystemSettingsKey.SmartHubPreviewJustResetAllClear, out int got);
                if (getSuccess == 0 && got == 0)
                {
                    NotiLogger.Info("reset notification");
                    NotificationDataController.Instance.SendDeleteEventToAll();
                    NotificationListenerManager.DeleteAll();
                    SystemSettings.SetValueInt(SystemSettingsKey.SmartHubPreviewReset, 0);

                    if (Directory.Exists(Resource.SharedResPath))
                    {
                        var files = Directory.EnumerateFiles(Resource.SharedResPath);
                        foreach (var file in files)
                        {
                            File.Delete(file);
                            NotiLogger.Info("delete:" + file);
                        }
                        NotiLogger.Info("reset shared resource dir:" + Resource.SharedResPath);
                    }

                    SystemSettings.SetValueInt(SystemSettingsKey.SmartHubPreviewJustResetAllClear, 1);
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to get reset value:" + e.Message);
            }
        }

        /// <summary>
        /// Builds a boost request for the current process. Launch uses the AppLaunch event with the
        /// Top group, and resume uses AppResume with the System group. Both use normal scheduling
        /// and a boosting time of 0, and failures are only logged.
        /// </summary>
        static void BoostRequest(bool start)
        {
            NotiLogger.Error($"boost {start}");
            int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            var boostGenericInfo = new BoostGenericInfo();
            boostGenericInfo.parent.frameworkType = BoostTypeFramework.UiNotification;
            if (start)
            {
                boostGenericInfo.genericEvent = BoostGenericEvent.AppLaunch;
                boostGenericInfo.group = BoostCgorup.Top;
            }
            else
            {
                boostGenericInfo.genericEvent = BoostGenericEvent.AppResume;
                boostGenericInfo.group = BoostCgorup.System;
            }
            boostGenericInfo.sched = BoostSchedLevel.Normal;
            boostGenericInfo.boostingTimeMs = 0;

            var boost = new Boost();
            try
            {
                boost.BoostRequestByPid(pid, out boostGenericInfo);
            }
            catch (Exception e)
            {
                NotiLogger.Error(e.Message ?? "");
            }
        }
    }
}
