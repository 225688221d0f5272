/*
 * Header back button whose selection runs the caller's callback. Its tooltip arrow points the
 * opposite way from the other header buttons.
 */
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;


namespace Tizen.TV.Service.ViewPlugin
{
    class PreviousButton : HeaderButton
    {
        ExcuteFuntion SelectFunction = null;
        public PreviousButton(ExcuteFuntion OnSelect)
            : base("PreviousButton", ResourcePConScreen.GetImageResource("ic_touch_previous.svg"))
        {
            // Must be set before CreateTooltip, because AttachedTooltip reads it when the tooltip
            // is first attached.
            isTooltipReverse = true;
            CreateTooltip(Resources.COM_SID_PREVIOUS, true);
            SelectFunction = OnSelect;
            SetExcuteFunction(OnSelect);

            UpdateLayout();
        }

        void ClickButton()
        {
            FSLogger.Info("[jdoe]return key pressed");
            AppControlUtil.LaunchBTListApp();
            VirtualKeyUtil.SendVirtualKey(KeyCode.KeyReturn, ActionType.Press);
        }

        public override void UpdateText()
        {
            // Each text refresh sets the label back to the previous string.
            tooltip.Label = Resources.COM_SID_PREVIOUS;
            Update();
        }

    }
}
