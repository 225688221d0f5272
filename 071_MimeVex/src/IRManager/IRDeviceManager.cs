/*
 * Tracks which IR companion device belongs to each registered SmartThings device, using vconf to
 * find the links. ManageIrCompanionDevice files an IR item under each linked device id; when vconf
 * lists no links, it files the item in a holding map keyed by the item's DeviceId. CompainonDevice
 * later moves a held item across once vconf gives a code set for the device.
 * RemoveSTRegisteredDevice asks the view model to remove the companion, and one lock guards both
 * maps.
 */
using System;
using System.Collections.Generic;
using ZenlaLix.AppCoreData;
using RendaVan.Common;
using RendaVan.STViewModel;
using RendaVan.Event;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace MimeVex.IRManager
{
    public class IRDeviceManager
    {

        private static Lazy<IRDeviceManager> instance = new Lazy<IRDeviceManager>(() => { return new IRDeviceManager(); });

        /// <summary>
        /// Maps a SmartThings device id to its IR companion; several ids may share one IR item.
        /// </summary>
        private Dictionary<string, IRDevice> companionDevices = new Dictionary<string, IRDevice>();
        /// <summary>
        /// Holds IR items that have no linked device in vconf. Items are keyed by the IR item's
        /// DeviceId, but CompainonDevice looks them up by a code set.
        /// </summary>
        private Dictionary<string, IRDevice> unregisterdIRDevices = new Dictionary<string, IRDevice>();

        public static IRDeviceManager GetInstance()
        {
            return instance.Value;
        }

        private static readonly object locker = new object();

        public IRDeviceManager()
        {

        }

        public void ManageIrCompanionDevice(STElementChangeState state, IRDevice irCompanionItem)
        {
            Logger.Debug($"{state}, {irCompanionItem.DeviceId}");

            // The vconf read happens before the lock is taken. Example: for item X in state Add
            // with links [A, B], companionDevices maps both A and B to X, overwriting any earlier
            // entries.
            List<string> connectedDeviceList = VconfTool.GetRegisteredIRDevices(irCompanionItem.DeviceId);
            lock (locker)
            {
                if (connectedDeviceList != null && connectedDeviceList.Count > 0)
                {
                    connectedDeviceList.ForEach(deviceId =>
                    {
                        Logger.Debug(deviceId + ", with code set: " + irCompanionItem.DeviceId);
                        switch (state)
                        {
                            case STElementChangeState.Add:
                                companionDevices[deviceId] = irCompanionItem;
                                break;
                            case STElementChangeState.Updated:
                                companionDevices[deviceId] = irCompanionItem;
                                break;
                            case STElementChangeState.Remove:
                                if (companionDevices.ContainsKey(deviceId))
                                    companionDevices.Remove(deviceId);
                                break;
                         }
                    });
                }
                else
                {
                    // With no links, the item is held here whatever the state, Remove included,
                    // replacing any earlier item under the same id.
                    Logger.Debug($"{state}, Insert {irCompanionItem.DeviceId} to unregisterdIRDevices");
                    unregisterdIRDevices[irCompanionItem.DeviceId] = irCompanionItem;
                }
            }
        }

        public void RemoveSTRegisteredDevice(string deviceId)
        {
            Logger.Debug("Remove the companion ir device of " + deviceId);
            ICommonDevice companion;
            lock (locker)
            {
                // Only the lookup is locked; the removal request is raised outside the lock, and
                // companionDevices itself is left unchanged here.
                companion = companionDevices.ContainsKey(deviceId) ? companionDevices[deviceId] : null;
            }

            if (companion != null)
            {
                Logger.Info("Remove the companion " + companion.DeviceId + " of " + deviceId);
                SmartThingsViewModel.GetInstance(false).RemoveIRDeviceRequested.OnNext(new Interaction<string>(companion.DeviceId));
            }
        }

        /// <param name="deviceId">ST deviceId</param>
        public ICommonDevice CompainonDevice(string deviceId)
        {
            ICommonDevice data;
            lock (locker)
            {
                // Example: deviceId D is not in companionDevices, vconf gives code set C, and item
                // X is held under C. X is moved to companionDevices under D and returned, so the
                // next call finds it directly. If no code set or no held item matches, null is
                // returned. The vconf read runs under the lock, which keeps the move atomic with
                // respect to ManageIrCompanionDevice.
                data = companionDevices.ContainsKey(deviceId) ? companionDevices[deviceId] : null;

                //if there is no irdevice for deviceid, check vconf again to get code set
                if (data == null)
                {
                    var codeSet = VconfTool.GetIRCodeSet(deviceId);
                    Logger.Debug("Could not find IRDevice for " + deviceId + ", so try to find Vconf once again and found " + codeSet);
                    if (!codeSet.IsNullOrEmpty() && unregisterdIRDevices.ContainsKey(codeSet))
                    {
                        //delete from unregisterdIRDevices and add it to companionDevices
                        Logger.Debug("Found IRDevice of " + codeSet + " in unregisterdIRDevices");
                        companionDevices[deviceId] = unregisterdIRDevices[codeSet];
                        data = companionDevices[deviceId];
                        unregisterdIRDevices.Remove(codeSet);
                    }
                }
            }
            return data;
        }
    }
}
