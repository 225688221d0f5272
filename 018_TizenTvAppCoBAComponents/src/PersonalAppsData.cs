/*
 * Holds one personal app tile's UI data, app ID and KPI service name.
 */
namespace Tizen.Tv.App.CoBA.Components
{
    public class PersonalAppsData
    {
        public PersonalAppsData()
        {
        }

        public UIdata uidata = new UIdata();
        public string appID;
        public string kpiServiceName = "";
    }
}
