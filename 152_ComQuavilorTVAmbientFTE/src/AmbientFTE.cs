/*
 * Hosts the application lifecycle: Main sets up the event and logging services, then Run drives
 * the callbacks below. OnCreate prepares components and color chips. OnAppControlReceived turns
 * launch extras into DataManager flags before it initializes PageController and asks it to show.
 * Pausing schedules an exit, so the app does not stay paused. OnResume re-registers keys,
 * OnTerminate lowers the window and destroys PageController, and locale changes retarget the text
 * resources.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Application.Utility;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Control;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.AmbientFTE
{
    class AmbientFTE : FluxApplication
    {
        #region Core Functions

        public AmbientFTE() : base(WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            FSLogger.Error("Ambient FTE Version: " + Version);
            FSLogger.Error("OnCreate");
            base.OnCreate();
            ComponentEntry.Initialize();
            ColorChipManager.RegisterColorChip();
        }

        protected override void OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);

            string launchType = "";
            // Only the exact value "nft" sets IsNFTLaunch; any other value leaves the flag as it
            // was.
            e.ReceivedAppControl.ExtraData.TryGet("LaunchType", out launchType);
            FSLogger.Error("LaunchType : " + launchType);
            if(launchType == "nft") {
                DataManager.IsNFTLaunch = true;
            }

            string caller = e?.ReceivedAppControl?.CallerApplicationId ?? string.Empty;
            FSLogger.Error("caller : " + caller);
            // A launch from either of these two callers counts as a first launch; both flags are
            // set before PageController.Initialize and Show run.
            if(caller == "com.quavilor.tv.csfs" || caller == "org.tizen.art-app") {
                DataManager.IsFirstLaunch = true;
            }
            PageController.Instance.Initialize();
            // Show is handed to FSEventManager.Send as a callback rather than called directly,
            // after Initialize has returned.
            FSEventManager.Send(
                callback: (FSEventManager.Object o) => {
                    PageController.Instance.Show();
                });
        }

        protected override void OnPause()
        {
            FSLogger.Error("OnPause");

            // Exit is passed to FSEventManager as a callback before the base pause handling runs.
            FSEventManager.Send(
                callback: (FSEventManager.Object o) => {
                    this.Exit();
                });

            base.OnPause();
        }

        protected override void OnResume()
        {
            FSLogger.Error("OnResume");
            base.OnResume();
            FSEventManager.Send(callback: (FSEventManager.Object o) => {
                PageController.Instance.RegisterKey();
            });
        }

        protected override void OnTerminate()
        {
            FSLogger.Error("OnTerminate");
            Window.Instance.Lower();
            PageController.Instance.Destroy();
            FSDebug.Finish();
            base.OnTerminate();
        }

        protected override void OnLowMemory(Tizen.Applications.LowMemoryEventArgs e)
        {
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(Tizen.Applications.LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            // Setting Culture makes later lookups through AmbientFTETextResources.Resources use
            // the new locale; this method does not refresh text already on screen.
            AmbientFTETextResources.Resources.Culture = LanguageUtil.ConvertTizenLocaleToCultureInfo(e.Locale);
        }

        static readonly string FILELOG_NAME = "/run/user/5001/ambientFTE.log";

        static void Main(string[] args)
        {
            var app = new AmbientFTE();
            // Event manager and logger are set up before Run, and disposal and FSDebug.Finish
            // follow Run's return.
            FSEventManager.Initialize();
            FSLogger.Initialize("com.quavilor.tv.ambientfte", "ambient-fte", FILELOG_NAME, "");
            app.Run(args);
            app.Dispose();
            FSDebug.Finish();
        }
        #endregion

    }
}
