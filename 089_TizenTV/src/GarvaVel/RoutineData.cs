/*
 * Keeps routines keyed by routine id and reports changes through Added, Updated and Removed
 * events. Add and Delete change Data directly and raise an event naming the single routine. Update
 * reads the routine id from a property list, runs the handler PropertyListHandlerFactory supplies
 * for the service and list name, and raises Updated only when that handler reports a change.
 * Validate filters added and updated routines by location, as RoomData does for rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    //Dictionary<K, V> K: routine id, V: Routine object
    internal class RoutineData : DataBase<IRoutine>
    {
        public event EventHandler<RoutineAddedArgs> Added;
        public event EventHandler<RoutineUpdatedArgs> Updated;
        public event EventHandler<RoutineRemovedArgs> Removed;

        protected override void Validate(ref CompareResult<IRoutine> result)
        {
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);
        }
        /// <summary>
        /// A null dictionary produces a null list in the event args; Removed carries only ids,
        /// taken from the keys.
        /// </summary>
        protected override void InvokeAdded(in Dictionary<string, IRoutine> addedDict)
        {
            List<IRoutine> added = addedDict?.Values?.ToList();
            var args = new RoutineAddedArgs(added);
            Added?.Invoke(this, args);
        }
        protected override void InvokeRemoved(in Dictionary<string, IRoutine> removedDict)
        {
            List<string> removed = removedDict?.Keys?.ToList();
            var args = new RoutineRemovedArgs(removed);
            Removed?.Invoke(this, args);
        }
        protected override void InvokeUpdated(in Dictionary<string, IRoutine> updatedDict)
        {
            List<IRoutine> updated = updatedDict?.Values?.ToList();
            var args = new RoutineUpdatedArgs(updated);
            Updated?.Invoke(this, args);
        }

        /// <summary>
        /// A new id is stored and raises Added; an id already present has its routine replaced in
        /// Data without any event.
        /// </summary>
        public override void Add(in IRoutine newRoutine)
        {
            if (Data.TryAdd(newRoutine.Id, newRoutine))
            {
                Logger.Info(string.Format("[Routine] Added to Data, Try to invoke Added: {0}", newRoutine));

                var args = new RoutineAddedArgs(new List<IRoutine> { newRoutine });
                Added?.Invoke(this, args);
            }
            else
            {
                Logger.Info(string.Format("[Routine] already exist. update routine {0}", newRoutine));
                Data[newRoutine.Id] = newRoutine;
            }
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();
            string routineId = string.Empty;

            // Without a routine id there is nothing to key the update on, so the property list is
            // not handed to any handler.
            if (false == propertyList.ReadProperty(PropertyKey.RoutineId, ref routineId))
            {
                Logger.Info("read failed for routine id. do nothing");
                return;
            }

            Logger.Info("serviceName:" + serviceName + ", propertyListName:" + propertyListName + ", routineId:" + routineId + " to be updated");

            // The handler is chosen by service name and property list name; its InvokeType tells
            // whether anything changed.
            PropertyHandlerResult result = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler().Invoke(propertyList);

            if (result.InvokeType == InvokeType.None)
            {
                Logger.Info("Nothing Changed - ");
                return;
            }

            // The routine sent out is whatever Fsm.Instance.GetItem returns for the id after the
            // handler has run, not a value read from this class's Data.
            var target = new Dictionary<string, IRoutine>
            {
                [routineId] = Fsm.Instance.GetItem<IRoutine>(routineId)
            };

            Logger.Info("Try to Invoke Updated for [" + routineId + "]");
            InvokeUpdated(target);
        }

        public override void Delete(string id)
        {
            try
            {
                // An id that is not present makes Remove return false, which logs an error and
                // raises no event.
                if (Data.Remove(id) == false)
                {
                    Logger.Error("Routine [" + id + "] data deletion failed!");
                    return;
                }

                Logger.Info("[Routine][" + id + "] deleted, Try to invoke Removed");

                var args = new RoutineRemovedArgs(new List<string>() { id });
                Removed?.Invoke(this, args);
            }
            catch(Exception ex)
            {
                // The try also wraps the Removed invocation, so an exception thrown by a
                // subscriber is caught and logged here as well.
                Logger.Error("Routine [" + id + "] not found to delete. " + ex.Message);
            }
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                IRoutine routine = item.Value;
                Logger.Info(string.Format("[Routine] Id:{0}, Type:{1}, LocationId:{2}, Name:{3}, Enable:{4}",
                    routine.Id, routine.Type, routine.LocationId, routine.Name, routine.Enable));
            }
        }

        private void Validate(ref Dictionary<string, IRoutine> dict)
        {
            // Routines with an empty LocationId, or a LocationId that Fsm does not contain, are
            // removed. The reassigned dictionary replaces the field passed by ref, and a count
            // change such as 4 -> 3 is logged.
            int preCount = dict.Count;

            dict = dict?.Where(item => item.Value.LocationId != string.Empty)?
                    .Where(item =>
                    {
                        if (Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId))
                        {
                            return true;
                        }
                        else
                        {
                            Logger.Info(string.Format("LocationId Not Found in Data. filtered routine: {0}", item.Value));
                            return false;
                        }
                    })?.ToDictionary(item => item.Key, item => item.Value);

            int postCount = dict.Count;
            if (preCount != postCount)
            {
                Logger.Info(string.Format("preCount:{0} -> postCount:{1} : Data has been Validated", preCount, postCount));
            }
        }
    }
}
