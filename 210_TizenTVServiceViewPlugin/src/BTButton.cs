/*
 * Header button for connecting a Bluetooth keyboard or mouse. It is built without overlay color,
 * so the SVG keeps its own colors. SetFocusButton swaps in the focus-variant icon and speaks the
 * tooltip, and the FocusLost handler puts the normal icon back. Selection runs the callback passed
 * to the constructor.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;

namespace Tizen.TV.Service.ViewPlugin
{
    class BTButton : HeaderButton
    {
        ExcuteFuntion SelectFunction = null;
        public BTButton(ExcuteFuntion OnSelect)
            : base("BTButton", ResourcePConScreen.GetImageResource("pcontv_icon_header_btkeyboard.svg"), false)
        {
            CreateTooltip(Resources.COM_TV_SID_REMOTE_CASEP_CONNECT_BT_KEYBOARD_MOUSE);

            SelectFunction = OnSelect;
            SetExcuteFunction(OnSelect);
            // This handler is the only path back to the unfocused icon after SetFocusButton has
            // swapped it.
            FocusLost += ViewFocusLost;
            UpdateLayout();
        }
        public override void SetFocusButton()
        {
            UpdateIcon(ResourcePConScreen.GetImageResource("pcontv_icon_header_btkeyboard_focus.svg"));
            PlayTTS();
        }

        void ViewFocusLost(object sender, global::System.EventArgs e)
        {
            FSLogger.Info("[jdoe]ViewFocusLost ");
            UpdateIcon(ResourcePConScreen.GetImageResource("pcontv_icon_header_btkeyboard.svg"));
        }

        void ClickButton()
        {
            FSLogger.Info("[jdoe]return key pressed");
            PconTvKPIManager.Instance.CollectKPILogEV002("BTListApp");
            AppControlUtil.LaunchBTListApp();
        }

        public override void UpdateText()
        {
            tooltip.Label = Resources.COM_TV_SID_REMOTE_CASEP_CONNECT_BT_KEYBOARD_MOUSE;
            Update();
        }

    }
}
