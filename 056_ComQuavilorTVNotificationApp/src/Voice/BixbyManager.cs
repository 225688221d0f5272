/*
 * Registers a handler with Bixby that answers application state requests. The handler maps
 * AppStatus to a view name and reports it with the notification count as a small JSON string. Init
 * and DeInit track registration in one flag, so DeInit clears the handler only after Init has
 * succeeded.
 */
using System;
using Tizen.Bixby;

namespace Com.Quavilor.TV.NotificationApp.Voice
{
    /// <summary>
    /// The app's link to the voice assistant: asked for the app's state, it answers which view
    /// shows (none, banner, center, setting) and how many notifications are listed.
    /// </summary>
    internal static class BixbyManager
    {
        private static bool initialized = false;

        public static void Init()
        {
            try
            {
                Bixby.Instance.ApplicationStateRequestedEventHandler = OnStateRequested;
                // The flag is set only after the assignment succeeds, so a failed Init leaves
                // DeInit with nothing to do.
                initialized = true;
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to init bixby:" + e.Message);
            }
        }

        public static void DeInit()
        {
            if (!initialized)
            {
                return;
            }
            Bixby.Instance.ApplicationStateRequestedEventHandler = null;
            initialized = false;
        }

        private static void OnStateRequested(object sender, StateRequestEventArgs e)
        {
            string view;
            switch (AppStatus.CurrentStatus)
            {
                case AppStatus.StatusValue.Banner: view = "banner"; break;
                case AppStatus.StatusValue.Center: view = "center"; break;
                case AppStatus.StatusValue.Setting: view = "setting"; break;
                // None and any other status value are reported as "none".
                default: view = "none"; break;
            }
            // For example, the centre showing with 3 notifications gives
            // {"view":"center","count":3}. The view names are fixed literals, so no escaping is
            // needed.
            var state = "{\"view\":\"" + view + "\",\"count\":" + NotificationDataProvider.GetNotificationCount() + "}";
            // The reply is matched to its request through AppStateHandlerKey.
            Bixby.Instance.CompleteApplicationStateRequestHandler(e.AppStateHandlerKey, state);
        }
    }
}
