/*
 * Owns a single native property list handle and exposes it to managed code. The constructors
 * obtain the handle from the native create or copy call and may give it a name. The PushProperty
 * overloads build a typed native property from a key and value and append it to the list. The
 * ReadProperty overloads find a property by key and read its typed value back. Failures inside
 * push and read are caught, logged and reported as false, while a failure to create or copy the
 * list escapes from the constructor as an exception.
 */
using System;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.GarvoTix;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// Wraps one native property list handle. The handle is created or copied in the constructor,
    /// never exposed as Zero, and destroyed by Dispose or, failing that, by the finalizer.
    /// </summary>
    internal class DbfPropertyListImpl : IDisposable
    {
        /// <summary>
        /// Makes Dispose idempotent: the second and later calls find it true and skip the native
        /// destroy.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Only written by the constructors; GetName reads the name back from the native list, not
        /// from this field.
        /// </summary>
        private string propertyListName = string.Empty;
        /// <summary>
        /// Non-zero from construction until an explicit Dispose, because create and copy throw
        /// instead of returning Zero.
        /// </summary>
        private IntPtr propertyList = IntPtr.Zero;


        /// <summary>
        /// Creates an unnamed list; an exception from create propagates to the caller of the
        /// constructor.
        /// </summary>
        internal DbfPropertyListImpl()
        {
            propertyList = create();
        }


        /// <summary>
        /// Creates a new native list and then names it; the SetName result is ignored, so a naming
        /// failure still leaves a usable unnamed list. A null name throws NullReferenceException
        /// from DbfStringSet, which reads str.Length.
        /// </summary>
        internal DbfPropertyListImpl(string propertyListName)
        {
            this.propertyListName = propertyListName;
            propertyList = create();
            SetName(propertyListName);
        }

        /// <summary>
        /// Takes its own copy of propertyListH instead of adopting it, so propertyListH itself is
        /// never destroyed by this object; only the copy is.
        /// </summary>
        internal DbfPropertyListImpl(string propertyListName, IntPtr propertyListH)
        {
            this.propertyListName = propertyListName;
            propertyList = copy(propertyListH);
            SetName(propertyListName);
        }




        //Destructor
        ~DbfPropertyListImpl()
        {
            // Native cleanup happens here when Dispose() was not called. Dispose() destroys the
            // native list itself and suppresses finalization.
            Interop.DigitalButlerPropertyList.DbfPropertyListDestroy(propertyList);
            Log.Info(Definition.LogTag, "DbfPropertyListDestroy() ");
            Dispose(false);
        }


        //Public
        public void Dispose()
        {
            Dispose(true);
            // The finalizer calls DbfPropertyListDestroy unconditionally, so without this
            // suppression it would still run after Dispose and pass the zeroed field to the native
            // destroy.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sets the flag. An explicit Dispose destroys the native handle; otherwise it stays owned
        /// by the finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    Interop.DigitalButlerPropertyList.DbfPropertyListDestroy(propertyList);
                    // After this, later calls on the object pass IntPtr.Zero to the native
                    // functions rather than a destroyed handle.
                    propertyList = IntPtr.Zero;
                }
                _disposed = true;
            }
        }

        private IntPtr create()
        {
            Log.Error(Definition.LogTag, "DbfPropertyListCreate() ");
            IntPtr ret = Interop.DigitalButlerPropertyList.DbfPropertyListCreate();
            // Turning a native Zero into an exception is what keeps the handle field non-zero
            // after construction.
            throwIfIntPtrZero(ret);
            return ret;
        }
        private IntPtr copy(IntPtr propertyListH)
        {
            Log.Info(Definition.LogTag, "copy()");
            // The copy is a separate handle owned by this object; a Zero result throws.
            IntPtr ret = Interop.DigitalButlerPropertyList.DbfPropertyListCopy(propertyListH);
            throwIfIntPtrZero(ret);
            return ret;
        }

        /// <summary>
        /// Sends the name as a dbf_string_t whose size is its character count. Returns true only
        /// when the native call reports DBF_ERROR_NONE.
        /// </summary>
        internal bool SetName(string name)
        {
            DbfError ret = Interop.DigitalButlerPropertyList.DbfPropertyListSetName(propertyList, DigitalButlerUtilAPI.DbfStringSet(name));
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        internal string GetName()
        {
            // Marshal.PtrToStringAnsi returns null when the native getter returns Zero, so callers
            // can receive null rather than an empty string.
            String ptr = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(propertyList));
            return ptr;
        }

        /// <summary>
        /// Each PushProperty overload follows the same path: build a typed native property from key
        /// and value, throw if the native create returns Zero, then append it with
        /// pushPropertyInternal. That throw, and any exception from string conversion, is caught
        /// here, so the caller only ever sees false.
        /// </summary>
        internal bool PushProperty(string key, string value)
        {
            IntPtr property;
            try
            {
                Log.Info(Definition.LogTag, "key:" + key + ", value:" + value);
                property = Interop.DigitalButlerProperty.DbfPropertyCreateString(DigitalButlerUtilAPI.DbfStringSet(key), DigitalButlerUtilAPI.DbfStringSet(value));
                throwIfIntPtrZero(property);
                // False at this point means the property was created but the native push returned
                // an error code.
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same flow as the string overload, using the 32-bit integer create call.
        /// </summary>
        internal bool PushProperty(string key, int value)
        {
            IntPtr property;
            try
            {
                Log.Info(Definition.LogTag, $"key:{key}, value:{value}");
                property = Interop.DigitalButlerProperty.DbfPropertyCreateInt(DigitalButlerUtilAPI.DbfStringSet(key), value);
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool PushProperty(string key, bool value)
        {
            IntPtr property;
            try
            {
                Log.Info(Definition.LogTag, $"key:{key}, value:{value}");
                property = Interop.DigitalButlerProperty.DbfPropertyCreateBool(DigitalButlerUtilAPI.DbfStringSet(key), value);
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// A long value goes to the Int64 create call rather than the 32-bit one; for example,
        /// 5000000000 does not fit an int.
        /// </summary>
        internal bool PushProperty(string key, long value)
        {
            IntPtr property;
            try
            {
                Log.Info(Definition.LogTag, $"key:{key}, value:{value}");
                property = Interop.DigitalButlerProperty.DbfPropertyCreateInt64(DigitalButlerUtilAPI.DbfStringSet(key), value);
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool PushProperty(string key, double value)
        {
            IntPtr property;
            try
            {
                Log.Info(Definition.LogTag, $"key:{key}, value:{value}");
                property = Interop.DigitalButlerProperty.DbfPropertyCreateDouble(DigitalButlerUtilAPI.DbfStringSet(key), value);
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + ". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Each typed ReadProperty looks up the key with findPropertyInternal, which throws when
        /// the key is absent. The catch turns that into false, and the ref value keeps what the
        /// caller passed in. For example, ReadProperty("missing", ref flag) with flag true returns
        /// false and leaves flag true.
        /// </summary>
        internal bool ReadProperty(string key, ref bool value)
        {
            IntPtr property;
            DbfError ret;
            try
            {
                property = findPropertyInternal(key);
                // Success is decided by the native getter's error code alone; the value is logged
                // whatever that code is.
                ret = Interop.DigitalButlerProperty.DbfPropertyGetBool(property, ref value);
                Log.Info(Definition.LogTag, $"err:{ret}, key:{key}, value:{value}");
                return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + " GetProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool ReadProperty(string key, ref int value)
        {
            IntPtr property;
            DbfError ret;
            try
            {
                property = findPropertyInternal(key);
                ret = Interop.DigitalButlerProperty.DbfPropertyGetInt(property, ref value);
                Log.Info(Definition.LogTag, $"err:{ret}, key:{key}, value:{value}");
                return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + " GetProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Unlike the other reads, success here depends on getting a non-zero string pointer, not
        /// on an error code. The pointer is copied into a managed string before the method returns.
        /// </summary>
        internal bool ReadProperty(string key, ref string value)
        {
            IntPtr property;
            dbf_c_string_t ret;
            try
            {
                property = findPropertyInternal(key);
                ret = Interop.DigitalButlerProperty.DbfPropertyGetString(property);
                throwIfIntPtrZero(ret.cPtr);
                value = Marshal.PtrToStringAnsi(ret.cPtr);
                Log.Info(Definition.LogTag, "key:" + key + ", value:" + value);
                return true;
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + " GetProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool ReadProperty(string key, ref long value)
        {
            IntPtr property;
            DbfError ret;
            try
            {
                property = findPropertyInternal(key);
                ret = Interop.DigitalButlerProperty.DbfPropertyGetInt64(property, ref value);
                Log.Info(Definition.LogTag, $"err:{ret}, key:{key}, value:{value}");
                return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + " GetProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool ReadProperty(string key, ref double value)
        {
            IntPtr property;
            DbfError ret;
            try
            {
                property = findPropertyInternal(key);
                ret = Interop.DigitalButlerProperty.DbfPropertyGetDouble(property, ref value);
                Log.Info(Definition.LogTag, $"err:{ret}, key:{key}, value:{value}");
                return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: " + key + " GetProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool Empty()
        {
            var ret = Interop.DigitalButlerPropertyList.DbfPropertyListEmpty(propertyList);
            Log.Info(Definition.LogTag, "DbfPropertyListEmpty() ret: " + ret);

            return ret;
        }


        /// <summary>
        /// Returns the raw handle, which this object still owns. It becomes invalid once this
        /// object is disposed or finalized, so callers must keep this object alive while they use it.
        /// </summary>
        internal IntPtr GetPropertyListHandle()
        {
            return propertyList;
        }

        /// <summary>
        /// All Zero checks in this class go through here. It throws a plain Exception, which the
        /// push and read methods catch and the constructors let escape.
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
            // Appends the created property to this object's list; success means the returned code
            // equals DBF_ERROR_NONE.
            DbfError ret = Interop.DigitalButlerPropertyList.DbfPropertyListPushProperty(propertyList, property, DbfError.DBF_ERROR_NONE);
            return (ret == DbfError.DBF_ERROR_NONE) ? true : false;
        }

        private IntPtr findPropertyInternal(string key)
        {
            // Throws rather than returning Zero, so each ReadProperty can handle a missing key in
            // its catch block.
            IntPtr ret = Interop.DigitalButlerPropertyList.DbfPropertyListFind(propertyList, DigitalButlerUtilAPI.DbfStringSet(key));
            throwIfIntPtrZero(ret);
            return ret;
        }
    }
}
