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
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Class to manage mode data
    /// </summary>
    internal class ModeData : DataBase<IMode>
    {
        /// <summary>
        /// Event when modes are added.
        /// </summary>
        public event EventHandler<ModeAddedArgs> Added;

        /// <summary>
        /// Event when modes are updated.
        /// </summary>
        public event EventHandler<ModeUpdatedArgs> Updated;

        /// <summary>
        /// Event when modes are removed.
        /// </summary>
        public event EventHandler<ModeRemovedArgs> Removed;

        /// <summary>
        /// Filters only the added and updated sets; removed entries pass through unchanged. Each
        /// field is passed by ref so the private overload can replace it with a new filtered
        /// dictionary.
        /// </summary>
        protected override void Validate(ref CompareResult<IMode> result)
        {
            Validate(ref result.AddedDict);
            Validate(ref result.UpdatedDict);
        }

        protected override void InvokeAdded(in Dictionary<string, IMode> addedDict)
        {
            // Because of ?., a null dictionary gives the event a null list rather than an empty
            // one. With no subscribers, nothing is raised.
            var args = new ModeAddedArgs(addedDict?.Values.ToList());
            Added?.Invoke(this, args);
        }

        protected override void InvokeRemoved(in Dictionary<string, IMode> removedDict)
        {
            // Removal events carry only the keys (mode ids), not the mode objects.
            var args = new ModeRemovedArgs(removedDict?.Keys.ToList());
            Removed?.Invoke(this, args);
        }

        protected override void InvokeUpdated(in Dictionary<string, IMode> updatedDict)
        {
            var args = new ModeUpdatedArgs(updatedDict?.Values.ToList());
            Updated?.Invoke(this, args);
        }

        /// <summary>
        /// Raises Added with a one-item list only when the id is new. An existing id is overwritten
        /// silently, and no Added or Updated event is raised for it.
        /// </summary>
        public override void Add(in IMode newMode)
        {
            if(Data.TryAdd(newMode.Id, newMode))
            {
                Logger.Info($"[Mode] Added to Data, Try to invoke Added: {newMode}");
                var args = new ModeAddedArgs(new List<IMode>() { newMode });
                Added?.Invoke(this, args);
            }
            else
            {
                Logger.Info($"[Mode] already exist. update mode {newMode}"); // expected not to be reached
                Data[newMode.Id] = newMode;
            }
        }

        /// <summary>
        /// The mode id comes from the SceneId property, and a failed read ends the call. The
        /// handler is picked by service name and property-list name, and its InvokeType decides
        /// whether listeners are told.
        /// </summary>
        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();
            string modeId = string.Empty;
            if (!propertyList.ReadProperty(PropertyKey.SceneId, ref modeId))
            {
                Logger.Info($"read failed for mode id. do nothing");
                return;
            }
            Logger.Info("serviceName:" + serviceName + ", propertyListName:" + propertyListName + ", modeId:" + modeId + " to be updated");

            var handlerMethod = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler();
            var result = handlerMethod(propertyList);

            if (result.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info($"Nothing Changed - ");
                return;
            }
            else
            {
                Dictionary<string, IMode> dirtyDict = new Dictionary<string, IMode>();
                // The reported mode is taken from Fsm.Instance, not from Data. The call goes
                // straight to InvokeUpdated, so the LocationId filter in Validate is not applied.
                dirtyDict[modeId] = Fsm.Instance.GetItem<IMode>(modeId);
                Logger.Info("Try to Invoke Updated for [" + modeId + "]");
                InvokeUpdated(dirtyDict);
            }
        }

        /// <summary>
        /// A missing id is logged as an error and raises no event. The catch also logs exceptions
        /// thrown by Removed subscribers, under the same not-found message.
        /// </summary>
        public override void Delete(string id)
        {
            try
            {
                if(Data.Remove(id) == false)
                {
                    Logger.Error("Mode [" + id + "] data deletion failed!");
                    return;
                }
                Logger.Info("[Mode][" + id + "] deleted, Try to invoke Removed");
                var args = new ModeRemovedArgs(new List<string>() { id });
                Removed?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                Logger.Error("Mode [" + id + "] not found to delete. " + ex.Message);
            }
        }

        public override void PrintAll()
        {
            foreach (var pair in Data)
            {
                var mode = pair.Value;
                // Placeholder used when the icon can't be read. It embeds the current time.
                string icon = String.Format("NEED_TO_QUERY_CLOUD-{0:yyyy:HH:mm:ss}", DateTime.Now);
                try
                {
                    // Invalid JSON or a missing meta object throws here and falls into the catch,
                    // which leaves the placeholder.
                    var modeJson = JObject.Parse(mode.JsonData);
                    icon = modeJson["meta"].Value<string>("icon");
                }
                catch
                {
                    Logger.Error("No icon member in mode json !!!, need to query Cloud Team");
                }
                Logger.Info($"[Mode] Id:{mode.Id}, Type:{mode.Type}, LocationId:{mode.LocationId}, Name:{mode.Name}, icon:{icon}");
            }
        }

        /// <summary>
        /// Keeps entries whose LocationId is neither null nor empty and is known to Fsm.Instance.
        /// Example: three modes, one with an empty LocationId and one naming an unknown location,
        /// leave one entry and log preCount:3 -&gt; postCount:1.
        /// </summary>
        private void Validate(ref Dictionary<string, IMode> dict)
        {
            var validated = dict.Where((item) => string.IsNullOrEmpty(item.Value.LocationId) == false). /* not empty string */
                                 Where((item) => {
                                     bool ret = Fsm.Instance.ContainsId<ILocation>(item.Value.LocationId);
                                     if (ret == false)
                                     {
                                         Logger.Info($"LocationId Not Found in Data. filtered mode: {item.Value}");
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
            // Only the caller's reference changes; the original dictionary object is left as it
            // was.
            dict = validated;
        }
    }
}
