/*
 * Shows a one-button error popup saying a device could not be registered, and exits the whole
 * application when that button is pressed. The base constructor builds the layer and layout and
 * then calls CreatePopupComponent, so the popup widget exists before Activate calls SetFocus.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;

using SmartThingsPartialApp.Common;
using View = Tizen.NUI.BaseComponents.View;
using Application = Tizen.Applications.Application;

namespace SmartThingsPartialApp.Common.STComponent.Popups
{
    class IRErrorPopup : STPopupBase
    {
        private PopupBottom exitPopup;

        public IRErrorPopup(View currentFocusedView) : base(currentFocusedView)
        {
        }

        /// <summary>
        /// Runs from the base constructor, before this class's constructor body, so it must not
        /// rely on anything set there.
        /// </summary>
        protected override void CreatePopupComponent()
        {
            exitPopup = new PopupBottom("P_PopupBasicBottom_01") { Name = "Exit Popup" };
            exitPopup.TitleText = SmartThingsAppResources.TextResources.Resources.COM_SID_ERROR_KR_ERROR;
            exitPopup.MessageText = SmartThingsAppResources.TextResources.Resources.TV_SID_DEVICEGRAPH_UNABLE_REGISTER_DEVICE_SURE_DEVICE_TURNED_AGAIN;
            exitPopup.ButtonCount = 1;
            exitPopup.SetButtonText(0, SmartThingsAppResources.TextResources.Resources.COM_SID_OK);
            exitPopup.ButtonEvent += OnButtonEvent;
            popupLayout.Add(exitPopup);

            popupLayout.UpdateLayout();
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == PopupBase.EventTypes.BUTTON_CLICKED)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                // Index 0 is the only button, since ButtonCount is 1.
                if (e.ButtonIndex == 0)
                {
                    Logger.Info("Deactive! Close this popup");
                    // The layer is removed and disposed before the application is told to exit.
                    this.Deactivate();
                    Application.Current.Exit();
                }
            }
        }

        protected override void SetFocus()
        {
            // Focus goes to the single OK button when Activate shows the popup.
            this.exitPopup.FocusedButtonIndex = 0;
        }
    }
}
