/*
 * Connects the UI to a separate content app through a Tizen message port and turns messages in
 * both directions into typed objects. Incoming bundles are matched by their Event or Status string
 * to a ReceivedMessageHandlerBase subclass, which is created by reflection and invoked. Outgoing
 * requests are matched by ContentMessageTypes to a SendingMessageItemsGenerator subclass, whose
 * key/value pairs fill a Bundle sent to the content app's AppID. Port setup must run on the main
 * thread, so both InitializeMessage and SendMessageToContent redirect through
 * MainThreadUtil.MainContext when called elsewhere. MsgPortState and launchedFullScreenInfo are
 * shared between sending and setup, letting a send reconnect first when the port is marked
 * disconnected.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections.Concurrent;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.SysEvent;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Settings;


using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.VconfKeyUtil;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class AmbientContentMessageControl
    {
        /// <summary>
        /// Created lazily by InitializeMessageForMainThread and kept across FinalizeMessage, so a
        /// later initialization can reuse it if it is still listening.
        /// </summary>
        private Tizen.Applications.Messages.MessagePort msgPort = null;
        /// <summary>
        /// The same name is used for the local listening port and as the remote port name in Send,
        /// so the content app must listen on a port with this name.
        /// </summary>
        private const string portName = "AmbientMessage";
        private const string Event = "Event";
        private const string Status = "Status";
        private const string Value = "Value";
        /// <summary>
        /// Set only on the main thread during initialization; it picks the target AppID for sends
        /// and is passed again when a send has to reconnect.
        /// </summary>
        private RequestFullScreen launchedFullScreenInfo = null;

        internal enum MessagePortState
        {
            DisConnect,
            Connect
        }
        /// <summary>
        /// Becomes Connect only after a complete initialization and DisConnect after
        /// FinalizeMessage; SendMessageToContent reads it to decide whether to initialize before
        /// sending.
        /// </summary>
        internal MessagePortState MsgPortState = MessagePortState.DisConnect;

        /// <summary>
        /// Several keys share one handler type, which tells them apart through MessageType, for
        /// example MusicPlay and MusicStop. Every type listed here needs a constructor taking
        /// (string, Bundle), because it is built with Activator.CreateInstance.
        /// </summary>
        private Dictionary<string, Type> receivedMessageToHandler = new Dictionary<string, Type>()
        {
            { "MusicPlay", typeof(ReceivedMusicPlayStatusChangedMessage) },
            { "MusicStop", typeof(ReceivedMusicPlayStatusChangedMessage) },
            { "Prepare8KContent", typeof(ReceivedContentPreparedMessage) },
            { "PrepareContent", typeof(ReceivedContentPreparedMessage) },
            { "FirstRenderingFinish", typeof(ReceivedFirstRenderingFinishedMessage) },
            { "NeedToDownload", typeof(ReceivedDownloadStartedMessage) },
            { "DownloadSuccess", typeof(ReceivedDownloadSucceedMessage) },
            { "DownloadFail", typeof(ReceivedDownloadFailedMessage) },
            { "ContentPlayFail", typeof(ReceivedContentPlayFailedMessage) },
            { "ChangeIntensitySuccess", typeof(ReceivedIntensityChangedMessage) },
            { "ChangeIntensityFailMax", typeof(ReceivedIntensityChangedMessage) },
            { "ChangeIntensityFailMin", typeof(ReceivedIntensityChangedMessage) },
            { "ConfigChanged", typeof(ReceivedConfigChangedMessage) },
            { "AppLaunched", typeof(ReceivedAppLaunchedMessage) },
        };

        /// <summary>
        /// Paired enum values share one generator that reads its MessageType to choose the payload.
        /// Every type listed needs a constructor taking ContentMessageTypes. A message type missing
        /// from this table yields an empty bundle.
        /// </summary>
        private Dictionary<ContentMessageTypes, Type> sendingMessageTypeToGenerator = new Dictionary<ContentMessageTypes, Type>()
        {
            { ContentMessageTypes.Terminate, typeof(SendingTerminateMessage) },
            { ContentMessageTypes.ConfigUpdate, typeof(SendingConfigUpdateMessage) },
            { ContentMessageTypes.BgChanged, typeof(SendingBgChangedMessage) },
            { ContentMessageTypes.HighContrastOn, typeof(SendingHighContrastChangedMessage) },
            { ContentMessageTypes.HighContrastOff, typeof(SendingHighContrastChangedMessage) },
            { ContentMessageTypes.RequestPlayMusic, typeof(SendingRequestToChangeMusicStatusMessage) },
            { ContentMessageTypes.RequestStopMusic, typeof(SendingRequestToChangeMusicStatusMessage) },
            { ContentMessageTypes.ContentAppKey, typeof(SendingContentAppKeyMessage) },
            { ContentMessageTypes.ExPlayerRunning, typeof(SendingExPlayerStatusChangedMessage) },
            { ContentMessageTypes.ExPlayerStopped, typeof(SendingExPlayerStatusChangedMessage) },
            { ContentMessageTypes.WindowTransitionFinished, typeof(SendingWindowTransitionFinishedMessage) },
            { ContentMessageTypes.Pause, typeof(SendingPauseMessage) },
            { ContentMessageTypes.Resume, typeof(SendingResumeMessage) },
            { ContentMessageTypes.Iconified, typeof(SendingIconifiedMessage) },
            { ContentMessageTypes.TtsStart, typeof(SendingTtsStartMessage) },
            { ContentMessageTypes.TtsResume, typeof(SendingTtsResumeMessage) },
            { ContentMessageTypes.ContentSettingOn, typeof(SendingContentSettingOnOffChangedMessage) },
            { ContentMessageTypes.ContentSettingOff, typeof(SendingContentSettingOnOffChangedMessage) },
            { ContentMessageTypes.CustomSettingChanged, typeof(SendingCustomSettingChangedMessage) },
            { ContentMessageTypes.GraphicBgShown, typeof(SendingGraphicBgShownMessage) },
            { ContentMessageTypes.IntensityChanged, typeof(SendingIntensityChangedMessage) },
            { ContentMessageTypes.Touched, typeof(SendingTouchedMessage) },
        };

        internal static event EventHandler<EventArgs> MessagePortInitialized;

        AmbientContentMessageControl()
        {
            ArtLog.I?.Invoke("######## ArtAmbientContentMessageControl Constructor() ");
        }

        /// <summary>
        /// Eagerly created singleton; the constructor is private, so all callers share one port and
        /// one state.
        /// </summary>
        public static AmbientContentMessageControl Instance { get; } = new AmbientContentMessageControl();

        public void InitializeMessage(RequestFullScreen requestFullscreenInfo = null)
        {
            ArtLog.E?.Invoke("InitializeMessage");
            // On the main thread setup runs at once, so the port is ready when this call returns.
            // From any other thread the work is posted and finishes later.
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                launchedFullScreenInfo = requestFullscreenInfo;
                InitializeMessageForMainThread();
            }
            else
            {
                MainThreadUtil.MainContext.Post(
                    (object obj) => {
                        launchedFullScreenInfo = requestFullscreenInfo;
                        InitializeMessageForMainThread();
                    }, null);
            }
        }

        /// <summary>
        /// Only detaches the receive handler and marks the state; the port object is neither
        /// disposed nor set to null.
        /// </summary>
        public void FinalizeMessage()
        {
            if (msgPort != null)
            {
                ArtLog.E?.Invoke(" UnSet Msg Port");
                msgPort.MessageReceived -= OnTemplateAppMessage;
                MsgPortState = MessagePortState.DisConnect;
            }
        }

        public void SendMessageToContent(ContentMessageTypes messageType, string value = null)
        {
            ArtLog.I?.Invoke($"################## portName :  [{portName}]");

            // A disconnected state triggers a reconnect before sending. Off the main thread the
            // whole send is re-posted to the main thread, so this call returns before anything is
            // sent.
            if (MsgPortState == MessagePortState.DisConnect)
            {
                ArtLog.E?.Invoke($"retry msgport connect");
                if (Thread.CurrentThread.ManagedThreadId != MainThreadUtil.MainThreadId)
                {
                    MainThreadUtil.MainContext.Post((object obj) => SendMessageToContent(messageType, value), null);
                    return;
                }
                // On the main thread this runs InitializeMessageForMainThread synchronously. If
                // that setup fails before a port exists, msgPort stays null and the Send below
                // throws, which the catch block logs.
                InitializeMessage(launchedFullScreenInfo);
            }
            
            // The target app comes from the launch info when it has content; otherwise from the
            // saved full-screen info. With neither, the method returns without sending.
            string msgAppId = null;
            if (launchedFullScreenInfo?.Content != null)
            {
                msgAppId = launchedFullScreenInfo.Content.AppID;
            }
            else
            {
                SaveFullScreen currentInfo;
                if (!DataAPI.GetFullScreenInfo(out currentInfo))
                    return;

                msgAppId = currentInfo.Content.AppID;
            }

            ArtLog.I?.Invoke("msgAppId : " + msgAppId);

            if (string.IsNullOrEmpty(msgAppId))
            {
                ArtLog.I?.Invoke("AppID is null or empty. Cannot send message.");
                return;
            }

            // MakeMessage may leave the bundle empty, either for an unmapped type or a generator
            // that returns null, and the bundle is still sent.
            using (Tizen.Applications.Bundle bundle = new Tizen.Applications.Bundle())
            {
                MakeMessage(bundle, messageType, value);

                try
                {
                     string event_key;
                    // Event and Status are read only for logging; a missing key leaves the local
                    // string null.
                    bundle.TryGetItem(Event, out event_key);


                   ArtLog.I?.Invoke("bundle Event: " + event_key);

                    string status_key;
                    bundle.TryGetItem(Status, out status_key);

                    ArtLog.I?.Invoke("bundle Status: " + status_key);

                   
 
                    msgPort.Send(bundle, msgAppId, portName);
                }
                catch (System.Exception e)
                {
                    ArtLog.I?.Invoke("Fail to send message : " + e.Message);
                }
            }
       }

        // 이 함수를 호출하면 message 이벤트에 대한 callback 이 등록되며,
        // message 이벤트에 대한 callback은 메인 쓰레드에서 호출이 되어야 한다.
        private void InitializeMessageForMainThread()
        {
            // Any failure in this block, including the D-Bus wait, is logged and swallowed,
            // leaving MsgPortState unchanged.
            try {
                ArtLog.E?.Invoke("InitializeMessageForMainThread");
                // Waits for the user D-Bus with the given timeout; any result other than 1 aborts
                // setup through the catch below.
                if (SysEvent.WaitDbusReady(SysEvent.BusType.User, 10000) != 1) {
				    throw new Exception("/tmp/dbus_launch_user is not ready");
			    }
                //is alreay exist 일 경우에도 listen이 해제되는 경우가 있기 때문에 해제되었다면 재생성
                if (msgPort != null && msgPort.Listening == false)
                {
                    msgPort.MessageReceived -= OnTemplateAppMessage;
                    msgPort.Dispose();
                    msgPort = null;
                }

                    ArtLog.E?.Invoke(" Set Msg Port");
                
                // Reached with a null port either on first use or after the non-listening port
                // above was disposed.
                if (msgPort == null)
                {
                    ArtLog.E?.Invoke(" Create Msg Port");
                    // 처음 init 하는 경우만, new 로 생성해서, listen 한다.
                    msgPort = new MessagePort(portName, false /* for the privilege checking*/);
                    // Starts receiving on the local port; the handler is attached right after.
                    msgPort.Listen();
                }
           
                // Removing before adding keeps exactly one subscription, however many times
                // initialization runs on an already-listening port.
                msgPort.MessageReceived -= OnTemplateAppMessage;
                msgPort.MessageReceived += OnTemplateAppMessage;

                MsgPortState = MessagePortState.Connect;

                ArtLog.E?.Invoke("End MsgPortHandler ");
            }
            catch (Exception e) {
                ArtLog.E?.Invoke(e.ToString());
            }
        }

        /// <summary>
        /// Invoked on the main thread for each incoming bundle; the handler object is created per
        /// message and discarded after Invoke.
        /// </summary>
        private void OnTemplateAppMessage(object sender, MessageReceivedEventArgs e)
        {
            ArtLog.E?.Invoke($"Message Get {sender}");
            if(e?.Message == null)
            {
                ArtLog.E?.Invoke("Message is null. return !");
                return;
            }

            string messageType = null;

            // Event takes priority; Status is read only when no Event item is present. For
            // example, a bundle with Event "DownloadFail" selects ReceivedDownloadFailedMessage.
            if (e.Message.TryGetItem(Event, out messageType))
            {
                ArtLog.I?.Invoke("Event : " + messageType);
            }
            else if(e.Message.TryGetItem(Status, out messageType))
            {
                ArtLog.E?.Invoke("Status : " + messageType);
            }

            // Strings that are empty or missing from the table are dropped without logging.
            if (!string.IsNullOrEmpty(messageType) && receivedMessageToHandler.TryGetValue(messageType, out var handlerType))
            {
                // Exceptions thrown while constructing or running the handler are logged, so one
                // bad message does not stop later ones.
                try
                {
                    ((Activator.CreateInstance(handlerType, messageType, e.Message) as ReceivedMessageHandlerBase))?.Invoke();
                }
                catch(Exception ex)
                {
                    ArtLog.E?.Invoke(ex.Message);
                }
            }
        }

        /// <summary>
        /// Fills the caller's bundle in place; it adds nothing when the type has no generator, when
        /// the generator returns null or when generation throws.
        /// </summary>
        private void MakeMessage(Tizen.Applications.Bundle messageBundle, ContentMessageTypes messageType, string value = null)
        {
            ArtLog.E?.Invoke($"Send Message to template app. type : {messageType} , value : {value}");
            if (sendingMessageTypeToGenerator.TryGetValue(messageType, out var generatorType))
            {
                try
                {
                    var dic = ((Activator.CreateInstance(generatorType, messageType) as SendingMessageItemsGenerator))?.GenerateMessageItems(value);
                    if (dic == null)
                        return;

                    foreach(var item in dic)
                    {
                        // Bundle.AddItem is called once per generated pair, so each generator
                        // decides the full set of keys sent.
                        messageBundle.AddItem(item.Key, item.Value);
                    }
                }
                catch(Exception e)
                {
                    ArtLog.E?.Invoke(e.Message);
                }
            }
        }
    }
}
