/*
 * Keeps routines in the inherited Data dictionary, keyed by routine id, and reports changes
 * through the Added, Updated and Removed events. The DataBase overrides filter comparison results
 * down to routines tied to a known location and turn dictionaries into event arguments. Add and
 * Delete change one entry and raise their own event. Update passes a property list to a handler
 * from PropertyListHandlerFactory and reports the routine as Fsm.Instance returns it. PrintAll
 * only logs each entry.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Class to manage routine data
    /// </summary>
    internal class RoutineData : DataBase<IRoutine>
    {
        /// <summary>
        /// Event when routines are added.
        /// </summary>
        public event EventHandler<RoutineAddedArgs> Added;

        /// <summary>
        /// Event when routines are updated.
        /// </summary>
        public event EventHandler<RoutineUpdatedArgs> Updated;

        /// <summary>
        /// Event when routines are removed.
        /// </summary>
        public event EventHandler<RoutineRemovedArgs> Removed;

        /// <summary>
        /// The removed set is not filtered. The added and updated dictionaries are passed by ref so
        /// each can be replaced by its filtered copy.
        /// </summary>
        protected override void Validate(ref CompareResult<IRoutine> result)
        {
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);
        }

        protected override void InvokeAdded(in Dictionary<string, IRoutine> addedDict)
        {
            // A null dictionary becomes a null list in the event arguments, not an empty one.
            var args = new RoutineAddedArgs(addedDict?.Values.ToList());
            Added?.Invoke(this, args);
        }

        protected override void InvokeRemoved(in Dictionary<string, IRoutine> removedDict)
        {
            // Subscribers receive routine ids only, taken from the dictionary keys.
            var args = new RoutineRemovedArgs(removedDict?.Keys.ToList());
            Removed?.Invoke(this, args);
        }

        protected override void InvokeUpdated(in Dictionary<string, IRoutine> updatedDict)
        {
            var args = new RoutineUpdatedArgs(updatedDict?.Values.ToList());
            Updated?.Invoke(this, args);
        }

        /// <summary>
        /// Added fires only on the first insert of an id. A repeated id replaces the stored routine
        /// and raises no event at all.
        /// </summary>
        public override void Add(in IRoutine newRoutine)
        {
            if (Data.TryAdd(newRoutine.Id, newRoutine))
            {
                Logger.Info($"[Routine] Added to Data, Try to invoke Added: {newRoutine}");
                var args = new RoutineAddedArgs(new List<IRoutine>() { newRoutine });
                Added?.Invoke(this, args);
            }
            else
            {
                Logger.Info($"[Routine] already exist. update routine {newRoutine}"); // expected not to be reached
                Data[newRoutine.Id] = newRoutine;
            }
        }

        /// <summary>
        /// The routine id is read from the RoutineId property, and nothing happens if that read
        /// fails. A NoInvoke result from the handler also stops before any event is raised.
        /// </summary>
        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();
            string routineId = string.Empty;
            if (!propertyList.ReadProperty(PropertyKey.RoutineId, ref routineId))
            {
                Logger.Info($"read failed for routine id. do nothing");
                return;
            }
            Logger.Info("serviceName:" + serviceName + ", propertyListName:" + propertyListName + ", routineId:" + routineId + " to be updated");

            var handlerMethod = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler();
            var result = handlerMethod(propertyList);

            if (result.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info($"Nothing Changed - ");
                return;
            }
            else
            {
                Dictionary<string, IRoutine> dirtyDict = new Dictionary<string, IRoutine>();
                // The routine is looked up in Fsm.Instance, not in Data. Calling InvokeUpdated
                // directly skips the location check in Validate.
                dirtyDict[routineId] = Fsm.Instance.GetItem<IRoutine>(routineId);
                Logger.Info("Try to Invoke Updated for [" + routineId + "]");
                InvokeUpdated(dirtyDict);
            }
        }

        /// <summary>
        /// Raises Removed only when Remove reports success. Any exception, including one from a
        /// Removed subscriber, is caught and logged as not found.
        /// </summary>
        public override void Delete(string id)
        {
            try
            {
                if (Data.Remove(id) == false)
                {
                    Logger.Error("Routine [" + id + "] data deletion failed!");
                    return;
                }
                Logger.Info("[Routine][" + id + "] deleted, Try to invoke Removed");
                var args = new RoutineRemovedArgs(new List<string>() { id });
                Removed?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                Logger.Error("Routine [" + id + "] not found to delete. " + ex.Message);
            }
        }

        public override void PrintAll()
        {
            foreach (var pair in Data)
            {
                var routine = pair.Value;
                // Logs stored fields directly; no JSON is parsed, unlike the mode listing.
                Logger.Info($"[Routine] Id:{routine.Id}, Type:{routine.Type}, LocationId:{routine.LocationId}, Name:{routine.Name}, Enable:{routine.Enable}");
            }
        }

        /// <summary>
        /// An entry survives if its LocationId is not the empty string and Fsm.Instance knows it as
        /// an ILocation. Only the exact empty string is dropped by the first step, so a null
        /// LocationId goes on to the ContainsId check. Example: five routines with two unknown
        /// locations log preCount:5 -&gt; postCount:3.
        /// </summary>
        private void Validate(ref Dictionary<string, IRoutine> dict)
        {
            var validated = dict.Where((item) => item.Value.LocationId != string.Empty). /* not empty string */
                                 Where((item) => {
                                     bool ret = Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId);
                                     if(ret == false)
                                     {
                                         Logger.Info($"LocationId Not Found in Data. filtered routine: {item.Value}");
                                     } 
                                     return ret;
                                 }). /* found in LocationId */
                                 ToDictionary(item => item.Key, item => item.Value);
            int preCount = dict.Count;
            int postCount = validated.Count;
            if(preCount != postCount)
            {
                Logger.Info($"preCount:{preCount} -> postCount:{postCount} : Data has been Validated");
            }
            // Swaps the caller's field to the filtered copy; the input dictionary is not modified.
            dict = validated;
        }
    }
}
