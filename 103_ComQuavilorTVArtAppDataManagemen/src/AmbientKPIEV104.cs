/*
 * Sends the auto-brightness KPI record, reporting the on/off flag set through OnOffValue.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV104 : IKPIEvent
    {
        readonly string CATEGORY = "EV104";
        readonly string EVENT = "AMBIENT_AUTOBRIGHT";
        private bool onoff_value;

        public bool OnOffValue { set => onoff_value = value; }


        /// <summary>
        /// Send kpi log
        /// </summary>
        /// <param name="type">kpi server type</param>
        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            // True becomes "O" and false becomes "X", giving "{value=O}". ClearData does not reset
            // the flag, so it keeps its last value until set again.
            var onOffStr = onoff_value ? "O" : "X";
            var bundleString = $"{{value=" + onOffStr + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
        }
    }
}
