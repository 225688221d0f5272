/*
 * Sends the background-customization KPI record. Callers first set the fields through the
 * write-only properties. SendKPILog then checks that none is null, adds lux and color temperature
 * from the ambient color sensor, and sends a semicolon-separated bundle. Optional fields start as
 * "N/A", but feature_type and bg_id start as null, so the first send is rejected unless
 * FeatureType and BgId are set.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV108 : IKPIEvent
    {
        readonly string CATEGORY = "EV108";
        readonly string EVENT = "BG_CUSTOM";
        private string feature_type;
        private string bg_id;
        private string duration = "N/A";
        private string pattern_type = "N/A";
        private string install_type = "N/A";
        private string wall_color = "N/A";
        private string pattern_color = "N/A";

        public string FeatureType { set => feature_type = value; }
        public string BgId { set => bg_id = value; }
        public string Duration { set => duration = value; }
        public string PatternType { set => pattern_type = value; }
        public string InstallType { set => install_type = value; }
        public string WallColor { set => wall_color = value; }
        public string PatternColor { set => pattern_color = value; }

        /// <summary>
        /// Send kpi log
        /// </summary>
        /// <param name="type">kpi server</param>
        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            // Because the optional fields default to "N/A", this check trips only on fields that
            // were never set or were explicitly set to null.
            if (feature_type == null || bg_id == null || duration == null || pattern_type == null || install_type == null || wall_color == null || pattern_color == null)
            {
                ArtLog.Exception(new Exception("wrong parameter, feature_type=" + feature_type + ", bg_id=" + bg_id + ", du=" + duration + ", pattern_type=" + pattern_type + ", install_type=" + install_type + ", wall_color=" + wall_color + ", pattern_color=" + pattern_color));
                return;
            }

            Tizen.TV.System.Avoc.LibavocEnum.AvocColorSensorInfos sensorInfo;
            // Lux and CCT are read from the sensor at send time, not stored with the other fields.
            KPILogUtil.GetAvocColorSensorInfo(out sensorInfo);
            var lux_value = sensorInfo.iLux.ToString();
            var cct_value = sensorInfo.iCCT.ToString();

            // Feature type is sent under the key "type" and duration under "du", e.g.
            // "{type=T;bg_id=B;du=N/A;lux=120;cct=5000;...}".
            var bundleString = "{type=" + feature_type + ";bg_id=" + bg_id + ";du=" + duration + ";lux=" + lux_value + ";cct=" + cct_value + ";pattern_type=" + pattern_type + ";install_type=" + install_type + ";wall_color=" + wall_color + ";pattern_color=" + pattern_color + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
            // Every field, including feature_type and bg_id, becomes "N/A" rather than null. A
            // later send without new values therefore passes the null check and reports "N/A".
            feature_type = bg_id = duration = pattern_type = install_type = wall_color = pattern_color = "N/A";
        }
    }
}
