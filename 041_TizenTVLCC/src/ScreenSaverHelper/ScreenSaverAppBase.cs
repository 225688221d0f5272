/*
 * A screen-saver version of the GL app host: a transparent window marked for the window manager as
 * a screen saver. The injected player and renderer are wired the same way as in the multi-view
 * host. A logo URL from the weather callback is applied on a 16 ms timer tick. This host also
 * listens on a message port, where a "terminate" command lowers the window and exits. Setup and
 * teardown are each wrapped in try/catch, so failures are logged and not thrown. Unlike the
 * multi-view host, this host does not register the audio callbacks with the player, and
 * OnTerminate does not call player Terminate.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.LCC.Common;
using Tizen.TV.FLUX;
using Tizen.TV.LCC.Common.Weather;

namespace Tizen.TV.LCC.ScreenSaverHelper
{
    using Log = Tizen.TV.LCC.Common.Log;
    using GLSurfaceView = Tizen.TV.FLUX.GLSurfaceView;

    public class ScreenSaverAppBase : TVUIApplication
    {
        private Timer updateTimer;
        private IPlayer player = null;
        private IRenderer renderer = null;
        private bool glCreated = false;

        /// <summary>
        /// Used for the GL surface when the window reports no size.
        /// </summary>
        private Size2D defaultWindowSize = new Size2D(1920, 1080);
        private Size2D weatherLogoOffset = new Size2D(50, 50);
        private bool updateWeatherLogo = false;
        private string weatherLogoUrl = "";

        private PlayBgAudio playAudio = null;
        private StopBgAudio stopAudio = null;

        private ImageView bgImageView = null;
        private ImageView weatherCPLogoView = null;

        private GLSurfaceView glSurfaceView = null;

        /// <summary>
        /// Transparent mode lets content under the screen saver show through wherever the GL
        /// surface does not draw.
        /// </summary>
        public ScreenSaverAppBase(IPlayer player, IRenderer renderer) : base(NUIApplication.WindowMode.Transparent)
        {
            this.player = player;
            this.renderer = renderer;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Log.E("OnCreate");

            // The clear background and the auxiliary hints ask the window manager to enable window
            // effects and to treat this window as a screen-saver UI type.
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "1");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.system.ui.type", "screensaver");

            AppInformation.Instance.LoadDataFromLayoutFile();
            AppInformation.Instance.PrintLog();
            player?.Create(AppInformation.Instance.ResourcePath, AppInformation.Instance.InfoPath, AppInformation.Instance.DeviceType);
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            player?.AppControlReceived(e);

            if (glCreated)
            {
                Log.E("GlApp already created");
                return;
            }

            try
            {
                string appVersion = AppInformation.Instance.AppVersion;
                Log.E("appVersion : " + appVersion);

                // Transparent, unlike the multi-view host, which loads a background image here.
                bgImageView = new ImageView() { BackgroundColor = Color.Transparent };
                Window.Instance.GetDefaultLayer().Add(bgImageView);

                Size2D windowSize = Window.Instance.Size;
                // A null window size falls back to 1920x1080.
                if(null == windowSize)
                {
                    windowSize = defaultWindowSize;
                }

                glSurfaceView = new GLSurfaceView((uint)windowSize.Width, (uint)windowSize.Height);
                glSurfaceView.SetRenderer(renderer);
                bgImageView.Add(glSurfaceView);

                //Please NOTE::  Manually drawing mode seems to minimize context switching overhead when using the GLSurfaceView class.
                glSurfaceView.RenderingMode = GLSurfaceView.RenderMode.RenderWhenDirty;

                // Set before the weather, message-port and timer steps, so if one of them throws,
                // later app controls still skip setup.
                glCreated = true;

                if(AppInformation.Instance.UseWeatherServer)
                {
                    weatherCPLogoView = new ImageView();
                    weatherCPLogoView.Hide();
                    weatherCPLogoView.ResourcesLoaded += WeatherCPLogoResourceLoaded;
                    bgImageView.Add(weatherCPLogoView);

                    UtilManager.Instance.InitWeatherServer(SendInformationToNative);

                    Log.E("WeatherServerControl is initialized");
                    player?.SetCountryCode(UtilManager.Instance.GetCountryCode());
                    Log.E("GetCountryCode from WeatherServerControl");
                }

                // Once listening, a "terminate" command from another app can close this one
                // through MessageReceivedCallback.
                MessagePortControl.Instance.Initialize(MessageReceivedCallback);

                Log.E("InitUpdateTimer");
                // 1000 / 60 is integer division and gives 16 ms.
                uint timerInterval = (1000 / 60);
                updateTimer = new Timer(timerInterval);
                updateTimer.Tick += OnUpdate;
                updateTimer.Start();

            }
            catch (Exception err)
            {
                Log.E("OnAppControlReceived Error : " + err.Message);
            }
            Log.E("OnAppControlReceived end");
        }

        protected override void OnTerminate()
        {
            try
            {
                Log.E("");
                renderer?.PreTerminate();

                if (AppInformation.Instance.UseWeatherServer)
                {
                    UtilManager.Instance.TerminateWeatherServer();
                    Log.E("Terminate Weather server done");
                }
                BGMusicControl.Instance.ReleaseInstance();

                // Called after the renderer, weather service and background music have been
                // released, but before the GL surface and timer are disposed.
                base.OnTerminate();
                Log.E("base.OnTerminate() done");

                if (null != glSurfaceView)
                {
                    bgImageView?.Remove(glSurfaceView);
                    glSurfaceView.Dispose();
                    glSurfaceView = null;
                    Log.E("Delete GLSurfaceView done");
                }

                // If an earlier step throws, the catch below skips these steps and the timer is
                // left running.
                updateTimer?.Stop();
                updateTimer?.Dispose();
                updateTimer = null;
                Log.E("Delete Update Timer done");
            }
            catch (Exception e)
            {
                Log.E("OnTerminate Exception : " + e.ToString());
            }
            Log.E("OnTerminate done");
        }

        protected bool OnUpdate(global::System.Object source, Timer.TickEventArgs e)
        {
            if (updateWeatherLogo)
            {
                Log.E("updateWeatherLogo : " + weatherLogoUrl);
                try
                {
                    // On failure the flag stays true, so the next tick retries the same URL.
                    weatherCPLogoView.SetImage(weatherLogoUrl);
                    updateWeatherLogo = false;
                }
                catch (Exception err)
                {
                    Log.E("Download weather logo Exception : " + err.ToString());
                }
            }

            return true;
        }

        private void WeatherCPLogoResourceLoaded(object sender, EventArgs e)
        {
            try
            {
                // The logo stays hidden until its image reports Ready. It is then sized to the
                // image's natural size and placed the margin's distance from the bottom-right
                // corner.
                if (weatherCPLogoView.LoadingStatus == ImageView.LoadingStatusType.Ready)
                {
                    weatherCPLogoView.Size2D = weatherCPLogoView.NaturalSize2D;
                    Size2D logoPos = Window.Instance.Size - weatherCPLogoView.Size2D - weatherLogoOffset;
                    weatherCPLogoView.Position2D = new Position2D(logoPos.Width, logoPos.Height);

                    weatherCPLogoView.Show();
                }
            }
            catch (Exception err)
            {
                Log.E("WeatherCPLogoResourceLoaded Exception : " + err.ToString());
            }
        }

        private void SendInformationToNative(string info)
        {
            if (AppInformation.Instance.UseWeatherServer)
            {
                // An empty URL leaves the flag false. The info still reaches the player below.
                weatherLogoUrl = UtilManager.Instance.GetWeatherLogoUrlFromWeatherInfo(info);
                updateWeatherLogo = !string.IsNullOrEmpty(weatherLogoUrl);
            }

            player?.SettingChanged(info);
        }

        private void PlayAudio(string path, bool isLooping)
        {
            BGMusicControl.Instance.RequestAudioPlay(path, AppInformation.Instance.AppID, isLooping);
        }

        private void StopAudio()
        {
            BGMusicControl.Instance.RequestAudioStop();
        }

        /// <summary>
        /// Handles bundles from the message port. Only a "cmd" item equal to "terminate" has an
        /// effect, and any other message or command is ignored.
        /// </summary>
        private void MessageReceivedCallback(object sender, MessageReceivedEventArgs e)
        {
            // Starts empty so that a missing or unreadable item never matches "terminate".
            string action = "";
            if (null != e.Message)
            {
                if (e.Message.Contains("cmd"))
                {
                    e.Message.TryGetItem("cmd", out action);
                    Log.E("action = " + action);

                    if (action == "terminate")
                    {
                        // The window is lowered first so it drops out of view before Exit begins
                        // the shutdown that leads to OnTerminate.
                        Window.Instance.Lower();
                        Exit();
                    }
                }
            }
        }
    }
}
