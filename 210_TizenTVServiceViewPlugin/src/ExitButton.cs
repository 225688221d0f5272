/*
 * Header close button whose selection runs the caller's callback. On focus it only speaks its
 * tooltip and leaves the icon unchanged. UpdateText resets the tooltip label to the close string.
 */
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;


namespace Tizen.TV.Service.ViewPlugin
{
    class ExitButton : HeaderButton
    {
        ExcuteFuntion SelectFunction = null;
        public ExitButton(ExcuteFuntion OnSelect)
            : base("ExitButton", ResourcePConScreen.GetImageResource("ic_touch_close.svg"))
        {
            // Passing true turns on automatic horizontal alignment of the tooltip's label in
            // HeaderButton.CreateTooltip.
            CreateTooltip(Resources.COM_SID_CLOSE, true);

            SelectFunction = OnSelect;
            SetExcuteFunction(OnSelect);

            UpdateLayout();
        }

        public override void SetFocusButton()
        {
            PlayTTS();
        }

        void ClickButton()
        {
            FSLogger.Info("[jdoe]exit key pressed");
            VirtualKeyUtil.SendVirtualKey(KeyCode.KeyExit, ActionType.Press);
        }

        public override void UpdateText()
        {
            tooltip.Label = Resources.COM_SID_CLOSE;
            Update();
        }
    }
}
