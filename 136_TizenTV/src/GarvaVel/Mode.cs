/*
 * Represents one mode built from its scene JSON: the constructor parses id, owning location, name
 * and icon fields out of the JSON and keeps the raw text in JsonData. ExecuteAsync and UpdateAsync
 * send requests identified by those parsed ids and report the response's Result flag as an
 * ApiResult.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class Mode : IMode
    {
        public ModeType Type { get; set; }
        public string Id { get; set; }
        public string LocationId { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }
        public string IconId { get; set; }
        public string JsonData { get; set; }
        /// <summary>
        /// JObject.Parse throws on malformed JSON, so an invalid sceneJson makes construction fail.
        /// </summary>
        public Mode(string sceneJson)
        {
            RetrieveModeJson(sceneJson);
        }

        public async Task<ApiResult> ExecuteAsync()
        {
            Logger.Info(string.Format("id: {0}, Type: {1}, name: {2}", Id, Type, Name));
            ExecuteModeParam param = new ExecuteModeParam(LocationId, Id, Type);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info(string.Format("ExecuteAsync() done. result : {0}", result));
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// newModeJson is sent as given; this object's fields are not re-parsed from it.
        /// </summary>
        public async Task<ApiResult> UpdateAsync(string newModeJson)
        {
            Logger.Info(string.Format("id: {0}, Type: {1}, name: {2}", Id, Type, Name));
            Logger.Info("newModeJson: " + newModeJson);

            UpdateModeParam param = new UpdateModeParam(Id, LocationId, newModeJson);

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            Logger.Info("UpdateAsync() done");
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            return new ApiResult(result, FailedReason.NoReason);
        }

        private void RetrieveModeJson(string sceneJson)
        {
            JsonData = sceneJson;
            JObject jsonObj = JObject.Parse(JsonData);
            // Type is set to Scene for every mode built here; the JSON is not consulted for it.
            Type = ModeType.Scene;
            Id = JsonUtil.GetString(jsonObj, "id");
            // ownerId in the JSON becomes LocationId, which ExecuteAsync and UpdateAsync send
            // along with the mode id.
            LocationId = JsonUtil.GetString(jsonObj, "ownerId");
            Name = JsonUtil.GetString(jsonObj, "name");
            IconUrl = JsonUtil.GetString(jsonObj, "iconUrl");
            // The icon id comes from the nested meta object, not from the top level.
            IconId = JsonUtil.GetString(jsonObj["meta"], "icon");
            Logger.Info("RetrieveModeJson Id:" + Id + ", Name:" + Name + ", LocationId:" + LocationId + ", IconUrl:" + IconUrl + ", IconId:" + IconId);
        }

        public override string ToString()
        {
            return string.Format("{{Type:{0}, Id:{1}, LocationId:{2}, Name:{3}, IconUrl:{4}, IconId:{5}, JsonData:{6}}}",
                Type, Id, LocationId, Name, IconUrl, IconId, JsonData);
        }

        /// <summary>
        /// Modes are equal only when their raw JSON strings match exactly, so equivalent JSON with
        /// reordered keys compares unequal; a non-Mode argument gives null and false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return JsonData.Equals((obj as Mode)?.JsonData);
        }
    }
}
