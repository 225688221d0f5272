/*
 * Defines fixed error and information popups on the shared Popup base, each built entirely in its
 * constructor by setting Title, Contents, the button list, FocusButtonIndex 0 and the CustomBasic
 * type. Buttons either close through the base OnPopupCancelButtonPressed or take the base exit
 * path via OnExitButtonSelected, and most types also set ExitHandler. A few types add behaviour:
 * the disclaimer popup launches a setup wizard or chooses between close and exit, and the auto
 * on/off popup reports the answer to the screen manager. The save-failure popup removes content
 * asynchronously and refreshes the list on the main thread.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.NUI;
using Tizen.TV.System.Screen;

/*
        +----------------------------------------------------+
        |  PopupTemplate                                     |
        +----------------------------------------------------+
        |                                                    |
        |                       Title                        |
        |                                                    |
        +----------------------------------------------------+
        |                                                    |
        |                                                    |
        |                                                    |
        |                      Contents                      |
        |                                                    |
        |                                                    |
        +----------------------------------------------------+
        |                        Button                      |
        +----------------------------------------------------+
*/

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Maintenance message with an optional error code. With registerExitHandler true, the OK
    /// button and ExitHandler take the exit path; otherwise OK only closes the popup.
    /// </summary>
    public class ServerMaintenancePopup : Popup
    {
        public ServerMaintenancePopup(string errorCode = null, bool registerExitHandler = false)
        {
            PopupButton.PopupButtonSelectHandler CancelButtonHandler = OnPopupCancelButtonPressed;

            // 10601 : Exit app popup
            if (registerExitHandler == true)
            {
                ExitHandler = OnExitHandler;
                CancelButtonHandler = OnExitButtonSelected;
            }

            Title = TextResourceHelper.GetText(TextTypes.Error);
            // The code is padded with a space on each side before formatting, so "E12" becomes "
            // E12 ". Null or empty inserts nothing, and the template's placeholder then disappears
            // without extra spaces.
            string errorCodeForMessage = (string.IsNullOrEmpty(errorCode)) ? string.Empty : " " + errorCode + " ";
            string msgUnderMaintenance = TextResourceHelper.GetText(TextTypes.ServerIsUnderMaintenance);
            Contents = string.Format(msgUnderMaintenance, errorCodeForMessage);

            List<PopupButton> buttons = new List<PopupButton>();
            buttons.Add(new PopupButton(TextResourceHelper.GetText(TextTypes.OK), CancelButtonHandler));

            ListButtons = buttons;
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
        }
    }

    /// <summary>
    /// OK and ExitHandler both take the exit path; there is no close-only choice.
    /// </summary>
    public class InstallErrorPopup : Popup
    {
        public InstallErrorPopup(string errorCode)
        {
            // A non-empty code is appended in parentheses, so "E12" gives the message followed by
            // " (E12)"; null or empty appends nothing.
            string errorCodeForTms = (string.IsNullOrEmpty(errorCode)) ? string.Empty : " (" + errorCode + ")";

            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = TextResourceHelper.GetText(TextTypes.UnableInstall) + errorCodeForTms;
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }

    public class DownloadErrorPopup : Popup
    {
        public DownloadErrorPopup(string errorCode)
        {
            // Same suffix rule as the install popup: " (code)" or nothing.
            string errorCodeForTms = (string.IsNullOrEmpty(errorCode)) ? string.Empty : " (" + errorCode + ")";

            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = TextResourceHelper.GetText(TextTypes.DownloadFailed) + errorCodeForTms;
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }

    public class InsufficientStorageErrorPopup : Popup
    {
        /// <summary>
        /// No code is shown; OK and ExitHandler both take the exit path.
        /// </summary>
        public InsufficientStorageErrorPopup()
        {
            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = TextResourceHelper.GetText(TextTypes.InstallFailDueToInsufficientMemory);
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }


    public class DisclaimerAgreementPopup : Popup
    {
        /// <summary>
        /// Content depends on connectivity at construction. When online, it offers Setup and
        /// Cancel. When offline, it shows an error whose text follows the IsMLED check, with
        /// Troubleshoot and Cancel when IsHotelEditable is true, or a single OK otherwise.
        /// Troubleshoot reuses the setup handler, and every Cancel or OK goes through
        /// OnCancleButtonPressed.
        /// </summary>
        public DisclaimerAgreementPopup()
        {
            if (DataAPI.IsNetworkConnected())
            {
                Title = TextResourceHelper.GetText(TextTypes.TermsAndConditions);
                Contents = TextResourceHelper.GetText(TextTypes.TermsConditionsFeatureNow);
                ListButtons = new List<PopupButton>
                    {
                        new PopupButton(TextResourceHelper.GetText(TextTypes.Setup), OnSetupButtonPressed),
                        new PopupButton(TextResourceHelper.GetText(TextTypes.Cancel), OnCancleButtonPressed)
                    };
            }
            else
            {
                Title = TextResourceHelper.GetText(TextTypes.Error);
                Contents = SystemInfoUtil.IsMLED() ? TextResourceHelper.GetText(TextTypes.MLEDUnableConnectToNetwork)
                    : TextResourceHelper.GetText(TextTypes.UnableToConnectToTheNetwork);
                if (SystemInfoUtil.IsHotelEditable)
                {
                    ListButtons = new List<PopupButton>
                    {
                        new PopupButton(TextResourceHelper.GetText(TextTypes.Troubleshoot), OnSetupButtonPressed),
                        new PopupButton(TextResourceHelper.GetText(TextTypes.Cancel), OnCancleButtonPressed)
                    };
                }
                else
                {
                    ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnCancleButtonPressed) };
                }
            }
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }

        /// <summary>
        /// Hides this popup and launches the wizard application with a setup type and a network
        /// start page.
        /// </summary>
        private void OnSetupButtonPressed(string userdata)
        {
            ArtLog.E("OnPopupSetupButtonPressed");
            HidePopup();

            //showing settings popup from smarthub
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("type", "SMARTHUB_SETUP"));

            list.Add(new KeyValuePair<string, string>("start_page", "SystemSetupNetworkUG-efl"));

            ExApplicationControl.LaunchApp("org.tizen.wizard", list, false);
        }

        /// <summary>
        /// In the Hotel lifestyle the popup only closes; in any other lifestyle the exit path runs.
        /// </summary>
        private void OnCancleButtonPressed(string userdata)
        {
            ArtLog.E("OnCancleButtonPressed");
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Hotel)
            {
                OnPopupCancelButtonPressed(userdata);
            }
            else
            {
                OnExitButtonSelected(userdata);
            }
        }
    }

    public class AppSyncInformationPopup : Popup
    {
        /// <summary>
        /// Information popup whose only button, like ExitHandler, takes the exit path.
        /// </summary>
        public AppSyncInformationPopup()
        {
            Title = TextResourceHelper.GetText(TextTypes.Information);
            Contents = TextResourceHelper.GetText(TextTypes.SmartHubUpdatedTryAgainLater);
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }


    public class VideoPlayFailPopup : Popup
    {
        private string errorType;
        /// <summary>
        /// Formats the unexpected-problem template with errorType when it is not null. With null,
        /// the template is shown as is, so any placeholder in it stays unformatted.
        /// </summary>
        public VideoPlayFailPopup(string errorType)
        {
            if (errorType != null)
            {
                Contents = string.Format(TextResourceHelper.GetText(TextTypes.ProjectUnexpectedProblemOccurred), errorType);
            }
            else
            {
                Contents = TextResourceHelper.GetText(TextTypes.ProjectUnexpectedProblemOccurred);
            }
            Title = TextResourceHelper.GetText(TextTypes.Error);
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }

    public class UnipicturePlayFailPopup : Popup
    {
        /// <summary>
        /// Uses the same template as the video failure popup, filled with a fixed code string for
        /// this failure; the two popups below follow the same pattern with their own codes.
        /// </summary>
        public UnipicturePlayFailPopup()
        {
            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = string.Format(TextResourceHelper.GetText(TextTypes.ProjectUnexpectedProblemOccurred), "AMBIENT0002");
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }

    public class ContentCryptoFailPopup : Popup
    {
        public ContentCryptoFailPopup()
        {
            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = string.Format(TextResourceHelper.GetText(TextTypes.ProjectUnexpectedProblemOccurred), "AMBIENT0003");
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }

    public class InvalidParamErrorPopup : Popup
    {
        public InvalidParamErrorPopup()
        {
            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = string.Format(TextResourceHelper.GetText(TextTypes.ProjectUnexpectedProblemOccurred), "AMBIENT0004");
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnExitButtonSelected) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
            ExitHandler = OnExitHandler;
        }
    }

    public class MaximumSizeExceededPopup : Popup
    {
        /// <summary>
        /// Inserts contentName into the not-enough-space message; OK only closes the popup, and no
        /// ExitHandler is set.
        /// </summary>
        public MaximumSizeExceededPopup(string contentName)
        {
            Title = TextResourceHelper.GetText(TextTypes.MaximumSizeExceeded);
            Contents = string.Format(TextResourceHelper.GetText(TextTypes.UnableToSetImagesNotEnoughSpace), contentName);
            ListButtons = new List<PopupButton> { new PopupButton(TextResourceHelper.GetText(TextTypes.OK), OnPopupCancelButtonPressed) };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
        }
    }


    public class AmbientAutoOnOffPopup : Popup
    {
        /// <summary>
        /// Yes is listed first, so it has the initial focus.
        /// </summary>
        public AmbientAutoOnOffPopup()
        {
            Title = TextResourceHelper.GetText(TextTypes.AmbientAutoOnOff);
            Contents = TextResourceHelper.GetText(TextTypes.ScreenTurnOffInAMinute);
            ListButtons = new List<PopupButton>
            {
                new PopupButton(TextResourceHelper.GetText(TextTypes.Yes), OnPopupYesButtonPressed),
                new PopupButton(TextResourceHelper.GetText(TextTypes.No), OnPopupNoButtonPressed)
            };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
        }

        /// <summary>
        /// Yes reports false to the screen manager and No reports true; both then close the popup.
        /// </summary>
        private void OnPopupYesButtonPressed(string userdata)
        {
            ScreenAPI.ScreenManagerSetAmbientNotificationResult(false);
            OnPopupCancelButtonPressed(userdata);
        }
        private void OnPopupNoButtonPressed(string userdata)
        {
            ScreenAPI.ScreenManagerSetAmbientNotificationResult(true);
            OnPopupCancelButtonPressed(userdata);
        }
    }

    public class FailedToSavePopup : Popup
    {
        private string contentID;
        /// <summary>
        /// Stores contentID for the Yes button, which removes that content; No only closes.
        /// </summary>
        public FailedToSavePopup(string contentID)
        {
            this.contentID = contentID;
            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = TextResourceHelper.GetText(TextTypes.FileFormatNotSupported);
            ListButtons = new List<PopupButton>
            {
                new PopupButton(TextResourceHelper.GetText(TextTypes.Yes), OnPopupYesButtonPressed),
                new PopupButton(TextResourceHelper.GetText(TextTypes.No), OnPopupNoButtonPressed)
            };
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
        }

        /// <summary>
        /// Queues a removal command for contentID with OnMyContentRemoved as its callback. This
        /// handler does not close the popup; the callback does.
        /// </summary>
        private void OnPopupYesButtonPressed(string userdata)
        {
            CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataRemoveMyContentContentsCommand(contentID, OnMyContentRemoved), null, false, false);
        }

        private void OnPopupNoButtonPressed(string userdata)
        {
            OnPopupCancelButtonPressed(userdata);
        }

        /// <summary>
        /// Completion callback for the removal. It expects e to be MyContentRemoveEventArgs; any
        /// other type throws at the cast. The work is posted to the main context, so the view
        /// update and the close run on the main thread. On success, it asks ViewControl to update
        /// the list of category MY-C0002 and sends a KPI record of one deleted item with its file
        /// size. Whether or not removal succeeded, the popup then closes.
        /// </summary>
        private void OnMyContentRemoved(Object o, EventArgs e)
        {
            MyContentRemoveEventArgs args = (MyContentRemoveEventArgs)e;
            ArtLog.I(string.Format("RemoveDone. id = {0}, res = {1}", args.ContentID, args.Result));

            MainThreadUtil.MainContext.Post((obj) =>
            {
                if (args.Result == true)
                {
                    DataEventMessage msg = new DataEventMessage();
                    msg.AddItem("mode", DataUpdatedMode.UpdateList);
                    msg.AddItem("categoryid", "MY-C0002");

                    ViewControl.Instance.OnDataUpdated(new DataEventArgs(DataEventType.DataSet, msg));

                    KPILog.Instance.EV009_MYPHOTO_DEL.DelCount = 1;
                    KPILog.Instance.EV009_MYPHOTO_DEL.UsedMem = args.FileSize;

                    KPILog.Instance.EV009_MYPHOTO_DEL.SendKPILog();
                }
                OnPopupCancelButtonPressed(null);
            }, null);
        }
    }

    public class UnExpectedErrorPopup : Popup
    {
        /// <summary>
        /// Formats the template with the enum's integer value, so an errorType whose value is 7
        /// shows 7. registerExitHandler switches OK and ExitHandler to the exit path, as in the
        /// maintenance popup.
        /// </summary>
        public UnExpectedErrorPopup(bool registerExitHandler, ErrorDefine.ErrorType errorType)
        {
            PopupButton.PopupButtonSelectHandler CancelButtonHandler = OnPopupCancelButtonPressed;

            // 10601 : Exit app popup
            if (registerExitHandler == true)
            {
                ExitHandler = OnExitHandler;
                CancelButtonHandler = OnExitButtonSelected;
            }

            Title = TextResourceHelper.GetText(TextTypes.Error);
            Contents = string.Format(TextResourceHelper.GetText(TextTypes.ProjectUnexpectedProblemOccurred), Convert.ToInt32(errorType));

            List<PopupButton> buttons = new List<PopupButton>();
            buttons.Add(new PopupButton(TextResourceHelper.GetText(TextTypes.OK), CancelButtonHandler));

            ListButtons = buttons;
            FocusButtonIndex = 0;
            PopupType = PopupType.CustomBasic;
        }
    }
}
