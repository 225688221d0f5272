/*
 * Keeps sources keyed by registered device id and announces them through Found, Removed and
 * Updated events. Add and Delete change Data directly and raise their event for that one source.
 * Update reads the device id from a property list and lets the factory-supplied handler apply it;
 * only on a reported change does it send the source from Fsm through InvokeUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    //Dictionary<K,V> = K: registered deviceId, V: source
    internal class SourceData : DataBase<ISource>
    {
        public event EventHandler<SourceFoundArgs> Found;
        public event EventHandler<SourceRemovedArgs> Removed;
        public event EventHandler<SourceUpdatedArgs> Updated;

        public override void Add(in ISource newSource)
        {
            // The indexer replaces any source already stored under the same id, and Found is
            // raised in either case.
            Data[newSource.Id] = newSource;
            Logger.Info(string.Format("new [ISource] Added to Data: {0}", newSource));

            Found?.Invoke(this, new SourceFoundArgs(in newSource));
        }

        public override void Delete(string id)
        {
            // A missing id logs an error and raises no Removed event.
            if (false == Data.Remove(id))
            {
                Logger.Error("Source(" + id + ") deletion failed");
                return;
            }

            Logger.Info("Source[" + id + "] Has been Deleted");
            Removed?.Invoke(this, new SourceRemovedArgs(id));
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();
            string deviceId = string.Empty;

            if (false == propertyList.ReadProperty(SourcePropertyKey.Uid, ref deviceId))
            {
                Logger.Info("read failed for device id. do nothing");
                return;
            }

            Logger.Info("serviceName:" + serviceName + ", propertyListName:" + propertyListName + ", deviceId:" + deviceId + " to be updated");

            PropertyHandlerResult result = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler().Invoke(propertyList);

            if (result.InvokeType == InvokeType.None)
            {
                Logger.Info("Nothing Changed - ");
                return;
            }

            // The dictionary holds just this device id, with the value Fsm.Instance.GetItem
            // returns after the handler ran.
            var target = new Dictionary<string, ISource>
            {
                [deviceId] = Fsm.Instance.GetItem<ISource>(deviceId)
            };

            InvokeUpdated(target);
        }

        protected override void InvokeUpdated(in Dictionary<string, ISource> updatedDict)
        {
            // With no subscribers nothing is built, and an empty dictionary is logged as an error.
            // Otherwise only the first entry's source goes into the args, so extra entries are not
            // reported.
            if (Updated == null)
            {
                Logger.Info("SourceUpdated EH null!");
                return;
            }
            if (updatedDict.Count <= 0)
            {
                Logger.Error("No source to invoke");
                return;
            }
            ISource item = updatedDict?.FirstOrDefault().Value;
            var args = new SourceUpdatedArgs(in item);

            Logger.Info(string.Format("Try to Invoke Updated Source for [{0}]", item));
            Updated?.Invoke(this, args);
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                ISource source = item.Value;
                // The Codeset label prints the source's Id.
                Logger.Info(string.Format("[Source-Device] Codeset:{0}, Name:{1}, SourceType:{2}, SoundOutput:{3}, PowerState:{4}, IconPath:{5}",
                    source.Id, source.Name, source.SourceType, source.SoundOutput, source.PowerState, source.IconPath));
            }
        }
    }
}
