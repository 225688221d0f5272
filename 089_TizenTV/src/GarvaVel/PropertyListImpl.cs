/*
 * Wraps one native property list handle, either created empty or copied from a given handle, and
 * lets callers push typed key/value properties into it and read them back by key. Each push builds
 * a native property with the matching typed create call and appends it to the list. Each read
 * first finds the property by key, then calls the typed getter on it. Failures are caught and
 * logged, so constructors never throw and push or read methods return false instead. The stored
 * handle is destroyed by Dispose or by the finalizer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Owns a native property list handle that is destroyed by Dispose, or by the finalizer when
    /// Dispose is not called.
    /// </summary>
    internal class PropertyListImpl : IDisposable
    {
        // instance variables declared
        private bool disposed = false;
        /// <summary>
        /// Only records the name given to a constructor; the native list's name is written through
        /// SetName and read back through GetName.
        /// </summary>
        private string propertyListName = string.Empty;
        /// <summary>
        /// Stays zero until create or copy succeeds, so after a failed constructor the later native
        /// calls receive a zero handle.
        /// </summary>
        private IntPtr propertyList = IntPtr.Zero;

        /// <summary>
        /// Constructor
        /// </summary>
        internal PropertyListImpl()
        {
            // create throws when the native call returns zero; the catch logs and swallows it,
            // leaving the handle at zero.
            try
            {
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
                // The name is stored before create runs, so it is kept even when creation fails
                // and SetName is never reached.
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
                // Only the handle returned by the native Copy call is stored and later destroyed
                // here; propertyListH itself is never stored.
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
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // Only an explicit Dispose destroys the list on this path. Zeroing the handle
            // afterwards keeps the check above from passing again, and the disposed flag makes any
            // repeat call return at once.
            if (disposing && propertyList != IntPtr.Zero)
            {
                Interop3.SmartthingsPropertyList.Destroy(propertyList);
                propertyList = IntPtr.Zero;
            }
            // Also set on the finalizer path, after which Dispose does nothing.
            disposed = true;
        }

        /// <summary>
        /// Both creation helpers turn a zero native result into an exception, which the
        /// constructors catch.
        /// </summary>
        private IntPtr create()
        {
            IntPtr tempH = Interop3.SmartthingsPropertyList.Create();
            throwIfIntPtrZero(tempH);
            return tempH;
        }

        private IntPtr copy(IntPtr propertyListH)
        {
            IntPtr tempH = Interop3.SmartthingsPropertyList.Copy(propertyListH);
            throwIfIntPtrZero(tempH);
            return tempH;
        }

        /// <summary>
        /// Any result other than CAPI_ERROR_NONE gives false. The name is passed as a string_t that
        /// carries its UTF-8 byte count.
        /// </summary>
        internal bool SetName(string name)
        {
            if (Interop3.SmartthingsPropertyList.SetName(propertyList, SmartthingsUtilAPI.StringSet(name)) != Error.CAPI_ERROR_NONE)
            {
                return false;
            }
            return true;
        }
        internal string GetName()
        {
            // A zero pointer from the native call converts to null.
            return Marshal.PtrToStringAnsi(Interop3.SmartthingsPropertyList.GetName(propertyList));
        }

        internal bool PushProperty(string key, string value)
        {
            try
            {
                Logger.Debug("key:" + key + ", value:" + value);
                // A zero property handle throws, which the catch turns into false, so the list is
                // never pushed a zero handle.
                IntPtr tempH = Interop3.SmartthingsProperty.CreateString(SmartthingsUtilAPI.StringSet(key), SmartthingsUtilAPI.StringSet(value));
                throwIfIntPtrZero(tempH);
                return pushPropertyInternal(tempH);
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
                Logger.Debug($"key:{key}, value:{value}");
                IntPtr tempH = Interop3.SmartthingsProperty.CreateInt(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(tempH);
                return pushPropertyInternal(tempH);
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
                Logger.Debug($"key:{key}, value:{value}");
                IntPtr tempH = Interop3.SmartthingsProperty.CreateBool(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(tempH);
                return pushPropertyInternal(tempH);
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
                Logger.Debug($"key:{key}, value:{value}");
                IntPtr tempH = Interop3.SmartthingsProperty.CreateInt64(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(tempH);
                return pushPropertyInternal(tempH);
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
                Logger.Debug($"key:{key}, value:{value}");
                IntPtr tempH = Interop3.SmartthingsProperty.CreateDouble(SmartthingsUtilAPI.StringSet(key), value);
                throwIfIntPtrZero(tempH);
                return pushPropertyInternal(tempH);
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
                // findPropertyInternal throws when Find returns zero, so an unknown key returns
                // false and leaves value untouched. Otherwise the result is whether the getter's
                // error code equals CAPI_ERROR_NONE.
                Error code = Interop3.SmartthingsProperty.GetBool(findPropertyInternal(key), ref value);
                Logger.Debug($"err:{code}, key:{key}, value:{value}");

                return code == Error.CAPI_ERROR_NONE;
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
                Error code = Interop3.SmartthingsProperty.GetInt(findPropertyInternal(key), ref value);
                Logger.Debug($"err:{code}, key:{key}, value:{value}");
                return code == Error.CAPI_ERROR_NONE;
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
                // Unlike the other reads there is no error code here. Success is judged only by a
                // non-zero string pointer, which is then converted as ANSI text.
                c_string_t sValue = Interop3.SmartthingsProperty.GetString(findPropertyInternal(key));
                throwIfIntPtrZero(sValue.cPtr);
                value = Marshal.PtrToStringAnsi(sValue.cPtr);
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
                Error code = Interop3.SmartthingsProperty.GetInt64(findPropertyInternal(key), ref value);
                Logger.Debug($"err:{code}, key:{key}, value:{value}");
                return code == Error.CAPI_ERROR_NONE;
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
                Error code = Interop3.SmartthingsProperty.GetDouble(findPropertyInternal(key), ref value);
                Logger.Debug($"err:{code}, key:{key}, value:{value}");
                return code == Error.CAPI_ERROR_NONE;
            }
            catch (Exception e)
            {
                Logger.Error("key: " + key + " GetProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool Empty()
        {
            // The native answer is logged at info level and returned as is, with no check on the
            // handle.
            bool retValue = Interop3.SmartthingsPropertyList.Empty(propertyList);
            Logger.Info("PropertyListEmpty() ret: " + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// The handle stays owned by this object and is destroyed by its Dispose or finalizer, so
        /// callers must not use it after that.
        /// </summary>
        internal IntPtr GetPropertyListHandle()
        {
            return propertyList;
        }

        /// <summary>
        /// Shared by the create, copy, push and read paths to turn a zero result into an exception
        /// for the surrounding try block.
        /// </summary>
        private void throwIfIntPtrZero(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                throw new Exception("IntPtr is Zero");
            }
        }

        private bool pushPropertyInternal(IntPtr property)
        {
            // Passes CAPI_ERROR_NONE as the third argument and maps any other return code to
            // false.
            if (Interop3.SmartthingsPropertyList.PushProperty(propertyList, property, Error.CAPI_ERROR_NONE) != Error.CAPI_ERROR_NONE)
            {
                return false;
            }
            return true;
        }

        private IntPtr findPropertyInternal(string key)
        {
            // Throws on a zero result, so every ReadProperty overload fails through its catch when
            // Find returns zero.
            IntPtr tempH = Interop3.SmartthingsPropertyList.Find(propertyList, SmartthingsUtilAPI.StringSet(key));
            throwIfIntPtrZero(tempH);
            return tempH;
        }
    }
}
