/*
 * Runs a TV background service that takes notification payloads from a push connection and from
 * app-control launches, and shuts itself down once it is idle. OnCreate records the main context,
 * sets the resource culture and prepares the shared resource directory, wiping old notifications
 * if a factory-reset setting says so. It then waits up to 60 seconds for a marker file and
 * connects the PushManager, whose events feed HandleNotification. App-control extras are
 * dispatched key by key. Each handler runs inside an ExitManager scope, and a shared static timer
 * posts ExitApp to the main context once push registration is complete and no scope is open, or
 * after too many ticks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Globalization;

using Tizen.Applications;
using global::Tizen.Applications.Notification;
using global::Tizen.Applications.NotificationEventListener;
using global::Tizen.TV.System.Information;
using global::Tizen.TV.UIFW.UIConfig;
using global::Tizen.System;

using Log = Tizen.Log;
using SettingValue = Tizen.TV.System.Information.SystemSettingsKey;
using NotificationServiceAppTextResources;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    class NotificationServiceApp : ServiceApplication
    {
        /// <summary>
        /// Set from SynchronizationContext.Current in OnCreate, which is its only assignment here.
        /// </summary>
        public static SynchronizationContext currentContext;

        /// <summary>
        /// Set to true only when an app control carries the "firstboot" key, and never cleared
        /// here. While it is true, push-delivered notifications are posted hidden.
        /// </summary>
        public static bool FirstBoot { get; internal set; } = false;

        /// <summary>
        /// Serializes the visibility adjustment, reminder cancel and post, so concurrent push
        /// callbacks cannot interleave those steps.
        /// </summary>
        private static readonly object lockPostNotification = new object();

        /// <summary>
        /// Reached from ExitManager's timer (posted to the main context) and from a push error.
        /// Destroying the timer first stops further ticks from posting a second exit while the app
        /// shuts down.
        /// </summary>
        public static void ExitApp()
        {
            ComUtil.LOGI("exit app");
            ExitManager.DestroyTimer();
            Application.Current.Exit();
        }

        /// <summary>
        /// Parses the payload and, under the lock, hides push messages during first boot, cancels
        /// any pending reminder with the same tag, then posts only MessageType.None. Action
        /// requests are logged and dropped, and every other type is dropped silently. notiInfo is
        /// disposed outside the lock on every path except an unparsable message.
        /// </summary>
        private void HandleNotification(string message, bool isPushMessage = false)
        {
            NotificationInfo notiInfo = NotificationPayloadParser.ParseMessage(message);
            if (notiInfo == null)
            {
                ComUtil.LOGI("notiInfo is null");
                return;
            }

            lock (lockPostNotification)
            {
                if (isPushMessage && FirstBoot)
                {
                    notiInfo.VisibleState = false;
                    ComUtil.LOGE("isPushMessage & FirstBoot");
                }

                ComUtil.LOGE(string.Format("notiInfo.VisibleState : {0}", notiInfo.VisibleState));

                if (notiInfo.IsRemindable)
                {
                    NotificationRemindController.CancelRemind(notiInfo.Tag);
                }

                switch (notiInfo.MessageType)
                {
                    case NotificationPayloadData.MessageType.None:
                        NotificationController.PostNotifcation(notiInfo);
                        break;
                    case NotificationPayloadData.MessageType.Action:
                        ComUtil.LOGE("ignore Action Request!");
                        break;
                    default:
                        break;
                }
            }

            notiInfo.Dispose();
        }

        /// <summary>
        /// Subscribed in InitPushManager. Opening an ExitManager(5) counts an open scope and pushes
        /// the next timer tick 5 seconds out, so the app cannot exit while this message is being
        /// handled.
        /// </summary>
        public void OnReceiveNotification(string message)
        {
            ComUtil.LOGE("OnReceiveNotification update timer");
            using (new ExitManager(5))
            {
                HandleNotification(message, true);
            }
        }

        /// <summary>
        /// A push error ends the app at once instead of waiting for the idle timer.
        /// </summary>
        public void OnReceiveNotificationError(string message)
        {
            ComUtil.LOGE("OnReceiveNotificationError : " + message);

            ExitApp();
        }

        protected override void OnCreate()
        {
            ComUtil.LOGI("OnCreate");
            // Captured before base.OnCreate and the remaining setup, so the stored context exists
            // before anything else runs.
            currentContext = SynchronizationContext.Current;
            base.OnCreate();
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnCurrentDomainUnhandledException);

            MainContextHandler.Instance.SetMainContext();
            SetLocale();

            // InitResourceDir must run before the push connection, because it sets
            // Resource.Path.SharedRes and may clear stored notifications. The loop then polls once
            // per second for the marker file; after 60 failed checks it gives up and connects
            // anyway.
            int time = 0;
            InitResourceDir();
            while (!File.Exists(SmackEarlyReady) && time < 60)
            {
                ComUtil.LOGE(string.Format("wait smack ready {0}...", time));
                Thread.Sleep(1000);
                time++;
            }
            InitPushManager();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs args)
        {
            ComUtil.LOGI("OnAppControlReceived");
            base.OnAppControlReceived(args);
            // The scope is opened even for launches that return early below, so any launch re-arms
            // the exit timer.
            using (new ExitManager(5))
            {
                try
                {
                    ReceivedAppControl appControl = args.ReceivedAppControl;
                    if (appControl == null)
                    {
                        ComUtil.LOGE("appControl null");
                        return;
                    }

                    // Launches with no extra data are ignored. Only a NullReferenceException is
                    // caught below; other exceptions propagate after the scope is disposed.
                    if (appControl.ExtraData.Count() == 0)
                    {
                        ComUtil.LOGI("ExtraData is null");
                        return;
                    }

                    ComUtil.LOGI("CallerAppId:" + appControl.CallerApplicationId);
                    AppControlHandler(appControl);
                }
                catch (NullReferenceException e)
                {
                    ComUtil.LOGE(e.ToString());
                }
            }
        }

        protected override void OnTerminate()
        {
            ComUtil.LOGI("OnTerminate");
            base.OnTerminate();
            // pushManager is null if OnCreate never reached InitPushManager, so the handlers are
            // detached only when they could have been attached.
            if (pushManager != null)
            {
                pushManager.NotiReceivedEvent -= OnReceiveNotification;
                pushManager.NotiReceivedError -= OnReceiveNotificationError;
            }

            NotificationController.CheckExpiredResource();
            AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomainUnhandledException;
            ComUtil.LOGI("complete OnTerminate");
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            ComUtil.LOGI("OnLowMemory");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            ComUtil.LOGI("OnLocaleChanged");
            base.OnLocaleChanged(e);

            SetLocale();
        }

        /// <summary>
        /// Only logs the exception's message and stack trace; a non-Exception object produces a
        /// generic log line instead.
        /// </summary>
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception)
            {
                Exception ex = e.ExceptionObject as Exception;
                ComUtil.LOGE(ex.Message);
                ComUtil.LOGE(ex.StackTrace);
            }
            else
                ComUtil.LOGE("failed to get exception object");
        }

        /// <summary>
        /// Registration by disclaimer agreement runs before verification, in that order.
        /// </summary>
        private void RegisterService()
        {
            ComUtil.LOGE("RegisterService start");
            ServiceController.RegisterServiceByDisclaimerAgree();
            ServiceController.VerifyService();
            ComUtil.LOGE("RegisterService done");
        }

        private PushManager pushManager = null;
        private readonly string SmackEarlyReady = "/tmp/smack_early_ready";
        /// <summary>
        /// Handles each extra key whose value is a non-empty string and skips every other key. If
        /// GetKeys does not return a List&lt;string&gt;, nothing is handled. Several keys are
        /// recognized but only logged as skipped.
        /// </summary>
        private void AppControlHandler(ReceivedAppControl appControl)
        {
            var keylist = appControl.ExtraData.GetKeys() as List<string>;
            if (keylist == null)
            {
                ComUtil.LOGI("keyList is null");
                return;
            }

            foreach (string key in keylist)
            {
                var dataValue = appControl.ExtraData.Get(key) as string;

                if (String.IsNullOrEmpty(dataValue))
                    continue;

                ComUtil.LOGI("key: " + key + ", data: " + dataValue);

                switch (key)
                {
                    case "firstboot":
                        {
                            ComUtil.LOGI("FirstBoot RegisterService");
                            FirstBoot = true;
                            RegisterService();
                        }
                        break;
                    case "smarthub_reset":
                        {
                            ComUtil.LOGI("smarthub_reset skipped!");
                        }
                        break;
                    case "ocf_noti":
                        {
                            ComUtil.LOGI("ocf_noti skipped!");
                        }
                        break;
                    case "test":
                        {
                            ComUtil.LOGI("test skipped!");
                        }
                        break;
                    case "NotiEvent":
                        {
                            ComUtil.LOGI("NotiEvent skipped!");
                        }
                        break;
                    case "__OSP_DATACONTROL_DATA__":
                        // A nested scope of 10 seconds moves the next timer tick to 10 seconds out
                        // while the data-control provider is added.
                        using (new ExitManager(10))
                        {
                            ServiceIdProvider.Instance.AddServiceInfoProvider(dataValue);
                        }
                        break;
                    case "__OSP_LAUNCH_TYPE__":
                        {
                            if (dataValue.Equals("datacontrol"))
                            {
                                ServiceIdProvider.Instance.LoadServiceInfoProvider();
                            }
                        }
                        break;
                    // The value is a count N, and the service ids are read from extras
                    // changed_service0 through changed_service(N-1). For example, "2" reads
                    // changed_service0 and changed_service1. A count of zero or less reads
                    // nothing, and missing or empty ids are skipped.
                    case "update_onoff_option":
                        {
                            int cnt = Convert.ToInt32(dataValue);
                            for (int idx = 0; idx < cnt; idx++)
                            {
                                var serviceId = appControl.ExtraData.Get($"changed_service{idx}") as string;
                                if (!string.IsNullOrEmpty(serviceId))
                                {
                                    ComUtil.LOGI("service id:" + serviceId);
                                    ServiceIdProvider.Instance.UpdateServiceInfoProvider(serviceId);
                                }
                            }
                        }
                        break;
                    case "cmd":
                        {
                            ComUtil.LOGI("cmd skipped!");
                        }
                        break;
                    case "appid":
                        ServiceController.RegisterServiceByWas(dataValue);
                        break;
                    case "memory":
                        {
                            if (dataValue.Equals("clear"))
                            {
                                GC.Collect();
                            }
                        }
                        break;
                    case "KEY_NOTIFICATION_REMIND_REQUESTED":
                        ComUtil.LOGI("KEY_NOTIFICATION_REMIND_REQUESTED skipped!");
                        break;
                    case "deviceCodeTest":
                        {
                            ComUtil.LOGI("deviceCodeTest skipped!");
                        }
                        break;
                    // "tomato" is handled the same way as any unrecognized key.
                    case "tomato":
                    default:
                        ComUtil.LOGI("Do nothing");
                        break;
                }
            }
            // Empties the list that GetKeys returned after all keys have been processed.
            keylist.Clear();
        }

        private void InitResourceDir()
        {
            // The shared directory comes from the TZ_USER_SHARE environment value. The reset check
            // runs before the directory is created, so its file wipe only applies to an existing
            // directory.
            Resource.Path.SharedRes = PlatformConfig.GetEnv("TZ_USER_SHARE");
            ComUtil.LOGI("shared dir:" + Resource.Path.SharedRes);

            CheckNeedToResetNoti();

            if (!Directory.Exists(Resource.Path.SharedRes))
            {
                Directory.CreateDirectory(Resource.Path.SharedRes);
                ComUtil.LOGI("create shared resource dir");
            }
        }

        /// <summary>
        /// Reuses an existing PushManager but always adds the handlers again, then connects.
        /// Notifications arrive through OnReceiveNotification and errors through
        /// OnReceiveNotificationError.
        /// </summary>
        private void InitPushManager()
        {
            if (pushManager == null)
            {
                pushManager = new PushManager();
            }
            pushManager.NotiReceivedEvent += OnReceiveNotification;
            pushManager.NotiReceivedError += OnReceiveNotificationError;
            pushManager.PushConnect();
        }

        /// <summary>
        /// Called on create and on every locale change. If the current culture cannot be used, it
        /// falls back to en-US.
        /// </summary>
        private void SetLocale()
        {
             try
            {
                Resources.Culture = CultureInfo.CurrentCulture;
                ComUtil.LOGI("locale changed:" + Resources.Culture?.ToString());
            }catch(ArgumentException e)
            {
                ComUtil.LOGE("failed to get current locale:" + e.Message);
                Resources.Culture = new CultureInfo("en-US");
            }
}

        /// <summary>
        /// Runs the reset only when reading FactoryResetNotificationState succeeds (returns 0) and
        /// the value is 0. It deletes all notifications, zeroes the badge count and deletes the
        /// top-level files in the shared directory, then writes 1 so the wipe does not repeat. If
        /// any step throws, the exception is logged and the state stays 0, so the next start tries
        /// again. When called from OnCreate, pushManager is still null, so the disconnect does
        /// nothing there.
        /// </summary>
        private void CheckNeedToResetNoti()
        {
            try
            {
                int result;
                if (global::Tizen.TV.System.Information.SystemSettings.GetValueInt(SettingValue.FactoryResetNotificationState, out result) == 0 && result == 0)
                {
                    ComUtil.LOGI("notification delete all");
                    Tizen.Applications.NotificationEventListener.NotificationListenerManager.DeleteAll();

                    global::Tizen.TV.System.Information.SystemSettings.SetValueInt(SettingValue.BadgeCountReceiveState, 0);

                    if (System.IO.Directory.Exists(Resource.Path.SharedRes))
                    {
                        IEnumerable<string> files = System.IO.Directory.EnumerateFiles(Resource.Path.SharedRes);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                            ComUtil.LOGI("delete:" + file);
                        }
                        ComUtil.LOGI("reset resource dir:" + Resource.Path.SharedRes);
                    }
                    global::Tizen.TV.System.Information.SystemSettings.SetValueInt(SettingValue.FactoryResetNotificationState, 1);
                    pushManager?.PushDisconnect();
                }
            }
            catch (IOException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (MethodAccessException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
        }
    }

    /// <summary>
    /// Reference-counted idle guard. Every instance is one open scope, and all instances share one
    /// static timer.
    /// </summary>
    class ExitManager : IDisposable
    {
        /// <summary>
        /// The tick counter is never reset, so the sixteenth tick since the timer first fired
        /// forces an exit even while scopes remain open.
        /// </summary>
        private const int MAX_WAITING_COUNT = 15;

        private static readonly object lockObject = new object();
        private static int waitingCountToExit = 0;
        private static Timer exitTimer = null;
        /// <summary>
        /// Number of scopes not yet disposed. It is only changed under lockObject.
        /// </summary>
        private static volatile int exitObjCount = 0;

        /// <summary>
        /// Each tick checks whether push registration is complete and no scope is open, or whether
        /// the tick limit has passed. If so, Change(-1, -1) stops further ticks and ExitApp is
        /// posted to the main context rather than run on the timer thread. If GetMainContext
        /// returns null, the timer is stopped and no exit is posted.
        /// </summary>
        public static void OnTimerCb(Object state)
        {
            waitingCountToExit++;
            ComUtil.LOGI(string.Format("wait count...{0}", waitingCountToExit));

            bool cond;
            lock (lockObject)
            {
                cond = (PushManager.IsCompleteRegisterPush && exitObjCount == 0) || waitingCountToExit > MAX_WAITING_COUNT;
            }

            if (cond == true)
            {
                lock (lockObject)
                {
                    try
                    {
                        exitTimer?.Change(-1, -1);
                        MainContextHandler.Instance.GetMainContext()?.Post(postState => { NotificationServiceApp.ExitApp(); }, null);
                    }
                    catch (Exception e)
                    {
                        ComUtil.LOGI(e.ToString());
                        if (e is ObjectDisposedException)
                        {
                            ComUtil.LOGI("Timer has already been disposed.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the timer lazily without starting it, then restarts it on every construction.
        /// The first tick comes after sec seconds and later ticks every 5 seconds, so
        /// ExitManager(5) means 5000 ms, then 5000 ms repeating.
        /// </summary>
        public ExitManager(int sec = 5)
        {
            lock (lockObject)
            {
                if (exitTimer == null)
                {
                    exitTimer = new Timer(new TimerCallback(OnTimerCb));
                }
                exitTimer.Change(sec * 1000, 5000);

                exitObjCount++;
                ComUtil.LOGI(string.Format("make exit manager:{0}", exitObjCount));
            }
        }

        /// <summary>
        /// Only lowers the count; the timer keeps running, and a later tick decides whether to
        /// exit.
        /// </summary>
        public void Dispose()
        {
            lock (lockObject)
            {
                exitObjCount--;
                ComUtil.LOGI(string.Format("remove object to exit:{0}", exitObjCount));
            }
        }

        /// <summary>
        /// Safe to call repeatedly, because later calls find null and return. Nulling in finally
        /// lets a later ExitManager create a fresh timer.
        /// </summary>
        public static void DestroyTimer()
        {
            lock (lockObject)
            {
                if (exitTimer == null)
                    return;

                ComUtil.LOGI("DestroyTimer");
                try
                {
                    exitTimer.Dispose();
                }
                catch (Exception e)
                {
                    ComUtil.LOGI(e.ToString());

                    if (e is ObjectDisposedException)
                    {
                        ComUtil.LOGI("Timer has already been disposed.");
                    }
                }
                finally
                {
                    exitTimer = null;
                }
            }
        }
    }
}
