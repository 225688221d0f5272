/*
 * Connects the TV's IoT server channel named "ambientapp" to the app's mobile request handling
 * through one shared instance. Initialize starts a background loop that calls InitServer every
 * five seconds until the IoT thing status reads 1 and a server and channel are obtained; Finish
 * cancels that loop and detaches the channel handlers. Incoming messages reach OnReceivedHandler,
 * which parses the JSON "request" and either opens a ContentSharingControl stored in
 * cossDictionary under its request_id or builds a command through MobileCommandFactory for
 * MobileManager. Outgoing strings go through Send, which waits for initialization before writing
 * to the channel.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.IoT.Server;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed class IoTServerControl
    {
        /// <summary>
        /// Created once when the type is first used; the private constructor stops other code from
        /// making a second instance with its own channel.
        /// </summary>
        public static IoTServerControl Instance { get; } = new IoTServerControl();

        private IServer server = null;
        private IChannel channel = null;
        /// <summary>
        /// Content-sharing sessions keyed by the request_id of the message that opened them;
        /// cancel_image_list looks up the same key.
        /// </summary>
        private Dictionary<string, ContentSharingControl> cossDictionary = new Dictionary<string, ContentSharingControl>();
        /// <summary>
        /// Set only by a successful InitServer and cleared by Finish or a failed attempt; it ends
        /// the retry loop and releases the wait in SendInternal.
        /// </summary>
        private bool initialized = false;
        private CancellationTokenSource cts;

        private IoTServerControl()
        {
        }

        public void Initialize()
        {
            ArtLog.E.Invoke($"IoTServerControl Initialize");

            // Runs on a pool thread so that the five-second waits between attempts do not block
            // the caller. A cancel from Finish surfaces as OperationCanceledException, which the
            // catch below logs.
            Task.Run(async () =>
            {
                try
                {
                    cts = new CancellationTokenSource();

                    while (!initialized)
                    {
                        cts.Token.ThrowIfCancellationRequested();

                        InitServer();

                        cts.Token.ThrowIfCancellationRequested();

                        await Task.Delay(5000, cts.Token).ConfigureAwait(false);
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E.Invoke($"{e.ToString()}");
                }
                finally
                {
                    // The source is disposed and cleared whether the loop ended by success,
                    // cancellation or error.
                    cts?.Dispose();
                    cts = null;
                }
            });
        }

        public void Finish()
        {
            ArtLog.E.Invoke($"IoTServerControl Finish");

            try
            {
                // Stops any retry loop still running. Finish also resets initialized, so a
                // later Initialize after a successful start re-creates the channel.
                cts?.Cancel();
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke($"{e.Message}");
            }

            initialized = false;
            if (channel != null)
            {
                // Detaching both handlers means the dropped channel no longer calls into this
                // instance.
                channel.OnReceived -= OnReceivedHandler;
                channel.OnConnectionChanged -= OnConnectionChangedHandler;
            }
            server = null;
            channel = null;
        }

        private void InitServer()
        {
            if (initialized)
            {
                ArtLog.E.Invoke($"IoTServerControl is already initialized");
                return;
            }

            try
            {
                int statusValue = -2;

                VconfKeyUtil.GetVconfInt("memory/iot/thing/thing_status", out statusValue);
                ArtLog.E.Invoke($"[{"memory/iot/thing/thing_status"}] : {statusValue}");
                // Any value other than 1 counts as not ready; the exception is caught below and
                // the loop tries again five seconds later.
                if (statusValue != 1)
                {
                    throw new Exception("IoT Thing isn't ready");
                }

                server = ServerFactory.Create();
                if (server == null)
                {
                    throw new Exception("Server is null");
                }

                channel = server.Channel("ambientapp");
                if (channel == null)
                {
                    throw new Exception("Channel is null");
                }
                // Handlers are attached before initialized becomes true, so a waiting Send can
                // only proceed once the channel is listening.
                channel.OnReceived += OnReceivedHandler;
                channel.OnConnectionChanged += OnConnectionChangedHandler;
                initialized = true;
                ArtLog.E.Invoke("IoTServerControl is initialized !!!");
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke("Failed to initialize IoT server. : " + e.Message);
                // Keeping this false makes the Initialize loop run another attempt.
                initialized = false;
            }
        }

        public void Send(string data)
        {
            // On the main thread the send moves to a pool task because SendInternal may poll until
            // initialization. On other threads SendInternal is started without awaiting, so it
            // runs synchronously up to its first incomplete Delay, or all the way through if
            // already initialized.
            if (Thread.CurrentThread.ManagedThreadId == DataManager.GetMainThreadID())
            {
                Task.Run(async () => { await SendInternal(data); });
                return;
            }

            SendInternal(data);
        }

        private async Task SendInternal(string data)
        {
            // Polls every 200 ms with no timeout; after Finish, or while initialization keeps
            // failing, the message waits here and is sent once a later InitServer succeeds.
            while (!initialized)
            {
                await Task.Delay(200).ConfigureAwait(false);
            }
            ArtLog.I.Invoke(data);
            channel.Send(data);
        }

        public void SendError(MobileDefine.MobileErrorCode errorCode, string requestID, string data)
        {
            // The numeric error code travels as a string, so a code whose value is 3 is sent as
            // "3", next to the original request data.
            JObject errorJObject = new JObject()
            {
                ["request_id"] = requestID,
                ["event"] = "error",
                ["request_data"] = data,
                ["error_code"] = ((int)errorCode).ToString()
            };

            Send(errorJObject.ToString());
        }

        public void SendBroadcast(string data)
        {
            // An empty string, which GetBroadcastRecentlySetUpdated returns when it has no list,
            // is not sent.
            if (String.IsNullOrEmpty(data))
            {
                return;
            }
            ArtLog.I.Invoke(data);
            Send(data);
        }

        public void RemoveCoss(string connectionID)
        {
            ArtLog.I.Invoke($"[Coss] connectionID: {connectionID}, Count({cossDictionary.Count})");
            ContentSharingControl contentSharingControl;
            // An unknown connectionID changes nothing apart from the log line.
            if (cossDictionary.TryGetValue(connectionID, out contentSharingControl))
            {
                cossDictionary.Remove(connectionID);
                ArtLog.I.Invoke($"[Coss] connectionID: {connectionID} removed! Count({cossDictionary.Count})");
            }
        }

        public void AddCoss(string connectionID, ContentSharingControl contentSharingControl, string request)
        {
            // Dictionary.Add throws ArgumentException for an id already present and
            // ArgumentNullException for a null id; from OnReceivedHandler that lands in its catch
            // after the new control's channel was initialized.
            cossDictionary.Add(connectionID, contentSharingControl);
            ArtLog.I.Invoke($"[Coss] {request} connectionID({connectionID}) Count({cossDictionary.Count})");
        }

        private void OnReceivedHandler(object sender, ReceivedDataEventArgs e)
        {
            ArtLog.E.Invoke("OnReceived : " + e.Data);
            try
            {
                JObject obj = JObject.Parse(e.Data);

                string request = obj["request"]?.ToString();
                if (string.IsNullOrEmpty(request))
                {
                    ArtLog.E.Invoke("request is null or empty.");
                    return;
                }

                ArtLog.E.Invoke("request : " + request);
                // Requests in MobileDefine.CossList are handled here and never reach
                // MobileCommandFactory.
                if (MobileDefine.CossList.Contains(request))
                {
                    if (request == "cancel_image_list")
                    {
                        string connectionID = obj["request_id"]?.ToString();
                        ContentSharingControl contentSharingControl;
                        // A missing request_id gives a null key, which makes TryGetValue throw and
                        // skips the command below; an unknown id leaves the control null so only
                        // the command runs. The entry stays in the dictionary.
                        cossDictionary.TryGetValue(connectionID, out contentSharingControl);
                        contentSharingControl?.Cancel();

                        MobileManager.Instance.RequestCommand(new MobileCancelImageListCommand(connectionID));
                    }
                    else
                    {
                        string connectionInfo = obj["conn_info"]?.ToString();
                        string connectionID = obj["request_id"]?.ToString();
                        var cossCtrl = new ContentSharingControl();
                        // The control receives both the conn_info string and the whole raw
                        // message.
                        cossCtrl.InitializeChannel(connectionInfo, e.Data);
                        AddCoss(connectionID, cossCtrl, request);
                    }
                }
                else
                {
                    // The raw JSON text, not the parsed object, is what the command receives.
                    var command = MobileCommandFactory.GetCommand(request, e.Data);
                    if (command == null)
                    {
                        ArtLog.E.Invoke("Invalid request");
                        return;
                    }

                    MobileManager.Instance.RequestCommand(command);
                }
                return;
            }
            catch (Exception ex)
            {
                ArtLog.E.Invoke($"{ex.ToString()}");
            }
        }

        private void OnConnectionChangedHandler(object sender, ConnectionEventArgs e)
        {
            ArtLog.E.Invoke($"OnConnectionChanged : {e.Data}");
        }
    }
}
