/*
 * Asks the user to confirm leaving the app, with Exit and Cancel buttons. Any click deactivates
 * the popup, which disposes its disposeBag before the base deactivation runs. Only Exit (index 0)
 * then asks ExitManager to exit, with ExitPopup as the requester.
 */
using MimeVex.ExtraService;
using MimeVex.Utility;
using RendaVan.Common;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.Popups
{
    public class ExitPopup : STPopupBase
    {
        DisposeBag disposeBag = new DisposeBag();
        private PopupBottom exitPopup;

        public ExitPopup(View currentFocusedView) : base(currentFocusedView)
        {
            Bind();
        }

        protected override void CreatePopupComponent()
        {
            exitPopup = new PopupBottom()
            {
                Name = "Exit Popup",
                TitleText = Resources.COM_SID_EXIT,
                MessageText = Resources.COM_TV_SID_DO_YOU_WANT_TO_EXIT,
                ButtonCount = 2
            };
            exitPopup.SetButtonText(0, Resources.COM_SID_EXIT);
            exitPopup.SetButtonText(1, Resources.COM_SID_CANCEL_ABBR_6);

            exitPopup.ButtonEvent += OnButtonEvent;
            popupLayout.Add(exitPopup);
            popupLayout.UpdateLayout();
        }

        public override void Deactivate()
        {
            Logger.Start();

            // The bag is disposed before base.Deactivate, so anything it holds is released while
            // the popup is still active.
            disposeBag.Dispose();
            base.Deactivate();
        }

        private void Bind()
        {
            Logger.Start();
        }

        private void OnButtonEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");

                // The popup is deactivated first for both buttons, so it is already closed when
                // the exit request is made.
                Deactivate();

                if (e.ButtonIndex == 0)
                {
                    Logger.Info("Exit this app.");

                    ExitManager.GetInstance().RequestExit(ExitRequester.ExitPopup);
                }
            }
        }

        protected override void SetFocus()
        {
            Logger.Start();

            // Index 1 is Cancel, so focus starts there and pressing OK right away does not exit
            // the app.
            exitPopup.FocusedButtonIndex = 1;
        }
    }
}
