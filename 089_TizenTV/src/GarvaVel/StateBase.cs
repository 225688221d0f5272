/*
 * Default behaviour shared by every state, each method reaching the Fsm's DataManager through the
 * context field. Reads, Update, UpdateOnLocation and the clear methods forward to DataManager,
 * while device updates and location changes are ignored and requests fail unless a subclass
 * overrides them. GetName returns the runtime class name, which SetState compares and every log
 * line carries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ST_SERVICE = Tizen.TV.GarvaVel.ServiceNames;

namespace Tizen.TV.GarvaVel
{
    class StateBase : IState
    {
        /// <summary>
        /// The owning Fsm; states hold no data of their own and work through its DataManager.
        /// </summary>
        protected Fsm context;

        public StateBase(Fsm context)
        {
            this.context = context;
        }

        /// <summary>
        /// Fsm.SetState compares these names to skip EntryAction when the target equals the current
        /// state.
        /// </summary>
        public string GetName()
        {
            return GetType().Name;
        }

        public virtual void EntryAction()
        {
            Logger.Info($"[{GetName()}] do nothing");
        }

        public virtual void ExitAction()
        {
            Logger.Info($"[{GetName()}] do nothing");
        }

        public virtual List<T> GetItems<T>(string locationId = "", string roomId = "")
        {
            return context.DataManager.GetItems<T>(locationId, roomId);
        }
        
        public virtual List<T> GetItems<T>(DynamicData query)
        {
            return context.DataManager.GetItems<T>(query);
        }

        public virtual T GetItem<T>(string id)
        {
            return context.DataManager.GetItem<T>(id);
        }

        public virtual bool ContainsId<T>(string id)
        {
            return context.DataManager.ContainsId<T>(id);
        }

        public virtual async Task<PropertyList> RequestAsync(PropertyList propertyList, uint timeoutSec)
        {
            // Task.Run keeps the refusal asynchronous like a real request; callers learn of it
            // from PropertyKey.Result being false, not from an exception, and timeoutSec is not
            // used.
            return await Task.Run(() =>
            {
                Logger.Info($"[{GetName()}] Request Blocked for Current State. Treat as failed");
                var resultPropertyList = new PropertyList();
                resultPropertyList.PushProperty(PropertyKey.Result, false);
                return resultPropertyList;
            });
        }

        public virtual void Update(StDataParam dataParam)
        {
            Logger.Info($"[{GetName()}]");
            context.DataManager.Update(dataParam);
        }

        public virtual void UpdateOnLocation<T>(string locationId, in Dictionary<string, T> dict)
        {
            Logger.Info($"[{GetName()}]");
            context.DataManager.UpdateOnLocation(locationId, dict);
        }

        /// <summary>
        /// Default drop; only InitialState and ServiceAvailableState override it to store the
        /// update.
        /// </summary>
        public virtual void UpdateDevice(string serviceName, in PropertyList propertyList)
        {
            Logger.Info($"[{GetName()}] do nothing");
        }

        public virtual void ClearData()
        {
            Logger.Info($"[{GetName()}]");
            context.DataManager.ClearData();
        }

        public virtual void ClearDataByType(DataType dataType)
        {
            context.DataManager.ClearDataByType(dataType);
        }

        public virtual void ClearDataByQuery(DynamicData query)
        {
            context.DataManager.ClearDataByQuery(query);
        }

        public virtual void OnLocationAdded(AddedArgs<ILocation> args)
        {
            Logger.Info($"[{GetName()}] do nothing");
        }

        public virtual void OnLocationRemoved(RemovedArgs args)
        {
            Logger.Info($"[{GetName()}] do nothing");
        }


    }

}
