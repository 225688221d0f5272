/*
 * Wraps a life-service app of the energy kind, built from the same app JSON that the base Life
 * class parses. GetInfoAsync sends an energy-info request for InstalledAppId through Requester. It
 * then reads the reply's success flag and nested JSON, and returns them as a GetEnergyInfoResult,
 * or as a failed result if that JSON can't be read.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>Life Service - Energy Class</summary>
    internal class Energy : Life, IEnergy
    {
        /// <summary>
        /// The base constructor parses lifeJson and fills InstalledAppId, so the ID is ready before
        /// any call to GetInfoAsync.
        /// </summary>
        public Energy(string lifeJson) : base(lifeJson) { }

        /// <summary>
        /// life app 정보(energy json data)를 요청하는 메서드
        /// </summary>
        /// <returns>life 관련 정보를 담은 객체</returns>
        public async Task<GetEnergyInfoResult> GetInfoAsync()
        {
            Logger.Info("GetInfoAsync() installedAppId : " + InstalledAppId);
            PropertyList result = await Requester.RequestAsync(new GetEnergyInfoParam(InstalledAppId));
            
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);
            
            string jsonData = string.Empty;
            result.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref jsonData);
            // JObject.Parse throws on an empty or malformed string, and a missing key makes the
            // indexer return null, so ToString throws. The catch turns every such case into a
            // failed result that carries this instance's own InstalledAppId and empty JSON.
            try
            {
                JObject energyJson = JObject.Parse(jsonData);
                Logger.Info($"energy json : {energyJson}");

                // These IDs come from the reply JSON, not from the instance. The success flag is
                // passed through as the reply gave it, even when parsing works.
                string installedAppId = energyJson[LifeKey.InstalledAppId].ToString();
                string energyInfoJson = energyJson[LifeKey.EnergyInfoJson].ToString();
                Logger.Info($"GetInfoAsync() done, isSuccess: {isSuccess}, installedAppId: {installedAppId}, energyInfoJson: {energyInfoJson}");

                return new GetEnergyInfoResult
                {
                    IsSuccess = isSuccess,
                    InstalledAppId = installedAppId,
                    EnergyInfoJson = energyInfoJson
                };
            }
            catch (Exception ex)
            {
                Logger.Error("getEnergyInfoAsync exception  :" + InstalledAppId + " " + ex.Message);
                return new GetEnergyInfoResult
                {
                    IsSuccess = false,
                    InstalledAppId = InstalledAppId,
                    EnergyInfoJson = ""
                };
            }
        }
    }
}
