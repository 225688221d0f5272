/*
 * Tracks whether a photo reset is available and runs that reset through a single shared instance.
 * The availability flag lives in a vconf integer key and is recomputed in the background. When the
 * user is signed in, the check looks for installed apps whose metadata marks them for photo reset,
 * and enables reset only if one of them names a file that exists. A reset sends a RESET launch
 * request to every marked app, then shows a toast, sends a KPI log, clears the flag and sends a
 * notify message through IoTServerControl.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.Content;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class AmbientPhotoResetControl
    {
        public static AmbientPhotoResetControl Instance { get; } = new AmbientPhotoResetControl();
        /// <summary>
        /// Only a cache of the last read or write, because the getter re-reads vconf on every
        /// access.
        /// </summary>
        private bool photoResetEnability;

        public void Initialize()
        {
            ArtLog.E("Initialize");
            UpdatePhotoResetEnability();
        }

        public bool PhotoResetEnability
        {
            get
            {
                int keyValue = 0;
                VconfKeyUtil.GetVconfInt("memory/ambientscreen/photo_reset_enable", out keyValue);
                // Any nonzero stored value counts as enabled.
                photoResetEnability = keyValue == 0 ? false : true;
                ArtLog.I($"PhotoResetEnability : {photoResetEnability}");

                return photoResetEnability;
            }

            set
            {
                photoResetEnability = value;
                // Writes true as 1 and false as 0, which matches the getter's nonzero test.
                VconfKeyUtil.SetVconfInt("memory/ambientscreen/photo_reset_enable", value ? 1 : 0);
            }
        }

        public void UpdatePhotoResetEnability()
        {
            ArtLog.E("start");
            // Fire-and-forget: the method returns at once, and any exception from the check is
            // logged, not passed to the caller.
            Task.Run(async () =>
            {
                try
                {
                    await UpdatePhotoResetEnabilityAsync();
                }
                catch(Exception e)
                {
                    ArtLog.E("UpdatePhotoResetEnability() : " + e.ToString());
                }
            });
        }

        public void ResetAllPhotos()
        {
            ArtLog.E("start");
            // Runs on the thread pool, so the caller gets no signal when the reset completes.
            Task.Run(async () =>
            {
                try
                {
                    await ResetAllPhotosAsync();

                    ArtLog.E("ResetAllPhotosAsync is finish");

                    DataEventMessage message = new DataEventMessage();
                    message.AddItem("text", ArtAppTextResources.Resources.TV_SID_ARTAMBIENT_CDJUL_MY_ALBUM_HAS_BEEN_RESET);
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ShowToastPopup, message));
                    KPILog.Instance.EV106_RESET_PHOTOS.DeleteValue = true;
                    KPILog.Instance.EV106_RESET_PHOTOS.SendKPILog(KPIServiceType.Ambient);
                }
                catch(Exception e)
                {
                    ArtLog.E("ResetAllPhotosAsync() : " + e.ToString());
                }
                // Runs after both a completed and a failed reset, so the flag is cleared either
                // way.
                PhotoResetEnability = false;
                // send notify msg
                try
                {
                    ArtLog.E("Notify Reset My Photo!");
                    // The notify message is sent with stat "ok" whatever the reset outcome was.
                    JObject obj = new JObject
                    {
                        { "event", "notify.reset_my_photo"},
                        { "stat", "ok"}
                    };

                    IoTServerControl.Instance.Send(obj.ToString());
                }
                catch (Exception e)
                {
                    ArtLog.E("failed to send msg. " + e.ToString());
                }

            });
        }

        /// <summary>
        /// Returns true once the launch request is sent without an exception; it does not wait for
        /// the target app to carry out the reset.
        /// </summary>
        public bool RequestResetPhotoApp(string appid)
        {
            ArtLog.E("request reset to app " + appid);
            AppControl appControl = new AppControl
            {
                ApplicationId = appid,
                Operation = AppControlOperations.Default
            };

            appControl.ExtraData.Add("command", "RESET");
            appControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                ArtLog.E("failed to reset photo app : " + e.ToString());
                return false;
            }
            return true;
        }

        public void OnLoginStateChanged(bool login)
        {
            ArtLog.E($"Login state : {login}");

            // Signing in re-runs the background check, and signing out disables reset at once
            // through vconf.
            if (login)
                UpdatePhotoResetEnability();
            else
                PhotoResetEnability = false;
        }

        private async Task UpdatePhotoResetEnabilityAsync()
        {
            ArtLog.I("start");
            bool isResetMyPhotoApp = false;
            if (DataAPI.IsSSOLogin() == false)
            {
                ArtLog.E("not logged in");
                // When the user is not signed in, the flag is forced off without querying any
                // apps.
                PhotoResetEnability = false;
                return;
            }
            // need to call this in background
            var filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add("AmbientContentAppResetMyPhoto", "true");
            // Blocks on Result until the installed-app query finishes, so this method runs to
            // completion on the pool thread that called it.
            var result = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
            foreach (var value in result)
            {
                try
                {
                    // A missing metadata key leaves resetFilePath null, which the IsNullOrEmpty
                    // check below skips.
                    value.Metadata.TryGetValue("AmbientContentAppResetMyPhotoFilePath", out string resetFilePath);

                    ArtLog.E(value.ApplicationId + " : " + resetFilePath);
                    if (string.IsNullOrEmpty(resetFilePath) == false)
                    {
                        // For example, app A has no path and app B names an existing file: A is
                        // skipped, the loop stops at B and the flag becomes true. An exception
                        // from one app is logged and the loop goes on to the next app.
                        if (File.Exists(resetFilePath))
                        {
                            isResetMyPhotoApp = true;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E(e.Message);
                }

                if (isResetMyPhotoApp)
                    break;
            }
            filter.Filter.Remove("AmbientContentAppResetMyPhoto");
            // Goes through the setter, so the result is stored in vconf as well.
            PhotoResetEnability = isResetMyPhotoApp;

            ArtLog.E($"UpdatePhotoResetEnability is finish, PhotoResetEnability is {PhotoResetEnability}");
        }

        private async Task ResetAllPhotosAsync()
        {
            ArtLog.E("ResetAllPhotosAsync");
            // When the user is not signed in, no apps are launched.
            if (DataAPI.IsSSOLogin() == false)
            {
                ArtLog.E("not logged in");
                return;
            }
            // need to call this in background
            var filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add("AmbientContentAppResetMyPhoto", "true");
            var result = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
            // Every app that matches the filter gets a launch request, whether or not its file
            // path exists. A failed launch is logged inside RequestResetPhotoApp and the loop
            // continues.
            foreach (var value in result)
            {
                ArtLog.E("launch " + value.ApplicationId);
                RequestResetPhotoApp(value.ApplicationId);
            }
            filter.Filter.Remove("AmbientContentAppResetMyPhoto");
        }
    }
}
