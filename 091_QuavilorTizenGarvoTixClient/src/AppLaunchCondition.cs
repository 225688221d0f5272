/*
 * Stores the fields of an app launch condition and copies them into a native condition handle. The
 * constructor creates the handle, and a failure there is thrown as an exception. The finalizer
 * destroys the handle, and the only reason that is logged is an error. The property setters only
 * keep strings in managed fields, and nothing reaches the native side until SetCondition runs.
 * Callers should fill in the properties, call SetCondition and check its code, and only then hand
 * the internal Handle on.
 */
using System;
using Tizen;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// The AppLaunchCondition class represents a collection of properties and methods to control the AppLaunchCondition feature.
    /// </summary>
    /// <since_tizen> 7.0 </since_tizen>
    public class AppLaunchCondition
    {
        /// <summary>
        /// Tag passed to every Log call in this class, so all of its messages can be filtered
        /// together.
        /// </summary>
        private const string LogTag = "SC_CSAPI";

        /// <summary>
        /// In these fields an empty string means the value was never set, and SetCondition compares
        /// each one with string.Empty.
        /// </summary>
        private string _appId;
        private string _deviceId;
        private string _resourceUri;
        private string _propertyName;
        private string _propertyType;
        private string _propertyValue;
        /// <summary>
        /// Bundle is the one optional field, so SetCondition passes it on only when it is
        /// non-empty.
        /// </summary>
        private string _bundle;

        /// <summary>
        /// Filled through the out parameter of AppLaunchConditionCreate and belongs to this object.
        /// The class has no Dispose, so the handle is released only when the finalizer runs.
        /// </summary>
        internal IntPtr _handle = IntPtr.Zero;

        /// <summary>
        /// The constructor of AppLaunchCondition.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public AppLaunchCondition()
        {
            Log.Debug(LogTag, "AppLaunchCondition Constructor ");

            // All fields start empty, so SetCondition rejects the condition until each of the six
            // required properties has been assigned.
            _appId = string.Empty;
            _deviceId = string.Empty;
            _resourceUri = string.Empty;
            _propertyName = string.Empty;
            _propertyType = string.Empty;
            _propertyValue = string.Empty;
            _bundle = string.Empty;

            // Any non-None code is turned into an exception by GetException, so a constructor that
            // returns always leaves behind a handle that was created.
            int ret = Interop.SmartThingsClient.AppLaunchConditionCreate(out _handle);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionCreate");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// The destructor of AppLaunchCondition.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        ~AppLaunchCondition()
        {
            Log.Debug(LogTag, "AppLaunchCondition Destructor ");

            // The native handle is released here, at a time set by the garbage collector and not
            // by the caller.
            int ret = Interop.SmartThingsClient.AppLaunchConditionDestroy(_handle);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionCreate");
                // This runs on the finalizer thread, outside any caller's try block, so the error
                // is only logged.
                Log.Error(LogTag, "AppLaunchConditionDestroy returned " + ret);
            }
        }

        /// <summary>
        /// Get the handle of AppLaunchCondition.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        internal IntPtr Handle
        {
            // Returns the raw pointer without checking whether SetCondition has succeeded, so
            // callers must enforce that order themselves.
            get
            {
                return _handle;
            }
        }

        /// <summary>
        /// Get or Set the app ID.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public string AppId
        {
            get
            {
                return _appId;
            }
            set
            {
                // These setters do no validation or native call; a value stored here has no effect
                // on the handle until the next SetCondition.
                _appId = value;
            }
        }

        /// <summary>
        /// Get or Set the device ID.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public string DeviceId
        {
            get
            {
                return _deviceId;
            }
            set
            {
                _deviceId = value;
            }
        }

        /// <summary>
        /// Get or Set the resource URI.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public string ResourceUri
        {
            get
            {
                return _resourceUri;
            }
            set
            {
                _resourceUri = value;
            }
        }

        /// <summary>
        /// Get or Set the property name.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
            set
            {
                _propertyName = value;
            }
        }

        /// <summary>
        /// Get or Set the property type.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public string PropertyType
        {
            get
            {
                return _propertyType;
            }
            set
            {
                _propertyType = value;
            }
        }

        /// <summary>
        /// Get or Set the property value.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public string PropertyValue
        {
            get
            {
                return _propertyValue;
            }
            set
            {
                _propertyValue = value;
            }
        }

        /// <summary>
        /// Get or Set the bundle.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public string Bundle
        {
            get
            {
                return _bundle;
            }
            set
            {
                _bundle = value;
            }
        }

        /// <summary>
        /// Reports failure through its returned error code rather than by throwing, so the caller
        /// must check the result. Calling it again writes all the current values once more.
        /// </summary>
        internal int SetCondition()
        {
            Log.Info(LogTag, "AppLaunchCondition SetCondition ");
            int ret = SmartThingsClientError.None;

            // This check runs before any native call. For example, if only PropertyValue is left
            // empty, the method returns InvalidArguments and the handle is not touched.
            if (_appId == string.Empty || _deviceId == string.Empty || _resourceUri == string.Empty || _propertyName == string.Empty || _propertyType == string.Empty || _propertyValue == string.Empty)
            {
                Log.Error(LogTag, "Invalid Param");
                return SmartThingsClientError.InvalidArguments;
            }

            // The components are written one at a time in a fixed order. The first failing call
            // returns its code, and any components written before it stay set on the handle.
            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, (int)Interop.SmartThingsClient.AppLaunchConditionComponent.AppId, _appId);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionSetString[AppID]");
                return ret;
            }

            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, (int)Interop.SmartThingsClient.AppLaunchConditionComponent.DeviceId, _deviceId);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionSetString[DeviceId]");
                return ret;
            }

            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, (int)Interop.SmartThingsClient.AppLaunchConditionComponent.ResourceUri, _resourceUri);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionSetString[ResourceUri]");
                return ret;
            }

            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, (int)Interop.SmartThingsClient.AppLaunchConditionComponent.PropertyName, _propertyName);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionSetString[PropertyName]");
                return ret;
            }

            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, (int)Interop.SmartThingsClient.AppLaunchConditionComponent.PropertyType, _propertyType);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionSetString[PropertyType]");
                return ret;
            }

            ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, (int)Interop.SmartThingsClient.AppLaunchConditionComponent.PropertyValue, _propertyValue);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(LogTag, "Failed to AppLaunchConditionSetString[PropertyValue]");
                return ret;
            }

            // If Bundle is empty the native call is skipped, and ret keeps the None code from the
            // PropertyValue write.
            if (_bundle != string.Empty)
            {
                ret = Interop.SmartThingsClient.AppLaunchConditionSetString(_handle, (int)Interop.SmartThingsClient.AppLaunchConditionComponent.Bundle, _bundle);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(LogTag, "Failed to AppLaunchConditionSetString[Bundle]");
                    return ret;
                }
            }

            // Every failure returns earlier, so at this point ret is always
            // SmartThingsClientError.None.
            return ret;
        }
    }
}
