/*
 * Builds a handler that applies a device-state update from a property list to the cached Device
 * with the given id, and reports whether it changed. A change is found by comparing ToString
 * output before and after the assignments. Sub-device cards arrive as a JSON array string, and
 * RetrieveSubDevices turns them into a list. Unlike the Bluetooth handler, a device that is not
 * cached yet, or any exception, produces a Deferred result rather than a plain default.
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
                string deviceId = String.Empty;
                p.ReadProperty(PropertyKey.DeviceId, ref deviceId);

                string subDeviceType = String.Empty;
                p.ReadProperty(PropertyKey.SubDeviceType, ref subDeviceType);

                string iconUrl = String.Empty;
                p.ReadProperty(PropertyKey.IconUrl, ref iconUrl);

                string controlType = String.Empty;
                p.ReadProperty(PropertyKey.ControlType, ref controlType);

                string action = String.Empty;
                p.ReadProperty(PropertyKey.ActionState, ref action);

                string stateText = String.Empty;
                p.ReadProperty(PropertyKey.StateText, ref stateText);

                int activeState = 0;
                p.ReadProperty(PropertyKey.ActiveState, ref activeState);

                bool runningState = false;
                p.ReadProperty(PropertyKey.RunningState, ref runningState);

                string actionUrl = String.Empty;
                p.ReadProperty(PropertyKey.ActionUrl, ref actionUrl);

                int cloudStatus = 0;
                p.ReadProperty(PropertyKey.CloudStatus, ref cloudStatus);

                int controllable = 0;
                p.ReadProperty(PropertyKey.Controllable, ref controllable);

                // Only this count decides whether the card list is parsed. When the count is zero
                // or negative, the list text is ignored even if it is present.
                int numOfSubDeviceCards = 0;
                p.ReadProperty(PropertyKey.NumOfSubDeviceCards, ref numOfSubDeviceCards);
                string subDeviceCardListInfo = String.Empty;
                p.ReadProperty(PropertyKey.SubDeviceCardListInfo, ref subDeviceCardListInfo);

                string serverDpUri = String.Empty;
                p.ReadProperty(PropertyKey.ServerDpUri, ref serverDpUri);

                // DataType is set before the try block so that the Deferred results returned below
                // also carry Device.
                PropertyHandlerResult result = new PropertyHandlerResult()
                {
                    DataType = DataType.Device,
                };

                try
                {
                    var device = Fsm.Instance.GetItem<IDevice>(deviceId) as Device;
                    if (device == null)
                    {
                        Logger.Error("deviceId:" + deviceId + " Not Cached Yet.");
                        // Deferred is returned here, while the catch path lets a lookup or cast
                        // that throws end the same way.
                        result.InvokeType = InvokeType.Deferred;
                        return result;
                    }

                    String prev = device.ToString();
                    Logger.Info("before : " + prev);

                    // Every field is overwritten with the value as read, with no empty-value check
                    // like the Bluetooth handler's name rule.
                    device.SubDeviceType = subDeviceType;
                    device.IconUrl = iconUrl;
                    device.ControlType = controlType;
                    device.ActionState = action;
                    device.StateText = stateText;
                    device.ActiveState = activeState;
                    device.RunningState = runningState;
                    device.ActionUrl = actionUrl;
                    device.CloudState = (DeviceCloudState)cloudStatus;
                    // Only 1 counts as controllable, and any other int stores false.
                    device.Controllable = (controllable == 1) ? true : false;
                    device.ServerDpUri = serverDpUri;
                    // Once the count is positive, a successful parse replaces the whole list. For
                    // example, a count of 3 with the text "[]" sets an empty list.
                    if (numOfSubDeviceCards > 0)
                    {
                        // A parse failure yields null, and the earlier list is then kept.
                        var subDevices = RetrieveSubDevices(subDeviceCardListInfo);
                        if (subDevices != null)
                        {
                            device.SubDevices = subDevices;
                        }
                    }

                    String after = device.ToString();
                    Logger.Info("after : " + after);

                    // A change in any field that ToString prints makes the result Invoke. With no
                    // change, the InvokeType keeps its default value.
                    if (!after.Equals(prev))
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
        /// Parses a JSON array and turns each element into a SubDevice. A key missing from an
        /// element falls back to "" or false through ?. and ??. A value that cannot convert makes
        /// Value&lt;T&gt; throw, as does indexing an element that is not an object. Any exception
        /// makes the whole call return null rather than a partial list. For example, two entries
        /// where the second has ActiveState "yes" return null.
        /// </summary>
        private List<ISubDevice> RetrieveSubDevices(string subDeviceCardListInfo)
        {
            try
            {
                List<ISubDevice> subDevices = new List<ISubDevice>();

                JArray jArray = JArray.Parse(subDeviceCardListInfo);

                foreach (var subDevice in jArray)
                {
                    SubDevice sd = new SubDevice
                    {
                        Name = subDevice[PropertyKey.DeviceName]?.Value<string>() ?? "",
                        StateText = subDevice[PropertyKey.StateText]?.Value<String>() ?? "",
                        ActiveState = subDevice[PropertyKey.ActiveState]?.Value<bool>() ?? false,
                        IconUrl = subDevice[PropertyKey.IconUrl]?.Value<string>() ?? "",
                        ActionUrl = subDevice[PropertyKey.ActionUrl]?.Value<string>() ?? "",
                        ActionState = subDevice[PropertyKey.ActionState]?.Value<string>() ?? "",
                        ControlType = subDevice[PropertyKey.ControlType]?.Value<string>() ?? ""
                    };

                    Logger.Info("subDevice info:" + sd.ToString());

                    subDevices.Add(sd);
                }

                // An empty array gives an empty list, not null, so the caller still assigns it.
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
