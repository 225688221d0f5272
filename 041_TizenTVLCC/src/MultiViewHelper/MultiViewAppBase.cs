/*
 * Hosts a GL-rendered app in an opaque window. It works on an injected player, which handles
 * content, settings and audio requests, and an injected renderer, which draws into a GL surface.
 * OnCreate loads layout data and creates the player. The first app control builds the view tree,
 * wires the audio callbacks, starts the weather service and starts a frame timer. Weather updates
 * arrive through a callback that only records the logo URL and sets a flag. The timer then applies
 * that URL to the logo view. OnTerminate tears these parts down again.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.LCC.Common;
using Tizen.TV.FLUX;
using Tizen.TV.LCC.Common.Weather;

namespace Tizen.TV.LCC.MultiViewHelper
{
    using Log = Tizen.TV.LCC.Common.Log;
    using GLSurfaceView = Tizen.TV.FLUX.GLSurfaceView;

    public class MultiViewAppBase : TVUIApplication
    {
        private Timer updateTimer;
        private IPlayer player = null;
        private IRenderer renderer = null;
        /// <summary>
        /// Set once the view tree has been built so that repeat app controls skip setup, while the
        /// player still receives every app control.
        /// </summary>
        private bool glCreated = false;

        private bool contentPause = false;

        /// <summary>
        /// Margin in pixels kept between the weather logo and the bottom-right corner of the
        /// window.
        /// </summary>
        private Size2D weatherLogoOffset = new Size2D(50, 50);
        private bool updateWeatherLogo = false;
        private string weatherLogoUrl = "";

        /// <summary>
        /// Kept in fields so the delegate instances given to the player stay referenced by this
        /// object for as long as it lives.
        /// </summary>
        private PlayBgAudio playAudio = null;
        private StopBgAudio stopAudio = null;

        private ImageView bgImageView = null;
        private ImageView weatherCPLogoView = null;

        private GLSurfaceView glSurfaceView = null;

        /// <summary>
        /// Either argument may be null, and every use below goes through a null-conditional call.
        /// </summary>
        public MultiViewAppBase(IPlayer player, IRenderer renderer) : base(NUIApplication.WindowMode.Opaque)
        {
            this.player = player;
            this.renderer = renderer;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Log.E("OnCreate");
            AppInformation.Instance.LoadDataFromLayoutFile();
            AppInformation.Instance.PrintLog();
            // Depends on LoadDataFromLayoutFile having run first, because the paths and device
            // type come from the loaded layout data.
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
            string appVersion = AppInformation.Instance.AppVersion;
            Log.E("appVersion : " + appVersion);


            // Resource path and file name are joined directly, so the resource path must already
            // end with a separator. The GL surface and the logo are added as children of this
            // view.
            bgImageView = new ImageView(AppInformation.Instance.ResourcePath + AppInformation.Instance.BackgroundImage);
            Window.Instance.GetDefaultLayer().Add(bgImageView);


            // Sized to the window at the moment the first app control arrives.
            glSurfaceView = new GLSurfaceView((uint)Window.Instance.Size.Width, (uint)Window.Instance.Size.Height);
            glSurfaceView.SetRenderer(renderer);
            bgImageView.Add(glSurfaceView);

            //Please NOTE::  Manually drawing mode seems to minimize context switching overhead when using the GLSurfaceView class.
            glSurfaceView.RenderingMode = GLSurfaceView.RenderMode.RenderWhenDirty;

            glCreated = true;

            playAudio = PlayAudio;
            stopAudio = StopAudio;
            player?.RegisterAudioPlay(playAudio);
            player?.RegisterAudioStop(stopAudio);
            if (AppInformation.Instance.UseWeatherServer)
            {
                weatherCPLogoView = new ImageView();
                weatherCPLogoView.Hide();
                weatherCPLogoView.ResourcesLoaded += WeatherCPLogoResourceLoaded;
                bgImageView.Add(weatherCPLogoView);

                // SendInformationToNative becomes the callback for weather info, so logo updates
                // and player setting changes start flowing from here.
                UtilManager.Instance.InitWeatherServer(SendInformationToNative);

                Log.E("WeatherServerControl is initialized");
                player?.SetCountryCode(UtilManager.Instance.GetCountryCode());
                Log.E("GetCountryCode from WeatherServerControl");
            }

            Log.E("InitUpdateTimer");
            // Integer division gives 16 ms, which is about 62 ticks per second.
            uint timerInterval = (1000 / 60);
            updateTimer = new Timer(timerInterval);
            updateTimer.Tick += OnUpdate;
            updateTimer.Start();

            Log.E("OnAppControlReceived end");
        }

        protected override void OnTerminate()
        {
            Log.E("OnTerminate!");
            // Called while the GL surface still exists, before it is removed and disposed further
            // down.
            renderer?.PreTerminate();

            if (AppInformation.Instance.UseWeatherServer)
            {
                UtilManager.Instance.TerminateWeatherServer();
                Log.E("Terminate Weather server!");
            }

            BGMusicControl.Instance.ReleaseInstance();

            base.OnTerminate();

            if (null != glSurfaceView)
            {
                // Detached from its parent before Dispose so the view tree keeps no disposed
                // child.
                bgImageView?.Remove(glSurfaceView);
                glSurfaceView.Dispose();
                glSurfaceView = null;
            }
            Log.E("base.OnTerminate() done");



            player?.Terminate();
            Log.E("OnTerminateGlApp done");

            Log.E("Delete Update Timer");
            updateTimer?.Stop();
            updateTimer?.Dispose();
            updateTimer = null;
        }

        protected override void OnPause()
        {
            base.OnPause();
            Log.E("######################## OnPause ########################");
            renderer?.Pause();
            StopAudio();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Log.E("######################## OnResume ########################");
            renderer?.Resume();
        }

        /// <summary>
        /// Applies a pending logo URL on the timer tick, not inside the weather callback, so the
        /// only place that touches the logo view here is this tick.
        /// </summary>
        protected bool OnUpdate(global::System.Object source, Timer.TickEventArgs e)
        {
            if (updateWeatherLogo)
            {
                Log.E("updateWeatherLogo : " + weatherLogoUrl);
                try
                {
                    weatherCPLogoView.SetImage(weatherLogoUrl);
                    // Cleared only after SetImage returns, so a throwing call is tried again on
                    // the next tick, about 16 ms later.
                    updateWeatherLogo = false;
                }
                catch (Exception err)
                {
                    Log.E("Download weather logo Exception : " + err.ToString());
                }
            }

            // Returning true keeps the timer running.
            return true;
        }

        private void WeatherCPLogoResourceLoaded(object sender, EventArgs e)
        {
            try
            {
                if (weatherCPLogoView.LoadingStatus == ImageView.LoadingStatusType.Ready)
                {
                    weatherCPLogoView.Size2D = weatherCPLogoView.NaturalSize2D;
                    // Puts the logo's bottom-right corner at the window's bottom-right corner
                    // minus the margin. For example, a 1920x1080 window and a 200x100 logo give
                    // the position (1670, 930).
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

        /// <summary>
        /// Fed weather info by the weather service. It extracts a logo URL and always forwards the
        /// info to the player.
        /// </summary>
        private void SendInformationToNative(string info)
        {
            if (AppInformation.Instance.UseWeatherServer)
            {
                weatherLogoUrl = UtilManager.Instance.GetWeatherLogoUrlFromWeatherInfo(info);
                // An empty or null URL leaves the flag false, so OnUpdate keeps the current logo.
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
    }
}
