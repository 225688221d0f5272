/*
 * Keeps the source devices in the inherited Data dictionary keyed by Id, and raises Found, Removed
 * or Updated events as entries change. Add and Delete change Data directly. Update hands the
 * property list to a handler chosen by service and list name and, unless the handler reports
 * NoInvoke, reports the device's current state from Fsm through the Updated event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class SourceData : DataBase<ISource>
    {
        public event EventHandler<SourceFoundArgs> Found;
        public event EventHandler<SourceRemovedArgs> Removed;
        public event EventHandler<SourceUpdatedArgs> Updated;

        public override void Add(in ISource newSource)
        {
            // Indexer assignment replaces an entry with the same Id instead of throwing, and Found
            // is still raised for the replacement.
            Data[newSource.Id] = newSource;
            Logger.Info($"new [ISource] Added to Data: {newSource}");
            Found?.Invoke(this, new SourceFoundArgs(in newSource));
        }

        public override void Delete(string id)
        {
            // An unknown id is logged as an error and raises no Removed event.
            if (Data.Remove(id) == false)
            {
                Logger.Error($"Source({id}) deletion failed");
                return;
            }

            Logger.Info($"Source[{id}] Has been Deleted");
            Removed?.Invoke(this, new SourceRemovedArgs(id));
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            var propertyListName = propertyList.GetName();
            var deviceId = string.Empty;

            // Without a Uid the list cannot be tied to a device, so the update is dropped before
            // any handler runs.
            if(propertyList.ReadProperty(SourcePropertyKey.Uid, ref deviceId) == false)
            {
                Logger.Info("read failed for device id. do nothing");
                return;
            }

            Logger.Info("serviceName:" + serviceName + ", propertyListName:" + propertyListName + ", deviceId:" + deviceId + " to be updated");
            var propertyHandler = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler();
            var handleResult = propertyHandler(propertyList);

            if(handleResult.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info("Nothing Changed - ");
                return;
            }

            var updateOne = new Dictionary<string, ISource>();
            // The reported item comes from Fsm.Instance, not from Data, so the event carries
            // whatever Fsm holds for this id after the handler ran.
            updateOne[deviceId] = Fsm.Instance.GetItem<ISource>(deviceId);

            InvokeUpdated(updateOne);
        }

        protected override void InvokeUpdated(in Dictionary<string, ISource> updatedDict)
        {
            if(Updated == null)
            {
                Logger.Info("SourceUpdated EH null!");
                return;
            }

            var updatedSourceCount = updatedDict.Count;
            if(updatedSourceCount <= 0)
            {
                Logger.Error("No source to invoke");
                return;
            }

            // Only the first entry of the dictionary is reported, even when it holds several.
            var start = updatedDict?.FirstOrDefault().Value;
            var source = start;
            var args = new SourceUpdatedArgs(source);

            Logger.Info($"Try to Invoke Updated Source for [{source}]");

            Updated?.Invoke(this, args);
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                var itemOne = item.Value;

                Logger.Info($"[Source-Device] Codeset:{itemOne.Id}, Name:{itemOne.Name}, SourceType:{itemOne.SourceType}, SoundOutput:{itemOne.SoundOutput}, PowerState:{itemOne.PowerState}, IconPath:{itemOne.IconPath}");
            }
        }
    }
}
