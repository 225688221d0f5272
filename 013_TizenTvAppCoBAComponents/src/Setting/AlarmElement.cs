/*
 * Builds the alarm entry of the settings accelerator, holding one alarm menu item and the UI JSON
 * that draws it. The dim flag is always the inverse of the enabled state. Update and UpdateEnable
 * both read the configured alarm time and rebuild UIJson from the UI type, the dim flag and that
 * time, so the shown time follows the hotel config each time either runs.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Setting Accelerator Alarm Element
    /// </summary>
    internal sealed class AlarmElement : SettingAcceleratorElementBase
    {
        private readonly ResourceHotelAlarm.UIType uiType;
        /// <summary>
        /// True when the element is disabled; passed to GetUIResources to choose the dimmed look.
        /// </summary>
        private bool flagDim;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="parent">parent entity instance</param>
        /// <param name="type">UI resource type</param>
        /// <param name="enable">UI enable/disable</param>
        public AlarmElement(Entity parent, ResourceHotelAlarm.UIType type, bool enable) : base(parent)
        {
            flagDim = false;
            Menu = new List<MenuItem>() { new AlarmMenuItem(enable) };
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            HotelConfigAdapter.GetInstance().GetConfigStr(HotelConfigAdapter.StrKey.AlarmTime, out string alarmTime);
            UIJson = ResourceHotelAlarm.GetUIResources(uiType, flagDim, alarmTime);
        }

        public override void UpdateEnable(bool enable)
        {
            // Skips all work when the state already matches, e.g. enable true with flagDim false
            // leaves menu items and UIJson untouched.
            if (enable == !flagDim)
            {
                return;
            }

            if (Menu != null)
            {
                foreach (MenuItem menuItem in Menu)
                {
                    // Pushes the new state into every menu item and refreshes it before the
                    // element's own look is rebuilt.
                    menuItem.Enable = enable;
                    menuItem.Update();
                }
            }

            flagDim = !enable;
            // Re-reads the alarm time so the rebuilt dimmed or normal resources show the current
            // configured value.
            HotelConfigAdapter.GetInstance().GetConfigStr(HotelConfigAdapter.StrKey.AlarmTime, out string alarmTime);
            UIJson = ResourceHotelAlarm.GetUIResources(uiType, flagDim, alarmTime);
        }
    }
}
