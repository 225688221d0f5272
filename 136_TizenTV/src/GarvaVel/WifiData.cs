/*
 * Holds the Wi-Fi devices in the inherited Data dictionary; Prepare empties it and PrintAll logs
 * each entry's identifying fields.
 */
namespace Tizen.TV.GarvaVel
{
    internal class WifiData : DataBase<IWifi>
    {
        protected override void Prepare()
        {
            Logger.Info("Preparation of WifiData");
            // Clearing drops every entry left from earlier use.
            Data.Clear();
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                var itemOne = item.Value;

                Logger.Info("[Wifi-Device] Codeset:" + itemOne.Id + ", Name:" + itemOne.Name + ", DeviceType:" + itemOne.MacAddress + ", SsId:" + itemOne.SsId + ", MnId:" + itemOne.MnId + ", SetupId:" + itemOne.SetupId + ", Serial:" + itemOne.Serial + "  ");
            }
        }
    }
}
