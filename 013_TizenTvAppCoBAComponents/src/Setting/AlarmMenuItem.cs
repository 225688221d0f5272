/*
 * Makes the menu item that opens alarm settings when selected. Selection first lets AlarmCommon
 * show its disabled notice and stops if it did. Otherwise it launches the alarm settings app. If
 * the current time cannot be read as a non-blank string, it opens the clock mode of the main menu
 * instead. Both launches pass this package as caller and as the app to relocate below.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal class AlarmMenuItem : CompSettingMenuBase
    {
        public AlarmMenuItem(bool enable)
        {
            Enable = enable;
        }

        public override void Update()
        {
            // Only refreshes the title text; Enable comes from the constructor or from
            // AlarmElement.UpdateEnable.
            Title = ResourceHotel.Text(ResourceHotel.TextType.TYPE_COMMON_ALARM_TITLE);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            if (AlarmCommon.ShowDisableInfomation())
            {
                return;
            }

            try
            {
                Dictionary<string, string> bundle = new Dictionary<string, string>
                {
                    { Constants.APP_EXT_CALLER_APP, DB.PACKAGE_NAME },
                    { Constants.APP_EXT_RELOCATE_BELOW, DB.PACKAGE_NAME }
                };

                // Stays empty if reading the current time throws, which sends selection to the
                // clock-mode branch below.
                string value = string.Empty;
                try
                {
                    value = TimeUtil.CurrentTime.ToString();
                }
                catch (Exception e)
                {
                    FSLogger.Debug("Exception: " + e.Message);
                }

                // A blank time, e.g. after an exception above, opens clock mode so the clock can
                // be set before alarms are used.
                if (string.IsNullOrWhiteSpace(value))
                {
                    bundle.Add("menuitem", "clockmode");
                    AppLauncher.LaunchApp("org.tizen.menu", bundle, false);
                }
                else
                {
                    bundle.Add("type", "alarmsettings");
                    AppLauncher.LaunchApp("org.tizen.ep-hotel-alarm", bundle, false);
                }
            }
            catch (Exception e)
            {
                // Any failure while building the bundle or launching is logged, and selection ends
                // without rethrowing.
                FSLogger.Exception(e);
            }
        }
    }
}
