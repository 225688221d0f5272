using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Messaging.Push;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// A class that implements IRoutine.
    /// </summary>
    internal class Routine : IRoutine
    {
        /// <summary>
        /// Type
        /// </summary>
        public ModeType Type { get; set; }

        /// <summary>
        /// Unique id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Location id
        /// </summary>
        public string LocationId { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Enable status
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Json Data
        /// </summary>
        public string JsonData { get; set; }

        /// <summary>
        /// Constructor of Routine.
        /// The internal value is changed according to the new json data.
        /// </summary>
        /// <param name="routineJson">Json notification of the update.</param>
        public Routine(string routineJson)
        {
            // Parsing happens in the constructor, so malformed JSON makes construction throw.
            RetrieveRoutineJson(routineJson);
        }

        /// <summary>
        /// Update Routine enable status on TV.  
        /// This function changes the executable status to the opposite state.
        /// </summary>
        /// <returns>ApiResult. If success, ApiResult.Result is true.
        /// Otherwise, ApiResult.Result is false.
        /// </returns> 
        public async Task<ApiResult> UpdateEnableStatusAsync()
        {
            Logger.Info($"id: {Id}, name: {Name}, update enable: {Enable} -> enable: {!Enable}");
            // Asks the cloud for the opposite of the current local state.
            UpdateRoutineEnableStatusParam param = new UpdateRoutineEnableStatusParam(LocationId, Id, !Enable);
            PropertyList resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            // The local flag flips only after the cloud confirms, so a failed request leaves
            // Enable as it was.
            if (result)
            {
                Enable = !Enable;
            }
            Logger.Info($"UpdateEnableStatusAsync() done. result : {result}, changed Enable:{Enable}");
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Parsing Routine data from GetRoutineCloudApi and update class.
        /// </summary>
        /// <param name="routineJson">Routine data from GetRoutineCloudApi.</param>
        private void RetrieveRoutineJson(string routineJson)
        {
            JsonData = routineJson;

            JObject jsonObject = JObject.Parse(JsonData);

            Type = ModeType.Routine;
            Id = JsonUtil.GetString(jsonObject, "id");
            LocationId = JsonUtil.GetString(jsonObject, "ownerId");
            Name = JsonUtil.GetString(jsonObject, "name");
            // Only the exact, case-sensitive text "Enabled" counts as enabled; any other status
            // reads as disabled.
            Enable = JsonUtil.GetString(jsonObject, "status").Equals("Enabled");
        }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>containing Routine infomation</returns>
        public override string ToString() =>
            $"{{Type:{Type}, Id:{Id}, LocationId:{LocationId}, Name:{Name}, Enable:{Enable}, JsonData:{JsonData}}}";

        /// <summary>
        /// Equals method
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>Indicates whether this instance and a specified object are equal.</returns>
        public override bool Equals(object obj) => JsonData.Equals((obj as Routine)?.JsonData);
    }
}
