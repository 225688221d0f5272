/*
 * Builds a bottom-aligned popup with a title, a message and one button per supplied text, held in
 * a vertical root layout tied to the window's default layer. When the popup reports a Selected
 * button event, the button index is mapped through HotelPopupUtil.GetButtonType using the
 * configured button set and raised as MessageBoxClosing. Dispose unhooks the button event,
 * disposes the popup, then removes the root layout from the default layer and disposes it.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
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
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Align = Aligns.Bottom;
            popupButton = msgBoxType;

            popupCtr = new PopupBottom("P_PopupBasicBottom_01")
            {
                TitleText = strPopupTitle,
                MessageText = strMessage
            };
            // Buttons are set up before the popup is added to the root layout, so the layout pass
            // below sees the final button count.
            CreateButton(lstButtonText);
            rootLayout.Add(popupCtr);

            rootLayout.UpdateLayout();
            // Focus starts on the last button: with three texts, ButtonCount is 3 and index 2 is
            // focused.
            popupCtr.FocusedButtonIndex = popupCtr.ButtonCount - 1;
        }

        private void CreateButton(List<string> lstButtonText)
        {
            // Count is set first, then each text is assigned by position, so button i shows
            // lstButtonText[i].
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
            // Only Selected events close the box; other event types are only logged.
            if (e.EventType.Equals(PopupBase.EventTypes.Selected))
            {
                MessageBoxClosing?.Invoke(HotelPopupUtil.GetButtonType(popupButton, e.ButtonIndex));
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Debug($"DisposeTypes: {type}");
            // Unsubscribing before disposal keeps button events from reaching this handler once
            // the popup is gone.
            popupCtr.ButtonEvent -= OnStateChangeEvent;
            HotelPopupUtil.DisposeAndErase(ref popupCtr);

            if (rootLayout != null)
            {
                Window.Instance.GetDefaultLayer().Remove(rootLayout);
                rootLayout.Dispose();
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Set callback that called after closing MessageBox
        /// </summary>
        /// <param name="handler">callback of button closing event</param>
        public void SetButtonHander(MessageBoxClosingEventHandler handler)
        {
            // Each call adds another wrapper, so handlers accumulate. Because each wrapper catches
            // and logs its own exception, one failing handler does not stop the ones added after
            // it.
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
