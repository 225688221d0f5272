/*
 * Wraps a native endpoint record in a managed type: every setter and getter forwards to a single
 * EndpointImpl, which holds the native handle and does the string marshalling. An Endpoint is
 * built either empty or from an existing native handle, and GetHandle hands that pointer to
 * internal interop calls. CompareTo walks a fixed list of fields and extra-data keys one by one
 * and stops at the first difference. That makes it a test of whether two endpoints differ, not a
 * sort order.
 */
using System;


namespace Tizen.TV.GarvaVel
{
    internal class Endpoint : IComparable<Endpoint>
    {
        /// <summary>
        /// The only state, assigned in the constructors and never replaced, so every member acts on
        /// the same native handle for the object's lifetime.
        /// </summary>
        private EndpointImpl endpointImpl;

        public Endpoint()
        {
            endpointImpl = new EndpointImpl();
        }


        /// <summary>
        /// Empty finalizer: this class frees nothing itself, and native cleanup is done by
        /// EndpointImpl's own finalizer.
        /// </summary>
        ~Endpoint()
        {
        }


        /// <summary>
        /// EndpointImpl passes the given pointer to its Copy call and keeps the handle Copy returns
        /// rather than the one passed in.
        /// </summary>
        internal Endpoint(IntPtr endpoint)
        {
            endpointImpl = new EndpointImpl(endpoint);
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
        /// Extra data is a keyed store beside the fixed fields. The string, int and bool setters
        /// each have a matching typed getter, and CompareTo reads each key through the getter for
        /// the type it expects.
        /// </summary>
        public void SetExtraData(string key, string data)
        {
            endpointImpl.SetExtraData(key, data);
        }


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


        /// <summary>
        /// Yields null when native returns a zero pointer, because Marshal.PtrToStringAnsi maps
        /// IntPtr.Zero to null.
        /// </summary>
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
        /// The pointer stays owned by EndpointImpl and is valid only until that object destroys it.
        /// </summary>
        internal IntPtr GetHandle()
        {
            return endpointImpl.GetHandle();
        }


        /// <summary>
        /// Returns 1 at the first field that differs and 0 only when every check matches. No path
        /// returns a negative value, so callers can use it only as an equality test. Strings are
        /// compared with C# string !=, which is ordinal value equality, so a null value and an
        /// empty one count as different. other must not be null, since its getters are called
        /// directly.
        /// </summary>
        public int CompareTo(Endpoint other)
        {
            // Logs this endpoint's id before any check, so every call writes at least one line,
            // even when the two endpoints match.
            Logger.Info("deviceId: " + GetDeviceId());

           // The checks run in this fixed order, and each mismatch logs and returns at once, so
           // only the first differing field is reported. For example, if both state_text and nick
           // differ, only the state_text line is logged.
           if(GetExtraData("state_text") != other.GetExtraData("state_text"))
           {
              // The log line reads both values from native again, which costs one extra native
              // call per side on each mismatch.
              Logger.Info("state_text diff : " + GetExtraData("state_text") + " != " + other.GetExtraData("state_text"));
              return 1;
           }

           // Int and bool keys are read through their typed getters, so the comparison is on the
           // returned numbers and flags, not on any string form.
           if(GetExtraDataInt("controllable") != other.GetExtraDataInt("controllable"))
           {
              Logger.Info($@"controllable diff : {GetExtraDataInt("controllable")} != {other.GetExtraDataInt("controllable")}");
              return 1;
           }

           if(GetExtraDataInt("cloud_device_status") != other.GetExtraDataInt("cloud_device_status"))
           {
              Logger.Info($@"DeviceCouldState diff, {GetExtraDataInt("cloud_device_status")} != {other.GetExtraDataInt("cloud_device_status")}");
              return 1;
           }

           if(GetExtraDataInt("active_state") != other.GetExtraDataInt("active_state"))
           {
              Logger.Info($@"active_state diff : {GetExtraDataInt("active_state")} != {other.GetExtraDataInt("active_state")}");
              return 1;
           }

           if(GetExtraDataBool("running_state") != other.GetExtraDataBool("running_state"))
           {
              Logger.Info($@"running_state diff : {GetExtraDataBool("running_state")} != {other.GetExtraDataBool("running_state")}");
              return 1;
           }

           if(GetExtraData("action_state") != other.GetExtraData("action_state"))
           {
              Logger.Info("action_state diff : " + GetExtraData("action_state") + " != " + other.GetExtraData("action_state"));
              return 1;
           }

           if(GetExtraData("control_type") != other.GetExtraData("control_type"))
           {
              Logger.Info("control_type diff : " + GetExtraData("control_type") + " != " + other.GetExtraData("control_type"));
              return 1;
           }

           // Fixed fields are mixed in among the extra-data keys. Moving a check changes which
           // difference is logged first but not the result, which is 1 either way.
           if(GetDeviceName() != other.GetDeviceName())
           {
              Logger.Info("device name diff : " + GetDeviceName() + " != " + other.GetDeviceName());
              return 1;
           }

           if(GetExtraData("nick") != other.GetExtraData("nick"))
           {
              Logger.Info("nick diff : " + GetExtraData("nick") + " != " + other.GetExtraData("nick"));
              return 1;
           }

           if(GetExtraData("location_id") != other.GetExtraData("location_id"))
           {
              Logger.Info("location_id diff : " + GetExtraData("location_id") + " != " + other.GetExtraData("location_id"));
              return 1;
           }

           if(GetExtraData("room_id") != other.GetExtraData("room_id"))
           {
              Logger.Info("room_id diff : " + GetExtraData("room_id") + " != " + other.GetExtraData("room_id"));
              return 1;
           }

           // From here to the end, the log messages name only the field and leave out the values.
           if(GetDeviceId() != other.GetDeviceId())
           {
              Logger.Info("device_id different");
              return 1;
           }

           if(GetAddress() != other.GetAddress())
           {
              Logger.Info("GetAddress{ different");
              return 1;
           }

           if(GetDeviceType() != other.GetDeviceType())
           {
              Logger.Info("device type different");
              return 1;
           }

           if(GetSubDeviceType() != other.GetSubDeviceType())
           {
              Logger.Info("sub device type different");
              return 1;
           }

           if(GetExtraData("vid") != other.GetExtraData("vid"))
           {
              Logger.Info("vid different");
              return 1;
           }

           if(GetExtraData("icon_url") != other.GetExtraData("icon_url"))
           {
              Logger.Info("icon url different");
              return 1;
           }

           if(GetExtraData("action_url") != other.GetExtraData("action_url"))
           {
              Logger.Info("action url different");
              return 1;
           }

           if(GetExtraData("core_device_type") != other.GetExtraData("core_device_type"))
           {
              Logger.Info("core_device_type different");
              return 1;
           }

           if(GetExtraData("core_device_network_type") != other.GetExtraData("core_device_network_type"))
           {
              Logger.Info("core_device_network_type different");
              return 1;
           }

           if(GetExtraData("core_device_parent_device_id") != other.GetExtraData("core_device_parent_device_id"))
           {
              Logger.Info("core_device_parent_device_id different");
              return 1;
           }

           if(GetExtraData("tizen_server_dp_uri") != other.GetExtraData("tizen_server_dp_uri"))
           {
              Logger.Info("tizen_server_dp_uri different");
              return 1;
           }

           if(GetExtraDataInt("webrtc_support") != other.GetExtraDataInt("webrtc_support"))
           {
              Logger.Info("webrtc support different");
              return 1;
           }

           // Reached only when all checks pass, including device id and address, so two endpoints
           // whose ids differ never compare equal.
           return 0;
        }
    }
}
