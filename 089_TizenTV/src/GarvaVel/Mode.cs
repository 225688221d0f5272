/*
 * Models a scene built from its JSON text. The constructor keeps the raw JSON and parses the id,
 * name, icon URL, meta icon and owner id from it, storing the owner id as LocationId. Execute and
 * update send requests that carry Id and LocationId, then read one success flag from the returned
 * PropertyList into an ApiResult. Two modes are equal when their raw JSON strings match exactly.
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
        /// Parsing happens here, so JSON that JObject.Parse rejects makes construction throw.
        /// </summary>
        public Mode(string sceneJson)
        {
            RetrieveModeJson(sceneJson);
        }

        /// <summary>
        /// Sends LocationId, Id and Type; Type is always Scene for modes built by this class.
        /// </summary>
        public async Task<ApiResult> ExecuteAsync()
        {
            Logger.Info($"id: {Id}, Type: {Type}, name: {Name}");
            PropertyList resultMsg = await Requester.RequestAsync(new ExecuteModeParam(LocationId, Id, Type));
            var isSuccess = false;
            resultMsg.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"ExecuteAsync() done. result : {isSuccess}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Sends the new JSON with this mode's Id and LocationId; this mode's own fields and
        /// JsonData stay as they were.
        /// </summary>
        public async Task<ApiResult> UpdateAsync(string newModeJson)
        {
            Logger.Info($"id: {Id}, Type: {Type}, name: {Name}");
            Logger.Info("newModeJson: " + newModeJson);
            PropertyList resultMsg = await Requester.RequestAsync(new UpdateModeParam(Id, LocationId,  newModeJson));
            Logger.Info("UpdateAsync() done");
            var isSuccess = false;
            resultMsg.ReadProperty(PropertyKey.Result, ref isSuccess);
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// JsonData is set before parsing, so it keeps the exact input text that Equals compares
        /// later.
        /// </summary>
        private void RetrieveModeJson(string sceneJson)
        {
            JsonData = sceneJson;
            var jObject = JObject.Parse(JsonData);

            Type = ModeType.Scene;
            Id = JsonUtil.GetString(jObject, "id");
            // The scene's ownerId field is what ties this mode to its location.
            LocationId = JsonUtil.GetString(jObject, "ownerId");
            Name = JsonUtil.GetString(jObject, "name");
            IconUrl = JsonUtil.GetString(jObject, "iconUrl");
            // The icon id comes from the nested meta object rather than the top level.
            IconId = JsonUtil.GetString(jObject["meta"], "icon");

            Logger.Info("RetrieveModeJson Id:" + Id + ", Name:" + Name + ", LocationId:" + LocationId + ", IconUrl:" + IconUrl + ", IconId:" + IconId);
        }

        public override string ToString()
        {
            return $"{{Type:{Type}, Id:{Id}, LocationId:{LocationId}, Name:{Name}, IconUrl:{IconUrl}, IconId:{IconId}, JsonData:{JsonData}}}";
        }

        /// <summary>
        /// Compares the raw JSON text ordinally, so identical content written with different
        /// spacing or key order counts as unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return JsonData.Equals((obj as Mode)?.JsonData);
        }
    }
} // namespace Tizen.TV.GarvaVel
