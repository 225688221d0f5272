/*
 * Supplies the default behaviour shared by every state, each of which holds the Fsm that owns it.
 * Reads and clears go straight to the Fsm's DataManager, discovery and per-location updates are
 * stored, and device and location notifications are ignored. Requests are refused with a Result of
 * false, and subclasses override only what their state handles differently.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Tizen.TV.Log;


namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// State Base
    /// </summary>
    internal class StateBase : IState
    {
        /// <summary>
        /// Fsm
        /// </summary>
        protected Fsm context;

        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="context">Fsm</param>
        public StateBase(Fsm context)
        {
            this.context = context;
        }

        /// <inheritdoc/>
        public string GetName()
        {
            // Returns the runtime class name, so each subclass reports its own name. Fsm.SetState
            // compares these names to detect a transition to the same state.
            return GetType().Name;
        }

        /// <inheritdoc/>
        public virtual void EntryAction()
        {
            Logger.Info("[" + GetName() + "] do nothing");
        }

        /// <inheritdoc/>
        public virtual void ExitAction()
        {
            Logger.Info("[" + GetName() + "] do nothing");
        }

        /// <inheritdoc/>
        public virtual List<T> GetItems<T>(string locationId = "", string roomId = "")
        {
            return context.DataManager.GetItems<T>(locationId, roomId);
        }

        /// <inheritdoc/>
        public virtual List<T> GetItems<T>(DynamicData query)
        {
            return context.DataManager.GetItems<T>(query);
        }

        /// <inheritdoc/>
        public virtual T GetItem<T>(string id)
        {
            return context.DataManager.GetItem<T>(id);
        }

        /// <inheritdoc/>
        public virtual bool ContainsId<T>(string id)
        {
            return context.DataManager.ContainsId<T>(id);
        }

        /// <inheritdoc/>
        public virtual async Task<PropertyList> RequestAsync(PropertyList propertyList, uint timeoutSec)
        {
            // Task.Run returns the refusal as a completed task rather than an exception, so
            // callers check the Result property just as they would for a real reply.
            return await Task.Run(() =>
            {
                Logger.Info("[" + GetName() + "] Request Blocked for Current State. Treat as failed");

                var abnormalResultPropertyList = new PropertyList();
                abnormalResultPropertyList.PushProperty(PropertyKey.Result, false);
                return abnormalResultPropertyList;
            });
        }

        /// <inheritdoc/>
        public virtual void Update(StDataParam dataParam)
        {
            Logger.Info("[" + GetName() + "]");
            context.DataManager.Update(dataParam);
        }

        /// <inheritdoc/>
        public virtual void UpdateOnLocation<T>(string locationId, in Dictionary<string, T> dict)
        {
            Logger.Info("[" + GetName() + "]");
            context.DataManager.UpdateOnLocation<T>(locationId, dict);
        }

        /// <inheritdoc/>
        public virtual void UpdateDevice(string serviceName, in PropertyList propertyList)
        {
            // InitialState and ServiceAvailableState override this to store the update; the other
            // states drop it.
            Logger.Info("[" + GetName() + "] do nothing");
        }

        /// <inheritdoc/>
        public virtual void ClearData()
        {
            Logger.Info("[" + GetName() + "]");
            // Fsm.Deinit reaches this through the current state, so the whole cache is cleared
            // whichever state is active.
            context.DataManager.ClearData();
        }

        /// <inheritdoc/>
        public virtual void ClearDataByType(DataType dataType)
        {
            context.DataManager.ClearDataByType(dataType);
        }

        /// <inheritdoc/>
        public virtual void ClearDataByQuery(DynamicData query)
        {
            context.DataManager.ClearDataByQuery(query);
        }

        /// <inheritdoc/>
        public virtual void OnLocationAdded(AddedArgs<ILocation> args)
        {
            Logger.Info("[" + GetName() + "] do nothing");
        }

        /// <inheritdoc/>
        public virtual void OnLocationRemoved(RemovedArgs args)
        {
            Logger.Info("[" + GetName() + "] do nothing");
        }
    }
}
