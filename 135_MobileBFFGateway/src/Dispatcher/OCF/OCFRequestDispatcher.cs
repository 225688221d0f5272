/*
 * Runs the same request-to-handler flow over an IoT server channel. Init records readiness,
 * registers a vconf change callback on the IoT thing status and starts a background loop that
 * calls InitServer every 5 seconds until _initialized is true. InitServer goes on only when that
 * vconf value is 1. It then creates the server and the "mobilebff" channel, hooks OnReceived and
 * sends the status when ready. Received data is parsed as JSON, passed through HandleRequest to a
 * named handler, and the handler's response is sent back on the channel.
 */
using MobileBFF.Gateway.Dispatcher.Util;
using MobileBFF.Gateway.Handler;
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ninject;
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen;
using Tizen.TV.Service.IoT.Server;
using Tizen.TV.System;

namespace MobileBFF.Gateway.Dispatcher.OCF
{
    public class OCFRequestDispatcher : IRequestDispatcher
    {
        private const string Tag = "MobileBFF.Gateway";
        private IKernel _injector;
        private IServer _server;
        private IChannel _channel = null;
        /// <summary>
        /// Set only after the channel exists and its handlers are attached. It ends the retry loop
        /// and makes later InitServer calls return at once.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// Created by the retry loop, then disposed and cleared when the loop ends.
        /// </summary>
        CancellationTokenSource cts;

        private int _ready = 0;

        public OCFRequestDispatcher(IKernel injector)
        {
            Log.Info(Tag, $"OCFRequestDispatcher : {GetHashCode()}");
            _injector = injector;
        }

        /// <summary>
        /// The vconf integer key whose value 1 means IoT is ready.
        /// </summary>
        public static readonly string IOT_THING_STATUS = "memory/iot/thing/thing_status";

        public void Init(int ready)
        {
            _ready = ready;
            Log.Fatal(Tag, $"OCFRequestDispatcher Init");
            // Each change of the key triggers another InitServer attempt, alongside the timed
            // loop.
            Vconf.NotifyKeyChanged(IOT_THING_STATUS, new Vconf.VconfCallBack((a, b) => { InitServer(); }), IntPtr.Zero);

            // Example: if IoT becomes ready 12 s after Init, the timed attempts run at about 0, 5
            // and 10 s and fail, and the vconf callback or the 15 s attempt succeeds. The loop
            // then exits after its next delay.
            Task.Run(async () =>
            {
                try
                {
                    cts = new CancellationTokenSource();
                    while (true != _initialized)
                    {
                        cts.Token.ThrowIfCancellationRequested();
                        InitServer();
                        cts.Token.ThrowIfCancellationRequested();
                        using (var t = Task.Delay(5000, cts.Token))
                        { await t.ConfigureAwait(false); }
                    }
                }
                catch (Exception e) { Log.Info(Tag, e.ToString()); }
                finally { cts?.Dispose(); cts = null; }

            });
        }

        /// <summary>
        /// Every failure throws inside the try, is logged, and leaves _initialized false so that a
        /// later attempt can retry.
        /// </summary>
        private void InitServer()
        {
            if (_initialized)
            {
                Log.Fatal(Tag, $"already initialized");
                return;
            }

            try
            {
                var ready = 0;
                Vconf.GetInt(IOT_THING_STATUS, out ready);
                Log.Info(Tag, $"IOT Status : {ready}");
                if (ready != 1)
                {
                    throw new Exception("iot is not ready");
                }
                _server = ServerFactory.Create();
                if (_server == null)
                {
                    throw new Exception($"server==null");
                }
                _channel = _server.Channel("mobilebff");
                if (_channel == null)
                {
                    throw new Exception($"channel==null");
                }

                // Handlers are attached before _initialized is set, so no received data is missed
                // once the server counts as initialized.
                _channel.OnReceived += OnReceivedByChannel;

                _channel.OnConnectionChanged += (obj, args) =>
                {
                    Log.Fatal(Tag, $"OnConnectiON-CHANGEd  : {args.Data}");
                };

                // This is set before NotifyStatus runs, because its send is guarded by
                // _initialized.
                _initialized = true;

                var account = _server.Account();
                Log.Info(Tag, $"UID : {account.Uid}");
                if (_ready == 1) NotifyStatus(_ready);
            }
            catch (Exception e)
            {
                Log.Fatal(Tag, "failed to init: " + e.Message);
                _initialized = false;
            }
        }

        /// <summary>
        /// The JSON parse happens here, so malformed data is logged and dropped before any handler
        /// is resolved.
        /// </summary>
        private void OnReceivedByChannel(object sender, ReceivedDataEventArgs e)
        {
            Log.Info(Tag, $" Channel_OnReceived");
            try
            {
                var message = JObject.Parse(e.Data);
                Log.Info(Tag, $"Channel_OnReceived{message}");

                HandleRequest(message.ToString(), (response) => HandleResponse(response));
            }
            catch (Exception exception)
            {
                Log.Fatal(Tag, exception.ToString());
            }
        }

        /// <summary>
        /// Only drops references and resets the flag; the next InitServer call builds a new server
        /// and channel.
        /// </summary>
        public void Dispose()
        {
            _channel = null;
            _server = null;
            _initialized = false;
        }

        /// <summary>
        /// Unlike the MSF dispatcher, every Id, including "notify.service.status", is looked up as
        /// a handler. A missing binding raises ActivationException, which is logged.
        /// </summary>
        public void HandleRequest(string message, Action<Response> response)
        {
            try
            {
                var request = cUtil.ConvertRequest(message);
                if (request == null)
                {
                    Log.Fatal(Tag, "Request is NULL");
                }
                else
                {
                    var requestHandler = _injector.Get<IRequestHandler>(request.Id);
                    requestHandler?.Handle(request, res =>
                    {
                        response(res);
                        // The handler is disposed once it has answered.
                        requestHandler.Dispose();
                    });
                }
            }
            catch (ActivationException awe)
            {
                Log.Fatal(Tag, $"HandleRequest - {awe}");
            }
        }
        /// <summary>
        /// Sends on the shared channel rather than to one client. Any exception from the send, such
        /// as when _channel is null after Dispose, is logged and the response dropped.
        /// </summary>
        public virtual void HandleResponse(Response response)
        {
            try
            {
                Log.Info(Tag, $"Response For {response.Id}");
                Log.Info(Tag, $"Published Data to Server {response.Data}");
                _channel.Send(JsonConvert.SerializeObject(response));
            }
            catch (Exception e)
            {
                Log.Info(Tag, $"Publish message failed {e}");
            }
        }

        /// <summary>
        /// For example, status 1 sends {"status":"ready"}. When the server is not initialized, this
        /// only logs; the next successful InitServer sends the status if _ready is 1.
        /// </summary>
        public void NotifyStatus(int status)
        {
            _ready = status;
            Log.Info(Tag, $"Published status to Client");
            JObject fJOb = new JObject();
            fJOb["status"] = _ready == 1 ? "ready" : "abnormal";

            var response = new Response()
            {
                Version = "0.1",
                Id = "notify.service.status",
                Data = fJOb
            };

            if (_channel != null && _initialized)
            {
                try
                {
                    var res = JsonConvert.SerializeObject(response);
                    _channel.Send(res);
                    Log.Info(Tag, $"Published NotifyStatus {res}");
                }
                catch (Exception e)
                {
                    Log.Info(Tag, $"Publish failed NotifyStatus {e}");
                }
            }
            else
            {
                Log.Info(Tag, $"_channel is null or not initilaized [{_initialized}]");
            }
        }
    }
}
