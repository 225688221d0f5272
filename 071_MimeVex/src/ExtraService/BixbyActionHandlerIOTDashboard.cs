/*
 * Answers voice-assistant actions for a device dashboard by choosing a result code and ending each
 * lambda passed to CommonWork with a response built from that code and the request's
 * ActionHandlerKey. Three handlers call a BixbyHelper method. They call it at once when
 * RuntimeConfig reports the app ready to process. Otherwise they wait for the next Resumed event
 * of the running FluxApplication and post the call to the synchronization context captured when
 * the request arrived. Two handlers do no work and always answer with the invalid code.
 */
using RendaVan.Config;
using System;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.Applications;
using Tizen.Bixby;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace MimeVex.ExtraService
{
    internal class BixbyActionHandlerIOTDashboard : BixbyActionHandlerBase
    {
        /// <summary>
        /// The attribute pairs this handler with its action ID string. The request must carry a
        /// "deviceId" parameter for the helper to be called.
        /// </summary>
        [BixbyActionID("com.quavilor.tv.iot-dashboard.action.BIXBY_SHOW_INSIDE")]
        public static void ShowFreezerInside(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();
            CommonWork(args, () =>
            {
                // Starts as success, so a request with no "deviceId" item still gets a success
                // reply.
                string result = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;

                // Captured now, while the request is being handled, because the deferred branch
                // posts onto this context from inside the Resumed handler later on.
                var context = System.Threading.SynchronizationContext.Current as TizenSynchronizationContext;

                try
                {
                    if (args.Parameters.TryGetItem("deviceId", out string deviceId))
                    {
                        Logger.Info($"deviceId -> {deviceId}");

                        // Ready: the helper runs now and its return value becomes the reply code.
                        // Not ready: the helper call is put off until the app resumes.
                        if (RuntimeConfig.Instance.IsReadyToProcess)
                        {
                            result =  BixbyHelper.BixbyShowFreezerInside(deviceId);
                        }
                        else
                        {
                            // The Resumed event is only reachable on a FluxApplication. Any other
                            // application type ends with the failure code and nothing is put off.
                            var app = Tizen.Applications.Application.Current as FluxApplication;
                            if (app != null)
                            {
                                // The variable is declared and set to null first because C# will
                                // not let a lambda refer to itself unless the variable is already
                                // definitely assigned. Here the lambda needs itself so it can
                                // unsubscribe.
                                EventHandler handler = null;
                                handler = (s, e) =>
                                {
                                    Logger.Info("Resumed Event");
                                    // Posting runs the helper through the captured context instead
                                    // of directly inside the event callback.
                                    context.Post(_ =>
                                    {
                                        Logger.Info("POST");
                                        result = BixbyHelper.BixbyShowFreezerInside(deviceId);
                                    }, null);

                                    // Unsubscribing inside the handler makes it one-shot, so later
                                    // resumes do not call the helper again.
                                    app.Resumed -= handler;
                                };

                                // Subscription happens before the response below is sent, so the
                                // reply does not wait for the resume.
                                app.Resumed += handler;
                            }
                            else
                            {
                                Logger.Error("casting failed.");
                                result = BixbyActionHandlerBase.STRING_RESULT_CODE_FAILURE;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged, and the result keeps whatever value it had.
                    Logger.Error("deviceId can't be checked." + ex.ToString());
                }

                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(result));
            });
        }

        /// <summary>
        /// Always replies with the invalid code. No parameters are read.
        /// </summary>
        [BixbyActionID("com.quavilor.tv.iot-dashboard.action.BIXBY_SHOW_SERVICE_PLUGIN")]
        public static void ShowServicePlugin(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(BixbyActionHandlerBase.STRING_RESULT_CODE_INVALID));
            });
        }

        [BixbyActionID("com.quavilor.tv.iot-dashboard.action.BIXBY_SHOW_CAMERA")]
        public static void ShowCamera(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                string result = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;
                var context = System.Threading.SynchronizationContext.Current as TizenSynchronizationContext;

                try
                {
                    if (args.Parameters.TryGetItem("deviceId", out string deviceId))
                    {
                        Logger.Info($"deviceId -> {deviceId}");

                        // Unlike ShowFreezerInside, an empty or null deviceId is rejected here
                        // with the invalid code before any helper call.
                        if (deviceId.IsNullOrEmpty() == false)
                        {
                            if (RuntimeConfig.Instance.IsReadyToProcess)
                            {
                                result =  BixbyHelper.BixbyShowCamera(deviceId);
                            }
                            else
                            {
                                var app = Tizen.Applications.Application.Current as FluxApplication;
                                if (app != null)
                                {
                                    // Same one-shot pattern as in ShowFreezerInside: the handler
                                    // refers to itself, so it can detach after posting the camera
                                    // call once.
                                    EventHandler handler = null;
                                    handler = (s, e) =>
                                    {
                                        Logger.Info("Resumed Event");
                                        context.Post(_ =>
                                        {
                                            Logger.Info("POST");
                                            result = BixbyHelper.BixbyShowCamera(deviceId);
                                        }, null);

                                        app.Resumed -= handler;
                                    };

                                    app.Resumed += handler;
                                }
                                else
                                {
                                    Logger.Error("casting failed.");
                                    result = BixbyActionHandlerBase.STRING_RESULT_CODE_FAILURE;
                                }
                            }
                        }
                        else
                        {
                            Logger.Error("deviceId is null.");
                            result = BixbyActionHandlerBase.STRING_RESULT_CODE_INVALID;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("deviceId can't be checked." + ex.ToString());
                    result = BixbyActionHandlerBase.STRING_RESULT_CODE_FAILURE;

                }

                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(result));
            });
        }

        /// <summary>
        /// Always replies with the invalid code. No parameters are read.
        /// </summary>
        [BixbyActionID("com.quavilor.tv.iot-dashboard.action.BIXBY_SHOW_DEVICES")]
        public static void ShowDevices(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(BixbyActionHandlerBase.STRING_RESULT_CODE_INVALID));
            });
        }

        /// <summary>
        /// Takes no parameters and calls BixbyShowHomeCCTV. It uses the same ready-now or
        /// wait-for-resume split as the handlers above.
        /// </summary>
        [BixbyActionID("com.quavilor.tv.iot-dashboard.action.BIXBY_GET_SERVICE_INFO")]
        public static void GetServiceInfo(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                string result = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;

                try
                {
                    // Captured inside the try, so an exception here also yields the failure code.
                    var context = System.Threading.SynchronizationContext.Current as TizenSynchronizationContext;
                    if (RuntimeConfig.Instance.IsReadyToProcess)
                    {
                        result = BixbyHelper.BixbyShowHomeCCTV();
                    }
                    else
                    {
                        var app = Tizen.Applications.Application.Current as FluxApplication;
                        if (app != null)
                        {
                            EventHandler handler = null;
                            handler = (s, e) =>
                            {
                                Logger.Info("Resumed Event");
                                context.Post(_ =>
                                {
                                    Logger.Info("POST");
                                    result = BixbyHelper.BixbyShowHomeCCTV();
                                }, null);

                                app.Resumed -= handler;
                            };

                            app.Resumed += handler;
                        }
                        else
                        {
                            Logger.Error("casting failed.");
                            result = BixbyActionHandlerBase.STRING_RESULT_CODE_FAILURE;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("deviceId can't be checked." + ex.ToString());
                    result = BixbyActionHandlerBase.STRING_RESULT_CODE_FAILURE;

                }

                // The code sent is the one set before this line. If the helper call was deferred,
                // the code is success.
                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(result));
            });
        }
    }
}
