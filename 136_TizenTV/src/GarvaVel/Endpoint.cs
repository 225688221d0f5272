/*
 * Wraps one native endpoint record in a managed class whose setters and getters all forward to a
 * private EndpointImpl, which holds the native handle and makes the interop calls. An instance
 * either starts a fresh native endpoint through the public constructor or is built around an
 * existing handle through the internal one, and GetHandle passes that handle back out for native
 * calls. CompareTo walks a fixed sequence of device fields and extra-data keys and reports whether
 * two endpoints match, logging the first field that differs.
 */
using System;
using Tizen;

namespace Tizen.TV.GarvaVel
{
    internal class Endpoint : IComparable<Endpoint>
    {
        /// <summary>
        /// Set once in a constructor and read by every other member. Endpoint has no Dispose of its
        /// own, so the native handle inside is released only when EndpointImpl's finalizer runs.
        /// </summary>
        private EndpointImpl endpointImpl = null;

        public Endpoint()
        {
            endpointImpl = new EndpointImpl();
        }

        /// <summary>
        /// EndpointImpl keeps the handle that Copy returns for endpointH rather than endpointH
        /// itself, so this instance works on, and later destroys, that returned handle.
        /// </summary>
        internal Endpoint(IntPtr endpoint)
        {
            endpointImpl = new EndpointImpl(endpoint);
        }

        ~Endpoint()
        {
        }

        public void SetDeviceName(string deviceName)
        {
            endpointImpl.SetDeviceName(deviceName);
        }

        public void SetDeviceType(string deviceType)
        {
            endpointImpl.SetDeviceType(deviceType);
        }

        public void SetSubDeviceType(string subDeviceType)
        {
            endpointImpl.SetSubDeviceType(subDeviceType);
        }

        public void SetDeviceId(string deviceId)
        {
            endpointImpl.SetDeviceId(deviceId);
        }

        public void SetServiceName(string serviceName)
        {
            endpointImpl.SetServiceName(serviceName);
        }

        public void SetInterfaceType(string interfaceType)
        {
            endpointImpl.SetInterfaceType(interfaceType);
        }

        public void SetInterfaceName(string interfaceName)
        {
            endpointImpl.SetInterfaceName(interfaceName);
        }

        public void SetAddress(string address)
        {
            endpointImpl.SetAddress(address);
        }

        /// <summary>
        /// Stores a string under key in the endpoint's extra data. CompareTo reads keys such as
        /// state_text, nick and room_id back as strings through GetExtraData.
        /// </summary>
        public void SetExtraData(string key, string data)
        {
            endpointImpl.SetExtraData(key, data);
        }

        /// <summary>
        /// Int counterpart of SetExtraData. CompareTo reads controllable, cloud_device_status,
        /// active_state and webrtc_support through GetExtraDataInt, and running_state through
        /// GetExtraDataBool.
        /// </summary>
        public void SetExtraDataInt(string key, int data)
        {
            endpointImpl.SetExtraDataInt(key, data);
        }

        public void SetExtraDataBool(string key, bool data)
        {
            endpointImpl.SetExtraDataBool(key, data);
        }

        public string GetDeviceName()
        {
            return endpointImpl.GetDeviceName();
        }

        public string GetDeviceType()
        {
            return endpointImpl.GetDeviceType();
        }

        public string GetSubDeviceType()
        {
            return endpointImpl.GetSubDeviceType();
        }

        public string GetDeviceId()
        {
            return endpointImpl.GetDeviceId();
        }

        public string GetServiceName()
        {
            return endpointImpl.GetServiceName();
        }

        public string GetInterfaceType()
        {
            return endpointImpl.GetInterfaceType();
        }

        public string GetInterfaceName()
        {
            return endpointImpl.GetInterfaceName();
        }

        public string GetAddress()
        {
            return endpointImpl.GetAddress();
        }

        public string GetExtraData(string key)
        {
            return endpointImpl.GetExtraData(key);
        }

        public int GetExtraDataInt(string key)
        {
            return endpointImpl.GetExtraDataInt(key);
        }

        public bool GetExtraDataBool(string key)
        {
            return endpointImpl.GetExtraDataBool(key);
        }

        /// <summary>
        /// EndpointImpl still owns this handle and destroys it when it is disposed or finalized, so
        /// callers only borrow it.
        /// </summary>
        internal IntPtr GetHandle() {
            return endpointImpl.GetHandle();
        }

