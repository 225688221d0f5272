/*
 * Applies a Bluetooth connection update to the cached BT entry that is keyed by MAC address. The
 * returned lambda reads five properties and looks the entry up through Fsm. It overwrites the
 * entry's fields and compares its ToString text before and after, which decides between an Invoke
 * result and a plain Device result.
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
                // Each local keeps its initial value if ReadProperty does not assign it, so an
                // absent MAC stays the empty string.
                string deviceMac = string.Empty;
                p.ReadProperty(BtPropertyKey.DeviceMac, ref deviceMac);
                string deviceName = string.Empty;
                p.ReadProperty(BtPropertyKey.DeviceName, ref deviceName);
                int profileType = 0;
                p.ReadProperty(BtPropertyKey.ProfileType, ref profileType);
                int connectionStatus = 0;
                p.ReadProperty(BtPropertyKey.ConnectionStatus, ref connectionStatus);
                int bondStatus = 0;
                p.ReadProperty(BtPropertyKey.BondStatus, ref bondStatus);

                Logger.Info($"BtConnectionUpdatedHandler, deviceMac: {deviceMac},  deviceName: {deviceName}, profileType: {profileType}, connectionStatus: {connectionStatus}, bondStatus: {bondStatus}");

                try
                {
                    // Any exception from here on is caught, including a lookup that yields no BT
                    // so that bt.ToString throws, and the handler then returns a bare
                    // PropertyHandlerResult with neither DataType nor InvokeType set.
                    BT bt = Fsm.Instance.GetItem<IBT>(deviceMac) as BT;

                    string before = bt.ToString();
                    Logger.Info("before : " + before);

                    bt.Id = deviceMac;
                    // An empty incoming name keeps the cached name, so an update without a name
                    // never blanks it.
                    bt.Name = deviceName == string.Empty ? bt.Name : deviceName;
                    // Only the value 1 counts as connected, and 0, 2 or any other number gives
                    // false; bondStatus follows the same rule on the next line.
                    bt.IsConnected = (connectionStatus == 1) ? true : false;
                    bt.IsBonded = (bondStatus == 1) ? true : false;
                    // The int is cast straight to the enum, so a number with no named member is
                    // stored as it is.
                    bt.ProfileType = (BTProfileTypes)profileType;

                    string after = bt.ToString();
                    Logger.Info("after : " + after);

                    var result = new PropertyHandlerResult(){DataType = DataType.Device};
                    // Change is judged on ToString output only, so a field that ToString does not
                    // render can change without triggering Invoke.
                    if (after != before)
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
                }

                return new PropertyHandlerResult();
            };
        }
    }
}
