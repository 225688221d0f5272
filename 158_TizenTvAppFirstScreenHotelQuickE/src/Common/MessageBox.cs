/*
 * Shows a bottom popup with a title, a message and a row of buttons, and turns a press on a button
 * into an answer for whoever subscribed. The constructor hangs a vertical root layout straight on
 * the window's default layer, so the box is on screen as soon as it is made, without being added
 * to any parent. Closing is the caller's job: disposing the box takes the root layout off the
 * layer and releases the popup.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>
    /// A confirmation at the bottom of the screen: title, message and one button per text. It
    /// takes the focus on its last button; a chosen button is reported through MessageBoxClosing
    /// as the answer it stands for (ButtonType). The box does not close itself.
    /// </summary>
    public class MessageBox : FluxView
    {
        private readonly RootLayout rootLayout;
        private PopupBottom popupCtr;
        private readonly MessageBoxButton popupButton;

        public delegate void MessageBoxClosingEventHandler(ButtonType btnType);

        public event MessageBoxClosingEventHandler MessageBoxClosing;

        public MessageBox(string strPopupTitle, MessageBoxButton msgBoxType, List<string> lstButtonText, string strMessage)
        {
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Vertical)
            {
                Name = "rootLayoutMessageBox"
            };
            // No gap and bottom alignment keep the popup against the bottom edge of the screen.
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Align = Aligns.Bottom;
            popupButton = msgBoxType;

            popupCtr = new PopupBottom("P_PopupBasicBottom_01")
            {
                TitleText = strPopupTitle,
                MessageText = strMessage
            };
            CreateButton(lstButtonText);
            rootLayout.Add(popupCtr);

            rootLayout.UpdateLayout();
            // Set after the layout pass, once the buttons exist; with three button texts the focus
            // starts on index 2.
            popupCtr.FocusedButtonIndex = popupCtr.ButtonCount - 1;
        }

        private void CreateButton(List<string> lstButtonText)
        {
            popupCtr.ButtonCount = lstButtonText.Count;
            for (int i = 0; i < lstButtonText.Count; i++)
            {
                popupCtr.SetButtonText(i, lstButtonText[i]);
            }

            popupCtr.ButtonEvent += OnStateChangeEvent;
            popupCtr.UpdateLayout();
        }

        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Debug($"OnStateChangeEvent.EventType: {e.EventType} FocusedButtonIndex: {e.ButtonIndex}");
            // Only Selected gives an answer; every other event type is just logged.
            if (e.EventType.Equals(PopupBase.EventTypes.Selected))
            {
                // The button index and the box's MessageBoxButton go to
                // QuickSettingUtil.GetButtonType, which picks the answer.
                MessageBoxClosing?.Invoke(QuickSettingUtil.GetButtonType(popupButton, e.ButtonIndex));
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            popupCtr.ButtonEvent -= OnStateChangeEvent;
            QuickSettingUtil.DisposeAndErase(ref popupCtr);

            if (rootLayout != null)
            {
                Window.Instance.GetDefaultLayer().Remove(rootLayout);
                rootLayout.Dispose();
            }
            base.Dispose(type);
        }

        /// <summary>Adds a handler for the chosen answer; an exception in it is logged.</summary>
        public void SetButtonHander(MessageBoxClosingEventHandler handler)
        {
            // The wrapper is an anonymous lambda, so it can't be unsubscribed later; each call
            // adds one more, and since each wrapper catches its own exception, one failing handler
            // does not stop the others.
            MessageBoxClosing += (btnType) =>
            {
                try
                {
                    handler(btnType);
                }
                catch (Exception e)
                {
                    Logger.Exception(e);
                }
            };
        }
    }
}
