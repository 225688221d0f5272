/*
 * Connects mobile clients on a SmartView app channel to request handlers that are looked up by
 * name in a Ninject kernel. Init fetches the local Service asynchronously, and Connect then
 * creates the channel, attaches its listeners and connects. Each incoming message goes to
 * HandleRequest, which resolves an IRequestHandler by the request Id and passes the handler's
 * Response to HandleResponse for the sending client. The _ready value is set by Init and
 * NotifyStatus, and the connect listeners read it to re-broadcast the status. When the channel is
 * missing or disconnected, NotifyStatus calls Init again.
 */
using MobileBFF.Gateway.Dispatcher.Util;
using MobileBFF.Gateway.Handler;
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ninject;
using System;
using Tizen;
using SmartView;

namespace MobileBFF.Gateway.Dispatcher.MSF
{
    public class MSFRequestDispatcher : IRequestDispatcher
    {
        private const string Tag = "MobileBFF.Gateway";
        private static readonly string MSF_CHANNEL_NAME = "com.quavilor.tv.mobilebff";
        /// <summary>
        /// One event name serves for receiving requests, replying to a client and broadcasting
        /// status.
        /// </summary>
        private static readonly string MSF_REQUEST_EVENT = "/sec/tv/appdata/mobilebff";

        private IKernel _injector;
        private Service _connectedService;
        private Channel _appChannel = null;

        /// <summary>
        /// A value of 1 is published as "ready"; any other value is published as "abnormal".
        /// </summary>
        private int _ready = 0;

        public MSFRequestDispatcher(IKernel injector)
        {
            _injector = injector;
            Log.Fatal(Tag, $"MSFRequestHandler : {GetHashCode()}");
        }

        private void Connect()
        {
            // Each Connect call creates a new channel and overwrites the previous reference.
            _appChannel = this._connectedService.CreateChannel(MSF_CHANNEL_NAME);
            if (_appChannel != null)
            {
                if (!_appChannel.IsConnected())
                {
                    // Listeners are attached before _appChannel.Connect() so the connect callbacks
                    // can fire for this connection.
                    _appChannel.AddOnMessageListener(MSF_REQUEST_EVENT, message =>
                    {
                        Log.Info(Tag, "Message Received " + message.EventName);
                        // The reply callback captures message.From, so the response is published
                        // only to the client that sent the request.
                        HandleRequest(message.Data.ToString(), response => HandleResponse(response, message.From));
                    });

                    // when client gets disconnect

                    _appChannel.SetOnClientDisconnectListener(client =>
                    {
                        // Events whose client is the host are ignored; only mobile clients are
                        // logged.
                        if (false == client.Host)
                        {
                            Log.Info(Tag, "Client Got Disconnected");
                        }
                    });

                    // when client gets connect ..

                    _appChannel.SetOnClientConnectListener(client =>
                    {
                        if (false == client.Host)
                        {
                            Log.Info(Tag, "Client Got onClientConnect");
                            // A newly joined client learns the current readiness, but only when
                            // _ready is 1.
                            if (_ready == 1) NotifyStatus(_ready);
                        }
                    });

                    // when server gets connect ..
                    _appChannel.SetOnConnectListener(client =>
                    {
                        if (_ready == 1) NotifyStatus(_ready);
                    });

                    _appChannel.Connect();

                }
                else
                {
                    Log.Info(Tag, "already connected!");
                }
            }

            // This is logged even when CreateChannel returned null.
            Log.Info(Tag, "Connect success");
        }

