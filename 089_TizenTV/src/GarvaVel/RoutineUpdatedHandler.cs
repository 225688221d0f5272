/*
 * Handles a SmartThings routine update. It reads the routine id and JSON from the property list,
 * copies the owner, name, enabled flag and raw JSON onto the stored routine, and reports whether
 * listeners should be notified. Unknown ids give NoInvoke rather than an exception.
 */
namespace Tizen.TV.GarvaVel
{
    using global::System;
    using Newtonsoft.Json.Linq;

    internal class RoutineUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler() => p =>
        {
            string routineId = string.Empty;

            p.ReadProperty(PropertyKey.RoutineId, ref routineId);

            string routineData = string.Empty;

            p.ReadProperty(PropertyKey.RoutineJson, ref routineData);

            // Parsing happens before the try block, so malformed routine JSON throws out of the
            // handler rather than being caught below.
            JObject routineJsonObject = JObject.Parse(routineData);
            string locationId = JsonUtil.GetString(routineJsonObject, "ownerId");
            string routineName = JsonUtil.GetString(routineJsonObject, "name");
            // The comparison is exact and case-sensitive. For example, "Enabled" gives true, while
            // "enabled" or "Disabled" give false.
            bool enable = JsonUtil.GetString(routineJsonObject, "status").Equals("Enabled");

            var result = new PropertyHandlerResult();

            result.DataType = DataType.Routine;

            try
            {
                // A null result covers both an id missing from the store and an item that is not a
                // Routine.
                var routine = Fsm.Instance.GetItem<IRoutine>(routineId) as Routine;

                if (routine == null)
                {
                    Logger.Error("routineId:" + routineId + " Not Cached Yet.");
                    result.InvokeType = InvokeType.NoInvoke;

                    return result;
                }

                // Only differences visible in Routine.ToString decide whether an Invoke is
                // reported.
                string before = routine.ToString();
                Logger.Info("before : " + before);

                routine.LocationId = locationId;
                routine.Name = routineName;
                routine.Enable = enable;
                routine.JsonData = routineData;

                string after = routine.ToString();
                Logger.Info("after : " + after);

                if (after != before)
                {
                    Logger.Info(string.Format("[Not Same] routineId:{0}, routineName:{1}, routineEnable:{2} : need to invoke eventHandler",
                        routineId, routine.Name, routine.Enable));
                    result.InvokeType = InvokeType.Invoke;
                }
                else
                {
                    // InvokeType is not set here and stays at the enum's default value.
                    Logger.Info(string.Format("[Same] routineId:{0}, routineName:{1}, routineEnable:{2} : Not Changed",
                        routineId, routine.Name, routine.Enable));
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception from the lookup or the field updates is reported with the same
                // not-cached message and yields NoInvoke.
                Logger.Error("routineId:" + routineId + " Not Cached Yet. " + e.Message);
                result.InvokeType = InvokeType.NoInvoke;

                return result;
            }
        };
    }
}
