/*
 * Wraps one native SmartThings property list handle, created fresh or copied from an existing
 * handle, and optionally named. Each typed PushProperty overload builds a native property from a
 * key and a value, then appends it to the list. Each typed ReadProperty overload finds the key
 * with Find and reads the value out through its ref parameter. Native steps that return a handle
 * are checked by throwIfIntPtrZero, and the public methods catch that exception, log it and return
 * false. The handle lives until Dispose or the finalizer destroys it, and GetPropertyListHandle
 * gives it to callers that pass the list back to native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvaVel
{
    internal class PropertyListImpl : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool), so a second Dispose call returns early.
        /// </summary>
        private bool disposed = false;
        private string propertyListName = string.Empty;
        /// <summary>
        /// Native list handle. It stays IntPtr.Zero when a constructor's native call fails, because
        /// the constructors log the exception instead of rethrowing it, and Dispose resets it to
        /// zero after destroying it.
        /// </summary>
        private IntPtr propertyList = IntPtr.Zero;

        internal PropertyListImpl()
        {
            try
            {
                // A zero handle from create throws and is caught below, so the object is still
                // constructed.
                propertyList = create();
            }
            catch (Exception e)
            {
                Logger.Error("PropertyListImpl creation failed - " + e.Message);
            }
        }

        internal PropertyListImpl(string propertyListName)
        {
            try
            {
                // The name is stored before create runs, so it is kept even if create throws;
                // SetName runs only after a non-zero handle exists.
                this.propertyListName = propertyListName;
                propertyList = create();
                SetName(propertyListName);
            }
            catch (Exception e)
            {
                Logger.Error("PropertyListImpl creation failed - " + e.Message);
            }

        }

        internal PropertyListImpl(string propertyListName, IntPtr propertyListH)
        {
            try
            {
                this.propertyListName = propertyListName;
                // From here on the instance works on the handle returned by Copy, not on
                // propertyListH itself, and that returned handle is what Dispose later destroys.
                propertyList = copy(propertyListH);
                SetName(propertyListName);
            }
            catch (Exception e)
            {
                Logger.Error("PropertyListImpl creation failed - " + e.Message);
            }
        }


        /// <summary>
        /// Destroy runs here when Dispose was not called; Dispose destroys the native list itself
        /// and suppresses finalization.
        /// </summary>
        ~PropertyListImpl()
        {
            Interop3.SmartthingsPropertyList.Destroy(propertyList);
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Free the native list.
                Interop3.SmartthingsPropertyList.Destroy(propertyList);
                // Zeroing the field means GetPropertyListHandle returns zero after disposal rather
                // than the destroyed handle.
                propertyList = IntPtr.Zero;
            }

            disposed = true;
        }

        private IntPtr create()
        {
            IntPtr ptr = Interop3.SmartthingsPropertyList.Create();
            throwIfIntPtrZero(ptr);
            return ptr;
        }
        private IntPtr copy(IntPtr propertyListH)
        {
            IntPtr ptr = Interop3.SmartthingsPropertyList.Copy(propertyListH);
            throwIfIntPtrZero(ptr);
            return ptr;
        }

        internal bool SetName(string name)
        {
            // The name is passed as a string_t whose size is its UTF-8 byte count, and only
            // CAPI_ERROR_NONE counts as success.
            Error ret = Interop3.SmartthingsPropertyList.SetName(propertyList, SmartthingsUtilAPI.StringSet(name));
            return (ret == Error.CAPI_ERROR_NONE);
        }

        internal string GetName()
        {
            // Marshal.PtrToStringAnsi returns null when the native call gives a zero pointer.
            string name = Marshal.PtrToStringAnsi(Interop3.SmartthingsPropertyList.GetName(propertyList));
            return name;
        }

        internal bool PushProperty(string key, string value)
        {
            try
            {
                Logger.Debug("key:" + key + ", value:" + value);
                // A null key or value makes StringSet throw from Encoding.UTF8.GetByteCount, and
                // the catch turns that into a logged false.
                IntPtr propertyH = Interop3.SmartthingsProperty.CreateString(SmartthingsUtilAPI.StringSet(key), SmartthingsUtilAPI.StringSet(value));
                throwIfIntPtrZero(propertyH);

                // Returns true only when the native push reports CAPI_ERROR_NONE.
                return pushPropertyInternal(propertyH);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool PushProperty(string key, int value)
        {
            try
            {
                Logger.Debug(String.Format("key:{0}, value:{1}", key, value));
                // Same flow as the string overload, with the int passed straight to CreateInt.
                IntPtr propertyH = Interop3.SmartthingsProperty.CreateInt(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(propertyH);

                return pushPropertyInternal(propertyH);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }
        internal bool PushProperty(string key, bool value)
        {
            try
            {
                Logger.Debug(String.Format("key:{0}, value:{1}", key, value));
                // Same flow again, with the bool passed to CreateBool.
                IntPtr propertyH = Interop3.SmartthingsProperty.CreateBool(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(propertyH);

                return pushPropertyInternal(propertyH);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }
        internal bool PushProperty(string key, long value)
        {
            try
            {
                Logger.Debug(String.Format("key:{0}, value:{1}", key, value));
                // The long goes to CreateInt64, so values beyond the int range keep their full
                // width.
                IntPtr propertyH = Interop3.SmartthingsProperty.CreateInt64(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(propertyH);

                return pushPropertyInternal(propertyH);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }
        internal bool PushProperty(string key, double value)
        {
            try
            {
                Logger.Debug(String.Format("key:{0}, value:{1}", key, value));
                // The double goes to CreateDouble. A zero property handle throws into the catch
                // below.
                IntPtr propertyH = Interop3.SmartthingsProperty.CreateDouble(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(propertyH);

                return pushPropertyInternal(propertyH);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }


        internal bool ReadProperty(string key, ref bool value)
        {
            try
            {
                // findPropertyInternal throws when the key is absent, so a missing key yields
                // false and leaves value as the caller passed it.
                IntPtr propertyH = findPropertyInternal(key);
                Error ret = Interop3.SmartthingsProperty.GetBool(propertyH, ref value);
                Logger.Debug(String.Format("err:{0}, key:{1}, value:{2}", ret, key, value));

                // Any code other than CAPI_ERROR_NONE from GetBool gives false, including a key
                // that holds a different type if the native call reports that as an error.
                return (ret == Error.CAPI_ERROR_NONE);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + " GetProperty failed - " + e.Message);
            }

            return false;
        }

        internal bool ReadProperty(string key, ref int value)
        {
            try
            {
                IntPtr propertyH = findPropertyInternal(key);

                Error ret = Interop3.SmartthingsProperty.GetInt(propertyH, ref value);
                Logger.Debug(String.Format("err:{0}, key:{1}, value:{2}", ret, key, value));

                return (ret == Error.CAPI_ERROR_NONE);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + " GetProperty failed - " + e.Message);
            }

            return false;
        }

        internal bool ReadProperty(string key, ref string value)
        {
            try
            {
                IntPtr propertyH = findPropertyInternal(key);

                c_string_t ret = Interop3.SmartthingsProperty.GetString(propertyH);
                // Here success is a non-zero string pointer rather than an error code, so any
                // found key with a non-zero pointer returns true.
                throwIfIntPtrZero(ret.cPtr);

                value = Marshal.PtrToStringAnsi(ret.cPtr);
                Logger.Debug("key:" + key + ", value:" + value);

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + " GetProperty failed - " + e.Message);
            }

            return false;
        }

        internal bool ReadProperty(string key, ref long value)
        {
            try
            {
                IntPtr propertyH = findPropertyInternal(key);

                Error ret = Interop3.SmartthingsProperty.GetInt64(propertyH, ref value);
                Logger.Debug(String.Format("err:{0}, key:{1}, value:{2}", ret, key, value));

                return (ret == Error.CAPI_ERROR_NONE);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + " GetProperty failed - " + e.Message);
            }

            return false;
        }

        internal bool ReadProperty(string key, ref double value)
        {
            try
            {
                IntPtr propertyH = findPropertyInternal(key);

                Error ret = Interop3.SmartthingsProperty.GetDouble(propertyH, ref value);
                Logger.Debug(String.Format("err:{0}, key:{1}, value:{2}", ret, key, value));

                return (ret == Error.CAPI_ERROR_NONE);
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + " GetProperty failed - " + e.Message);
            }

            return false;
        }

        internal bool Empty()
        {
            // The result comes straight from the native Empty call and is logged at Info level.
            bool ret = Interop3.SmartthingsPropertyList.Empty(propertyList);
            Logger.Info("PropertyListEmpty() ret: " + ret.ToString());

            return ret;
        }

        internal IntPtr GetPropertyListHandle()
        {
            // Returns IntPtr.Zero after Dispose or after a failed constructor.
            return propertyList;
        }

        /// <summary>
        /// Every try block in this class catches and logs the generic Exception thrown here.
        /// </summary>
        private void throwIfIntPtrZero(IntPtr ptr) {
            if (ptr == IntPtr.Zero)
            {
                throw new Exception("IntPtr is Zero");
            }
        }

        private bool pushPropertyInternal(IntPtr property)
        {
            // Appends an already created property handle to this list. The bool reflects only the
            // native return code.
            Error ret = Interop3.SmartthingsPropertyList.PushProperty(propertyList, property, Error.CAPI_ERROR_NONE);
            return (ret == Error.CAPI_ERROR_NONE);
        }

        private IntPtr findPropertyInternal(string key)
        {
            // A zero handle for an unknown key becomes an exception, which each ReadProperty
            // overload turns into false.
            IntPtr propertyH = Interop3.SmartthingsPropertyList.Find(propertyList, SmartthingsUtilAPI.StringSet(key));
            throwIfIntPtrZero(propertyH);
            return propertyH;
        }
    }
}
