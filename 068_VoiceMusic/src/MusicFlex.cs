/*
 * Wraps the music-flex app with a cached availability check, launch, exit and terminate requests,
 * running and foreground queries, and a state tracker fed by message-port messages.
 * IsAvailableMusicFlex works out availability once and reuses the result. OnMessagePortEvent keeps
 * a static last-known state. It raises MusicFlexEvent only for Active, and for Paused when the
 * state is not Terminated; the terminate messages update the state without raising anything. The
 * message-port subscription exists only while MusicFlexEvent has at least one handler.
 */
using System;
using Tizen;
using Tizen.TV.System;

namespace VoiceMusic
{
    public class MusicFlex
    {
        public class MusicFlexEventArgs : EventArgs
        {
            public MusicFlexStateEnum State { get; set; }

            /// <summary>
            /// Used for logging, for example "State:Paused".
            /// </summary>
            public override string ToString()
            {
                string strRet = "";
                strRet += "State:" + State.ToString();
                return strRet;
            }
        };

        public enum MusicFlexStateEnum
        {
            Unknown = 0,
            Active,
            Paused,
            Terminated,
        };

        /// <summary>
        /// Three values keep "not yet checked" distinct from a negative result. NotAvailable is
        /// cached too and is never rechecked.
        /// </summary>
        private enum MusicFlexAvailableEnum
        {
            Unknown = 0,
            NotAvailable,
            Available,
        };

        public const string MusicFlexPackageId = "com.quavilor.tv.music-flex";
        public const string MusicFlexAppId = "com.quavilor.tv.music-flex";

        static MusicFlexAvailableEnum m_musicFlexAvailable = MusicFlexAvailableEnum.Unknown;
        /// <summary>
        /// Last state reported by the app over the message port. It starts as Unknown and is
        /// changed only in OnMessagePortEvent.
        /// </summary>
        static MusicFlexStateEnum m_musicFlexState = MusicFlexStateEnum.Unknown;

        // musicflex UI
        public static bool IsAvailableMusicFlex()
        {
            if (m_musicFlexAvailable == MusicFlexAvailableEnum.Unknown)
            {
                string versionStr;
                // Both checks must pass. BmPlayer support is not queried when the package lookup
                // fails.
                if (ExternalApi.GetPackageInfo(MusicFlexPackageId, out versionStr) &&
                    BmPlayer.IsFmsBmplayerMusicWallSupport())
                {
                    m_musicFlexAvailable = MusicFlexAvailableEnum.Available;
                }
                else
                {
                    m_musicFlexAvailable = MusicFlexAvailableEnum.NotAvailable;
                }
            }
            Log.Info("VOICEMUSIC", "m_musicFlexAvailable:" + m_musicFlexAvailable.ToString());
            return (m_musicFlexAvailable == MusicFlexAvailableEnum.Available);
        }

        public static void LaunchMusicFlex()
        {
            Log.Info("VOICEMUSIC", "");
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
            appControl.ApplicationId = MusicFlexAppId;
            try
            {
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                Log.Info("VOICEMUSIC", "SendLaunchRequest() done");
            }
            catch (Exception e)
            {
                Log.Warn("VOICEMUSIC", "SendLaunchRequest exception:" + e);
            }
        }

        public static void ExitMusicFlex()
        {
            Log.Info("VOICEMUSIC", "");
            const string launchstyle_ReturnPreviousApp = "exit";
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
            appControl.ApplicationId = MusicFlexAppId;
            // Exit is sent as a launch request carrying launchstyle=exit; what happens next is up
            // to the receiving app.
            appControl.ExtraData.Add("launchstyle", launchstyle_ReturnPreviousApp);
            try
            {
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                Log.Info("VOICEMUSIC", "SendLaunchRequest() done");
            }
            catch (Exception e)
            {
                Log.Warn("VOICEMUSIC", "SendLaunchRequest exception:" + e);
            }
        }

