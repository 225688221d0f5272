/*
 * Asks the user to start favorites syncing and shows when, and from which model, the last sync
 * ran. CreatePopupComponent builds a two-button PopupBottom with Start and Cancel, adds it to
 * popupLayout and speaks its title, message and first button. If sync was off, Start turns it on
 * and records the current time and device model as the migration status. If sync was on, Cancel
 * turns it off. After either selection the handler is detached, speech stops and the popup
 * deactivates; focus moves speak the newly focused button.
 */
using MimeVex.ExtraService;
using RendaVan.Common;
using RendaVan.SettingsViewModel;
using ZenlaLix.Common;
using System;
using System.Text;
using System.Threading.Tasks;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using MimeVex.Settings.Utility;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    public class NewFavPopup : SettingsPopupBase
    {
        private PopupBottom popupBottom;
        /// <summary>
        /// Shared view-model instance, used both to read and to change the sync state and migration
        /// status.
        /// </summary>
        private SettingsViewModel settingsVM = SettingsViewModel.GetInstance();

        public NewFavPopup(View currentFocusedView) : base(currentFocusedView)
        {
        }

        protected override void CreatePopupComponent()
        {
            CreatePopup();
            popupLayout.Add(popupBottom);
            popupLayout.UpdateLayout();
        }

        private void CreatePopup()
        {
            popupBottom = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "FavSync",
                TitleText = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_START_SYNCING_FAVORITES,
                MessageText = GetDescription(),
                MessageOverflowOption = 3,
                ButtonCount = 2,
            };

            popupBottom.SetButtonText(0, SmartThingsAppResources.TextResources.Resources.COM_SID_START);
            popupBottom.SetButtonText(1, SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6);
            popupBottom.ButtonEvent += ButtonEvent;

            TtsService.Instance.Play(popupBottom.TitleText + ", " + popupBottom.MessageText + ", " + popupBottom.GetButtonText(0));
        }

        private string GetDescription()
        {
            // The message is the change notice, a blank line, then the last-synced line.
            return new StringBuilder()
                .Append(SettingsUtil.GetRepDeviceTextResource("SID_ST_CDJAN_FAVORITES_UPDATE_CHANGE"))
                .Append("\n\n")
                .Append(GetTimeStampString())
                .ToString()
                ;
        }

        private string GetTimeStampString()
        {
            // Fallback of four spaces, returned when no migration status exists or reading it
            // throws.
            string output = "    ";

            try
            {
                if (settingsVM.GetFavoriteMigrationStatus(out var timeStamp, out var model))
                {
                    // The stored timestamp has the form yyyy-MM-ddTHH:mm:ssZ, as written by
                    // FavoriteSyncStateAsync. Replacing T and Z with spaces gives yyyy-MM-dd
                    // HH:mm:ss followed by a space, and %2$s receives the model.
                    output = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_OPT_LAST_SYNCED_C_P1SS_FROM_P2SS?
                        .Replace("%1$s", timeStamp.Replace("T", " ").Replace("Z", " "))
                        .Replace("%2$s", model);
                }
                else
                {
                    Logger.Error("GetFavoriteMigrationStatus is false");
                }
            }
            catch(Exception e)
            {
                Logger.Error($"Message : {e.Message}");
                Logger.Error($"Trace : {e.StackTrace}");
            }
            return output;
        }

        /// <summary>
        /// This handler is async void because it is an event handler. For Start, the close steps
        /// below run only after FavoriteSyncStateAsync has finished.
        /// </summary>
        private async void ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if(e.EventType == PopupBase.EventTypes.Selected)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                
                switch(e.ButtonIndex)
                {
                    case 0:
                        await FavoriteSyncStateAsync();
                        break;
                    case 1:
                        Logger.Info("Deactive! Close this popup");
                        if (settingsVM.IsFavoriteSyncOn())
                        {
                            settingsVM.SetFavoriteSyncState(false);
                        }
                        break;
                }

                RemoveEventHandlers();
                TtsService.Instance.Stop();
                Deactivate();
            }
            else if (e.EventType == PopupBase.EventTypes.Moved)
            {
                // Moved events read out the label of the button that has just received focus.
                TtsService.Instance.Play(popupBottom.GetButtonText(e.ButtonIndex));
            }
        }

        private async Task FavoriteSyncStateAsync()
        {
            Logger.Start();
            Logger.Info("Set favoriteSyncState.");
            // If sync is already on, nothing is written, so the recorded timestamp and model stay
            // as they were.
            if (false == settingsVM.IsFavoriteSyncOn())
            {
                settingsVM.SetFavoriteSyncState(true);

                // T and Z are literal characters in this format, which matches the shape
                // GetTimeStampString later rewrites.
                string time = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssZ");
                var model = SettingsUtil.GetDeviceModel();

                Logger.Info($"Time : {time}, Model : {model}");
                await SettingsViewModel.GetInstance().SetFavoriteMigrationStatusAsync(time, model);
            }
        }

        protected override void SetFocus()
        {
            popupBottom.FocusedButtonIndex = 0;
        }

        private void RemoveEventHandlers()
        {
            popupBottom.ButtonEvent -= ButtonEvent;
        }
    }
}
