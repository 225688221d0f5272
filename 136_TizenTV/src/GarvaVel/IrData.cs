/*
 * Keeps IR devices keyed by codeset and reports changes to registered ones through the Added,
 * Removed and Updated events. Add inserts or replaces an entry, and Delete removes one; either
 * raises an event only when the device is an Ir whose Registered flag is true. Update passes a
 * property list to a handler chosen by service and list name, then re-reads the device to report
 * it. Bulk removal from a comparison leaves manually detected devices in place, and ClearByQuery
 * drops devices by detection type without raising any events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Data Holder for all IR Devices
    /// </summary>
    internal class IrData : DataBase<IIr>
    {
        public event EventHandler<IrDeviceAddedArgs> Added;
        public event EventHandler<IrDeviceRemovedArgs> Removed;
        public event EventHandler<IrDeviceUpdatedArgs> Updated;

        public override void ClearByQuery(DynamicData query)
        {
            Logger.Info($"type: {query.Type}, key: {query.Key}");
            // The switch expression builds the action before anything runs, so an unsupported key
            // throws NotSupportedException and nothing is cleared.
            Action action = query.Key switch
            {
                DynamicDataKey.DetectionType => () => ClearbyDetectionType(query),
                _ => throw new NotSupportedException("not supported key for query clear"),
            };

            action.Invoke();
        }

        /// <summary>
        /// Entries whose DetectionType is Manual are skipped, so they stay in Data even when the
        /// comparison lists them as removed; no event is raised here.
        /// </summary>
        protected override void ApplyRemoved(in Dictionary<string, IIr> removedDict)
        {
            foreach(var item in removedDict)
            {
                var id = item.Key;
                var ir = item.Value;
                if(ir.DetectionType == IrDetectionType.Manual)
                {
                    continue;
                }

                Data.Remove(id);
                Logger.Info($"IrData removed. id: {id}, name: {ir}");
            }
        }

        public override void Add(in IIr newIr)
        {
            Logger.Info($"[IIr] to be added: {newIr}");
            // The codeset is the key. If TryAdd fails the stored device is replaced without an
            // event, so Added fires only for a codeset that is new and registered.
            if (Data.TryAdd(newIr.Codeset, newIr))
            {
                Logger.Info($"new [IIr] Added to Data: {newIr}");
                // The cast to Ir means any other IIr implementation never raises Added, because
                // the null result is not equal to true.
                if ((newIr as Ir)?.Registered == true)
                {
                    Logger.Info($"new [IIr][{newIr.Codeset}] Added(Registered). Try to Invoke Added");
                    IrDeviceAddedArgs eventArgs = new IrDeviceAddedArgs(in newIr);
                    Added?.Invoke(this, eventArgs);
                }
            }
            else
            {
                Logger.Info($"[IIr] already exist. update device {newIr}");
                Data[newIr.Codeset] = newIr;
            }
        }

        public override void Delete(string id)
        {
            try
            {
                // The device is looked up before its entry is removed, so its Registered flag can
                // still be checked afterwards. Any exception, including a failed lookup, is logged
                // and swallowed, and Removed is not raised.
                IIr ir = Fsm.Instance.DataManager.GetItem<IIr>(id);
                if (Data.Remove(id) == false)
                {
                    Logger.Error($"IR [{id}] data deletion failed!");
                    return;
                }

                Logger.Info($"IR [{id}] Has been Deleted");
                PrintAll();

                if ((ir as Ir)?.Registered == true)
                {
                    Logger.Info($"[Ir][{ir.Codeset}] Try to invoke Removed");
                    IrDeviceRemovedArgs eventArgs = new IrDeviceRemovedArgs(id);
                    Removed?.Invoke(this, eventArgs);
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Ir device [{id}] not found to delete. {e.Message}");
            }
        }

        public override void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();
            string codeset = string.Empty;
            // Without a codeset there is no key to report, so the method returns before the
            // handler runs.
            if (!propertyList.ReadProperty(IrPropertyKey.Codeset, ref codeset))
            {
                Logger.Info($"read failed for codeset. do nothing");
                return;
            }

            Logger.Info($"serviceName:{serviceName}, propertyListName:{propertyListName}, codeset:{codeset} to be updated");
            PropertyListHandler handler = PropertyListHandlerFactory.Create(serviceName, propertyListName);
            Func<PropertyList, PropertyHandlerResult> handlerFunc = handler.Handler();
            // The handler does the actual change; NoInvoke means it found nothing different, and
            // no event follows.
            PropertyHandlerResult propertyHandlerResult = handlerFunc(propertyList);
            if(propertyHandlerResult.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info($"[Ir][{codeset}] Nothing Changed - ");
                return;
            }

            // The device is fetched after the handler has run, so subscribers get its changed
            // state.
            IIr updatedIr = Fsm.Instance.DataManager.GetItem<IIr>(codeset);
            if((updatedIr as Ir)?.Registered == true)
            {
                Logger.Info($"[IR][{codeset}] try to invoke Updated");
                Updated?.Invoke(this, new IrDeviceUpdatedArgs(in updatedIr));
            }
        }

        public override void PrintAll()
        {
            foreach (var kv in Data)
            {
                IIr ir = kv.Value;
                Logger.Info($"[IR-Device] Codeset:{ir.Codeset}, Name:{ir.Name}, DeviceType:{ir.DeviceType}, " +
                    $"Visible:{ir.Visible}, ControlState:{ir.ControlState}, " +
                    $"Index:{ (ir as Ir)?.Index}, DetectionType: { (ir as Ir)?.DetectionType}, " +
                    $"Registered:{ (ir as Ir)?.Registered}");
            }
        }

        /// <summary>
        /// The query is dynamic, so DetectionType is resolved at run time. The keys are copied with
        /// ToList first, because removing from a Dictionary while enumerating it would throw
        /// InvalidOperationException.
        /// </summary>
        private void ClearbyDetectionType(dynamic query)
        {
            Logger.Info(string.Format("clear DetectionType : {0}", query.DetectionType));
            var list = from item in Data
                       where (item.Value as Ir)?.DetectionType == query.DetectionType
                       select item.Key;
            var ids = list.ToList();
            foreach (var id in ids)
            {
                Data.Remove(id);
                Logger.Info(id + " removed");
            }
        }
    }
}
