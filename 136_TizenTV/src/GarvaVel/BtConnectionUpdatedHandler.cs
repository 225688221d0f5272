/*
 * Builds a handler that applies a Bluetooth connection update from a property list to the cached
 * BT item keyed by the device MAC, and reports whether anything changed. It detects a change by
 * comparing the item's ToString text before and after the assignments, so only state that ToString
 * includes can turn the result into an Invoke. If the lookup yields no BT, using it throws, and
 * the catch logs the error and returns a default result.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class BtConnectionUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return p =>
            {
                string deviceMac = String.Empty;
                p.ReadProperty(BtPropertyKey.DeviceMac, ref deviceMac);

                string deviceName = String.Empty;
                p.ReadProperty(BtPropertyKey.DeviceName, ref deviceName);

                int profileType = 0;
                p.ReadProperty(BtPropertyKey.ProfileType, ref profileType);

                int connectionStatus = 0;
                p.ReadProperty(BtPropertyKey.ConnectionStatus, ref connectionStatus);

                int bondStatus = 0;
                p.ReadProperty(BtPropertyKey.BondStatus, ref bondStatus);

                Logger.Info(String.Format("BtConnectionUpdatedHandler, deviceMac: {0},  deviceName: {1}, profileType: {2}, connectionStatus: {3}, bondStatus: {4}",
                     deviceMac, deviceName, profileType, connectionStatus, bondStatus));

                try
                {
                    var bt = Fsm.Instance.GetItem<IBT>(deviceMac) as BT;

                    String prev = bt.ToString();
                    Logger.Info("before : " + prev);

                    bt.Id = deviceMac;
                    // An empty name keeps the cached name, so an update without a name does not
                    // erase it.
                    bt.Name = (deviceName == String.Empty) ? bt.Name : deviceName;
                    // Only a status of exactly 1 counts as connected, so 0, 2 or any other value
                    // stores false. Bond status on the next line follows the same rule.
                    bt.IsConnected = ((connectionStatus == 1) ? true : false);
                    bt.IsBonded = ((bondStatus == 1) ? true : false);
                    // The cast is not range-checked, so an int that no BTProfileTypes member
                    // defines is still stored.
                    bt.ProfileType = (BTProfileTypes)profileType;

                    String after = bt.ToString();
                    Logger.Info("after : " + after);

                    PropertyHandlerResult result = new PropertyHandlerResult();
                    result.DataType = DataType.Device;
                    // For example, a flip from disconnected to connected changes the text only if
                    // ToString prints IsConnected.
                    if (!after.Equals(prev))
                    {
                        Logger.Info("[Not Same] bt device:" + bt.Id + ", " + bt.Name + " : need to invoke eventHandler");
                        result.InvokeType = InvokeType.Invoke;
                    }
                    else
                    {
                        Logger.Info("[Same] bt device:" + bt.Id + ", " + bt.Name + " : Not Changed");
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("bt deviceMac:" + deviceMac + " Not Cached Yet. " + e.Message);
                    // No DataType or InvokeType is set here, so both keep their default values.
                    return new PropertyHandlerResult();
                }
            };
        }
    }
}
