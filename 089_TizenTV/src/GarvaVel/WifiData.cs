/*
 * Stores Wi-Fi devices in the DataBase container, adding only a Prepare step that empties Data and
 * a PrintAll that logs each device's fields.
 */
namespace Tizen.TV.GarvaVel
{
    internal class WifiData : DataBase<IWifi>
    {
        protected override void Prepare()
        {
            Logger.Info("Preparation of WifiData");

            // No removal event is raised here for the cleared entries.
            Data.Clear();
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                IWifi wifiItem = item.Value;
                Logger.Info("[Wifi-Device] Codeset:" + wifiItem.Id
                    + ", Name:" + wifiItem.Name
                    + ", DeviceType:" + wifiItem.MacAddress
                    + ", SsId:" + wifiItem.SsId
                    + ", MnId:" + wifiItem.MnId
                    + ", SetupId:" + wifiItem.SetupId
                    + ", Serial:" + wifiItem.Serial
                    + "  ");
            }
        }
    }
}
