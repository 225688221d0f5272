/*
 * Reports whether the alarm setting is locked by the DND006_004 config flag. When it is locked, it
 * shows a half-dimmed message box with a single Ok button and returns true so the caller can stop.
 * Otherwise it shows nothing and returns false.
 */
using System.Collections.Generic;

using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AlarmCommon
    {
        /*
         * true : show Disable info popup
         * false: show nothing
         */
        public static bool ShowDisableInfomation()
        {
            bool isDisabled = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.DND006_004, out isDisabled);
            if (!isDisabled)
            {
                return false;
            }

            // pressing "Ok" only closes the popup itself
            List<BPI.MessageBox.Button> buttons = new List<BPI.MessageBox.Button>
            {
                new BPI.MessageBox.Button(ResourceSetting.Text(ResourceSetting.TextType.SID_SM_Ok), null),
            };
            // The title text comes from the hotel resources and the body text from the setting
            // resources.
            BPI.MessageBox messageBox = new BPI.MessageBox(ResourceHotel.Text(ResourceHotel.TextType.CHECK_POWER_SETTING), ResourceSetting.Text(ResourceSetting.TextType.PowerLocked), buttons, 0, BPI.DimType.HALF);
            messageBox.Show();
            return true;
        }
    }
}
