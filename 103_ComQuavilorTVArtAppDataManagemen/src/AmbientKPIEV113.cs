/*
 * Sends the ambient-off sensor KPI record. It carries the same video-enhancer color sensor
 * readings and bundle layout as EV112, only under its own event and category codes.
 */
using Tizen.TV.System.Videoenhancer;
using VideoenhancerEnum = Tizen.TV.System.Videoenhancer.VideoenhancerEnum;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV113 : IKPIEvent
    {
        readonly string CATEGORY = "EV113";
        readonly string EVENT = "AMBIENT_OFF_SENSOR";

        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            VideoenhancerEnum.VEPPIColorSensorInfo_t sensorInfo;
            // The readings are taken fresh on each send; no sensor state is kept between calls.
            KPILogUtil.GetVideoenhancerColorSensorInfo(out sensorInfo);
            var red_value = sensorInfo.iRedADC.ToString();
            var green_value = sensorInfo.iGreenADC.ToString();
            var blue_value = sensorInfo.iBlueADC.ToString();
            var ir_value = sensorInfo.iIRADC.ToString();
            var lux_value = sensorInfo.iLux.ToString();
            var cct_value = sensorInfo.iCCT.ToString();

            // Yields "{red=R;green=G;blue=B;ir=I;lux=L;cct=C}", with each value as its integer
            // string.
            var bundleString = "{red=" + red_value + ";green=" + green_value + ";blue=" + blue_value + ";ir=" + ir_value + ";lux=" + lux_value + ";cct=" + cct_value + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
        }
    }
}
