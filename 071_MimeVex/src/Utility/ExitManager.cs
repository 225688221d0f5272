/*
 * Tracks how the app was launched and decides whether an exit request actually closes it.
 * SetLaunchMode applies a small transition table to the stored mode, and RequestExit reads that
 * mode to decide. Both methods take one static lock and are reached through a lazily created
 * single instance. RequestExit first closes any device view stay, whatever the outcome.
 */
using System;
using Tizen.Applications;
using ZenlaLix.Enum;
using ZenlaLix.Common;

namespace MimeVex.Utility
{
    public class ExitManager
    {
        private LaunchMode currentMode = LaunchMode.MODE_INIT;

        public static ExitManager GetInstance()
        {
            return instance.Value;
        }

        /// <summary>
        /// Sets the launch mode.
        /// </summary>
        /// <param name="mode">Mode.</param>
        public void SetLaunchMode(LaunchMode mode)
        {
            Logger.Info($"current mode:{currentMode} new mode:{mode}");
            lock (locker)
            {
                // From INIT, INSTANTON or AWARENESS, any new mode is taken. From the six other
                // listed modes, INSTANTON and AWARENESS are refused and the old mode is kept; for
                // example, NORMAL followed by INSTANTON stays NORMAL. A current mode not listed
                // here keeps its value.
                switch (currentMode)
                {
                    case LaunchMode.MODE_INIT:
                        currentMode = mode;
                        break;
                    case LaunchMode.MODE_INSTANTON:
                        currentMode = mode;
                        break;
                    case LaunchMode.MODE_NORMAL:
                    case LaunchMode.MODE_ONEVENT:
                    case LaunchMode.MODE_QPANEL:
                    case LaunchMode.MODE_IRE:
                    case LaunchMode.MODE_DEVICESETTINGS:
                    case LaunchMode.MODE_EA:
                        if (mode == LaunchMode.MODE_INSTANTON || mode == LaunchMode.MODE_AWARENESS )
                        {
                            Logger.Info($"current mode is {currentMode} but new mode is {mode} -> DO NOT CHANGE MODE");
                            return;
                        }

                        currentMode = mode;
                        break;
                    // Awareness mode is replaced by any later launch.
                    case LaunchMode.MODE_AWARENESS:
                        currentMode = mode;
                        break;
                }
            }
        }

        /// <summary>
        /// Exits the request.
        /// </summary>
        /// <param name="requester">Requester.</param>
        public void RequestExit(ExitRequester requester)
        {
            // Runs before the lock and before the decision, so the stay is reported and the view
            // cleared even when the exit is then ignored.
            DeviceViewStayTime.GetInstance().ExitApp();
            lock (locker)
            {
                Logger.Info($"current mode: {currentMode}, Exit requester:{requester}");

                // COMMON exits in every mode. LOCAL_PANEL exits only in INSTANTON mode, and
                // AWARENESS only in AWARENESS mode; any other requester only leads to logging.
                switch (requester)
                {
                    case ExitRequester.REQUESTER_COMMON:
                        Logger.Info("Exit App!!");
                        Application.Current.Exit();
                        break;
                    case ExitRequester.REQUESTER_LOCAL_PANEL:
                        if (currentMode == LaunchMode.MODE_INSTANTON)
                        {
                            Logger.Info("Exit App!!");
                            Application.Current.Exit();
                        }
                        break;
                    case ExitRequester.REQUESTER_AWARENESS:
                        if (currentMode == LaunchMode.MODE_AWARENESS)
                        {
                            Logger.Info("Exit App!!");
                            Application.Current.Exit();
                        }
                        break;
                }

                Logger.Info("Ignore Exit Request");
            }
        }

        /// <summary>
        /// Lazy initialization
        /// </summary>
        private static Lazy<ExitManager> instance = new Lazy<ExitManager>(() => {
            return new ExitManager();
        });

        /// <summary>
        /// Static, so it is shared across instances, although GetInstance hands out a single one.
        /// </summary>
        private static readonly object locker = new object();
    }
}