        /// <summary>
        /// Returns 0 only when every checked field matches, and 1 as soon as one differs, whichever
        /// side holds the other value. The result therefore signals match or mismatch and gives no
        /// order. For example, if state_text is equal but controllable is 1 on one side and 0 on
        /// the other, the method stops at the second check and returns 1.
        /// </summary>
        public int CompareTo(Endpoint other) {
            // Logged first so that the diff line that may follow can be tied to a device.
            Logger.Info("deviceId: " + GetDeviceId());

            // String fields use C# string equality, so two nulls count as equal, while null and an
            // empty string differ.
            if (GetExtraData("state_text") != other.GetExtraData("state_text"))
            {
                Logger.Info("state_text diff : " + GetExtraData("state_text") + " != " + other.GetExtraData("state_text"));
                return 1;
            }

            if (GetExtraDataInt("controllable") != other.GetExtraDataInt("controllable"))
            {
                Logger.Info($"controllable diff : {GetExtraDataInt("controllable")} != {other.GetExtraDataInt("controllable")}");
                return 1;
            }

            if (GetExtraDataInt("cloud_device_status") != other.GetExtraDataInt("cloud_device_status"))
            {
                Logger.Info($"DeviceCouldState diff, {GetExtraDataInt("cloud_device_status")} != {other.GetExtraDataInt("cloud_device_status")}");
                return 1;
            }

            if (GetExtraDataInt("active_state") != other.GetExtraDataInt("active_state"))
            {
                Logger.Info($"active_state diff : {GetExtraDataInt("active_state")} != {other.GetExtraDataInt("active_state")}");
                return 1;
            }

            if (GetExtraDataBool("running_state") != other.GetExtraDataBool("running_state"))
            {
                Logger.Info($"running_state diff : {GetExtraDataBool("running_state")} != {other.GetExtraDataBool("running_state")}");
                return 1;
            }

            if (GetExtraData("action_state") != other.GetExtraData("action_state"))
            {
                Logger.Info("action_state diff : " + GetExtraData("action_state") + " != " + other.GetExtraData("action_state"));
                return 1;
            }

            if (GetExtraData("control_type") != other.GetExtraData("control_type"))
            {
                Logger.Info("control_type diff : " + GetExtraData("control_type") + " != " + other.GetExtraData("control_type"));
                return 1;
            }

            // After the state fields come the naming and placement fields: device name, then nick,
            // location_id and room_id.
            if (GetDeviceName() != other.GetDeviceName())
            {
                Logger.Info("device name diff : " + GetDeviceName() + " != " + other.GetDeviceName());
                return 1;
            }

            if (GetExtraData("nick") != other.GetExtraData("nick"))
            {
                Logger.Info("nick diff : " + GetExtraData("nick") + " != " + other.GetExtraData("nick"));
                return 1;
            }

            if (GetExtraData("location_id") != other.GetExtraData("location_id"))
            {
                Logger.Info("location_id diff : " + GetExtraData("location_id") + " != " + other.GetExtraData("location_id"));
                return 1;
            }

            if (GetExtraData("room_id") != other.GetExtraData("room_id"))
            {
                Logger.Info("room_id diff : " + GetExtraData("room_id") + " != " + other.GetExtraData("room_id"));
                return 1;
            }

            // Identity fields follow: device id, address, device type and sub device type. These
            // log only the field name, not the two values.
            if (GetDeviceId() != other.GetDeviceId())
            {
                Logger.Info("device_id different");
                return 1;
            }
            if (GetAddress() != other.GetAddress())
            {
                Logger.Info("GetAddress{ different");
                return 1;
            }
            if (GetDeviceType() != other.GetDeviceType())
            {
                Logger.Info("device type different");
                return 1;
            }
            if (GetSubDeviceType() != other.GetSubDeviceType())
            {
                Logger.Info("sub device type different");
                return 1;
            }

            // The rest covers the link and core-device extra data and ends with webrtc_support
            // read as an int.
            if (GetExtraData("vid") != other.GetExtraData("vid"))
            {
                Logger.Info("vid different");
                return 1;
            }

            if (GetExtraData("icon_url") != other.GetExtraData("icon_url"))
            {
                Logger.Info("icon url different");
                return 1;
            }

            if (GetExtraData("action_url") != other.GetExtraData("action_url"))
            {
                Logger.Info("action url different");
                return 1;
            }

            if (GetExtraData("core_device_type") != other.GetExtraData("core_device_type"))
            {
                Logger.Info("core_device_type different");
                return 1;
            }

            if (GetExtraData("core_device_network_type") != other.GetExtraData("core_device_network_type"))
            {
                Logger.Info("core_device_network_type different");
                return 1;
            }

            if (GetExtraData("core_device_parent_device_id") != other.GetExtraData("core_device_parent_device_id"))
            {
                Logger.Info("core_device_parent_device_id different");
                return 1;
            }

            if (GetExtraData("tizen_server_dp_uri") != other.GetExtraData("tizen_server_dp_uri"))
            {
                Logger.Info("tizen_server_dp_uri different");
                return 1;
            }

            if (GetExtraDataInt("webrtc_support") != other.GetExtraDataInt("webrtc_support"))
            {
                Logger.Info($"webrtc support different");
                return 1;
            }
            // Reached only when every check agrees. Service name, interface type and interface
            // name are never compared, so they do not affect the result.
            return 0;
        }

    }
}
