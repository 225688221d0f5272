/*
 * Wraps the Tizen PushClient connection lifecycle behind a shared instance and turns its events
 * into EventMediator events. ConnectPushService attaches the static state and notification
 * handlers, then connects. The state handler starts server registration on Unregistered, and on
 * Registered it stores the registration id and publishes it as EVENT_PUSH_SERVICE_SETUP_CB. A
 * failed connect or registration publishes TIMEOUT on that same event, so listeners can tell
 * failure from an id. Incoming notifications are republished as EVENT_PUSH_SERVICE_NOTIFICATION_CB
 * on the UI task scheduler, and DisconnectPushService undoes both the connection and the
 * subscriptions.
 */
using System;
using System.Threading.Tasks;
using Tizen.Messaging.Push;
using CSAccount.Common_Util;

namespace CSAccount.Verification
{
    /// <summary>
    /// The class for provide the ability to communicate with a Push service.
    /// </summary>
    internal class PushService
    {
        private static PushService instance = new PushService();

        /// <summary>
        /// The payload published on EVENT_PUSH_SERVICE_SETUP_CB for every failure path here;
        /// listeners compare against it to tell a failure from a registration id.
        /// </summary>
        public readonly static string TIMEOUT = "TIMEOUT";

        public bool IsConnected
        {
            get;
            set;
        }