        /// <summary>
        /// Stores the readiness first so that listeners attached later read it. A connected channel
        /// is kept as it is; a channel that is not connected is disposed and rebuilt.
        /// </summary>
        public void Init(int ready)
        {
            _ready = ready;

            if (_appChannel != null)
            {
                if (_appChannel.IsConnected())
                {
                    Log.Info(Tag, "MSF Already Connected");
                    return;
                }
                else
                {
                    Log.Info(Tag, "MSF channel not connected, so retrying again for msf channel creation");
                    Dispose();
                }
            }

            // The lookup completes asynchronously. A null result or an error is dropped without a
            // retry, which leaves _appChannel null until the next Init.
            Service.GetLocal((services, er) =>
            {
                if (null != services && null == er)
                {
                    _connectedService = services;
                    Connect();
                }
            });
        }
        /// <summary>
        /// The disconnect callback only logs. The field is cleared at once, so a following Init
        /// treats the channel as gone.
        /// </summary>
        public void Dispose()
        {
            if (_appChannel != null)
            {
                _appChannel.Disconnect((client, error) =>
                {
                    Log.Info(Tag, "disconnected");
                });
                _appChannel = null;
            }
        }

        /// <summary>
        /// Requests whose Id is "notify.service.status", the Id that NotifyStatus publishes, are
        /// skipped without a handler or a response.
        /// </summary>
        public void HandleRequest(string message, Action<Response> response)
        {
            try
            {
                var request = cUtil.ConvertRequest(message);
                if (request == null)
                {
                    Log.Info(Tag, "Request is NULL");
                }
                else
                {
                    Log.Info(Tag, "HandleRequest Called for Id : " + request.Id);
                    Log.Info(Tag, $"HandleRequest Injector : {_injector.GetHashCode()}");
                    if (request.Id != "notify.service.status") {
                        // A named Get with no matching binding throws ActivationException, which
                        // is caught below and logged, and no response is sent.
                        var requestHandler = _injector.Get<IRequestHandler>(request.Id);
                        Log.Info(Tag, "HandleRequest - " + requestHandler);
                        requestHandler?.Handle(request, res =>
                        {
                            Log.Info(Tag, "HandleResponse - " + JsonConvert.SerializeObject(res));
                            response(res);
                            // The handler is disposed after it delivers its response.
                            requestHandler.Dispose();
                        });
                    }
                }
            }
            catch (ActivationException awe)
            {
                Log.Info(Tag, $"HandleRequest - {awe}");
            }
        }
        /// <summary>
        /// Serializes the response and publishes it only to the given client. When the channel is
        /// not connected or the client is null, the response is dropped, and publish errors are
        /// logged.
        /// </summary>
        public virtual void HandleResponse(Response response, Client client)
        {
            try
            {
                Log.Info(Tag, "Published Data to Mobile Client");
                if (_appChannel.IsConnected() && client != null)
                {
                    try
                    {
                        _appChannel.Publish(MSF_REQUEST_EVENT, JsonConvert.SerializeObject(response), client);
                        Log.Info(Tag, "Published Data to Client : {response}");
                    }
                    catch (Exception e)
                    {
                        Log.Error(Tag, $"Error During Handle Response {e}");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Error During Handle Response {e}");
            }
        }

        /// <summary>
        /// For example, status 1 builds Data {"status":"ready"} and status 0 builds
        /// {"status":"abnormal"}, which is then broadcast to every client on the channel.
        /// </summary>
        public void NotifyStatus(int status)
        {
            _ready = status;
            Log.Info(Tag, $"Published status to Client ");
            JObject fJOb = new JObject();
            fJOb["status"] = _ready == 1 ? "ready" : "abnormal";

            var response = new Response()
            {
                Version = "0.1",
                Id = "notify.service.status",
                Data = fJOb
            };
            if (_appChannel != null && _appChannel.IsConnected())
            {
                try
                {
                    _appChannel.Publish(MSF_REQUEST_EVENT, JsonConvert.SerializeObject(response), "broadcast");
                }
                catch (Exception e)
                {
                    Log.Info(Tag, $"Publish failed NotifyStatus {e}");
                }
            }
            else
            {
                Log.Fatal(Tag, $"appChannel is null or not connected");
                // The reconnect path sends no status itself; once connected, the connect listeners
                // broadcast it if status is 1.
                Init(status);
            }
        }
    }
}
