/*
 * Holds IR device entries keyed by codeset and reports changes to listeners, but only for entries
 * that are registered Ir objects. Add, Update and Delete all check Registered before raising
 * Added, Updated or Removed, so devices that were not registered change silently. When a change
 * set removes devices, manually detected entries are kept. ClearByQuery bulk-removes entries by
 * detection type and raises no events.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class IrData : DataBase<IIr>
    {
        public event EventHandler<IrDeviceAddedArgs> Added;
        public event EventHandler<IrDeviceRemovedArgs> Removed;
        public event EventHandler<IrDeviceUpdatedArgs> Updated;
        
        /// <summary>
        /// Only queries keyed on DetectionType are accepted. Any other key throws
        /// NotSupportedException, so callers must be ready to handle it.
        /// </summary>
        public override void ClearByQuery(DynamicData query)
        {
            Logger.Info($"type: {query.Type}, key: {query.Key}");

            if (query.Key == DynamicDataKey.DetectionType)
            {
                ClearbyDetectionType(query);
            }
            else
            {
                throw new NotSupportedException($"not supported key for query clear");
            }
        }

        protected override void ApplyRemoved(in Dictionary<string, IIr> removedDict)
        {
            foreach (var item in removedDict)
            {
                var codeset = item.Key;
                var ir = item.Value;

                // Manually detected IR entries survive removals that come from change sets. Only
                // other detection types are dropped from Data.
                if (ir.DetectionType == IrDetectionType.Manual)
                {
                    continue;
                }

                Data.Remove(codeset);
                Logger.Info($"IrData removed. id: {codeset}, name: {ir}");
            }
        }

        public override void Add(in IIr newIr)
        {
            Logger.Info($"[IIr] to be added: {newIr}");
            // As in FavoriteData, an existing codeset is overwritten without raising any event.
            if (Data.TryAdd(newIr.Codeset, newIr))
            {
                Logger.Info($"new [IIr] Added to Data: {newIr}");
                // register ir datum saved by app can be synced to cloud, so invoke only it.
                if ((newIr as Ir)?.Registered == true)
                {
                    Logger.Info("new [IIr][" + newIr.Codeset + "] Added(Registered). Try to Invoke Added");
                    var args = new IrDeviceAddedArgs(newIr);
                    Added?.Invoke(this, args);
                }
            }
            else
            {
                Logger.Info($"[IIr] already exist. update device {newIr}");
                Data[newIr.Codeset] = newIr;
            }
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            var listName = propertyList.GetName();
            string codeset = string.Empty;

            // Without a readable codeset there is nothing to look up, so the update stops before
            // any handler runs.
            if (propertyList.ReadProperty(IrPropertyKey.Codeset, ref codeset) == false)
            {
                Logger.Info($"read failed for codeset. do nothing");
                return;
            }

            Logger.Info($"serviceName:{serviceName}, propertyListName:{listName}, codeset:{codeset} to be updated");

            // The handler is chosen by service name and property-list name. The operation it
            // returns applies the change and reports through InvokeType whether listeners should
            // be told.
            var propertyListHandler = PropertyListHandlerFactory.Create(serviceName, listName);
            var operation = propertyListHandler.Handler();
            var result = operation(propertyList);

            if (result.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info("[Ir][" + codeset + "] Nothing Changed - ");
                return;
            }

            // The item is read back through the shared DataManager after the operation has run, so
            // the Updated event carries the item's current state.
            var ir = Fsm.Instance.DataManager.GetItem<IIr>(codeset);

            if ((ir as Ir)?.Registered == true)
            {
                Logger.Info("[IR][" + codeset + "] try to invoke Updated");
                Updated?.Invoke(this, new IrDeviceUpdatedArgs(ir));
            }
        }

        public override void Delete(string id)
        {
            try
            {
                // The item is read before Data.Remove. Its Registered flag then decides afterwards
                // whether Removed is raised.
                var ir = Fsm.Instance.DataManager.GetItem<IIr>(id);

                if (Data.Remove(id))
                {
                    Logger.Info("IR [" + id + "] Has been Deleted");
                    PrintAll();
                }
                else
                {
                    Logger.Error("IR [" + id + "] data deletion failed!");
                    return;
                }

                // A failed removal returns early, so Removed can only follow a successful removal
                // of a registered Ir.
                if ((ir as Ir)?.Registered == true)
                {
                    Logger.Info("[Ir][" + ir.Codeset + "] Try to invoke Removed");
                    var args = new IrDeviceRemovedArgs(id);
                    Removed?.Invoke(this, args);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Ir device [" + id + "] not found to delete. " + e.Message);
            }
        }

        public override void PrintAll()
        {
            foreach (var item in Data)
            {
                IIr ir = item.Value;
                Logger.Info(
                    $"[IR-Device] Codeset:{ir.Codeset}, Name:{ir.Name}, DeviceType:{ir.DeviceType}, " +
                    $"Visible:{ir.Visible}, ControlState:{ir.ControlState}, " +
                    $"Index:{(ir as Ir)?.Index}, DetectionType: {(ir as Ir)?.DetectionType}, " +
                    $"Registered:{(ir as Ir)?.Registered}"
                );
            }
        }

        /// <summary>
        /// The query is dynamic, so DetectionType is resolved at run time. Matching keys are first
        /// copied to a list, so Data is not modified while the Where query is still enumerating it.
        /// </summary>
        private void ClearbyDetectionType(dynamic query)
        {
            Logger.Info(string.Format("clear DetectionType : {0}", query.DetectionType));

            var tobeRemovedIr = Data.Where(item => (item.Value as Ir)?.DetectionType == query.DetectionType)
                                .Select(item => item.Key).ToList();
            foreach (var item in tobeRemovedIr)
            {
                Data.Remove(item);
                Logger.Info($"{item} removed");
            }
        }
    }
}
