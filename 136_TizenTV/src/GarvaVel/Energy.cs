/*
 * Fetches energy information for one installed app: builds a request keyed by the app's
 * InstalledAppId, awaits the Requester, and copies the result flag, app id and energy JSON from
 * the returned property list into a GetEnergyInfoResult.
 */
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Energy : Life, IEnergy
    {
        public Energy(string lifeJson) : base(lifeJson)
        {
        }

        public async Task<GetEnergyInfoResult> GetInfoAsync()
        {
            Logger.Info("GetInfoAsync() installedAppId : " + InstalledAppId);
            GetEnergyInfoParam param = new GetEnergyInfoParam(InstalledAppId);
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            // The locals start as false and empty because C# requires a variable to be definitely
            // assigned before it is passed by ref to ReadProperty.
            bool isSuccess = false;
            string appId = string.Empty;
            string energyInfoJson = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            resultPropertyList.ReadProperty(PropertyKey.InstalledAppId, ref appId);
            resultPropertyList.ReadProperty(PropertyKey.EnergyInfoJson, ref energyInfoJson);
            Logger.Info($"GetInfoAsync() done, isSuccess: {isSuccess}, installedAppId: {appId}, energyInfoJson: {energyInfoJson}");

            GetEnergyInfoResult result = new GetEnergyInfoResult();
            result.IsSuccess = isSuccess;
            result.InstalledAppId = appId;
            result.EnergyInfoJson = energyInfoJson;
            return result;
        }
    }
}