        public bool IsRegistered
        {
            get;
            set;
        }
        /// <summary>
        /// Written by OnStateRegistered. Listeners receive the id through the event payload rather
        /// than through this property.
        /// </summary>
        private string PushRegId
        {
            get;
            set;
        }
        public PushService(string pushRegId)
        {
            PushRegId = pushRegId;
        }
        public PushService()
        {
            IsConnected = false;
            PushRegId = string.Empty;
        }
        /// <summary>
        /// Gets a Push Service singleton.
        /// </summary>
        public static PushService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PushService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Async void: callers cannot await or observe the registration; a thrown failure is
        /// logged and reported to listeners as TIMEOUT.
        /// </summary>
        public static async void OnStateUnregistered()
        {
            SSOLogger.Info("Push service is unregistered, try to register");

            try
            {
                // register to push service
                ServerResponse response = await PushClient.PushServerRegister();
                SSOLogger.Info("Push service registered result [" + response.ServerResult + "] message [" + response.ServerMessage + "]");
                // On success nothing is published here; the registration id is published by
                // OnStateRegistered once the state handler sees Registered.
                if (ServerResponse.Result.Success != response.ServerResult)
                {
                    EventMediator.Trigger(SSOEvent.EVENT_PUSH_SERVICE_SETUP_CB, TIMEOUT);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("Exception occurred" + e.ToString());
                EventMediator.Trigger(SSOEvent.EVENT_PUSH_SERVICE_SETUP_CB, TIMEOUT);
            };
        }
        /// <summary>
        /// Fetches unread notifications before reading the id. A null id publishes no setup event,
        /// so listeners waiting on setup hear nothing.
        /// </summary>
        public static void OnStateRegistered()
        {
            PushClient.GetUnreadNotifications();
            string regid = PushClient.GetRegistrationId();
            if(null != regid)
            {
                Instance.PushRegId = regid;
                // The empty task exists only as an antecedent, so the continuation, and with it
                // the EventMediator trigger and its listeners, runs on the UI task scheduler.
                Task.Factory.StartNew(() =>
                {
                    SSOLogger.Info("Start while unused task");
                }).ContinueWith((task) =>
                {
                    EventMediator.Trigger(SSOEvent.EVENT_PUSH_SERVICE_SETUP_CB, regid);
                }, UITaskSchedulerService.GetUITaskScheduler());
            }
            SSOLogger.Info("Push service registered id " + regid);
        }
        public static void OnStateError()
        {
            SSOLogger.Err("push service state error");
        }
        /// <summary>
        /// Unregistered starts registration and Registered publishes the id. Error is only logged
        /// and publishes no setup event.
        /// </summary>
        private static void EventHandlerStateChanged(object sender, PushConnectionStateEventArgs e)
        {
            switch (e.State)
            {
                case PushConnectionStateEventArgs.PushState.Unregistered:
                    {
                        SSOLogger.Err("Arrived at STATE_UNREGISTERED");
                        OnStateUnregistered();
                        break;
                    }
                case PushConnectionStateEventArgs.PushState.Registered:
                    {
                        SSOLogger.Err("Arrived at STATE_REGISTERED");
                        OnStateRegistered();
                        break;
                    }
                case PushConnectionStateEventArgs.PushState.Error:
                    {
                        SSOLogger.Err("Arrived at STATE_ERROR" + e.Error);
                        OnStateError();
                        break;
                    }
                default:
                    {
                        SSOLogger.Info("Unknown State");
                        break;
                    }
            }
        }
        public delegate void PushCB(object sender, PushConnectionStateEventArgs e);

        /// <summary>
        /// Uses the same empty-task pattern to reach the UI scheduler. Only e.Message is forwarded;
        /// AppData is only logged.
        /// </summary>
        public static void EventHandlerNotificationReceived(object sender, PushMessageEventArgs e)
        {
            SSOLogger.Info(e.Message);
            SSOLogger.Info(e.AppData);
            Task.Factory.StartNew(() =>
            {
                SSOLogger.Info("Start while unused task");
            }).ContinueWith((task) =>
            {
                EventMediator.Trigger(SSOEvent.EVENT_PUSH_SERVICE_NOTIFICATION_CB, e.Message);
            }, UITaskSchedulerService.GetUITaskScheduler());
        }
        
        /// <summary>
        /// When not connected, it connects and relies on state events to trigger registration. When
        /// already connected, it starts registration directly.
        /// </summary>
        public void RegisterPushService()
        {
            if (!IsConnected)
            {
                ConnectPushService();
            }
            else
            {
                OnStateUnregistered();
            }
        }
        public void ConnectPushService()
        {
            try
            {
                string appid = Common_Data.PUSHAPPID;

                // The handlers are attached before connecting, so a state change raised during the
                // connect reaches them. RegisterPushService calls this only while IsConnected is
                // false, which keeps that path from attaching them twice.
                PushClient.StateChanged += EventHandlerStateChanged;
                PushClient.NotificationReceived += EventHandlerNotificationReceived;

                PushClient.PushServiceConnect(appid);
                PushClient.GetUnreadNotifications();
                SSOLogger.Info("Push service is connected");
                IsConnected = true;
            }
            catch (Exception e)
            {
                // A throw at any step, including GetUnreadNotifications after a successful
                // connect, reports TIMEOUT to setup listeners.
                IsConnected = false;
                EventMediator.Trigger(SSOEvent.EVENT_PUSH_SERVICE_SETUP_CB, TIMEOUT);
                SSOLogger.Err("Connect to push service Exception occurred" + e.ToString());
            };
        }
        
        public void DisconnectPushService()
        {
            try
            {
                if (IsConnected)
                {
                    if (IsRegistered)
                    {
                        SSOLogger.Info("Push service is registered, try to disconnect");
                        Task<ServerResponse> response = PushClient.PushServerUnregister();
                        // The unregister result is only logged from a completion callback, without
                        // blocking. The disconnect below runs at once, so the unregister may still
                        // be in flight.
                        response.GetAwaiter().OnCompleted(() =>
                        {
                            ServerResponse result = response.Result;
                            SSOLogger.Info("Push service unregistered result " + result.ServerResult + " message " + result.ServerMessage);
                        });
                    }
                    SSOLogger.Info("Push service is connected, try to disconnect");
                    PushClient.PushServiceDisconnect();
                    // The handlers are detached and IsConnected is cleared, so a later
                    // RegisterPushService reconnects and attaches them again.
                    PushClient.StateChanged -= EventHandlerStateChanged;
                    PushClient.NotificationReceived -= EventHandlerNotificationReceived;
                    IsConnected = false;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("Disconnect push service Exception occurred" + e.ToString());
            };
        }
    }
}
