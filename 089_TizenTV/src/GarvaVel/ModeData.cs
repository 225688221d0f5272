/*
 * Keeps the cached mode entries and reports changes through the Added, Updated and Removed events.
 * During a bulk diff, Validate drops added and updated modes whose location is empty or unknown to
 * Fsm. Removed modes pass through that diff unfiltered. Modes can also be added or deleted one at
 * a time, each raising its own event. A property-list Update handles a single mode change through
 * a handler and raises Updated with the item Fsm returns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class ModeData : DataBase<IMode>
    {
        public event EventHandler<ModeAddedArgs> Added;
        public event EventHandler<ModeUpdatedArgs> Updated;
        public event EventHandler<ModeRemovedArgs> Removed;

        protected override void Validate(ref CompareResult<IMode> result)
        {
            // RemovedDict is not validated, so removals are applied whatever location they name.
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);
        }

        protected override void InvokeAdded(in Dictionary<string, IMode> addedDict)
        {
            var argument = new ModeAddedArgs(addedDict?.Values?.ToList());
            Added?.Invoke(this, argument);
        }

        protected override void InvokeRemoved(in Dictionary<string, IMode> removedDict)
        {
            var argument = new ModeRemovedArgs(removedDict?.Keys?.ToList());
            Removed?.Invoke(this, argument);
        }

        protected override void InvokeUpdated(in Dictionary<string, IMode> updatedDict)
        {
            var argument = new ModeUpdatedArgs(updatedDict?.Values?.ToList());
            Updated?.Invoke(this, argument);
        }

        /// <summary>
        /// Inserts a new mode and raises Added for it alone; when the id already exists the stored
        /// mode is overwritten and no event is raised.
        /// </summary>
        public override void Add(in IMode newMode)
        {
            if (Data.TryAdd(newMode.Id, newMode))
            {
                Logger.Info($"[Mode] Added to Data, Try to invoke Added: {newMode}");
                ModeAddedArgs argument = new ModeAddedArgs(new List<IMode>() { newMode });
                Added?.Invoke(this, argument);
            }
            else
            {
                Logger.Info($"[Mode] already exist. update mode {newMode}");
                Data[newMode.Id] = newMode;
            }
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();

            string modeId = string.Empty;
            // The mode id is read from the SceneId property; if it cannot be read the call returns
            // with no handler run and no event.
            if (false == propertyList.ReadProperty(PropertyKey.SceneId, ref modeId))
            {
                Logger.Info($"read failed for mode id. do nothing");
                return;
            }

            Logger.Info("serviceName:" + serviceName +
                ", propertyListName:" + propertyListName + ", modeId:" + modeId + " to be updated");

            IPropertyListHandler handler = PropertyListHandlerFactory.Create(
                                                    serviceName, propertyListName);

            PropertyHandlerResult propertyHandlerResult = handler.Handler().Invoke(propertyList);

            if (propertyHandlerResult.InvokeType == InvokeType.Skip)
            {
                Logger.Info("Nothing Changed - ");
                return;
            }

            Dictionary<string, IMode> updatedDict = new Dictionary<string, IMode>();
            // Data is not written here; Updated carries whatever item Fsm returns for the id.
            updatedDict[modeId] = Fsm.Instance.GetItem<IMode>(modeId);
            Logger.Info("Try to Invoke Updated for [" + modeId + "]");
            InvokeUpdated(in updatedDict); //to be printed in handler log
        }

        /// <summary>
        /// Raises Removed with the single id only when removal succeeds; an id that is not present
        /// is logged as an error with no event, and any exception is caught and logged.
        /// </summary>
        public override void Delete(string id)
        {
            try
            {
                if (false == Data.Remove(id))
                {
                    Logger.Error("Mode [" + id + "] data deletion failed!");
                    return;
                }

                Logger.Info("[Mode][" + id + "] deleted, Try to invoke Removed");

                ModeRemovedArgs argument = new ModeRemovedArgs(new List<string>() { id });
                Removed?.Invoke(this, argument);
            }
            catch (Exception e)
            {
                Logger.Error("Mode [" + id + "] not found to delete. " + e.Message);
            }
        }

        public override void PrintAll()
        {
            foreach (KeyValuePair<string, IMode> item in Data)
            {
                IMode mode = item.Value;
                // Fallback text tagged with the current time, kept when the mode JSON cannot be
                // parsed or lacks a meta object; the bare catch turns any such failure into an
                // error log.
                string iconStr = string.Format("NEED_TO_QUERY_CLOUD-{0:yyyy:HH:mm:ss}", DateTime.Now);
                try
                {
                    var modeRoot = JObject.Parse(mode.JsonData);
                    iconStr = modeRoot["meta"].Value<string>("icon");
                }
                catch
                {
                    Logger.Error("No icon member in mode json !!!, need to query Cloud Team");
                }

                Logger.Info(
                    $"[Mode] Id:{mode.Id}, Type:{mode.Type}, LocationId:{mode.LocationId}, Name:{mode.Name}, icon:{iconStr}");
            }
        }

        /// <summary>
        /// Replaces dict through the ref parameter with a new dictionary of modes whose LocationId
        /// is non-empty and known to Fsm. Example: three added modes with locations L1 (known),
        /// empty, and L9 (unknown) leave one entry and log preCount:3 -&gt; postCount:1.
        /// </summary>
        private void Validate(ref Dictionary<string, IMode> dict)
        {
            int preCount = dict.Count;

            dict = dict?.Where(item => !(string.IsNullOrEmpty(item.Value.LocationId)))
                         .Where(item =>
                         {
                             if (Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId))
                             {
                                 return true;
                             }
                             Logger.Info($"LocationId Not Found in Data. filtered mode: {item.Value}");
                             return false;
                         })
                         .ToDictionary(item => item.Key, item => item.Value);

            int postCount = dict.Count;

            // The log line is written only when something was filtered out.
            if (preCount != postCount)
            {
                Logger.Info($"preCount:{preCount} -> postCount:{postCount} : Data has been Validated");
            }
            return;
        }
    }
}
