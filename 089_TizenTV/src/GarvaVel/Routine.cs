/*
 * Wraps one routine parsed from a JSON string: the constructor fills every property from that
 * JSON, and UpdateEnableStatusAsync asks Requester to flip the enabled state, changing the local
 * flag only when the reply reports success.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class Routine : IRoutine
    {
        public ModeType Type { get; set; }

        public string Id { get; set; }

        public string LocationId { get; set; }

        public string Name { get; set; }

        public bool Enable { get; set; }

        public string JsonData { get; set; }

        public Routine(string routineJson)
        {
            RetrieveRoutineJson(routineJson);
        }

        public async Task<ApiResult> UpdateEnableStatusAsync()
        {
            Logger.Info($"id: { Id }, name: { Name }, update enable: { Enable } -> enable: { !Enable }");

            // Asks for the opposite of the current state, e.g. an Enable of true sends false.
            var plist = await Requester.RequestAsync(new UpdateRoutineEnableStatusParam(LocationId, Id, !Enable));
            var result = false;
            // result starts false, so Enable flips only when the reply's Result is read as true.
            plist.ReadProperty(PropertyKey.Result, ref result);

            if (result)
            {
                Enable = !Enable;
            }
            Logger.Info($"UpdateEnableStatusAsync() done. result : { result }, changed Enable:{ Enable }");
            return new ApiResult(result, FailedReason.NoReason);
        }

        private void RetrieveRoutineJson(string routineJson)
        {
            JsonData = routineJson;
            var retrieved = JObject.Parse(JsonData);
            Type = ModeType.Routine;
            Id = JsonUtil.GetString(retrieved, "id");
            LocationId = JsonUtil.GetString(retrieved, "ownerId");
            Name = JsonUtil.GetString(retrieved, "name");
            // Only the exact, case-sensitive text Enabled gives true; any other status, such as
            // Disabled, gives false.
            Enable = JsonUtil.GetString(retrieved, "status").Equals("Enabled");
        }

        public override string ToString()
        {
            return $"{{Type:{Type}, Id:{Id}, LocationId:{LocationId}, Name:{Name}, Enable:{Enable}, JsonData:{JsonData}}}";
        }

        public override bool Equals(object obj)
        {
            // Compares the raw JSON text, which keeps the state as parsed; UpdateEnableStatusAsync
            // changes Enable but not JsonData.
            return JsonData.Equals((obj as Routine)?.JsonData);
        }
    }
}
