/*
 * Sends the ambient sleep-after KPI record. It reads the ambient off-timer setting from the screen
 * API, maps the enum to a short string through the offTimer table, and sends it as "{value=...}".
 * A failed read, or a setting value missing from the table, logs an exception and sends nothing.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV105 : IKPIEvent
    {
        readonly string CATEGORY = "EV105";
        readonly string EVENT = "AMBIENT_SLEEPAFTER";
        /// <summary>
        /// Disable maps to "off" and Hour1 to Hour4 map to "1" to "4". Any other enum value fails
        /// the lookup below.
        /// </summary>
        private Dictionary<ScreenManagerAmbientOfftimerSettingValue, string> offTimer = new Dictionary <ScreenManagerAmbientOfftimerSettingValue, string>(){
            [ScreenManagerAmbientOfftimerSettingValue.Disable] = "off",
            [ScreenManagerAmbientOfftimerSettingValue.Hour1] = "1",
            [ScreenManagerAmbientOfftimerSettingValue.Hour2] = "2",
            [ScreenManagerAmbientOfftimerSettingValue.Hour3] = "3",
            [ScreenManagerAmbientOfftimerSettingValue.Hour4] = "4",
        };

        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            ScreenManagerAmbientOfftimerSettingValue enumValue;
            if (!ArtScreenAPI.GetAmbientOfftimerSettingValue(out enumValue))
            {
                ArtLog.Exception(new Exception("Fail to get AmbientOfftimerSettingValue"));
                return;
            }

            string timeValue;
            // For example, Hour2 gives "2", and the bundle becomes "{value=2}".
            if (!offTimer.TryGetValue(enumValue, out timeValue))
            {
                ArtLog.Exception(new Exception("Fail to get time string value"));
                return;
            }

            var bundleString = $"{{value=" + timeValue + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
        }
    }
}
