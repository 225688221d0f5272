/*
 * Opens and closes the app or its settings page on voice request. The open handler branches on the
 * "item" parameter. "ST" brings the window forward if the app is already running. The three
 * settings values show a SettingsView, either at once or after the next resume, unless a layer
 * named "Settings" is already on top. The close handler removes that top settings layer when
 * present. In every other case it asks ExitManager to exit the app once CommonWork returns.
 */
using System;
using System.Collections.Generic;
using RendaVan.Common;
using RendaVan.Config;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.Applications;
using Tizen.Bixby;
using Tizen.NUI;
using Tizen.TV.FLUX;
using MimeVex.Utility;
using MimeVex.Settings.SettingsPage;

namespace MimeVex.ExtraService
{
    internal class BixbyActionHandlerTVLauncher : BixbyActionHandlerBase
    {
        [BixbyActionID("tvLauncher.Open")]
        public static void OpenSmartThings(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            CommonWork(args, () =>
            {
                string result = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;

                try
                {
                    // A missing "item" skips every branch, so the reply is success.
                    if(args.Parameters.TryGetItem("item", out string item))
                    {
                        Logger.Info($"item -> {item}");

                        // The match is case-sensitive and exact. For example, "st" falls to the
                        // unexpected case and gets the exception code.
                        if (item.Equals("ST"))
                        {

                            // Ready means the app is already running, so the window is activated
                            // and the reply is the already code. On a first launch the reply stays
                            // success.
                            if (RuntimeConfig.Instance.IsReadyToProcess)
                            {
                                Logger.Info($"Already launched.");

                                Window.Instance.Activate();
                                result = BixbyActionHandlerBase.STRING_RESULT_CODE_ALREADY;
                            }
                            else
                            {
                                Logger.Info($"This is the first launch, Don't need to do anything");
                            }
                        }
                        else if (item.Equals("settings") || item.Equals("DBsettings") || item.Equals("STsettings"))
                        {
                            var context = System.Threading.SynchronizationContext.Current as TizenSynchronizationContext;

                            Logger.Info($"Setting page must be shown : {RuntimeConfig.Instance.IsReadyToProcess}");

                            if (RuntimeConfig.Instance.IsReadyToProcess)
                            {
                                // The top layer is only inspected when more than one layer exists,
                                // so the bottom layer is never taken for settings. For example,
                                // with LayerCount 3, layer 2 is checked.
                                if(Window.Instance.LayerCount > 1 &&
                                   Window.Instance.GetLayer(Window.Instance.LayerCount-1).Name == "Settings")
                                {
                                    result = BixbyActionHandlerBase.STRING_RESULT_CODE_ALREADY;
                                }

                                // Only reached as already when Settings is on top. Otherwise the
                                // plugin may be relaunched and a new SettingsView opens on the
                                // General tab.
                                if (result != BixbyActionHandlerBase.STRING_RESULT_CODE_ALREADY)
                                {
                                    // When the plugin app is in the foreground, it is launched
                                    // with the "bixby_settingOpen" command before the view is
                                    // built.
                                    if (CommonUtility.IsAppForeground(CommonUtility.PluginAppId))
                                    {
                                        Logger.Info("Plugin is displaying as top");
                                        CommonUtility.LaunchPluginApp(new Dictionary<string, string>() { { "cmd_type", "bixby_settingOpen" } });
                                    }

                                    // The current focus view and the captured context are passed
                                    // to the view. The instance is not stored here.
                                    new SettingsView(SettingsTabTitle.GENERAL, FocusManager.Instance.GetCurrentFocusView(), context);
                                }
                            }
                            else
                            {
                                var app = Tizen.Applications.Application.Current as FluxApplication;
                                if (app != null)
                                {
                                    // One-shot Resumed handler, as in the dashboard handlers. It
                                    // posts the SettingsView creation once, then detaches.
                                    EventHandler handler = null;
                                    handler = (s, e) =>
                                    {
                                        Logger.Info("Resumed Event");
                                        context.Post(_ =>
                                        {
                                            Logger.Info("POST");

                                            new SettingsView(SettingsTabTitle.GENERAL, FocusManager.Instance.GetCurrentFocusView(), context);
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
                            // Any other item value is answered with the exception code.
                            Logger.Info($"Unexpected case");
                            result = BixbyActionHandlerBase.STRING_RESULT_CODE_EXCEPTION;
                        }     
                    }   
                }
                catch (Exception ex)
                {
                    Logger.Error("item can't be checked." + ex.ToString());
                    result = BixbyActionHandlerBase.STRING_RESULT_CODE_FAILURE;

                }

                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(result));
            });
        }

        [BixbyActionID("tvLauncher.Close")]
        public static void CloseSmartThings(object sender, ActionRequestEventArgs args)
        {
            Logger.Start();

            // Local flag captured by the lambda. It is cleared only when a Settings layer is
            // actually removed, and it is read after CommonWork returns.
            bool isCloseApp = true;
            CommonWork(args, () =>
            {
                string result = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;

                try
                {
                    if (args.Parameters.TryGetItem("item", out string item))
                    {
                        Logger.Info($"item -> {item}");

                        if (item.Equals("settings") || item.Equals("DBsettings") || item.Equals("STsettings"))
                        {
                            Logger.Info($"Setting page must be close");

                            // The reply defaults to invalid for settings items, and becomes
                            // success only if the top layer turns out to be Settings.
                            result = BixbyActionHandlerBase.STRING_RESULT_CODE_INVALID;
                            if (Window.Instance.LayerCount > 1)
                            {
                                var topLayer = Window.Instance.GetLayer(Window.Instance.LayerCount - 1);
                                if (topLayer.Name == "Settings")
                                {
                                    // Removing the settings layer keeps the app open. For example,
                                    // with item "STsettings", LayerCount 2 and the top layer named
                                    // "Settings", the reply is success and no exit is requested.
                                    Window.Instance.RemoveLayer(topLayer);
                                    isCloseApp = false;
                                    result = BixbyActionHandlerBase.STRING_RESULT_CODE_SUCCESS;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // The result keeps its last value, and isCloseApp stays true unless the layer
                    // was already removed.
                    Logger.Error("item can't be checked. Anyway app close");

                }

                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(result));
            });

            // This check sees the lambda's change only if the lambda has run by the time
            // CommonWork returns. Items like "ST" always lead to an exit request.
            if(isCloseApp)
            {
                ExitManager.GetInstance().RequestExit(ExitRequester.BIXBY);
            }    
        }
    }
}
