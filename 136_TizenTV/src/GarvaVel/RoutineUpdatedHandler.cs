/*
 * Builds a callback that applies a routine update from a property list to the routine cached in
 * Fsm. The callback also tells the caller whether listeners need notifying. It reads the routine
 * id and JSON and takes the owner, name and status from the JSON. It then compares the routine's
 * ToString output before and after overwriting those fields. The result is always tagged
 * DataType.Routine, and InvokeType becomes Invoke only when that string changes. When the routine
 * is not cached or the lookup throws, InvokeType is NoInvoke.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Tizen.TV.GarvaVel
{
    internal class RoutineUpdatedHandler : IPropertyListHandler
    {
        /// <summary>
        /// Supplies the function to the <see cref="SdkCoreProxy"/>, so that the function can be invoked through <see cref="SdkCoreProxy"/> and update the cached routine
        /// </summary>
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return (PropertyList p) => {
                string routineId = string.Empty;
                p.ReadProperty(PropertyKey.RoutineId, ref routineId);

                string routineJson = string.Empty;
                p.ReadProperty(PropertyKey.RoutineJson, ref routineJson);
                // Parsing sits outside the try block, so malformed JSON throws out of the callback
                // instead of yielding NoInvoke.
                JObject json = JObject.Parse(routineJson);
                var routineLocationId = JsonUtil.GetString(json, "ownerId");
                var routineName = JsonUtil.GetString(json, "name");
                // The match is ordinal and case-sensitive: "Enabled" gives true, while "Disabled"
                // or "enabled" gives false.
                var routineEnable = JsonUtil.GetString(json, "status").Equals("Enabled");

                var returnValue = new PropertyHandlerResult();
                returnValue.DataType = DataType.Routine;
                try
                {
                    var item = Fsm.Instance.GetItem<IRoutine>(routineId);
                    if (item is Routine routine)
                    {
                        // This snapshot is taken before any field changes, and it is the sole
                        // basis for change detection below.
                        var info = routine.ToString();
                        Logger.Info("before : " + info);
                        routine.LocationId = routineLocationId;
                        routine.Name = routineName;
                        routine.Enable = routineEnable;
                        routine.JsonData = routineJson;
                        var newInfo = routine.ToString();
                        Logger.Info("after : " + newInfo);
                        // Change is detected only through differences in ToString output.
                        if (newInfo != info)
                        {
                            Logger.Info(String.Format("[Not Same] routineId:{0}, routineName:{1}, routineEnable:{2} : need to invoke eventHandler", routineId, routine.Name, routine.Enable));
                            returnValue.InvokeType = InvokeType.Invoke;
                        }
                        else
                        {
                            // InvokeType is not assigned here, so the result keeps its default
                            // value.
                            Logger.Info(String.Format("[Same] routineId:{0}, routineName:{1}, routineEnable:{2} : Not Changed", routineId, routine.Name, routine.Enable));
                        }

                        return returnValue;
                    }
                    else
                    {
                        // Reached when no item exists for the id or the item is not a concrete
                        // Routine.
                        Logger.Error("routineId:" + routineId + " Not Cached Yet.");
                        returnValue.InvokeType = InvokeType.NoInvoke;
                        return returnValue;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("routineId:" + routineId + " Not Cached Yet. " + e.Message);
                    returnValue.InvokeType = InvokeType.NoInvoke;
                    return returnValue;
                }
            };
        }
    }
}