        public static void TerminateMusicFlex()
        {
            try
            {
                Log.Error("VOICEMUSIC", "");
                // Any exception here, including InvalidOperationException, is logged at Info level
                // and swallowed. The caller therefore cannot tell whether termination happened.
                using (var appRunningContext = new Tizen.Applications.ApplicationRunningContext(MusicFlexAppId))
                {
                    Log.Info("VOICEMUSIC", "appRunningContext.State:" + appRunningContext.State.ToString());
                    Log.Info("VOICEMUSIC", "Terminate");
                    Tizen.Applications.ApplicationManager.TerminateBackgroundApplication(appRunningContext);
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Info("VOICEMUSIC", "Message:" + ex.Message);
            }
            catch (Exception ex)
            {
                Log.Info("VOICEMUSIC", "Exception ex:" + ex);
            }
        }

        public static bool IsRunning()
        {
            try
            {
                // An exception from the query is logged and reported as not running.
                return Tizen.Applications.ApplicationManager.IsRunning(MusicFlexAppId);
            }
            catch (Exception e)
            {
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
            return false;
        }

        public static bool IsMusicFlexActive()
        {
            bool bMusicFlexActive = false;
            string appRunningContextPrint = "";
            try
            {
                using (var appRunningContext = new Tizen.Applications.ApplicationRunningContext(MusicFlexAppId))
                {
                    appRunningContextPrint = "appRunningContext.State:" + appRunningContext.State.ToString();
                    // Only Foreground counts as active. Background, any other state, or a failure
                    // to get the context gives false. The using block disposes the context before
                    // the result is logged.
                    if (appRunningContext.State == Tizen.Applications.ApplicationRunningContext.AppState.Foreground)
                    {
                        bMusicFlexActive = true;
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Log.Info("VOICEMUSIC", "Message:" + ex.Message);
            }
            catch (Exception ex)
            {
                Log.Info("VOICEMUSIC", "Exception ex:" + ex);
            }
            Log.Info("VOICEMUSIC", appRunningContextPrint + "  " + "bMusicFlexActive:" + bMusicFlexActive.ToString());
            return bMusicFlexActive;
        }

        private static event EventHandler<MusicFlexEventArgs> m_musicFlexEvent;
        private static void OnMessagePortEvent(object sender, Tizen.Applications.Messages.MessageReceivedEventArgs mrEa)
        {
            // Messages are dropped when the remote info or the bundle is null, or when the
            // sender's app id is not the music-flex app id.
            Tizen.Applications.Messages.RemoteValues remote = mrEa.Remote;
            if (remote == null)
            {
                return;
            }
            string appId = remote.AppId;
            string portName = remote.PortName;
            Log.Info("VOICEMUSIC", "AppId:" + appId + "  " + "PortName:" + portName);

            Tizen.Applications.Bundle message = mrEa.Message;
            if (message == null)
            {
                return;
            }

            if (appId != MusicFlexAppId)
            {
                return;
            }

            try
            {
                // Every key is scanned, but only the "MusicFlex" key is acted on. Unrecognised
                // values are ignored.
                foreach (string key in message.Keys)
                {
                    if (key == "MusicFlex")
                    {
                        string eventStr = message.GetItem<string>(key);
                        Log.Info("VOICEMUSIC", "param:" + eventStr + " " + "m_musicFlexState:" + m_musicFlexState.ToString());
                        // Active always sets Active and raises the event, even after a terminate
                        // message.
                        if (eventStr == "Active")
                        {
                            m_musicFlexState = MusicFlexStateEnum.Active;
                            MusicFlexEventArgs musicFlexEventArgs = new MusicFlexEventArgs();
                            musicFlexEventArgs.State = MusicFlexStateEnum.Active;
                            m_musicFlexEvent?.Invoke(sender, musicFlexEventArgs);
                        }
                        else if (eventStr == "Pause")
                        {
                            // A Pause after either terminate message is dropped. For example, the
                            // sequence Active, TerminatedByBMP, Pause raises one Active event and
                            // leaves the state Terminated. A Pause from Unknown does raise Paused.
                            if (m_musicFlexState != MusicFlexStateEnum.Terminated)
                            {
                                m_musicFlexState = MusicFlexStateEnum.Paused;
                                MusicFlexEventArgs musicFlexEventArgs = new MusicFlexEventArgs();
                                musicFlexEventArgs.State = MusicFlexStateEnum.Paused;
                                m_musicFlexEvent?.Invoke(sender, musicFlexEventArgs);
                            }
                        }
                        else if (eventStr == "TerminatedByHMP")
                        {
                            m_musicFlexState = MusicFlexStateEnum.Terminated;
                        }
                        else if (eventStr == "TerminatedByBMP")
                        {
                            m_musicFlexState = MusicFlexStateEnum.Terminated;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from reading the bundle or from subscribers are logged, so they do
                // not escape the message-port handler.
                Log.Error("VOICEMUSIC", "exception:" + e);
            }
        }

        public static event EventHandler<MusicFlexEventArgs> MusicFlexEvent
        {
            add
            {
                // Unlike the Vconf-based events, the event itself serves as the subscription flag.
                // The first handler attaches to the shared HmpMessagePort instance, and removing
                // the last one detaches it. The state field is not reset on detach, so it carries
                // over to the next subscription.
                if (m_musicFlexEvent == null)
                {
                    HmpMessagePort.GetInstance().MessageReceived += OnMessagePortEvent;
                }
                m_musicFlexEvent += value;
            }
            remove
            {
                m_musicFlexEvent -= value;
                if (m_musicFlexEvent == null)
                {
                    HmpMessagePort.GetInstance().MessageReceived -= OnMessagePortEvent;
                }
            }
        }
    }
}
