/*
 * Sends the reset-photos KPI record, reporting through DeleteValue whether photos were deleted.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV106 : IKPIEvent
    {
        readonly string CATEGORY = "EV106";
        readonly string EVENT = "RESET_PHOTOS";
        private bool delete_value;
        public bool DeleteValue { set => delete_value = value; }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            var deleteStr = delete_value ? "O" : "X";
            var bundleString = $"{{delete_photos=" + deleteStr + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
            // Resetting to false after every send means the next send reports "X" unless
            // DeleteValue is set to true again.
            delete_value = false; // this value means that did delete photos (o / x)
        }
    }
}
