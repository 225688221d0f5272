/*
 * Handles a launch in art-boot mode. Three checks can allow it: ambient mode being on, hotel
 * public mode, or DataAPI reporting that art boot is needed. If none holds, it schedules removal
 * of the art boot file on FSLazyThread and returns without starting any UI. Otherwise it tags KPI
 * logs, sets the picture setting to Slideshow, and reads the last content type from vconf. That
 * value picks between an uneditable full-screen launch of saved content and a launch of the latest
 * content. Both launch paths end by setting the server sync wait timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ArtBootHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.C("LaunchArtBoot");
            ArtLog.I();
            // The launch is rejected only when all three checks fail; any one of them being true
            // lets the art boot proceed.
            if (Deviced.GetAmbientMode() != Tizen.TV.System.Manager.AmbientMode.ON && HotelUtil.IsHotelPublicMode() == false && DataAPI.IsNeedtoArtBootMode() == false)
            {
                ArtLog.E("Should not launch with artboot!!!");
                // Removal runs as a deferred job, so Invoke returns before the file is gone; the
                // last log inside the job reports whether the file still exists.
                FSLazyThread.RegisterJob(o =>
                {
                    if (File.Exists(Config.Path.ArtBootFilePath))
                    {
                        ArtLog.E(" Remove art boot file ");
                        File.Delete(Config.Path.ArtBootFilePath);
                    }
                    ArtLog.E($"ArtBoot Exists({File.Exists(Config.Path.ArtBootFilePath)})");
                }, null);
                return;
            }

            KPILog.Instance.EV001_FULLSCREEN_IN.BlackState = true;
            KPILog.Instance.EV902_CONTENT_PLAY.ActionInfo = "artboot";

            DataAPI.SetArtPictureSettting(AppUIStatus.Slideshow);

            string contenttype;

            VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out contenttype);

            // Any content type containing "uneditable", such as "uneditable_tlog", takes this
            // path; every other value falls through to the latest-content launch tagged
            // "coldboot".
            if (contenttype.Contains("uneditable"))
            {
                SaveFullScreen saveFullScreen;
                bool result;
                DataAPI.GetFullScreenInfoAtUnEditableMode(out saveFullScreen, out result);

                // Without saved full-screen info there is no content to show, so the launch stops
                // with an exception instead of starting an empty full screen.
                if (saveFullScreen == null)
                {
                    throw new Exception("Failed to launch by Uneditable Mode");
                }

                KeyUtil.GrabAllKeys();

                // The full content type string is passed on under "mode", so the request carries
                // which uneditable variant triggered it.
                var extraData = new Dictionary<string, string>()
                {
                    {"mode", contenttype }
                };

                RequestFullScreen requestFullScreen = new RequestFullScreen(null, saveFullScreen.Content, FullScreenRequester.Uneditable, RequestFullScreenType.GoArtMode, string.Empty, extraData);
                
                mainControl.StartWithLaunchContent(new EntranceInfo(EntranceType.Uneditable, null, null, null), requestFullScreen);
            }
            else
            {
                mainControl.StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null), FullScreenRequester.None, "coldboot");
            }
            DataAPI.SetServerSyncWaitTimer(20000);
        }
    }
}
