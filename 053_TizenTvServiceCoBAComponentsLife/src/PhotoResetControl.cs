/*
 * Keeps a flag, stored through Vconf, that says whether photo reset is offered, and carries out
 * the reset itself. InitEnabilityPhotoReset scans installed apps in the background. It turns the
 * flag on when any app marked for photo reset names a flag file that exists. ResetPhotoData also
 * runs in the background: when logged in, it sends a RESET launch request to every marked app and
 * queues a success toast. It then clears the flag in every case.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using CommonUtil = Tizen.TV.Service.CoBA.Components.LifeStyle.CommonUtil;

using Sso = Tizen.TV.Service.Sso.Sso;

/* namespace start */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class PhotoResetControl : Common.Singleton<PhotoResetControl>
    {
        /// <summary>
        /// Cached copy only; the getter always overwrites it from Vconf before returning it.
        /// </summary>
        bool enabilityPhotoReset = false;

        PhotoResetControl()
        {
        }

        public bool EnabilityPhotoReset
        {
            get
            {
                // Any nonzero stored value counts as enabled, so a stored 2 reads back as true.
                Vconf.GetInt(CommonVconfKeys.PHOTO_RESET_ENABILITY, out int value);
                enabilityPhotoReset = (value == 0 ? false : true);
                return enabilityPhotoReset;
            }
            set
            {
                enabilityPhotoReset = value;
                Vconf.SetInt(CommonVconfKeys.PHOTO_RESET_ENABILITY, value ? 1 : 0);
            }
        }

        bool IsLogin()
        {
            using (var check = new Common.CheckTime("GetLoginStatus", "IsLogin"))
            {
                var flagSsoLogin = global::Tizen.TV.Service.Sso.Sso.GetLoginStatus();
                DebugC("FlagSsoLogin: %d1", flagSsoLogin);

                // Only a status of exactly 1 counts as logged in; 0 or any other value returns
                // false.
                if (flagSsoLogin != 1)
                {
                    return false;
                }

                return true;
            }
        }

        async Task UpdateEnabilityPhotoResetAsync()
        {
            bool bEnable = false;

            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add(MetaData.KeyResetMyPhoto, MetaData.ValueTrue);
            // The filter limits the result to apps whose metadata maps KeyResetMyPhoto to
            // ValueTrue.
            var infos = await ApplicationManager.GetInstalledApplicationsAsync(filter);
            foreach (var info in infos)
            {
                try
                {
                    if (info == null || info.Metadata == null)
                    {
                        continue;
                    }

                    // The app names a flag file in its metadata; that file must exist on disk to
                    // enable reset. A failure on one app is logged and the scan goes on to the
                    // next.
                    info.Metadata.TryGetValue(MetaData.KeyResetMyPhotoFilePath, out string flagPath);
                    ErrorC("%s1 : %s2", info.ApplicationId, flagPath);
                    if (!string.IsNullOrEmpty(flagPath) && File.Exists(flagPath))
                    {
                        bEnable = true;
                        break;
                    }
                }
                catch (Exception e)
                {
                    ErrorC(e.Message);
                }

                if (bEnable)
                    break;
            }

            filter.Filter.Remove(MetaData.KeyResetMyPhoto);

            // The setter persists the result, so an empty app list or no existing flag file writes
            // 0.
            EnabilityPhotoReset = bEnable;
            ErrorC("UpdateEnabilityPhotoReset is finish, EnabilityPhotoReset is %s1", CommonUtil.Bool2String(EnabilityPhotoReset));
        }

        public void InitEnabilityPhotoReset()
        {
            // Fire and forget: the caller returns before the scan ends, and errors are only
            // logged.
            Task.Run(async () =>
            {
                try
                {
                    await UpdateEnabilityPhotoResetAsync();
                }
                catch (Exception e)
                {
                    ErrorC("InitEnabilityPhotoReset() : %s1", e.ToString());
                }
            });
        }

        /// <summary>
        /// Launches the app with the default operation and the extra data command=RESET; a failed
        /// launch is only logged.
        /// </summary>
        public void RequestResetPhotoApp(string appid)
        {
            try
            {
                var control = new AppControl();
                control.ApplicationId = appid;
                control.Operation = "http://tizen.org/appcontrol/operation/default";
                control.ExtraData.Add("command", "RESET");
                AppControl.SendLaunchRequest(control);
            }
            catch (Exception e)
            {
                ErrorC("failed to reset photo app : %s1", e.ToString());
            }
        }

        async Task ResetPhotoDataAsync()
        {
            // Without login nothing is launched and no toast is shown, yet ResetPhotoData still
            // clears the flag afterwards.
            if (IsLogin() == false)
            {
                ErrorC("no login!");
                return;
            }

            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add(MetaData.KeyResetMyPhoto, MetaData.ValueTrue);
            var infos = await ApplicationManager.GetInstalledApplicationsAsync(filter);
            foreach (var info in infos)
            {
                ErrorC("launch %s1 to reset photo", info.ApplicationId);
                RequestResetPhotoApp(info.ApplicationId);
            }
            filter.Filter.Remove(MetaData.KeyResetMyPhoto);

            // The toast is shown inside a callback passed to the event manager rather than called
            // directly from this task.
            Common.FSEventManager.Send<Common.FSEventManager.Object>((args) =>
            {
                ToastPopupWidget.Instance.ShowToastpopup(ToastPopupWidget.EToastPopupID.RESET_PHOTO_SUCCESS);
            });
        }

        public void ResetPhotoData()
        {
            Task.Run(async () =>
            {
                try
                {
                    await ResetPhotoDataAsync();
                }
                catch (Exception e)
                {
                    ErrorC("ResetPhotoDataAsync() : %s1", e.ToString());
                }
                // This runs after success, early return or a caught exception, so the reset option
                // is always turned off.
                EnabilityPhotoReset = false;
            });
        }
    }
}    /* namespace end */
