/*
 * Shows a transparent window with a full-screen black view and rotates a list of content apps over
 * it. Each app control request rereads a JSON file, launches the first listed app and restarts a
 * timer. Each tick terminates the current app and launches the next one, wrapping at the end. The
 * request handler and the timer callback share the list, the current index and the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Timer = System.Timers.Timer;

namespace ScreenSaver
{
    class ScreenSaver : TVUIApplication
    {
        private Timer updateTimer;
        private List<string> appList = new List<string>();
        /// <summary>
        /// Interval between switches in seconds, which is kept when the JSON has no duration key.
        /// </summary>
        private uint duration = 3600; //1hour default duration 
        private int currentApp = -1;
        static readonly string appListFilePath = Application.Current.DirectoryInfo.Resource + "ContentList.json";
        View myView = null;

        public ScreenSaver() : base(Tizen.NUI.NUIApplication.WindowMode.Transparent)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Window manager hints mark the window as screensaver UI and turn off screen transform
            // for it.
            Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.policy.win.system.ui.type", "screensaver");
			Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.policy.win.screencontrol.transform", "disable");
			
            Tizen.NUI.Window.Instance.RemoveAvailableOrientation(Tizen.NUI.Window.WindowOrientation.Landscape);
            Tizen.NUI.Window.Instance.RemoveAvailableOrientation(Tizen.NUI.Window.WindowOrientation.Portrait);
            Tizen.NUI.Window.Instance.RemoveAvailableOrientation(Tizen.NUI.Window.WindowOrientation.LandscapeInverse);
            Tizen.NUI.Window.Instance.RemoveAvailableOrientation(Tizen.NUI.Window.WindowOrientation.PortraitInverse);

            //background
            myView = new View()
            {
                Size2D = Tizen.NUI.Window.Instance.Size,
                BackgroundColor = Tizen.NUI.Color.Black,
                Position = new Tizen.NUI.Position(0, 0, 0)
            };
            Log.E(String.Format("Black background is added as width: {0} height: {1}", Tizen.NUI.Window.Instance.Size.Width, Tizen.NUI.Window.Instance.Size.Height));
            // Added to the default layer, so the black view covers the whole transparent window at
            // its current size.
            Tizen.NUI.Window.Instance.GetDefaultLayer().Add(myView);  
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            // The file is reread on every request, and a missing file keeps the list and duration
            // from earlier requests or the defaults.
            if (File.Exists(appListFilePath))
            {
                JObject json = JObject.Parse(File.ReadAllText(appListFilePath));
                foreach (var posts in json)
                {
                    if (posts.Key == "duration")
                    {
                        duration = uint.Parse(posts.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        Log.I("Duration : " + duration.ToString() + " msec");
                    }
                    else if (posts.Key == "contents")
                    {
                        // Only a contents key resets the list, so a file without one keeps the
                        // previous apps.
                        appList.Clear();
                        var itemArray = posts.Value.ToObject<JArray>();
                        foreach (var post in itemArray)
                        {
                            Log.E("ContentAppId : " + post);
                            appList.Add(post.ToString());
                        }
                    }
                }
            }
            else
            {
                Log.I(appListFilePath + " is not exist");
            }

            // With an empty list nothing launches, but the timer below still starts, and ChangeApp
            // then returns at once.
            if (appList.Count > 0)
            {
                currentApp = 0;
                AppLauncher.Instance.RequestLaunch(appList[currentApp]);
            }

            // The previous timer is stopped and disposed, so repeated requests do not leave two
            // timers switching apps.
            if (updateTimer != null)
            {
                updateTimer.Stop();
                updateTimer.Dispose();
            }
            // Interval is in milliseconds, so the default 3600 seconds gives 3,600,000. AutoReset
            // defaults to true, so Elapsed fires every interval.
            updateTimer = new Timer()
            {
                Interval = duration * 1000
            };
            updateTimer.Elapsed += ChangeApp;
            updateTimer.Start();
            Tizen.NUI.Window.Instance.Raise();
        }

        private void ChangeApp(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (appList.Count < 2)
            {
                return;
            }
            // Wraps to the start: with three apps and currentApp 2, the next index is (2+1)%3 = 0.
            int nextAppIndex = (currentApp + 1) % appList.Count;
            // Terminate is sent before the next launch, and RequestTerminate acts only if the old
            // ID matches the last launch request.
            AppLauncher.Instance.RequestTerminate(appList[currentApp]);
            AppLauncher.Instance.RequestLaunch(appList[nextAppIndex]);
            currentApp = nextAppIndex;
        }

        protected override void OnPause()
        {
            base.OnPause();
            Log.E("End");
        }

        protected override void OnResume()
        {
            base.OnResume();
            Log.E("End");
        }

        protected override void OnTerminate()
		{
			Log.E("");
            // The view is removed from the layer before disposal, and the timer is stopped so no
            // switch fires during shutdown.
            if (myView != null)
            {
                Tizen.NUI.Window.Instance.GetDefaultLayer().Remove(myView);
                myView.Dispose();
                myView = null;
                Log.E("Delete bg view done");
            }
            if (updateTimer != null)
            {
                updateTimer.Stop();
                updateTimer.Dispose();
                updateTimer = null;
            }
            
            base.OnTerminate();
            Log.E("End");
        }

        static void Main(string[] args)
        {
            Log.E("Start ScreenSaverLauncher");
			var app = new ScreenSaver();
			app.Run(args);
			app.Dispose();
            Log.E("Main END!");
        }
    }
}
