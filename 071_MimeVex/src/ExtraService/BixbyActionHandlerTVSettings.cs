/*
 * Handles two voice-assistant actions, opening and closing the settings page, as static methods
 * keyed by their BixbyActionID attribute. Both run their work through CommonWork and end by
 * sending a single result code back under the request's ActionHandlerKey. Whether settings are
 * open is judged from the name of the topmost window layer: opening checks it to answer ALREADY,
 * and closing removes that layer. When the runtime is not ready to process, opening waits until
 * the application next resumes, but the response is still sent at once.
 */
using System;
using System.Threading;
using ZenlaLix.Common;
using RendaVan.Config;
using Tizen.Applications;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.NUI;
using MimeVex.Settings.SettingsPage;
using ZenlaLix.Enum;
using RendaVan.Common;

namespace MimeVex.ExtraService
{
    internal class BixbyActionHandlerTVSettings : BixbyActionHandlerBase
    {
        [BixbyActionID("tvSettings.OpenSettings")]
        public static void OpenSettings(object sender, Tizen.Bixby.ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                // Starts as SUCCESS and is replaced only by the ALREADY, FAILURE or EXCEPTION
                // branches, so the deferred path below answers SUCCESS before the view appears.
                String resultCode = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;
                try
                {
                    Logger.Info(string.Format("Setting page must be shown : {0}", RuntimeConfig.Instance.IsReadyToProcess));

                    // Captured here, on the calling thread, so the Resumed handler below can post
                    // view creation back to this context later.
                    var context = SynchronizationContext.Current as TizenSynchronizationContext;
                    if (RuntimeConfig.Instance.IsReadyToProcess)
                    {
                        // Index LayerCount - 1 is the topmost layer, and requiring more than one
                        // layer means the bottom layer never counts as the open settings page.
                        if (Window.Instance.LayerCount > 1 && Window.Instance.GetLayer(Window.Instance.LayerCount - 1).Name == "Settings")
                        {
                            resultCode = BixbyActionHandlerBase.STRING_RESULT_CODE_ALREADY;
                        }

                        if (resultCode != BixbyActionHandlerBase.STRING_RESULT_CODE_ALREADY)
                        {
                            // When the plugin app is in front, it is also sent the settings-open
                            // command, and the settings view below is still created.
                            if (RendaVan.Common.CommonUtility.IsAppForeground(RendaVan.Common.CommonUtility.PluginAppId))
                            {
                                Logger.Info("Plugin is displaying as top");

                                Dictionary<string, string> bundleData = new Dictionary<string, string>
                                {
                                    { "cmd_type", "bixby_settingOpen" }
                                };
                                RendaVan.Common.CommonUtility.LaunchPluginApp(bundleData);
                            }
                            new SettingsView(SettingsTabTitle.Settings, FocusManager.Instance.GetCurrentFocusView(), context);
                        }
                    }
                    else
                    {
                        Tizen.Applications.Application app = Tizen.Applications.Application.Current;
                        FluxApplication fluxApp = app as FluxApplication;
                        if (fluxApp != null)
                        {
                            EventHandler handler = null;

                            // Declared before it is assigned so the lambda can refer to itself and
                            // unsubscribe, which makes it fire only on the first Resumed event
                            // after this request.
                            handler = (s, e) =>
                            {
                                Logger.Info("Resumed Event");
                                // Posting through the captured context runs view creation on that
                                // context rather than on the thread that raises Resumed.
                                context.Post((_) =>
                                {
                                    Logger.Info("POST");
                                    new SettingsView(SettingsTabTitle.Settings, FocusManager.Instance.GetCurrentFocusView(), context);
                                }, null);

                                fluxApp.Resumed -= handler;
                            };
                            fluxApp.Resumed += handler;
                        }
                        else
                        {
                            Logger.Error("casting failed.");
                            resultCode = BixbyActionHandlerBase.STRING_RESULT_CODE_FAILURE;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("Exception happened." + e.ToString());
                    resultCode = BixbyActionHandlerBase.STRING_RESULT_CODE_EXCEPTION;
                }
                BixbyActionHandlerBase.SendResponseToBixby(args.ActionHandlerKey, BixbyActionHandlerBase.GenerateResponse(resultCode));
            });
        }

        [BixbyActionID("tvSettings.CloseSettings")]
        public static void CloseSettings(object sender, Tizen.Bixby.ActionRequestEventArgs args)
        {
            CommonWork(args, () =>
            {
                // Starts as INVALID, so the answer is INVALID when no settings layer is on top or
                // when the check throws.
                String resultCode = BixbyActionHandlerBase.STRING_RESULT_CODE_INVALID;
                try
                {
                    Logger.Info("Setting page must be close");

                    if (Window.Instance.LayerCount > 1)
                    {
                        var layer = Window.Instance.GetLayer(Window.Instance.LayerCount - 1);
                        // Only a top layer named Settings is removed, and any other top layer
                        // leaves the window unchanged.
                        if (layer.Name == "Settings")
                        {
                            Window.Instance.RemoveLayer(layer);
                            resultCode = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;
                        }
                    }
                }
                catch (Exception)
                {
                    Logger.Error("item can't be checked.");
                }

                BixbyActionHandlerBase.SendResponseToBixby(args.ActionHandlerKey, BixbyActionHandlerBase.GenerateResponse(resultCode));
            });
        }
    }
}
