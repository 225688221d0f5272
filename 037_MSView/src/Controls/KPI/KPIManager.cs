/*
 * Keeps one KPIManagerImpl behind the IKPIManager interface, passes Initialize and Terminate on to
 * it, and returns it from the instance obtained through GetInstance in the static API property.
 */
using Tizen.TV.Service.CoBA.Common;


namespace MSView.Controls.KPI
{
    public class KPIManager : Singleton<KPIManager>
    {
        private IKPIManager kpiManager;

        public KPIManager()
        {
            if (kpiManager == null)
            {
                kpiManager = new KPIManagerImpl();
            }
        }

        public void Initialize()
        {
            kpiManager.Initialize();
        }

        public void Terminate()
        {
            kpiManager.Terminate();
        }

        public static IKPIManager API { get => GetInstance().kpiManager; }
    }
}
