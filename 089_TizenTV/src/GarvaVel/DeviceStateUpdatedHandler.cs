/*
 * Merges a device state update, including its sub-device cards, into the cached Device found by
 * id, and tells the caller whether to notify, retry later or do nothing. The lambda reads every
 * property first, outside the try, and then looks the device up through Fsm. A missing device or
 * any exception yields a Deferred result, while a found device is updated in place and checked for
 * change by comparing its ToString text before and after. Sub-devices come from a JSON array
 * parsed by RetrieveSubDevices, which returns null on failure so that the caller can keep the
 * previous list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class DeviceStateUpdatedHandler : IPropertyListHandler
    {
        public Func<PropertyList, PropertyHandlerResult> Handler()
        {
            return p =>
            {
                string deviceId = string.Empty;
                p.ReadProperty(PropertyKey.DeviceId, ref deviceId);
                string subDeviceType = string.Empty;
                p.ReadProperty(PropertyKey.SubDeviceType, ref subDeviceType);
                string iconUrl = string.Empty;
                p.ReadProperty(PropertyKey.IconUrl, ref iconUrl);
                string controlType = string.Empty;
                p.ReadProperty(PropertyKey.ControlType, ref controlType);
                string actionState = string.Empty;
                p.ReadProperty(PropertyKey.ActionState, ref actionState);
                string stateText = string.Empty;
                p.ReadProperty(PropertyKey.StateText, ref stateText);
                int activeState = 0;
                p.ReadProperty(PropertyKey.ActiveState, ref activeState);
                bool runningState = false;
                p.ReadProperty(PropertyKey.RunningState, ref runningState);
                string actionUrl = string.Empty;
                p.ReadProperty(PropertyKey.ActionUrl, ref actionUrl);
                int cloudStatus = 0;
                p.ReadProperty(PropertyKey.CloudStatus, ref cloudStatus);
                int controllable = 0;
                p.ReadProperty(PropertyKey.Controllable, ref controllable);

                // The count only decides whether the card list is parsed; it is not checked
                // against the number of array elements.
                int numOfSubDeviceCards = 0;
                p.ReadProperty(PropertyKey.NumOfSubDeviceCards, ref numOfSubDeviceCards);
                string subDeviceCardListInfo = string.Empty;
                p.ReadProperty(PropertyKey.SubDeviceCardListInfo, ref subDeviceCardListInfo);
                string serverDpUri = string.Empty;
                p.ReadProperty(PropertyKey.ServerDpUri, ref serverDpUri);

                // DataType is set before the try so that both Deferred paths below also report
                // Device.
                var result = new PropertyHandlerResult(){DataType = DataType.Device};

                try
                {
                    Device device = Fsm.Instance.GetItem<IDevice>(deviceId) as Device;
                    // A missing entry is reported as Deferred, not as the bare result the
                    // Bluetooth handler returns.
                    if (device == null)
                    {
                        Logger.Error("deviceId:" + deviceId + " Not Cached Yet.");
                        result.InvokeType = InvokeType.Deferred;
                        return result;
                    }

                    string before = device.ToString();
                    Logger.Info("before : " + before);

                    // Every field except SubDevices is overwritten unconditionally, so an empty
                    // string read from the property list replaces a stored value, and the device
                    // name is not touched here.
                    device.SubDeviceType = subDeviceType;
                    device.IconUrl = iconUrl;
                    device.ControlType = controlType;
                    device.ActionState = actionState;
                    device.StateText = stateText;
                    device.ActiveState = activeState;
                    device.RunningState = runningState;
                    device.ActionUrl = actionUrl;
                    // The raw int is cast to DeviceCloudState without any range check.
                    device.CloudState = (DeviceCloudState)cloudStatus;
                    // Only 1 means controllable; any other value gives false.
                    device.Controllable = (controllable == 1) ? true : false;
                    device.ServerDpUri = serverDpUri;
                    // With a count of zero the stored SubDevices list stays as it was, while with
                    // a positive count even an empty JSON array "[]" replaces it with an empty
                    // list.
                    if(numOfSubDeviceCards > 0)
                    {
                        // A parse failure yields null, and the earlier list is then kept.
                        var subDevices = RetrieveSubDevices(subDeviceCardListInfo);
                        if (subDevices != null)
                        {
                            device.SubDevices = subDevices;
                        }
                    }                

                    string after = device.ToString();
                    Logger.Info("after : " + after);

                    if (after != before)
                    {
                        Logger.Info("[Not Same] device:" + deviceId + ", " + device.Name + " : need to invoke eventHandler");
                        result.InvokeType = InvokeType.Invoke;
                    }
                    else
                    {
                        Logger.Info("[Same] device:" + deviceId + ", " + device.Name + " : Not Changed");
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("deviceId:" + deviceId + " Not Cached Yet. " + e.Message);
                    result.InvokeType = InvokeType.Deferred;
                    return result;
                }
            };
        }
        
        /// <summary>
        /// Turns a JSON array of card objects into SubDevice instances, one per element, in array
        /// order. Missing keys fall back to "" or false through the ?. and ?? chain, so an element
        /// without the state text key gets StateText "". Invalid JSON, a root that is not an array
        /// or an element that is not an object throws, is caught and returns null, never a partial
        /// list.
        /// </summary>
        private List<ISubDevice> RetrieveSubDevices(string subDeviceCardListInfo)
        {
            try
            {
                List<ISubDevice> subDevices = new List<ISubDevice>();
                var subdeviceArray = JArray.Parse(subDeviceCardListInfo);
                foreach(var js in subdeviceArray)
                {
                    SubDevice newSubDevice = new SubDevice()
                    {
                        Name = js[PropertyKey.DeviceName]?.Value<string>() ?? "",
                        StateText = js[PropertyKey.StateText]?.Value<string>() ?? "",
                        ActiveState = js[PropertyKey.ActiveState]?.Value<bool>() ?? false,
                        IconUrl = js[PropertyKey.IconUrl]?.Value<string>() ?? "",
                        ActionUrl = js[PropertyKey.ActionUrl]?.Value<string>() ?? "",
                        ActionState = js[PropertyKey.ActionState]?.Value<string>() ?? "",
                        ControlType = js[PropertyKey.ControlType]?.Value<string>() ?? ""
                    };
                    Logger.Info("subDevice info:" + newSubDevice.ToString());
                    subDevices.Add(newSubDevice);
                }
                return subDevices;
            }
            catch (Exception e)
            {
                Logger.Error("RetrieveSubDevices failed - " + e.Message);
                return null;
            }
        }
    }
}
