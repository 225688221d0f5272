/*
 * Represents one installed life-service app, described by a JSON string that is parsed as soon as
 * the object is built. The service code in that JSON decides Type. GetInfoAsync dispatches on
 * Type: the energy branch asks Requester for the app's energy data and caches it in EnergyData,
 * while the home-care branch only waits briefly and returns an empty failed result. Two instances
 * are equal when their original JSON text matches.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;


namespace Tizen.TV.GarvaVel
{
    /// <summary>Life Service - Life Interface implement Class</summary>
    internal class Life : ILife
    {   
        public LifeType Type { get; set; }
        public string InstalledAppId { get; set; }
        public string EndpointAppId { get; set; }
        public string Name { get; set; }
        public string LocationId { get; set; }
        public string PluginId { get; set; }
        public string PluginUri { get; set; }
        public string JsonData { get; set; }
        public string RenderingData { get; set; }
        public string EnergyData { get; set; }

        /// <summary>
        /// Parsing happens here, so malformed JSON or a missing key throws from the constructor.
        /// </summary>
        public Life(string lifeJson)
        {
            RetrieveLife(lifeJson);
        }

        /// <summary>
        /// life app 정보를 요청하는 메서드
        /// </summary>
        /// <returns>life 관련 정보를 담은 객체</returns>
        public async Task<GetInfoResult> GetInfoAsync()
        {
            GetInfoResult result;
            // RetrieveLife only ever sets Energy or Unknown. HomeCare is reached only if Type is
            // assigned through its public setter, and any other value throws
            // NotSupportedException.
            switch (Type)
            {
                case LifeType.Energy:
                    result = await getEnergyInfoAsync();
                    break;
                case LifeType.HomeCare:
                    result = await getHomeCareInfoAsync();
                    break;
                default:
                    throw new NotSupportedException($"Not supported life type:{Type} for GetInfoAsync");
            }

            return result;
        }


        private void RetrieveLife(string lifeJson)
        {
            JObject jsonObj = JObject.Parse(lifeJson);
            // Every key is required, because a missing one gives null and ToString then throws.
            // EnergyData is not filled here; only a successful energy query sets it.
            InstalledAppId = jsonObj[LifeKey.InstalledAppId].ToString();
            EndpointAppId = jsonObj[LifeKey.EndpointAppId].ToString();
            Name = jsonObj[LifeKey.AppInternalName].ToString();
            LocationId = jsonObj[LifeKey.LocationId].ToString();
            PluginId = jsonObj[LifeKey.PluginId].ToString();
            PluginUri = jsonObj[LifeKey.PluginUri].ToString();
            RenderingData = jsonObj[LifeKey.RenderingData].ToString();
            string serviceCode = jsonObj[LifeKey.ServiceCode].ToString();

            // A private overload taking a string, separate from object.GetType(). Only an exact
            // match with the energy service code gives Energy; any other code gives Unknown.
            Type = GetType(serviceCode);
            // The raw text is kept unchanged because Equals compares it.
            JsonData = lifeJson;
            Logger.Info($"{this}");
        }

        private LifeType GetType(string serviceCode)
        {
            if (serviceCode == LifeServiceCode.Energy)
            {
                return LifeType.Energy;
            }
            return LifeType.Unknown;
        }

        private async Task<GetInfoResult> getEnergyInfoAsync()
        {
            Logger.Info("getEnergyInfoAsync() installedAppId : " + InstalledAppId);
            PropertyList result = await Requester.RequestAsync(new GetEnergyInfoParam(InstalledAppId));
            
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);
            
            string jsonData = string.Empty;
            result.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref jsonData); 
            try
            {
                JObject lifeInfoJson = JObject.Parse(jsonData);
               
                string installedAppId = lifeInfoJson[LifeKey.InstalledAppId].ToString();
                string energyInfoJson = lifeInfoJson[LifeKey.EnergyInfoJson].ToString();
                Logger.Info($"getEnergyInfoAsync() done, isSuccess: {isSuccess}, installedAppId: {installedAppId}, jsonData: {energyInfoJson}");

                // The energy JSON is cached only on a successful parse; on failure EnergyData
                // keeps its earlier value.
                EnergyData = energyInfoJson;
                return new GetInfoResult(isSuccess, installedAppId, energyInfoJson);
            }
            catch (Exception ex)
            {
                Logger.Error("getEnergyInfoAsync exception  :" + InstalledAppId + " " + ex.Message);
                return new GetInfoResult(false, InstalledAppId, "");
            }
        }

        private async Task<GetInfoResult> getHomeCareInfoAsync()
        {
            Logger.Info("getHomeCareInfoAsync() installedAppId : " + InstalledAppId);
            // Waits about 100 ms, then returns failure with an empty app ID and empty data.
            await Task.Run(async () => await Task.Delay(100));
            bool isSuccess = false;
            string installedAppId = string.Empty;
            string jsonData = string.Empty;

            Logger.Info($"getHomeCareInfoAsync() done, isSuccess: {isSuccess}, installedAppId: {installedAppId}, jsonData: {jsonData}");
            return new GetInfoResult(isSuccess, installedAppId, jsonData);
        }
        
        public override string ToString()
        {
            return string.Format("{{Type:{0}, InstalledAppId:{1}, EndpointAppId:{2}, PluginUri:{3}, "
                                + "LocationId:{4}, JsonData:{5}, Name:{6}}}",
                                Type, InstalledAppId, EndpointAppId, PluginUri, LocationId, JsonData, Name);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Life irs))
            {
                return false;
            }

            // An ordinal string comparison of the original JSON, so texts differing only in
            // whitespace are unequal. Later changes to the properties do not affect the
            // comparison.
            return this.JsonData.Equals(irs.JsonData);
        }

    }
}
