/*
 * Entry point and lifecycle host for the voice music app. Main logs package info, sets the text
 * resource culture and runs the application. OnCreate builds the managers, wires them into
 * MainController and routes window key events to InputManager. App control launches and message
 * port messages are both turned into a JObject command holding only whitelisted keys, and that
 * command is handed to InputManager.AppControlEvent. OnTerminate tears the managers down and
 * unsubscribes from the message port.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.FLUX;
using Tizen.Applications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.System;
using NUIApp = Tizen.NUI.NUIApplication;
using Tizen.NUI;
using Tizen.Applications.Messages;
using Tizen.TV.FLUX.Component;


namespace VoiceMusic
{
    public class VMApp : FluxApplication
    {
        private AppManager appManager;
        private MainController mainController;
        private InputManager inputManager;
        private ICPManager cpManager;
        private IMusicPlayerManager playerManager;
        private UIManager uiManager;
        /// <summary>
        /// Whitelist of keys copied from incoming app control extras and message port bundles. It
        /// stays null until InitJsonParameter runs at the end of OnCreate.
        /// </summary>
        private List<string> PropertyNameList; 
        /// <summary>
        /// Set only once the first-screen switch in OnResume has been done, so that switch happens
        /// at most once per process.
        /// </summary>
        private bool m_firstScreenChecked = false;

        /// <summary>
        /// Runs the application in a transparent window mode, which matches the transparent
        /// background and overlay hint set in OnCreate.
        /// </summary>
        public VMApp() : base(NUIApp.WindowMode.Transparent)
        {
        }

        protected override void OnCreate()
        {
            // If any setup step throws, the remaining steps are skipped and the app exits; "Done"
            // is still logged afterwards.
            try
            {
                Log.Info(Globals.LogTag, $"");
                Tracer.TraceValue(0, "[VOICE_PERF][VoiceMusic.cs]OnCreate");
                Log.Info(Globals.LogTag, "data folder:" + Tizen.Applications.Application.Current.DirectoryInfo.Data);

                // Debug, settings and the base Flux setup are initialized before any manager is
                // constructed.
                Dbg.Init();
                Settings.Initialize();
                base.OnCreate();
                ComponentEntry.Initialize();

                PerformanceApi.ShowBoost();
                // This subscription is removed in OnTerminate before HmpMessagePort.Destroy is
                // called.
                HmpMessagePort.GetInstance().MessageReceived += OnMessagePortMessageReceived;
                SeroApi.InitializeDisplayRotator();
                TvModeManager.Initialize();

                appManager = new AppManager();
                inputManager = new InputManager();
                cpManager = new CPManager();
                playerManager = new MusicPlayerManager();
                uiManager = new UIManager();
                mainController = new MainController();
                VMKPILogger.init();

                Log.Info(Globals.LogTag, "preparing main controller");
                // All managers must be assigned before mainController.Init, because Init runs with
                // whatever references are set here.
                mainController.appManager = appManager;
                mainController.InputMgr = inputManager;
                mainController.CPMgr = cpManager;
                mainController.PlayerMgr = playerManager;
                mainController.UIMgr = uiManager;
                // When MainController raises a destroy request, the app exits through
                // OnDestroyRequestEvent.
                mainController.notifyDestroyRequestEvent += OnDestroyRequestEvent;
                mainController.Init();
                Window.Instance.KeyEvent += inputManager.KeyEvent;
                Window.Instance.BackgroundColor = Color.Transparent;
                Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");
                Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
                Window.Instance.AddAuxiliaryHint("wm.virtualscreen.id", "Full");
                // Runs last, so the key whitelist exists only after every earlier step has
                // succeeded.
                InitJsonParameter();
            }
            catch(Exception e)
            {
                Log.Warn(Globals.LogTag, "exception:" + e);
                Log.Info(Globals.LogTag, "Exit()");
                Exit();
            }
            Log.Info(Globals.LogTag, "Done");
        }

        private void OnDestroyRequestEvent(object sender, EventArgs eventArg)
        {
            Log.Info(Globals.LogTag, $"");
            Exit();
            Log.Info(Globals.LogTag, "after VMApp.Exit()");
        }

        /// <summary>
        /// Builds the list of keys accepted from callers; keys not in this list are dropped by both
        /// receive handlers. Only membership is tested, so order does not matter.
        /// </summary>
        private void InitJsonParameter()
        {
            PropertyNameList = new List<string>();
            PropertyNameList.Add("cmd");
            PropertyNameList.Add("svoice_json");
            PropertyNameList.Add("play_request_title");
            PropertyNameList.Add("play_request_artist");
            PropertyNameList.Add("play_request_album");
            PropertyNameList.Add("play_request_mood");
            PropertyNameList.Add("play_request_genre");
            PropertyNameList.Add("play_request_cp");
            PropertyNameList.Add("gui_player_request_id");
            PropertyNameList.Add("gui_player_album_art");
            PropertyNameList.Add("gui_player_state");
            PropertyNameList.Add("gui_player_title");
            PropertyNameList.Add("gui_player_artist");
            PropertyNameList.Add("gui_player_album");
            PropertyNameList.Add("gui_cp_id");
            PropertyNameList.Add("gui_cp_icon");
            PropertyNameList.Add("gui_player_duration");
            PropertyNameList.Add("gui_player_position");
            PropertyNameList.Add("gui_position_auto_increment");
            PropertyNameList.Add("gui_cp_login");
            PropertyNameList.Add("play_request_cp_app_id");
            PropertyNameList.Add("play_request_nlp");
            PropertyNameList.Add("play_request_tpo");
            PropertyNameList.Add("play_request_genre");
            PropertyNameList.Add("cp_login");
            PropertyNameList.Add("play_request_cp_select");
            PropertyNameList.Add("signin_request_cp_app_id");
            PropertyNameList.Add("no_media_ui");
            PropertyNameList.Add("starting_from");
            PropertyNameList.Add("agent_id");
            PropertyNameList.Add("key_value");
            PropertyNameList.Add("default_cp");
            PropertyNameList.Add("country");
        }
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            try
            {
                var receivedAppControl = e.ReceivedAppControl;
                if (receivedAppControl == null)
                {
                    return;
                }
                Log.Info(Globals.LogTag, "start .CallerApplicationId:" + receivedAppControl.CallerApplicationId);
                Tracer.TraceValue(0, "[VOICE_PERF][VoiceMusic.cs]OnAppControlReceived");
                PerformanceApi.ShowBoost();
                JObject command = new JObject();
                // A launch from the voice client sends just {"cmd":"voice-client"} and returns
                // without reading extras or the operation.
                if (receivedAppControl.CallerApplicationId == "org.tizen.voice-client")
                {
                    command.Add("cmd", "voice-client");
                    inputManager?.AppControlEvent(command);
                    base.OnAppControlReceived(e);
                    Log.Info(Globals.LogTag, "Finished");
                    return;
                }
                
                var sharedData = receivedAppControl.ExtraData;
                if (sharedData != null)
                {
                    Dbg.OnAppControlReceived(e);
                    // Each extra key is kept only if it is whitelisted and readable as a string. A
                    // failure on one key is logged and the loop moves on.
                    foreach (var key in sharedData.GetKeys())
                    {
                        if (PropertyNameList.Contains(key))
                        {
                            try
                            {
                                var value = sharedData.Get<string>(key);
                                command.Add(key, value);
                            }
                            catch (Exception ex)
                            {
                                Log.Warn(Globals.LogTag, "failed to get value of key:" + key + "  exception:" + ex);
                            }
                        }
                    }
                }
                // A launch-on-event operation whose URI matches exactly adds cmd "player_preload";
                // any other URI adds nothing.
                if (receivedAppControl.Operation == "http://tizen.org/appcontrol/operation/launch_on_event")
                {
                    Log.Error(Globals.LogTag, "LaunchOnEvent");
                    string LaunchOnEventUri = "vconf://db/multi-assistant/aov_normal_off?true";
                    if (receivedAppControl.Uri == LaunchOnEventUri)
                    {
                        Log.Error(Globals.LogTag, "Launched by event:" + LaunchOnEventUri);
                        command.Add("cmd", "player_preload");
                    }
                }
                // Forwards only when at least one key was collected. For example, a launch whose
                // extras match no whitelisted key and has no matching event sends nothing, but the
                // base handler still runs.
                if (command.Count > 0)
                {
                    Log.Info(Globals.LogTag, command.ToString().Replace('\n', ' '));
                    inputManager?.AppControlEvent(command);
                }
                base.OnAppControlReceived(e);
            }
            catch(Exception ex)
            {
                Log.Error(Globals.LogTag, "exception: "+ex);
            }
            Log.Info(Globals.LogTag, "Finished");
        }

        private void OnMessagePortMessageReceived(object sender, MessageReceivedEventArgs mrEa)
        {
            RemoteValues remoteValues = mrEa.Remote;
            if(remoteValues != null)
            {
                Log.Info(Globals.LogTag, "AppId:" + remoteValues.AppId + "  PortName:" + remoteValues.PortName);
                // Messages from the music-flex package are dropped here. Messages from an unknown
                // AppId are only logged and are still processed.
                if(remoteValues.AppId == "com.quavilor.tv.music-flex")
                {
                    Log.Debug(Globals.LogTag, "wrong handler, ignore");
                    return;
                }
                else if(remoteValues.AppId != "org.tizen.bmplayer")
                {
                    Log.Debug(Globals.LogTag, "unknown remoteValues.AppId");
                }
            }
            Bundle bundle = mrEa.Message;
            if (bundle == null)
            {
                Log.Debug(Globals.LogTag, "");
                return;
            }
            JObject command = new JObject();
            // Walks the whitelist rather than the bundle's keys. Keys that are missing or not
            // strings throw and are skipped silently, and empty values are left out.
            foreach (var key in PropertyNameList)
            {
                try
                {
                    var value = bundle.GetItem<string>(key);
                    if (!String.IsNullOrEmpty(value))
                    {
                        Log.Debug(Globals.LogTag, "Found argument:" + key + "  value[" + value + "]");
                        command.Add(key, value);
                    }
                }
                catch (Exception)
                {
                }
            }
            // The check is on the bundle, not on the command, so a non-empty bundle with no
            // whitelisted values still forwards an empty command.
            if (bundle.Count > 0)
            {
                Log.Info(Globals.LogTag, command.ToString().Replace('\n', ' '));
                inputManager?.AppControlEvent(command);
            }
        }

        protected override void OnPause()
        {
            try
            {
                Log.Info(Globals.LogTag, "");
                base.OnPause();
            }
            catch(Exception e)
            {
                Log.Warn(Globals.LogTag, "exception:" + e);
            }
        }

        protected override void OnResume()
        {
            try
            {
                PerformanceApi.ShowBoost();
                Log.Info(Globals.LogTag, "m_firstScreenChecked:" + m_firstScreenChecked);
                // The flag is set only when the full home launch happens. While the mode is not
                // MusicFlex or the partial view is not visible, the check repeats on every resume.
                if (!m_firstScreenChecked)
                {
                    if ((TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex) && FirstScreen.IsEdenPartialVisible())
                    {
                        FirstScreen.LaunchFullHome();
                        m_firstScreenChecked = true;
                    }
                }

                base.OnResume();
            }
            catch (Exception e)
            {
                Log.Warn(Globals.LogTag, "exception:" + e);
            }
        }

        protected override void OnTerminate()
        {
            // Teardown starts with the UI and ends with the shared services. If any step throws,
            // the later steps and base.OnTerminate are skipped and only a warning is logged.
            try
            {
                Log.Info(Globals.LogTag, "");
                uiManager.Destroy();
                mainController.Destroy();
                cpManager.Destroy();
                inputManager.Destroy();
                appManager.Destroy();
                TvModeManager.Destroy();
                SeroApi.FinalizeDisplayRotator();
                HmpMessagePort.GetInstance().MessageReceived -= OnMessagePortMessageReceived;
                HmpMessagePort.Destroy();
                ComponentEntry.CleanUp();

                base.OnTerminate();
                Log.Info(Globals.LogTag, "finish");
            }
            catch (Exception e)
            {
                Log.Warn(Globals.LogTag, "exception:" + e);
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            try
            {
                Log.Info(Globals.LogTag, "");
                base.OnLowMemory(e);
            }
            catch (Exception exception)
            {
                Log.Warn(Globals.LogTag, "exception:" + exception);
            }
        }

        /// <summary>
        /// Maps culture names that the resource lookup needs in another form. For example,
        /// "uz-UZ-CYRILLIC" becomes "uz-Cyrl-UZ". Every other culture is returned unchanged.
        /// </summary>
        private static CultureInfo GetResourceCulture(CultureInfo cultureInfo)
        {
            string cultureInfoStr = cultureInfo.ToString();
            string newCultureInfoStr = "";
            Log.Info(Globals.LogTag, "cultureInfo:" + cultureInfo.ToString());
            
            if(cultureInfoStr == "uz-UZ-CYRILLIC")
            {
                newCultureInfoStr = "uz-Cyrl-UZ";
            }
            if (!string.IsNullOrEmpty(newCultureInfoStr))
            {
                cultureInfo = new CultureInfo(newCultureInfoStr);
                Log.Info(Globals.LogTag, "updated cultureInfo:" + cultureInfo.ToString());
            }
            return cultureInfo;
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            try
            {
                string locale = e.Locale;
                Log.Info(Globals.LogTag, "Locale:" + locale);
                // Strips any suffix after the first dot and turns underscores into hyphens. For
                // example, "en_US.UTF-8" gives index 5, then "en_US", then "en-US". A string with
                // no dot, or with a dot at position 0, is kept whole.
                int index = locale.IndexOf('.');
                if (index > 0)
                {
                    locale = locale.Substring(0, index);
                }
                locale = locale.Replace('_','-');
                // An unknown culture name throws here, so the catch logs it and
                // base.OnLocaleChanged is not called.
                VoiceAssistantMusicTextResources.TextResources.Resources.Culture = GetResourceCulture(new CultureInfo(locale));
                base.OnLocaleChanged(e);
            }
            catch (Exception exception)
            {
                Log.Warn(Globals.LogTag, "exception:" + exception);
            }
        }

        static void Main(string[] args)
        {
            try
            {
                PerformanceApi.Boost();
                Dbg.PrintOwnPackageInfo();
                String musicFlexPackageId = "com.quavilor.tv.music-flex";
                string musicFlexVersion;
                // GetPackageInfo returning false means the version is not logged; startup goes on
                // either way.
                if(ExternalApi.GetPackageInfo(musicFlexPackageId,out musicFlexVersion))
                {
                    Log.Info(Globals.LogTag, "MusicFlex info" + " musicFlexPackageId:" + musicFlexPackageId + "  version:" + musicFlexVersion);
                }
                String bmplayerPackageId = "org.tizen.bmplayer";
                string bmplayerVersion;
                if(ExternalApi.GetPackageInfo(bmplayerPackageId,out bmplayerVersion))
                {
                    Log.Info(Globals.LogTag, "BMPlayer info" + " bmplayerPackageId:" + bmplayerPackageId + "  version:" + bmplayerVersion);
                }
                // Sets the resource culture before the app runs, so text resources use the current
                // culture before the first OnLocaleChanged arrives.
                VoiceAssistantMusicTextResources.TextResources.Resources.Culture = GetResourceCulture(CultureInfo.CurrentCulture);
                Log.Info(Globals.LogTag, "IsSoundWallSupported:" + Settings.IsSoundWallSupported());
                Tracer.TraceValue(0, "[VOICE_PERF][VoiceMusic.cs]Main Start");
                // Run blocks until the main loop ends, and the app is disposed when the using
                // block exits.
                using (var app = new VMApp())
                {
                    app.Run(args);
                    Log.Info(Globals.LogTag, "Main loop finished");
                }
            }
            catch (Exception e)
            {
                Log.Error(Globals.LogTag, "exception:" + e);
            }
            Log.Info(Globals.LogTag, "App Main finished\n\n ");
        }
    }
}
