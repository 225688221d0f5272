/*
 * Models a SmartThings device built from an Endpoint, and sends device requests such as renaming
 * or running the main action through Requester. The constructor that takes an Endpoint copies the
 * endpoint's data into the properties, works out DeviceType from SubDeviceType, parses any
 * sub-device cards and builds the Icon. Each async method fills a request parameter object from
 * these properties, awaits Requester.RequestAsync, and reads the reply with ReadProperty into a
 * local that starts at a failure or empty value. Equals compares two devices by a string that
 * leaves out the fields that change with device state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    class Device : IDevice
    {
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
        public List<ISubDevice> SubDevices { get; set; }
        public DeviceTypes DeviceType { get; set; }

        internal readonly uint Timeout = 15;

        /// <summary>
        /// Runs RetrieveEndpoint, so every property except ServiceType is set from this endpoint
        /// before the object is used.
        /// </summary>
        public Device(Endpoint endpoint)
        {
            RetrieveEndpoint(endpoint);
        }

        /// <summary>
        /// Leaves every property at its default, including Icon, SubDevices and DeviceType. Ir
        /// reaches this constructor implicitly and then fills only its own members.
        /// </summary>
        public Device()
        {
            Logger.Info("Default Constructor");
        }

        /// <summary>
        /// Sends a rename request for this device's Id. The local Name property is not changed
        /// here, even when the request succeeds.
        /// </summary>
        public async Task<ApiResult> ChangeNameAsync(string newDeviceName)
        {
            Logger.Info($"ChangeNameAsync() called, deviceId {Id}, currName: {Name} -> newName: {newDeviceName}");

            var param = new ChangeDeviceNameParam();
            param.DeviceId = Id;
            param.DeviceName = newDeviceName;

            var result = await Requester.RequestAsync(param);

            // Starts false, so if ReadProperty leaves it unchanged the call reports failure. The
            // reason passed is NoReason whether or not the request succeeded.
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.ChangeDeviceNameResult, ref isSuccess);

            Logger.Info($"ChangeNameAsync() Task done. result: {isSuccess}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Asks for the device's main action using the ActionUrl stored from the endpoint's
        /// "action_url" value. The result is the boolean read from PropertyKey.Result, or false if
        /// none is written.
        /// </summary>
        public async Task<ApiResult> DoMainActionAsync()
        {
            Logger.Info($"DoMainActionAsync() called  id : {Id}, ActionUrl : {ActionUrl}, ServiceName : {ServiceNames.SmartThings}");
            var param = new MainActionRequestParam();
            param.DeviceId = Id;
            param.ActionUrl = ActionUrl;
            var resultPropertyList = await Requester.RequestAsync(param);
            var result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info($"DoMainActionAsync() done. result: {result}");
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// Returns the icon info as a raw JSON string and does not parse it. IconInfoJson stays
        /// empty if the reply has no DeviceIconInfo property.
        /// </summary>
        public async Task<GetDeviceIconResult> GetIconInfoAsync()
        {
            Logger.Info($"GetIconInfoAsync() called  id : {Id}");

            var param = new GetDeviceIconInfoParam(Id);

            var propertyList = await Requester.RequestAsync(param);
            
            string iconInfoJson = string.Empty;
            propertyList.ReadProperty(PropertyKey.DeviceIconInfo, ref iconInfoJson);
            Logger.Info($"request done. iconInfoJson: " + iconInfoJson);

            var result = new GetDeviceIconResult();
            result.IconInfoJson = iconInfoJson;
            return result;
        }

        /// <summary>
        /// Copies the endpoint into the properties. The order matters in two places: SubDeviceType
        /// must be read before GetDeviceType runs, and SubDevices must exist before
        /// RetrieveSubDevices adds to it.
        /// </summary>
        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Id = endpoint.GetDeviceId();
            LocationId = endpoint.GetExtraData("location_id");
            RoomId = endpoint.GetExtraData("room_id");
            SubDeviceType = endpoint.GetSubDeviceType();
            Name = endpoint.GetDeviceName();
            NickName = endpoint.GetExtraData("nick");
            // Casts the raw integer to DeviceCloudState without checking it, so a value with no
            // named member is kept as a plain number.
            CloudState = (DeviceCloudState)endpoint.GetExtraDataInt("cloud_device_status");
            ActiveState = endpoint.GetExtraDataInt("active_state");
            RunningState = endpoint.GetExtraDataBool("running_state");
            ActionState = endpoint.GetExtraData("action_state");
            Vid = endpoint.GetExtraData("vid");
            IconUrl = endpoint.GetExtraData("icon_url");
            ControlType = endpoint.GetExtraData("control_type");
            // Only the value 1 counts as true. Any other value, such as 0 or 2, gives false. The
            // three support flags below follow the same rule.
            Controllable = endpoint.GetExtraDataInt("controllable") == 1 ? true : false;
            StateText = endpoint.GetExtraData("state_text");
            ActionUrl = endpoint.GetExtraData("action_url");
            CoreDeviceType = endpoint.GetExtraData("core_device_type");
            CoreDeviceNetworkType = endpoint.GetExtraData("core_device_network_type");
            ParentDeviceId = endpoint.GetExtraData("core_device_parent_device_id");
            ServerDpUri = endpoint.GetExtraData("tizen_server_dp_uri");
            NotificationType = endpoint.GetExtraDataInt("camera_notification_type");
            NotificationValue = endpoint.GetExtraDataInt("camera_notification_value");
            IsTwoWayTalkSupported = endpoint.GetExtraDataInt("2waytalk_support") == 1;
            IsInsideViewSupported = endpoint.GetExtraDataInt("refrigerator_inside_view") == 1;
            IsWebRtcSupported = endpoint.GetExtraDataInt("webrtc_support") == 1;
            DeviceType = GetDeviceType();

            // Through this constructor SubDevices is still null here, so this creates a new empty
            // list and the parsed cards go into it.
            if (SubDevices == null)
            {
                SubDevices = new List<ISubDevice>();
            }

            int subDeviceCount = endpoint.GetExtraDataInt("num_of_sub_device_cards");
            // The count is used only as a gate. The number of sub-devices actually added comes
            // from the JSON array. For example, a count of 2 with a three-element array adds three
            // cards, while a count of 0 skips parsing even if card data is present.
            if (subDeviceCount > 0)
            {
                string subDeviceCardListInfo = endpoint.GetExtraData("sub_device_card_list_info");

                Logger.Info($"Id:{Id}, Name:{Name}, subDeviceCount:{subDeviceCount}, info:{subDeviceCardListInfo}");

                RetrieveSubDevices(subDeviceCardListInfo);
            }

            string animationIconUrl = endpoint.GetExtraData("core_device_animation_icon_url");
            string activatedIconUrl = endpoint.GetExtraData("core_device_activated_icon_url");
            string inactivatedIconUrl = endpoint.GetExtraData("core_device_inactivated_icon_url");
            string disconnectedIconUrl = endpoint.GetExtraData("core_device_disconnected_icon_url");
            string coreIconKey = endpoint.GetExtraData("core_device_icon_key");
            string coreIconDate = endpoint.GetExtraData("core_device_icon_date");
            // Icon is always built, even when every URL, the key and the date are empty, so code
            // after this can read Icon's members without a null check.
            Icon = new Icon(animationIconUrl, activatedIconUrl, inactivatedIconUrl, disconnectedIconUrl, coreIconKey, coreIconDate);
        }

        /// <summary>
        /// Maps the sub-device type string to a DeviceTypes value. Both Camera and RingDoorbell map
        /// to Camera, and any other value, including null, maps to Default.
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
            else
            {
                return DeviceTypes.Default;
            }
        }

        /// <summary>
        /// Parses a JSON array of card objects into SubDevice entries, adding each one to
        /// SubDevices as soon as it is built.
        /// </summary>
        private void RetrieveSubDevices(string subDeviceCardListInfo)
        {
            try
            {
                var jArray = JArray.Parse(subDeviceCardListInfo);
                
                foreach (var card in jArray)
                {
                    // A missing key gives an empty string, or false for ActiveState. A token that
                    // cannot be converted throws, which ends the loop.
                    var subDevice = new SubDevice() 
                    {
                        Name = card[PropertyKey.DeviceName]?.Value<string>() ?? "",
                        StateText = card[PropertyKey.StateText]?.Value<string>() ?? "",
                        ActiveState = card[PropertyKey.ActiveState]?.Value<bool>() ?? false,
                        IconUrl = card[PropertyKey.IconUrl]?.Value<string>() ?? "",
                        ActionUrl = card[PropertyKey.ActionUrl]?.Value<string>() ?? "",
                        ActionState = card[PropertyKey.ActionState]?.Value<string>() ?? "",
                        ControlType = card[PropertyKey.ControlType]?.Value<string>() ?? ""
                    };

                    Logger.Info("subDevice info:" + subDevice.ToString());

                    SubDevices.Add(subDevice);
                }
            }
            catch (Exception e)
            {
                Logger.Error("RetrieveSubDevices failed - " + e.Message);
            }
        }
        
        /// <summary>
        /// Builds the key that Equals uses. It matches ToString except that it leaves out
        /// ActiveState, RunningState, ActionState, IconUrl, Controllable and StateText, so two
        /// snapshots that differ only in those fields compare equal.
        /// </summary>
        private String ToStringExceptDeviceState()
        {
            StringBuilder sb = new StringBuilder($"{{ServiceType:{ServiceType}, Id:{Id}, LocationId:{LocationId}, RoomId:{RoomId}, SubDeviceType:{SubDeviceType}, Name:{Name}, NickName:{NickName}, CloudState:{CloudState}, Vid:{Vid}, ControlType:{ControlType}, ActionUrl:{ActionUrl}, CoreDeviceType:{CoreDeviceType}, CoreDeviceNetworkType:{CoreDeviceNetworkType}, ParentDeviceId:{ParentDeviceId}, AnimationIconUrl:{Icon.AnimationUrl}, ActivatedIconUrl:{Icon.ActivatedUrl}, InactivatedIconUrl:{Icon.InactivatedUrl}, DisconnectedIconUrl:{Icon.DisconnectedUrl}, CoreIconKey:{Icon.Key}, CoreIconDate:{Icon.LastUpdateDate}, ServerDpUri:{ServerDpUri}, NotificationType:{NotificationType}, NotificationValue:{NotificationValue}, IsTwoWayTalkSupported:{IsTwoWayTalkSupported}, IsInsideViewSupported:{IsInsideViewSupported}, IsWebRtcSupported:{IsWebRtcSupported}, DeviceType:{DeviceType}, SubDevices:[");
            // Sub-devices are included through their own ToString, so a change in any card,
            // including its state, changes this key.
            if (SubDevices?.Count > 0)
            {
                foreach (var subDevice in SubDevices)
                {
                    sb.Append(subDevice).Append(", ");
                }
                // Removes the separator after the last card. For example, cards a and b give "a,
                // b, ", and removing the last two characters leaves "a, b".
                sb.Remove(sb.Length - 2, 2);
            }
            return sb.Append("]}").ToString();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder($"{{ServiceType:{ServiceType}, Id:{Id}, LocationId:{LocationId}, RoomId:{RoomId}, SubDeviceType:{SubDeviceType}, Name:{Name}, NickName:{NickName}, CloudState:{CloudState}, ActiveState:{ActiveState}, RunningState:{RunningState}, ActionState:{ActionState}, Vid:{Vid}, IconUrl:{IconUrl}, ControlType:{ControlType}, Controllable:{Controllable}, StateText:{StateText}, ActionUrl:{ActionUrl}, CoreDeviceType:{CoreDeviceType}, CoreDeviceNetworkType:{CoreDeviceNetworkType}, AnimationIconUrl:{Icon.AnimationUrl}, ActivatedIconUrl:{Icon.ActivatedUrl}, InactivatedIconUrl:{Icon.InactivatedUrl}, DisconnectedIconUrl:{Icon.DisconnectedUrl}, CoreIconKey:{Icon.Key}, CoreIconDate:{Icon.LastUpdateDate}, ParentDeviceId:{ParentDeviceId}, ServerDpUri:{ServerDpUri}, NotificationType:{NotificationType}, NotificationValue:{NotificationValue}, IsTwoWayTalkSupported:{IsTwoWayTalkSupported}, IsInsideViewSupported:{IsInsideViewSupported}, IsWebRtcSupported:{IsWebRtcSupported}, DeviceType:{DeviceType}, SubDevices:[");
            if (SubDevices?.Count > 0)
            {
                foreach (var subDevice in SubDevices)
                {
                    sb.Append(subDevice).Append(", ");
                }
                sb.Remove(sb.Length - 2, 2);
            }
            return sb.Append("]}").ToString();
        }

        /// <summary>
        /// Returns false for null or a non-Device, because the second comparison is then against
        /// null.
        /// </summary>
        public override bool Equals(object obj)
        {
            Device compareTarget = obj as Device;
            // Checks one direction only. If the other device has an empty StateText while this one
            // has text, the result is false even when every compared field matches. The reverse
            // case falls through to the key comparison.
            if (compareTarget?.StateText == string.Empty && StateText != string.Empty)
            {
                return false;
            }
            return ToStringExceptDeviceState() == compareTarget?.ToStringExceptDeviceState();
        }
    }
}
