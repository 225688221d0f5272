/*
 * Sends a KPI log entry for one KPIServiceType.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public interface IKPIEvent
    {
        void SendKPILog(KPIServiceType type);
    }
}
