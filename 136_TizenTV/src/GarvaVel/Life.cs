/*
 * Wraps one life entry parsed from a JSON string: the constructor reads its ids, name, location,
 * plugin and rendering fields, keeps the raw JSON, and derives a LifeType from substrings of the
 * name. GetInfoAsync dispatches on that type, sending an energy request through Requester for
 * Energy, taking a separate path for HomeCare and throwing NotSupportedException for any other
 * type. Equality compares only the raw JSON text.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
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

        public Life(string lifeJson)
        {
            RetrieveLife(lifeJson);
        }

        public async Task<GetInfoResult> GetInfoAsync()
        {
            switch (Type)
            {
                case LifeType.Energy:
                    return await getEnergyInfoAsync();
                case LifeType.HomeCare:
                    return await getHomeCareInfoAsync();
                default:
                    // AirCare and Unknown entries reach this branch.
                    throw new NotSupportedException($"Not supported life type:{Type} for GetInfoAsync");
            }
        }
        private void RetrieveLife(string lifeJson)
        {
            // Each listed key must be present, because a missing key makes the indexer return null
            // and the ToString call throw, so construction fails for incomplete JSON.
            JObject data = JObject.Parse(lifeJson);
            InstalledAppId = data[LifeKey.InstalledAppId].ToString();
            EndpointAppId = data[LifeKey.EndpointAppId].ToString();
            Name = data[LifeKey.AppInternalName].ToString();
            LocationId = data[LifeKey.LocationId].ToString();
            PluginId = data[LifeKey.PluginId].ToString();
            PluginUri = data[LifeKey.PluginUri].ToString();
            RenderingData = data[LifeKey.RenderingData].ToString();
            // The type is derived only after Name has been assigned, since it is computed from the
            // name.
            Type = GetType(Name);
            JsonData = lifeJson;
            Logger.Info($"{this}");
        }

        /// <summary>
        /// Cases are tested in the order Energy, AirCare, HomeCare, so a name containing both the
        /// energy and the home-care markers becomes Energy, and a name matching none becomes
        /// Unknown. The parameter shadows the Name property.
        /// </summary>
        private LifeType GetType(string Name)
        {
            switch (Name)
            {
                case string name when name.Contains(LifeNameType.Energy):
                    return LifeType.Energy;
                case string name when name.Contains(LifeNameType.AirCare):
                    return LifeType.AirCare;
                case string name when name.Contains(LifeNameType.HomeCare):
                    return LifeType.HomeCare;
                default:
                    return LifeType.Unknown;
            }
        }

        private async Task<GetInfoResult> getEnergyInfoAsync()
        {
            Logger.Info("getEnergyInfoAsync() installedAppId : " + InstalledAppId);
            GetEnergyInfoParam param = new GetEnergyInfoParam(InstalledAppId);
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            // Defaults are assigned so the variables can be passed by ref.
            bool isSuccess = false;
            string appId = string.Empty, jsonData = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            resultPropertyList.ReadProperty(PropertyKey.InstalledAppId, ref appId);
            resultPropertyList.ReadProperty(PropertyKey.EnergyInfoJson, ref jsonData);
            Logger.Info($"getEnergyInfoAsync() done, isSuccess: {isSuccess}, installedAppId: {appId}, jsonData: {jsonData}");

            // Unlike Energy.GetInfoAsync, the three values read here are packed into a
            // GetInfoResult.
            return new GetInfoResult(isSuccess, appId, jsonData);
        }

        private async Task<GetInfoResult> getHomeCareInfoAsync()
        {
            Logger.Info("getHomeCareInfoAsync() installedAppId : " + InstalledAppId);
            await Task.Run(async () => await Task.Delay(100));

            bool isSuccess = false;
            string appId = string.Empty, jsonData = string.Empty;
            Logger.Info($"getHomeCareInfoAsync() done, isSuccess: {isSuccess}, installedAppId: {appId}, jsonData: {jsonData}");

            return new GetInfoResult(isSuccess, appId, jsonData);
        }

        public override string ToString()
            => $"{{Type:{Type}, InstalledAppId:{InstalledAppId}, EndpointAppId:{EndpointAppId}, PluginUri:{PluginUri}, LocationId:{LocationId}, JsonData:{JsonData}, Name:{Name}}}";

        /// <summary>
        /// An obj that is null or not a Life yields a null argument, so the comparison returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        => JsonData.Equals((obj as Life)?.JsonData);
    }
}
