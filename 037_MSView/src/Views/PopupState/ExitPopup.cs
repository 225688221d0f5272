/*
 * Builds a fixed bottom popup with an exit title, an exit question and two buttons: Exit at index
 * 0 and Cancel at index 1, matching ButtonType. It registers no handlers, so callers react to its
 * button events.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

using StringResource = MSView.TextResource.TextResource;

namespace MSView.Views.PopupState
{
    class ExitPopup : PopupBottom
    {
        /// <summary>The buttons by their index: Exit (Yes) and Cancel (No).</summary>
        public enum ButtonType
        {
            Yes = 0,
            No = 1,
        }

        private string Title = StringResource.Resources.COM_SID_EXIT;
        private string Message = StringResource.Resources.COM_TV_SID_DO_YOU_WANT_TO_EXIT;
        private string Button1Text = StringResource.Resources.COM_SID_EXIT;
        private string Button2Text = StringResource.Resources.COM_BUTTON_CANCEL;
        public ExitPopup() : base("P_PopupBasicBottom_01")
        {
            UnitSize = new UnitSize(119, 50);
            this.Focusable = true;
            this.TitleText = Title;
            this.ButtonCount = 2;
            this.MessageText = Message;
            SetButtonText(0, Button1Text);
            SetButtonText(1, Button2Text);
            // Runs after the size, texts and button count are set, so the first layout already
            // includes them.
            UpdateLayout();
        }
    }
}
