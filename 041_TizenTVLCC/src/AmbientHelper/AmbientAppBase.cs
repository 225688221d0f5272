/*
 * Runs an ambient TV app on a transparent NUI window and drives an injected player and GL renderer
 * through the app lifecycle. OnCreate loads layout data into the AppInformation singleton and
 * creates the player. The first app control then builds the GL surface view and wires up settings,
 * audio, the mobile connection and the weather server. Later app controls only act on a window
 * orientation change, by resizing the view and asking the renderer to recreate. Settings from the
 * TV, from a mobile device and from the weather server all end up in renderer.SetConfig or
 * SetWeatherInfo. Pause, resume and terminate switch the rendering mode and tear down the view and
 * services.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.LCC.Common;
using Tizen.TV.LCC.Common.Mobile;
using Tizen.TV.LCC.Common.Weather;
using Tizen.TV.Service.Ambient;
using Log = Tizen.TV.LCC.Common.Log;
using Application = Tizen.NUI.NUIApplication;
using Size = Tizen.NUI.Size2D;
using Size3D = Tizen.NUI.Size;
using Position = Tizen.NUI.Position2D;
using Rotation = Tizen.NUI.Rotation;
using FocusManager = Tizen.NUI.FocusManager;

namespace Tizen.TV.LCC.AmbientHelper
{
    using Log = Tizen.TV.LCC.Common.Log;
    using Application = Tizen.NUI.NUIApplication;

    public partial class AmbientAppBase : NUIContentAppBase
    {
        /// <summary>
        /// Injected in the constructor and possibly null; every call goes through ?. so a missing
        /// player or renderer is skipped rather than failing.
        /// </summary>
        private readonly IPlayer player = null;
        private readonly IRenderer renderer = null;
        /// <summary>
        /// Set once initView has run in the first OnAppControlReceived, and used there to tell the
        /// first launch apart from later app controls.
        /// </summary>
        private bool glCreated = false;
        /// <summary>
        /// Delegates wrapping base.PlayAudio and base.StopAudio, created in registerAudio and
        /// handed to the player.
        /// </summary>
        private PlayBgAudio playAudio = null;
        private StopBgAudio stopAudio = null;
        /// <summary>
        /// Created only when mobile or TV settings are enabled; otherwise it stays null and the
        /// setting paths below pass null or do nothing.
        /// </summary>
        private CustomSetting customSetting = null;
        /// <summary>
        /// LCC mode skips window orientation handling and the CustomSettingItems type check, and
        /// sends GetData instead of GetDataWithCustomization.
        /// </summary>
        private readonly bool isLCC = false;
        private GLSurfaceView glSurfaceView = null;
        /// <summary>
        /// First computed in initView from the screen angle; getGLViewSize later overwrites its
        /// Width and Height in place.
        /// </summary>
        private Size glSurfaceViewSize = null;
        /// <summary>
        /// Set by updateWindowOrientation, then read and cleared by the relaunch branch of
        /// OnAppControlReceived.
        /// </summary>
        private bool isWindowOrientationChanged = false;
        /// <summary>
        /// Last string from the weather callback, kept so it can be sent to the renderer again
        /// after a rotation.
        /// </summary>
        private string weatherInfo = string.Empty;

        /// <summary>
        /// The base is opened in transparent window mode; a null player or renderer is only logged,
        /// not rejected.
        /// </summary>
        public AmbientAppBase(IPlayer player, IRenderer renderer, bool isLCC = false) : base(Application.WindowMode.Transparent, false)
        {
            Log.E("");
            this.player = player;
            this.renderer = renderer;
            this.isLCC = isLCC;

            if (player == null)
            {
                Log.E("player is null");
            }

            if (renderer == null)
            {
                Log.E("renderer is null");
            }

            if (isLCC)
            {
                Log.E("It is LCC APP");
            }
        }

        /// <summary>
        /// Ambient App OnCreate
        /// </summary>
        protected override void OnCreate()
        {
            Log.E("Start Creating..");
            base.OnCreate();

            Log.E("Register Command to player");
            registerCommand();

            // Loaded before player.Create, which takes ResourcePath, InfoPath and DeviceType from
            // AppInformation.
            AppInformation.Instance.LoadDataFromLayoutFile();
            AppInformation.Instance.NativeWindowID = TVWindow.GetResourceID(Window.Instance);
            AppInformation.Instance.WindowSize = Window.Instance.WindowSize;
            AppInformation.Instance.PrintLog();
            player?.Create(AppInformation.Instance.ResourcePath, AppInformation.Instance.InfoPath, AppInformation.Instance.DeviceType);
            Log.E("End OnCreate");
        }

        public Version GetAmbientAppVersion(NUIContentAppBase app)
        {
            try
            {
                Version version = global::System.Version.Parse(app.AmbientVersion);
                return version;
            }
            catch (Exception e)
            {
                Log.E("GetAmbientAppVersion fail origin version " + app.AmbientVersion);
                Log.E(e.ToString());
                return new Version(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Ambient App OnConfigUpdated
        /// </summary>
        protected override void OnConfigUpdated(string json)
        {
            // Only config_id "orientation_changed" is handled. "datas" holds a JSON string that is
            // parsed again. "Landscape" and "LandscapeInverse" map to Landscape, and any other
            // value maps to Portrait. A missing key throws on ToString and is caught by the log
            // below.
            try
            {
                Log.E("OnConfigUpdated: " + json);
                JObject root = JObject.Parse(json);
                if(root["config_id"].ToString() == "orientation_changed")
                {
                    JObject datas = JObject.Parse(root["datas"].ToString());
                    string orientation = datas["orientation"].ToString();
                    if (orientation == "Landscape" || orientation == "LandscapeInverse")
                    {
                        AppInformation.Instance.RotationInfo = RotationInfo.Landscape;
                    }
                    else
                    {
                        AppInformation.Instance.RotationInfo = RotationInfo.Portrait;
                    }
                    // Only the player is told here; the view is not resized, unlike in
                    // updateWindowOrientation.
                    player?.SetRotationInfo(AppInformation.Instance.RotationInfo);
                }
            }
            catch (Exception e)
            {
                Log.E("Parsing Error : " + e.ToString());
            }
        }

        /// <summary>
        /// Ambient App OnAppControlReceived
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.E("Start On App Control Received");
            base.OnAppControlReceived(e);

            // Runs before anything else, so isWindowOrientationChanged reflects this app control
            // when the relaunch branch checks it.
            updateWindowOrientation(e);
            player?.SetAmbientVersion(GetAmbientAppVersion(this));
            player?.SetUserData(UserData);
            player?.AppControlReceived(e);

            // Relaunch branch: the view already exists, so only a pending orientation change leads
            // to further work.
            if (glCreated)
            {
                if (!isWindowOrientationChanged)
                {
                    return;
                }

                // Saved settings and the cached weather are sent to the renderer again before
                // recreation, so the rebuilt content starts with them.
                if (AppInformation.Instance.NeedKeepSetting && customSetting != null)
                {
                    string data = customSetting.ReadFile();
                    renderer?.SetConfig(customSetting.GetDataWithCustomization(data));
                }

                if (AppInformation.Instance.UseWeatherServer && !string.IsNullOrEmpty(weatherInfo))
                {
                    renderer?.SetWeatherInfo(weatherInfo);
                }

                try
                {
                    // NeedRecreation is called while holding the object returned by GetRenderLock,
                    // and the synchronized update follows after the lock is released. Exceptions
                    // from either step are only logged.
                    lock (renderer?.GetRenderLock())
                    {
                        renderer?.NeedRecreation();
                    }

                    Log.E("StartSynchronizedUpdate ");
                    glSurfaceView?.StartSynchronizedUpdate(10000);
                    Log.E("StartSynchronizedUpdate END");
                }
                catch (Exception ex)
                {
                    Log.E(ex.ToString());
                }

                // Cleared even if recreation threw, so the next app control without an orientation
                // change returns early.
                isWindowOrientationChanged = false;
            }
            else
            {
                // First launch: the view is built and attached to the renderer before any setting
                // or weather data is pushed.
                initView();
                glCreated = true;


                // The lux limit set here is reset to 0 in OnTerminate.
                if (AppInformation.Instance.IsLightApp)
                {
                    UtilManager.Instance.SetLuxLimit(AppInformation.Instance.LuxLimit);
                }

                if (AppInformation.Instance.UseMobileSetting || AppInformation.Instance.UseTVSetting)
                {
                    // Saved settings are read back and applied only when NeedKeepSetting is set;
                    // otherwise the renderer keeps its defaults until a setting arrives.
                    customSetting = new CustomSetting(AppInformation.Instance.InfoPath, AppInformation.Instance.CustomSettingItems);
                    customSetting.SetControlDevice(AppInformation.Instance.UseTVSetting, AppInformation.Instance.UseMobileSetting);
                    customSetting.NeedToSaveFile(AppInformation.Instance.NeedKeepSetting);

                    if (AppInformation.Instance.NeedKeepSetting)
                    {
                        string data = customSetting.ReadFile();
                        renderer?.SetConfig(customSetting.GetDataWithCustomization(data));
                    }
                }

                registerAudio();

                // With LaunchStyle "FirstRenderPause" the renderer starts paused, and OnResume
                // clears that flag.
                if (checkFirstRenderPause(e))
                {
                    Log.E("FirstRenderPause ");
                    renderer?.SetFirstRenderPause(true);
                }

                if (AppInformation.Instance.UseMobileSetting)
                {
                    // Registers ChangeConfig as the callback; customSetting is always non-null
                    // here because UseMobileSetting also triggered its creation above.
                    UtilManager.Instance.InitMobileConnection(ChangeConfig);
                }

                // Started regardless of UseWeatherServer; that flag is only checked when the
                // cached weather is replayed after a rotation.
                UtilManager.Instance.InitWeatherServer(updateWeatherInfo);

                player?.SetCountryCode(UtilManager.Instance.GetCountryCode());
            }
        }

        private void updateWeatherInfo(string info)
        {
            weatherInfo = info;
            renderer?.SetWeatherInfo(info);
        }

        /// <summary>
        /// If the angle lookup throws, currentAngle stays 0 and the view is set up as landscape.
        /// </summary>
        private void initView()
        {
            int currentAngle = 0;

            try
            {
                currentAngle = UtilManager.Instance.GetCurrentScreenAngle();
            }
            catch (Exception e)
            {
                Log.E("Exception : " + e.Message);
            }

            Log.E(string.Format("current Angle [ {0} ]", currentAngle));

            // Example: a 1920x1080 window at angle 90 gives 1080x1920 in SeparateLandscapePortrait
            // mode for a non-LCC app, and 1920x1080 otherwise. RotationInfo becomes Portrait
            // either way.
            if (currentAngle == 90 || currentAngle == 270)
            {
                if (AppInformation.Instance.RotationMode == RotationMode.SeparateLandscapePortrait && !isLCC)
                {
                    glSurfaceViewSize = new Size(Window.Instance.WindowSize.Height, Window.Instance.WindowSize.Width);
                }
                else
                {
                    glSurfaceViewSize = new Size(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
                }
                AppInformation.Instance.RotationInfo = RotationInfo.Portrait;
                Log.E(string.Format("Set Rotation Info [{0}]", AppInformation.Instance.RotationInfo));
            }
            else
            {
                glSurfaceViewSize = new Size(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
                AppInformation.Instance.RotationInfo = RotationInfo.Landscape;
                Log.E(string.Format("Set Rotation Info [{0}]", AppInformation.Instance.RotationInfo));
            }

            Log.E(string.Format("glSurfaceViewSize [{0}x{1}]", glSurfaceViewSize.Width, glSurfaceViewSize.Height));

            // Placed at the origin with a centered pivot and continuous rendering; the content is
            // fitted by its long side.
            glSurfaceView = new GLSurfaceView((uint)glSurfaceViewSize.Width, (uint)glSurfaceViewSize.Height)
            {
                PositionX = 0,
                PositionY = 0,
                PivotPoint = PivotPoint.Center,
                RenderingMode = GLSurfaceView.RenderMode.Continuous,
                GLContentResizingMode = GLSurfaceView.GLContentResizeMode.DeviceFitInLongside,
            };
            glSurfaceView.SetRenderer(renderer);
            // Added to the window's default layer and given focus.
            Window.Instance.GetDefaultLayer().Add(glSurfaceView);
            FocusManager.Instance.SetCurrentFocusView(glSurfaceView);

            // Only LCC apps with rotation support pass the raw screen angle on to the player.
            if (isLCC && AppInformation.Instance.IsRotationSupported)
            {
                player?.ChangeGLViewOrientation(currentAngle);
            }
        }

        /// <summary>
        /// Each catch only logs, so a failure leaves one or both delegates unregistered with the
        /// player.
        /// </summary>
        private void registerAudio()
        {
            try
            {
                playAudio = new PlayBgAudio(base.PlayAudio);
                stopAudio = new StopBgAudio(base.StopAudio);
                player?.RegisterAudioPlay(playAudio);
                Log.E("RegisterAudioPlay!");
                player?.RegisterAudioStop(stopAudio);
                Log.E("RegisterAudioStop!");
            }
            catch (InvalidOperationException exception)
            {
                Log.E("InvalidOperationException" + exception.Message.ToString());
                Log.E("Throw Exception when music can not be played. playAudio and stopAudio are null.");
            }
            catch (ArgumentException error)
            {
                Log.E("ArgumentException" + error.Message.ToString());
                Log.E("Throw Exception when there is no audio file.");
            }
            catch (Exception e)
            {
                Log.E("Exception : " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Callback for mobile settings: the received array is merged into customSetting, and the
        /// full customized data is then sent to the renderer. Any exception is logged and the
        /// renderer config is left as it was.
        /// </summary>
        private void ChangeConfig(JArray configArray)
        {
            try
            {
                customSetting?.ConfigDataFromMobile(configArray);

                var data = customSetting?.GetDataWithCustomization();
                Log.E("Current data : " + data);
                renderer?.SetConfig(data);
            }
            catch (Exception e)
            {
                Log.E("Exception " + e.Message);
            }
        }

        /// <summary>
        /// Non-LCC apps drop types that are not keys of CustomSettingItems; LCC apps accept any
        /// type. Accepted changes go to the player, then customSetting, then the renderer.
        /// </summary>
        protected override void OnSettingChanged(string type, string value)
        {
            Log.E("type : " + type + "  value : " + value);
            base.OnSettingChanged(type, value);

            if (!isLCC && !AppInformation.Instance.CustomSettingItems.ContainsKey(type))
            {
                Log.E("Type[" + type + "] is wrong !");
            }
            else
            {
                try
                {
                    player?.SettingChanged(type, value);
                    customSetting?.ConfigDataFromTV(type, value, isLCC);

                    // If customSetting is null, data ends up null rather than the empty string,
                    // and SetConfig receives null.
                    string data = "";
                    if (isLCC)
                    {
                        data = customSetting?.GetData();
                    }
                    else
                    {
                        data = customSetting?.GetDataWithCustomization();
                    }

                    Log.E("current settung data : " + data);
                    renderer?.SetConfig(data);
                }
                catch (Exception e)
                {
                    Log.E("Exception " + e.Message);
                }
            }
        }


        /// <summary>
        /// Returns before base.OnPause when the view does not exist yet, that is before the first
        /// app control or after terminate.
        /// </summary>
        protected override void OnPause()
        {
            if (glSurfaceView == null)
            {
                Log.E("glSurfaceView is NULL");
                return;
            }

            base.OnPause();
            Log.E("######################## OnPause ########################");

            // WhenDirty stops the continuous frame loop before the renderer and player are paused.
            glSurfaceView.RenderingMode = GLSurfaceView.RenderMode.WhenDirty;
            renderer?.Pause();

            player?.SettingChanged("state", "pause");
            player?.Pause();

            Log.E("##### End - OnPause:: InformationCallback ######");
        }


        /// <summary>
        /// Mirror of OnPause. Resuming also clears the first-render pause, so a FirstRenderPause
        /// launch stays paused until its first resume.
        /// </summary>
        protected override void OnResume()
        {
            if (glSurfaceView == null)
            {
                Log.E("glSurfaceView is NULL");
                return;
            }

            base.OnResume();
            Log.E("######################## OnResume ########################");

            glSurfaceView.RenderingMode = GLSurfaceView.RenderMode.Continuous;
            renderer?.SetFirstRenderPause(false);

            player?.SettingChanged("state", "resume");
            // The renderer resumes before the player does, the reverse of the order in OnPause.
            renderer?.Resume();
            player?.Resume();

            Log.E("#####  End - OnResume:: InformationCallback ######");
        }


        /// <summary>
        /// Key and Color are checked independently. Key values are forwarded to the player, and a
        /// Color event reads the font color and converts it by name; a conversion failure is only
        /// logged.
        /// </summary>
        protected override void OnEvent(object sender, ContentAppEventArgs e)
        {
            base.OnEvent(sender, e);

            if (e.eventType == EContentAppEvent.Key)
            {
                Log.E("KEY RECEIVED!");
                player?.EventReceived(e.value);
            }
            if (e.eventType == EContentAppEvent.Color)
            {
                EFontStyle fontColor = GetFontColor();
                try
                {
                    player?.SetFontColor((Fontcolor)Enum.Parse(typeof(EFontStyle), fontColor.ToString()));
                }
                catch (Exception e1)
                {
                    Log.E("Font Color Change Exception : " + e1.Message);
                }
            }
        }

        /// <summary>
        /// The player is notified before the base class handles pre-termination.
        /// </summary>
        protected override void OnPreTerminate()
        {
            Log.E("");
            player?.PreTerminate();
            base.OnPreTerminate();
        }

        /// <summary>
        /// The view is removed from the layer before it is disposed, then set to null so OnPause,
        /// OnResume and the resize helpers return early afterwards.
        /// </summary>
        private void terminateGlSurfaceView()
        {
            if (glSurfaceView != null)
            {
                Window.Instance.GetDefaultLayer().Remove(glSurfaceView);
                glSurfaceView.Dispose();
                glSurfaceView = null;
            }
            Log.E("Terminated glSurfaceView and the renderer!");
        }

        /// <summary>
        /// The base class terminates first, then the view, the mobile connection, the lux limit and
        /// the weather server are torn down.
        /// </summary>
        protected override void OnTerminate()
        {
            Log.E("TERMINATE!");
            base.OnTerminate();
            Log.E("base.OnTerminate() done");

            terminateGlSurfaceView();
            Log.E("OnTerminateGlApp() done");

            if (AppInformation.Instance.UseMobileSetting)
            {
                UtilManager.Instance.TerminateMobileConnection();
                Log.E("TerminateMobileConnection() done");
            }

            if (AppInformation.Instance.IsLightApp)
            {
                UtilManager.Instance.SetLuxLimit(0);
            }

            UtilManager.Instance.TerminateWeatherServer();
        }

        /// <summary>
        /// Returns false, with a log, when the args, ReceivedAppControl or its ExtraData is null.
        /// </summary>
        private bool hasExtraDataFromReceivedData(AppControlReceivedEventArgs e)
        {
            if (e == null)
            {
                Log.E("AppControlReceivedEventArgs is null");
                return false;
            }
            else if (e.ReceivedAppControl == null || e.ReceivedAppControl.ExtraData == null)
            {
                Log.E("AppControlReceivedEventArgs's extra data is null");
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when ExtraData holds LaunchStyle with exactly the value "FirstRenderPause"
        /// (case-sensitive); a missing key or any other value gives false.
        /// </summary>
        private bool checkFirstRenderPause(AppControlReceivedEventArgs e)
        {
            if (!hasExtraDataFromReceivedData(e))
            {
                return false;
            }

            string tempValue;
            if (e.ReceivedAppControl.ExtraData.TryGet("LaunchStyle", out tempValue))
            {
                if (tempValue == "FirstRenderPause")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the larger window side as width in landscape and as height in portrait. Example: a
        /// 1080x1920 window in Landscape gives a 1920x1080 view.
        /// </summary>
        private void resizeGlSurfaceView()
        {
            if (glSurfaceView == null)
            {
                Log.E("glSurfaceView is NULL");
                return;
            }

            if (AppInformation.Instance.RotationInfo == RotationInfo.Landscape)
            {
                glSurfaceView.SizeWidth = Math.Max(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
                glSurfaceView.SizeHeight = Math.Min(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            }
            else
            {
                glSurfaceView.SizeWidth = Math.Min(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
                glSurfaceView.SizeHeight = Math.Max(Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            }
        }

        /// <summary>
        /// LCC apps, app controls without ExtraData or without a "WindowOrientation" key, and
        /// windows with no orientation preference return before the flag is touched, so it keeps
        /// its previous value.
        /// </summary>
        private void updateWindowOrientation(AppControlReceivedEventArgs e)
        {
            if (isLCC)
            {
                Log.E("It is LCC app.");
                return;
            }

            if (!hasExtraDataFromReceivedData(e))
            {
                return;
            }

            string windowOrientation;
            if (!e.ReceivedAppControl.ExtraData.TryGet("WindowOrientation", out windowOrientation))
            {
                return;
            }

            if (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.NoOrientationPreference)
            {
                Log.E(string.Format("OnAppControlReceived[WindowOrientation] - FAIL: WindowOrientation : {0}", Window.Instance.GetCurrentOrientation()));
                return;
            }

            // Reset here and set again only on a real change. A request for the orientation
            // already in RotationInfo, or an unrecognized value, leaves the flag false.
            isWindowOrientationChanged = false;

            if (windowOrientation == "Landscape" || windowOrientation == "LandscapeInverse")
            {
                Log.E("windowOrientation : [Landscape]");
                if (AppInformation.Instance.RotationInfo == RotationInfo.Portrait)
                {
                    AppInformation.Instance.RotationInfo = RotationInfo.Landscape;
                    isWindowOrientationChanged = true;
                    resizeGlSurfaceView();
                    Log.E("Rotate from Portrait to Landscape");
                }
            }
            else if (windowOrientation == "Portrait" || windowOrientation == "PortraitInverse")
            {
                Log.E("windowOrientation : [Portrait]");
                if (AppInformation.Instance.RotationInfo == RotationInfo.Landscape)
                {
                    AppInformation.Instance.RotationInfo = RotationInfo.Portrait;
                    isWindowOrientationChanged = true;
                    resizeGlSurfaceView();
                    Log.E("Rotate from Landscape to Portrait");
                }
            }
            else
            {
                Log.E("Orientation is wrong!");
                return;
            }
        }

        /// <summary>
        /// Copies the view's current size into glSurfaceViewSize and returns that same object.
        /// Without a view it returns the last stored size, which is null before initView.
        /// </summary>
        private Size getGLViewSize()
        {
            if (glSurfaceView != null)
            {
                glSurfaceViewSize.Width = (int)glSurfaceView.SizeWidth;
                glSurfaceViewSize.Height = (int)glSurfaceView.SizeHeight;
            }
            return glSurfaceViewSize;
        }

        /// <summary>
        /// Does nothing without a view; only X and Y are set.
        /// </summary>
        private void setGLViewPosition(Position position)
        {
            if (glSurfaceView == null)
            {
                return;
            }
            glSurfaceView.PositionX = position.X;
            glSurfaceView.PositionY = position.Y;
        }

        /// <summary>
        /// Does nothing without a view; otherwise the view's orientation is replaced by the given
        /// rotation.
        /// </summary>
        private void setGLViewOrientation(Rotation rotation)
        {
            if (glSurfaceView == null)
            {
                return;
            }
            glSurfaceView.Orientation = rotation;
        }

        private void onExit()
        {
            Log.E("Exit App");
            this.Exit();
        }

        /// <summary>
        /// Same synchronized update call, with the same argument, as the relaunch branch of
        /// OnAppControlReceived; it is skipped when no view exists.
        /// </summary>
        private void OnStartSyncUpdate()
        {
            if (glSurfaceView == null)
            {
                Log.E("GLSurfaceView is null");
                return;
            }
            glSurfaceView?.StartSynchronizedUpdate(10000);
        }
    }
}
