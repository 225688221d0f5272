/*
 * Shows and hides the single background image plane that sits behind the app window, and picks
 * which image to use. GetProperWallpaperPath chooses the ambient black background, the default
 * wallpaper or the current wallpaper's full-size thumbnail. Show and Hide move to the main thread
 * before touching the plane manager, which is created on first use. When the plane reports that a
 * show has finished, the handler hides the black window if the window is resumed, raises
 * BGShowFinished, writes 1 to the bgState vconf key, and opens the sub window and the booked view;
 * Hide writes 0 to that key. A window resize repeats the wallpaper choice for ambient full-screen
 * content while a background is showing.
 */
using System;
using System.Threading;
using Tizen.System;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.NUI;
using Tizen.TV.System;
using Tizen.NUI;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.VconfKeyUtil;
using Tizen.TV.System.PAM;
using Tizen.TV.System.Screen;
using Tizen.TV.Service.CoBA.Common;
using Window = Tizen.NUI.Window;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class BGControl
    {
        public static BGControl Instance { get; } = new BGControl();

        public string ShowingBgPath { get; private set; } = string.Empty;

        private PlaneAbstractionManager bgMgr = null;

        internal event Action<string> BGShowFinished;

        private BGControl()
        {
            ArtLog.I("######## ArtBGControl Constructor() ");
            // The constructor is private and runs once for the shared Instance, so this handler is
            // subscribed once and stays subscribed for the life of the app.
            WindowControl.Instance.WindowResized += OnWindowResized;
        }

        public void ShowProperWallpaper(Content content)
        {
            ArtLog.E("ShowProperWallpaper : " + content?.ContentID);

            bool isBlackBG;
            bool isSeroDefautlBG;
            string wallpaperPath = GetProperWallpaperPath(content, out isBlackBG, out isSeroDefautlBG);

            Show(wallpaperPath);

            // Only the default-wallpaper case gets a toast; the black-background case and the
            // normal case show the image with no message.
            if (isSeroDefautlBG)
            {
                var bgname = TextResourceHelper.GetText(TextTypes.MyBackground);
                var message = string.Format(TextResourceHelper.GetText(TextTypes.ContentIsOnlyAvailableInLandscape), bgname);

                ViewInfo info = new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = message, timeout = 5000 });
                UIEventManager.Instance.SendEvent(new CreateViewEventArgs(info), typeof(ViewControl), false);
            }
        }

        public string GetProperWallpaperPath(Content content, out bool isBlackBG, out bool isSeroDefaultBG)
        {
            // The current wallpaper's thumbnail is the fallback and is kept unless a check below
            // replaces it. The black check runs first, so when both cases would apply, black wins
            // and isSeroDefaultBG stays false.
            string wallpaperPath = DataAPI.GetCurrentWallpaper().FullSizeThumbnail;
            isBlackBG = isSeroDefaultBG = false;
            if (CheckBlackBG(content))
            {
                ArtLog.E("Black bg case");
                wallpaperPath = Config.Path.AmbientBlackBG;
                isBlackBG = true;
            }
            else if (CheckSeroDefaultBG())
            {
                ArtLog.E("Sero default bg case");
                wallpaperPath = DataAPI.GetDefaultWallpaper().FullSizeThumbnail;
                isSeroDefaultBG = true;
            }
            ArtLog.E($"Black[{isBlackBG}] SeroDefault[{isSeroDefaultBG}] -> ProperWallpaper : {wallpaperPath}");

            return wallpaperPath;
        }

        public void Show(string path)
        {
            ArtLog.E("Show : " + path);
            // On the main thread the image is shown at once. From any other thread the work is
            // posted, so this call returns before ShowingBgPath changes.
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                ShowOnMainThread(path);
            }
            else
            {
                MainThreadUtil.MainContext.Post(obj =>
                {
                    ShowOnMainThread(path);
                }, null);
            }
        }

        public void Hide()
        {
            ArtLog.E("Hide");
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                HideOnMainThread();
            }
            else
            {
                MainThreadUtil.MainContext.Post(obj =>
                {
                    HideOnMainThread();
                }, null);
            }
        }

        public DisplayState GetCurrentBGState()
        {
            DisplayState idx = DisplayState.Off;
            // bgMgr stays null until the first Show runs, so before that the state is reported as
            // Off.
            if (bgMgr == null)
            {
                ArtLog.E(" bgmgr is null ");
            }
            else
            {
                idx = bgMgr.GetCurrentState();
            }
            ArtLog.E($"Current bg state : {idx}");
            return idx;
        }

        private bool CheckBlackBG(Content content)
        {
            ArtLog.E($"Start checking BlackBG. Content : {content?.ContentID}({content?.ContentName})");
            // Null content is never treated as black. ShowProperWallpaper(null) therefore goes on
            // to the default-wallpaper check.
            if (content == null)
                return false;

            ScreenSettingsCases blackScreenCase;
            DataAPI.GetScreenSettingsCase(content, out blackScreenCase);
            bool value = (blackScreenCase == ScreenSettingsCases.BlackBackground);

            ArtLog.E($"Complete checking BlackBG. => {value}");
            return value;
        }

        private void ShowOnMainThread(string path)
        {
            try
            {
                ArtLog.C(" Show BG Start ");
                ArtLog.E($" Show Image : {path} ");

            UniPictureControl.Instance.UnSetSubscalerRes();

            // The manager is built only once, which keeps ShowFinishedCb attached exactly once.
            // Building it again would add a second subscription, and each finish would then run
            // the handler twice.
            if (bgMgr == null)
            {
                var pictureControl = UniPictureControl.Instance;

                bgMgr = new PlaneAbstractionManager(Window.Instance);
                bgMgr.ShowFinished += ShowFinishedCb;
            }

            bgMgr.Show(path);
            // The path is recorded only after bgMgr.Show returns without throwing. On an
            // exception, the catch logs it and ShowingBgPath keeps the previous value.
            ShowingBgPath = path;
            ArtLog.C(" Show BG  End");
            }
            catch(Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }
        
        private void HideOnMainThread()
        {
            ArtLog.E(" Hide Image");

            // Before any Show, bgMgr is null and nothing is hidden, but the path is still cleared
            // and the vconf key is still set to 0.
            bgMgr?.Hide();
            ShowingBgPath = string.Empty;

            SetVconfInt("memory/ambientscreen/bgState", 0);
        }

        private void ShowFinishedCb(object sender, EventArgs e)
        {
            ArtLog.E("show done");

            // The plane manager's callback thread is not fixed, so the handler is queued through
            // FSEventManager at Middle priority whenever it arrives on another thread.
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                ShowFinishedHandlerInMainThread();
            }
            else
            {
                FSEventManager.Send((FSEventManager.FunctionCallback<FSEventManager.Object>)((ob) =>
                {
                    ShowFinishedHandlerInMainThread();
                }), null, FSEventManager.Priority.Middle);
            }
        }

        private void ShowFinishedHandlerInMainThread()
        {
            if (WindowControl.Instance.IsResumed)
            {
                BlackWindowControl.Instance.HideBlackWind();
            }

            // Listeners receive ShowingBgPath as it stands when this handler runs. If another Show
            // has completed in the meantime, that is the newer path.
            BGShowFinished?.Invoke(ShowingBgPath);

            SetVconfInt("memory/ambientscreen/bgState", 1);

            WindowControl.Instance.ShowSubWindow();

            ViewControl.Instance.CreateBookedView();
            DataAPI.SetScreenManagerWind(false);
        }

        private bool CheckSeroDefaultBG()
        {
            var currentWallpaper = DataAPI.GetCurrentWallpaper();
            ArtLog.I($"Current wallpapaer : [{currentWallpaper.Type}] {currentWallpaper.ID}");
            if (currentWallpaper.Type != WallpaperTypes.Default)
                return false;

            var orientation = UIUtil.GetCurrentOrientationByAngle();

            // Only the two portrait orientations count as needing the default background; every
            // landscape value returns false.
            if (orientation == Window.WindowOrientation.Portrait || orientation == Window.WindowOrientation.PortraitInverse)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The handler returns early when there is no saved full-screen info, when the content is
        /// not ambient, or when the background is Off. It re-shows only when the current wallpaper
        /// is the default type, because only that case depends on orientation.
        /// </summary>
        private void OnWindowResized(Window.WindowOrientation orientation)
        {
            SaveFullScreen fullScreenInfo;
            if (!DataAPI.GetFullScreenInfo(out fullScreenInfo))
                return;

            var content = fullScreenInfo.Content;
            ArtLog.I($"Content : {content.ContentID}({content.ContentName} , type : {content.ContentType}");

            if (!fullScreenInfo.Content.IsAmbientContentType())
                return;

            var bgState = GetCurrentBGState();
            ArtLog.I($"Current bg state : {bgState}");
            if (bgState == DisplayState.Off)
                return;

            var wp = DataAPI.GetCurrentWallpaper();
            ArtLog.E($"Current wallpaper. [{wp.Type}] {wp.ID}");
            if (wp.Type == WallpaperTypes.Default)
            {
                ShowProperWallpaper(content);
            }
        }
    }
}
