/*
 * Shows a popup explaining that PIP is disabled when the enable checker reports the PIP menu as
 * off, and tells the caller whether it did so.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Setting PipCommon class
    /// </summary>
    public sealed class PipCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool flag = false;
            // A failed lookup or an enabled menu returns false, letting the caller continue, as
            // CompSettingPip.OnSelected does.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PIP_MENU_ID, out flag) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flag) return false;

            // A single button with no handler of its own.
            List<MessageBox.Button> buttonList = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourcePip.Text(ResourcePip.TextType.DisableToast),
                                            (MessageBox.Button.ButtonSelectHandler)null)
            };

            string title = ResourcePip.Text(ResourcePip.TextType.DisableTitle);
            string text = ResourcePip.Text(ResourcePip.TextType.DisableContent);

            // The popup stays until the user closes it; its first button has the focus.
            MessageBox messageBox = new MessageBox(title, text, buttonList,
                                                    focusIndex: 0, dimType: DimType.B);

            messageBox.Show();

            return true;
        }
    }
}
