/*
 * Models a SmartThings device built from an Endpoint. The endpoint constructor copies the device
 * id, name, sub-device type and many extra-data keys into properties, derives DeviceType from the
 * sub-device type, parses a JSON array of sub-device cards and builds an Icon from six icon
 * fields. Each async method sends a request param through Requester, reads entries from the
 * returned PropertyList and wraps them in a result object, so Id and ActionUrl must already be
 * filled in. Equals compares renderings that leave out the state fields, so a device-list refresh
 * does not treat a state change alone as a different device.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Device : IDevice
    {
        /// <summary>
        /// Fixed to SmartThings for every Device; Ir declares its own ServiceType, which hides this
        /// one only when the object is reached through an Ir reference.
        /// </summary>
        public ServiceTypes ServiceType => ServiceTypes.SmartThings;

        public string Id { get; set; }
        public string LocationId { get; set; }
        public string RoomId { get; set; }
        public string SubDeviceType { get; set; }
        public string Name { get; set; }
        public string NickName { get; set; }
        public DeviceCloudState CloudState { get; set; }
        public int ActiveState { get; set; }
        public bool RunningState { get; set; }
        public string ActionState { get; set; }
        public string Vid { get; set; }
        public string IconUrl { get; set; }
        public string ControlType { get; set; }
        /// <summary>
        /// True only when the "controllable" extra data equals 1. Any other number gives false.
        /// </summary>
        public bool Controllable { get; set; }
        public string StateText { get; set; }
        public string ActionUrl { get; set; }
        public string CoreDeviceType { get; set; }
        public string CoreDeviceNetworkType { get; set; }
        public string ParentDeviceId { get; set; }
        public IIcon Icon { get; set; }
        public string ServerDpUri { get; set; }
        public int NotificationType { get; set; }
        public int NotificationValue { get; set; }
        public bool IsTwoWayTalkSupported { get; set; }
        public bool IsInsideViewSupported { get; set; }
        public bool IsWebRtcSupported { get; set; }
        /// <summary>
        /// Created in RetrieveEndpoint when null and filled from the sub-device card JSON. The
        /// parameterless constructor leaves it null.
        /// </summary>
        public List<ISubDevice> SubDevices { get; set; }
        public DeviceTypes DeviceType { get; set; }
        internal readonly uint Timeout = 15;

        /// <summary>
        /// Fills every property from the endpoint, including DeviceType, SubDevices and Icon.
        /// </summary>
        public Device(Endpoint endpoint)
        {
            RetrieveEndpoint(endpoint);
        }

        /// <summary>
        /// Leaves every property at its default, with Icon and SubDevices null. Ir's constructor,
        /// which has no base call, runs this one.
        /// </summary>
        public Device()
        {
            Logger.Info("Default Constructor");
        }

        /// <summary>
        /// Sends the current Id with the new name. The local Name property is not updated here. The
        /// result starts false, so it stays false if ReadProperty does not write it. The failure
        /// reason is NoReason even when the result is false.
        /// </summary>
        public async Task<ApiResult> ChangeNameAsync(string newDeviceName)
        {
            Logger.Info( "ChangeNameAsync() called, deviceId " + Id + ", currName: " + Name + " -> newName: " + newDeviceName);
            PropertyList properties = await Requester.RequestAsync(new ChangeDeviceNameParam()
            {
                DeviceId = Id,
                DeviceName = newDeviceName
            });

            bool result = false;
            properties.ReadProperty(PropertyKey.ChangeDeviceNameResult, ref result);

            Logger.Info($"ChangeNameAsync() Task done. result: {result}");

            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Uses the ActionUrl copied from the "action_url" extra data. If the endpoint had none,
        /// whatever GetExtraData returned is sent.
        /// </summary>
        public async Task<ApiResult> DoMainActionAsync()
        {
            Logger.Info("DoMainActionAsync() called  id : " + Id + ", ActionUrl : " + ActionUrl + ", ServiceName : "
                         + ServiceNames.SmartThings);

            PropertyList properties = await Requester.RequestAsync(new MainActionRequestParam()
            {
                DeviceId = Id,
                ActionUrl = ActionUrl,
            });

            bool result = false;
            properties.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info($"DoMainActionAsync() done. result: {result}");

            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Returns the icon info as a raw JSON string without parsing it. The string stays empty if
        /// the response does not set the DeviceIconInfo key.
        /// </summary>
        public async Task<GetDeviceIconResult> GetIconInfoAsync()
        {
            Logger.Info("GetIconInfoAsync() called  id : " + Id);

            PropertyList properties = await Requester.RequestAsync(new GetDeviceIconInfoParam(Id));
            string iconInfoJson = string.Empty;
            properties.ReadProperty(PropertyKey.DeviceIconInfo, ref iconInfoJson);
            Logger.Info("request done. iconInfoJson: " + iconInfoJson);
            return new GetDeviceIconResult() { IconInfoJson = iconInfoJson };
        }

        /// <summary>
        /// The order matters in one place: GetDeviceType reads SubDeviceType, so SubDeviceType has
        /// to be assigned before DeviceType.
        /// </summary>
        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Id = endpoint.GetDeviceId();
            LocationId = endpoint.GetExtraData("location_id");
            RoomId = endpoint.GetExtraData("room_id");
            SubDeviceType = endpoint.GetSubDeviceType();
            Name = endpoint.GetDeviceName();
            NickName = endpoint.GetExtraData("nick");
            // The integer is cast straight to the enum, so a value with no named DeviceCloudState
            // member is kept as an unnamed enum value and does not throw.
            CloudState = (DeviceCloudState)endpoint.GetExtraDataInt("cloud_device_status");
            ActiveState = endpoint.GetExtraDataInt("active_state");
            RunningState = endpoint.GetExtraDataBool("running_state");
            ActionState = endpoint.GetExtraData("action_state");
            Vid = endpoint.GetExtraData("vid");
            IconUrl = endpoint.GetExtraData("icon_url");
            ControlType = endpoint.GetExtraData("control_type");
            Controllable = endpoint.GetExtraDataInt("controllable") == 1;
            StateText = endpoint.GetExtraData("state_text");
            ActionUrl = endpoint.GetExtraData("action_url");
            CoreDeviceType = endpoint.GetExtraData("core_device_type");
            CoreDeviceNetworkType = endpoint.GetExtraData("core_device_network_type");
            ParentDeviceId = endpoint.GetExtraData("core_device_parent_device_id");
            ServerDpUri = endpoint.GetExtraData("tizen_server_dp_uri");
            NotificationType = endpoint.GetExtraDataInt("camera_notification_type");
            NotificationValue = endpoint.GetExtraDataInt("camera_notification_value");
            // Each support flag is true only for the value 1. For example, 0 and 2 both give
            // false.
            IsTwoWayTalkSupported = endpoint.GetExtraDataInt("2waytalk_support") == 1;
            IsInsideViewSupported = endpoint.GetExtraDataInt("refrigerator_inside_view") == 1;
            IsWebRtcSupported = endpoint.GetExtraDataInt("webrtc_support") == 1;
            DeviceType = GetDeviceType();

            // The list must exist before RetrieveSubDevices adds to it. Because of this check, a
            // second call would append to the list that is already there.
            if (SubDevices == null)
            {
                SubDevices = new List<ISubDevice>();
            }
            // The count only decides whether parsing happens. The number of entries added comes
            // from the JSON array itself, so a count of 2 with a three-element array adds three
            // sub-devices.
            int numOfSubDevice = endpoint.GetExtraDataInt("num_of_sub_device_cards");
            if (numOfSubDevice > 0)
            {
                string subDeviceCardListInfo = endpoint.GetExtraData("sub_device_card_list_info");
                Logger.Info(
                    $"Id:{Id}, Name:{Name}, subDeviceCount:{numOfSubDevice}, info:{subDeviceCardListInfo}");
                RetrieveSubDevices(subDeviceCardListInfo);
            }

            string animationUrl = endpoint.GetExtraData("core_device_animation_icon_url");
            string activatedUrl = endpoint.GetExtraData("core_device_activated_icon_url");
            string inactivatedUrl = endpoint.GetExtraData("core_device_inactivated_icon_url");
            string disconnectedUrl = endpoint.GetExtraData("core_device_disconnected_icon_url");
            string coreIconkey = endpoint.GetExtraData("core_device_icon_key");
            string iconDate = endpoint.GetExtraData("core_device_icon_date");
            // The Icon is always built, even when every icon key is missing, so ToString and
            // ToStringExceptDeviceState can read its fields after this constructor.
            Icon = new Icon(animationUrl, activatedUrl, inactivatedUrl, disconnectedUrl, coreIconkey, iconDate);
        }

        /// <summary>
        /// Camera and RingDoorbell both map to Camera. Any sub-device type that matches none of the
        /// four keys, including null, gives Default.
        /// </summary>
        private DeviceTypes GetDeviceType()
        {
            if (SubDeviceType == SubDeviceTypeKey.Camera || SubDeviceType == SubDeviceTypeKey.RingDoorbell)
            {
                return DeviceTypes.Camera;
            }
            else if (SubDeviceType == SubDeviceTypeKey.Refrigerator)
            {
                return DeviceTypes.Refrigerator;
            }
            else if (SubDeviceType == SubDeviceTypeKey.Hub)
            {
                return DeviceTypes.Hub;
            }
            return DeviceTypes.Default;
        }
        /// <summary>
        /// Each array element becomes a SubDevice. A missing key becomes an empty string, or false
        /// for ActiveState. Any exception, such as text that is not a JSON array, is logged and
        /// swallowed. Elements added before the failing one stay in SubDevices, so a failure on the
        /// third element leaves two entries.
        /// </summary>
        private void RetrieveSubDevices(string subDeviceCardListInfo)
        {
            try
            {
                JArray subDeviceArray = JArray.Parse(subDeviceCardListInfo);
                foreach (JToken subDevice in subDeviceArray)
                {
                    SubDevice tmpSubDevice = new SubDevice()
                    {
                        Name = subDevice[PropertyKey.DeviceName]?.Value<string>() ?? "",
                        StateText = subDevice[PropertyKey.StateText]?.Value<string>() ?? "",
                        ActiveState = subDevice[PropertyKey.ActiveState]?.Value<bool>() ?? false,
                        IconUrl = subDevice[PropertyKey.IconUrl]?.Value<string>() ?? "",
                        ActionUrl = subDevice[PropertyKey.ActionUrl]?.Value<string>() ?? "",
                        ActionState = subDevice[PropertyKey.ActionState]?.Value<string>() ?? "",
                        ControlType = subDevice[PropertyKey.ControlType]?.Value<string>() ?? ""
                    };

                    Logger.Info("subDevice info:" + tmpSubDevice.ToString());
                    SubDevices.Add(tmpSubDevice);
                }
            }
            catch (Exception exception)
            {
                Logger.Error("RetrieveSubDevices failed - " + exception.Message);
            }
        }

        /// <summary>
        /// Except device state, returns the string containing all the stored data in Device instance
        /// Device state will be changed not by updating IDeviceList but by each Device API
        /// So device state is excluded from comparing between the old Device and the new one for just the IDeviceList update
        /// </summary>
        /// <returns></returns>
        private string ToStringExceptDeviceState()
        {
            // Leaves out ActiveState, RunningState, ActionState, IconUrl, Controllable and
            // StateText, which are the fields that ToString adds. Icon must be non-null here.
            StringBuilder tmpSb = new StringBuilder(
                $"{{ServiceType:{ServiceType}, Id:{Id}, LocationId:{LocationId}, RoomId:{RoomId}, SubDeviceType:{SubDeviceType}, Name:{Name}, " +
                $"NickName:{NickName}, CloudState:{CloudState}, Vid:{Vid}, ControlType:{ControlType}, " +
                $"ActionUrl:{ActionUrl}, CoreDeviceType:{CoreDeviceType}, CoreDeviceNetworkType:{CoreDeviceNetworkType}, " +
                $"ParentDeviceId:{ParentDeviceId}, AnimationIconUrl:{Icon.AnimationUrl}, ActivatedIconUrl:{Icon.ActivatedUrl}, " +
                $"InactivatedIconUrl:{Icon.InactivatedUrl}, DisconnectedIconUrl:{Icon.DisconnectedUrl}, " +
                $"CoreIconKey:{Icon.Key}, CoreIconDate:{Icon.LastUpdateDate}, ServerDpUri:{ServerDpUri}, " +
                $"NotificationType:{NotificationType}, NotificationValue:{NotificationValue}, " +
                $"IsTwoWayTalkSupported:{IsTwoWayTalkSupported}, IsInsideViewSupported:{IsInsideViewSupported}, IsWebRtcSupported:{IsWebRtcSupported}, " +
                $"DeviceType:{DeviceType}, SubDevices:[");
            // A null or empty list skips the loop, which gives "SubDevices:[]".
            if (SubDevices?.Count > 0)
            {
                foreach (var subDevice in SubDevices)
                {
                    tmpSb.Append(subDevice).Append(", ");
                }
                // Drops the trailing ", " left after the last sub-device. For example, "a, b, "
                // becomes "a, b".
                tmpSb.Remove(tmpSb.Length - 2, 2);
            }
            return tmpSb.Append("]}").ToString();
        }

        /// <summary>
        /// Same layout as ToStringExceptDeviceState, with the state fields added, for logging.
        /// </summary>
        public override string ToString()
        {
            StringBuilder tmpSb = new StringBuilder(
                $"{{ServiceType:{ServiceType}, Id:{Id}, LocationId:{LocationId}, RoomId:{RoomId}, SubDeviceType:{SubDeviceType}, Name:{Name}, " +
                $"NickName:{NickName}, CloudState:{CloudState}, ActiveState:{ActiveState}, RunningState:{RunningState}, ActionState:{ActionState}, Vid:{Vid}, IconUrl:{IconUrl}, ControlType:{ControlType}, " +
                $"Controllable:{Controllable}, StateText:{StateText}, ActionUrl:{ActionUrl}, CoreDeviceType:{CoreDeviceType}, CoreDeviceNetworkType:{CoreDeviceNetworkType}, AnimationIconUrl:{Icon.AnimationUrl}, " +
                $"ActivatedIconUrl:{Icon.ActivatedUrl}, InactivatedIconUrl:{Icon.InactivatedUrl}, DisconnectedIconUrl:{Icon.DisconnectedUrl}, " +
                $"CoreIconKey:{Icon.Key}, CoreIconDate:{Icon.LastUpdateDate}, " +
                $"ParentDeviceId:{ParentDeviceId}, ServerDpUri:{ServerDpUri}, NotificationType:{NotificationType}, " +
                $"NotificationValue:{NotificationValue}, IsTwoWayTalkSupported:{IsTwoWayTalkSupported}, IsInsideViewSupported:{IsInsideViewSupported}, IsWebRtcSupported:{IsWebRtcSupported}, " +
                $"DeviceType:{DeviceType}, SubDevices:[");
            if (SubDevices?.Count > 0)
            {
                foreach (var subDevice in SubDevices)
                {
                    tmpSb.Append(subDevice).Append(", ");
                }
                tmpSb.Remove(tmpSb.Length - 2, 2);
            }
            return tmpSb.Append("]}").ToString();
        }

        public override bool Equals(Object obj)
        {
            Device other = obj as Device;
            // An incoming device with an empty StateText is unequal to one that has text, even if
            // every other field matches. The check runs one way only, when this instance has text
            // and the other does not.
            if (other?.StateText == string.Empty && StateText != string.Empty)
            {
                return false;
            }
            // For null or a non-Device argument, other is null, so the string is compared with
            // null and the result is false.
            return ToStringExceptDeviceState() == other?.ToStringExceptDeviceState();
        }
    }
}
