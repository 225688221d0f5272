/*
 * Wraps one native property list handle: each instance either creates a new list or takes the
 * handle returned by copying a given one, optionally names it, and then stores and looks up typed
 * key/value properties in it. Push methods build a native property from the key and value and
 * append it to the list. Read methods find the property by key and fetch its value into the
 * caller's ref argument. Every push and read catches exceptions, logs them and returns false, so a
 * missing key or a zero handle reaches the caller as a false result rather than an exception. The
 * list is destroyed by Dispose or, when Dispose was not called, by the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.GarvoTix;

namespace Tizen.TV.GarvoTix
{
    internal class DbfPropertyListImpl : IDisposable
    {
        /// <summary>
        /// Makes a second Dispose call return at once, so Dispose destroys the native list at most
        /// once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Set only by the constructors; GetName reads the name from the native list, so a later
        /// SetName call leaves this field unchanged.
        /// </summary>
        private string propertyListName = string.Empty;
        /// <summary>
        /// Native list handle owned by this object; Dispose resets it to IntPtr.Zero after
        /// destroying the list.
        /// </summary>
        private IntPtr propertyList = IntPtr.Zero;

        internal DbfPropertyListImpl()
        {
            // create() throws when the native call returns zero, so a constructor that completes
            // always leaves a non-zero handle here.
            propertyList = create();
        }

        internal DbfPropertyListImpl(string propertyListName)
        {
            this.propertyListName = propertyListName;
            propertyList = create();
            // The SetName result is ignored, so a failed rename leaves the list without that name;
            // a null name throws inside DbfStringSet and the constructor fails.
            SetName(propertyListName);
        }

        internal DbfPropertyListImpl(string propertyListName, IntPtr propertyListH)
        {
            this.propertyListName = propertyListName;
            // The stored handle is whatever DbfPropertyListCopy returns, never propertyListH
            // itself, and Dispose destroys only that returned handle.
            propertyList = copy(propertyListH);
            SetName(propertyListName);
        }

        ~DbfPropertyListImpl()
        {
            // The native list is freed here when Dispose() was not called. Dispose() destroys the
            // native list itself and suppresses finalization.
            Interop.DigitalButlerPropertyList.DbfPropertyListDestroy(propertyList);
            Log.Info(Definition.LogTag, "DbfPropertyListDestroy() ");
            Dispose(false);
        }
        public void Dispose()
        {
            // Dispose(true) destroys the native list; SuppressFinalize then stops the finalizer
            // from destroying it a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (this._disposed){
                return;
            }
            // Only the disposing path destroys the list, because the finalizer has already
            // destroyed it before it calls Dispose(false).
            if (disposing)
            {
                Interop.DigitalButlerPropertyList.DbfPropertyListDestroy(propertyList);
                propertyList = IntPtr.Zero;
            }
            this._disposed = true;
        }

        private IntPtr create()
        {
            Log.Error(Definition.LogTag, "DbfPropertyListCreate() ");
            IntPtr returner = Interop.DigitalButlerPropertyList.DbfPropertyListCreate();
            throwIfIntPtrZero(returner);
            return returner;
        }

        private IntPtr copy(IntPtr propertyListH)
        {
            Log.Info(Definition.LogTag, "copy()");
            IntPtr returner = Interop.DigitalButlerPropertyList.DbfPropertyListCopy(propertyListH);
            throwIfIntPtrZero(returner);
            return returner;
        }

        /// <summary>
        /// Returns true only when the native call reports DBF_ERROR_NONE. The name goes over as a
        /// dbf_string_t whose size is its character count, so "tv" is sent with size 2.
        /// </summary>
        internal bool SetName(string name)
        {

            if 
            (
                Interop.DigitalButlerPropertyList.DbfPropertyListSetName
                (
                    propertyList, 
                    DigitalButlerUtilAPI.DbfStringSet(name)
                ) != DbfError.DBF_ERROR_NONE
            )
            {
                return false;
            }

            return true;
        }

        internal string GetName()
        {
             // Marshal.PtrToStringAnsi returns null when the native call gives IntPtr.Zero, so a
             // list with no name yields null here.
             return Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(propertyList));
        }

        /// <summary>
        /// Builds a native string property from key and value and appends it. A zero property
        /// handle, or a null key or value that makes DbfStringSet throw, is caught and returned as
        /// false.
        /// </summary>
        internal bool PushProperty(string key, string value)
        {
            try
            {
                Log.Info(Definition.LogTag, "key:"+key+", value:"+value);
                IntPtr property = Interop.DigitalButlerProperty.DbfPropertyCreateString
                (
                    DigitalButlerUtilAPI.DbfStringSet(key),
                    DigitalButlerUtilAPI.DbfStringSet(value)
                );
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same flow as the string overload with an int value; only a null key can make
        /// DbfStringSet throw here.
        /// </summary>
        internal bool PushProperty(string key, int value)
        {
            try
            {
                Log.Info(Definition.LogTag, String.Format("key:{0}, value:{1}", key, value));
                IntPtr property = Interop.DigitalButlerProperty.DbfPropertyCreateInt
                (
                    DigitalButlerUtilAPI.DbfStringSet(key),
                    value
                );
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same flow as the string overload with a bool value.
        /// </summary>
        internal bool PushProperty(string key, bool value)
        {
            try
            {
                Log.Info(Definition.LogTag, String.Format("key:{0}, value:{1}", key, value));
                IntPtr property = Interop.DigitalButlerProperty.DbfPropertyCreateBool
                (
                    DigitalButlerUtilAPI.DbfStringSet(key),
                    value                    
                );
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same flow as the string overload with a 64-bit value, stored through the Int64
        /// constructor rather than the int one.
        /// </summary>
        internal bool PushProperty(string key, long value)
        {
            try
            {
                Log.Info(Definition.LogTag, String.Format("key:{0}, value:{1}", key, value));
                IntPtr property = Interop.DigitalButlerProperty.DbfPropertyCreateInt64  
                (
                    DigitalButlerUtilAPI.DbfStringSet(key),
                    value
                );
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same flow as the string overload with a double value.
        /// </summary>
        internal bool PushProperty(string key, double value)
        {
            try
            {
                Log.Info(Definition.LogTag, String.Format("key:{0}, value:{1}", key, value));
                IntPtr property = Interop.DigitalButlerProperty.DbfPropertyCreateDouble
                (
                    DigitalButlerUtilAPI.DbfStringSet(key),
                    value                
                );
                throwIfIntPtrZero(property);
                return pushPropertyInternal(property);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+". PushProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// findPropertyInternal throws when the key is absent, so a missing key returns false and
        /// value keeps what the caller passed in. Otherwise the result is true only when the native
        /// getter reports DBF_ERROR_NONE.
        /// </summary>
        internal bool ReadProperty(string key, ref bool value)
        {
            try
            {
                DbfError err = Interop.DigitalButlerProperty.DbfPropertyGetBool
                    (
                        findPropertyInternal(key), 
                        ref value
                    );
                Log.Info(Definition.LogTag, String.Format("err:{0}, key:{1}, value:{2}", err, key, value));
                return (err == DbfError.DBF_ERROR_NONE);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+" GetProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same lookup and error rules as the bool overload, reading an int.
        /// </summary>
        internal bool ReadProperty(string key, ref int value)
        {
            try
            {
                DbfError err = Interop.DigitalButlerProperty.DbfPropertyGetInt
                    (
                        findPropertyInternal(key),
                        ref value
                    );
                Log.Info(Definition.LogTag, String.Format("err:{0}, key:{1}, value:{2}", err, key, value));
                return (err == DbfError.DBF_ERROR_NONE);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+" GetProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Unlike the other reads, success is judged by the returned string pointer rather than an
        /// error code: a zero cPtr throws and returns false, and any other pointer is read as ANSI
        /// and returns true.
        /// </summary>
        internal bool ReadProperty(string key, ref string value)
        {
            try
            {
                dbf_c_string_t strStruct = Interop.DigitalButlerProperty.DbfPropertyGetString
                    (
                        findPropertyInternal(key)
                    );
                throwIfIntPtrZero(strStruct.cPtr);
                value = Marshal.PtrToStringAnsi(strStruct.cPtr);                
                Log.Info(Definition.LogTag, "key:"+key+", value:"+value);
                return true;
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+" GetProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same lookup and error rules as the bool overload, reading a 64-bit value.
        /// </summary>
        internal bool ReadProperty(string key, ref long value)
        {
            try
            {
                DbfError err = Interop.DigitalButlerProperty.DbfPropertyGetInt64
                    (
                        findPropertyInternal(key),
                        ref value
                    );
                Log.Info(Definition.LogTag, String.Format("err:{0}, key:{1}, value:{2}", err, key, value));
                return (err == DbfError.DBF_ERROR_NONE);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+" GetProperty failed - " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Same lookup and error rules as the bool overload, reading a double.
        /// </summary>
        internal bool ReadProperty(string key, ref double value)
        {
            try
            {
                DbfError err = Interop.DigitalButlerProperty.DbfPropertyGetDouble
                    (
                        findPropertyInternal(key),
                        ref value
                    );
                Log.Info(Definition.LogTag, String.Format("err:{0}, key:{1}, value:{2}", err, key, value));
                return (err == DbfError.DBF_ERROR_NONE);
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, "key: "+key+" GetProperty failed - " + e.Message);
            }
            return false;
        }

        internal bool Empty()
        {
            bool ret = Interop.DigitalButlerPropertyList.DbfPropertyListEmpty(propertyList);
            Log.Info(Definition.LogTag, "DbfPropertyListEmpty() ret: "+ret);
            return ret;
        }

        /// <summary>
        /// Returns the raw handle this object still owns. Callers must not destroy it, and it dies
        /// when this object is disposed or finalized.
        /// </summary>
        internal IntPtr GetPropertyListHandle()
        {
            return propertyList;
        }

        /// <summary>
        /// Shared guard for native calls that return handles. The plain Exception it throws becomes
        /// false in the push and read methods but propagates out of the constructors.
        /// </summary>
        private void throwIfIntPtrZero(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                throw new Exception("IntPtr is Zero");
            }
        }
        /// <summary>
        /// Passes DBF_ERROR_NONE as the third argument and returns true only when the push reports
        /// DBF_ERROR_NONE; nothing is thrown here, so a failed push reaches the caller only as
        /// false.
        /// </summary>
        private bool pushPropertyInternal(IntPtr property)
        {
            if
            (
                Interop.DigitalButlerPropertyList.DbfPropertyListPushProperty
                (
                    propertyList,                    
                    property,
                    DbfError.DBF_ERROR_NONE
                ) != DbfError.DBF_ERROR_NONE
            )
            {           
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks the key up in this list and throws when nothing is found, which is how every
        /// ReadProperty overload detects a missing key.
        /// </summary>
        private IntPtr findPropertyInternal(string key)
        {
            IntPtr ret = Interop.DigitalButlerPropertyList.DbfPropertyListFind
            (
                propertyList,
                DigitalButlerUtilAPI.DbfStringSet(key)
            );
            throwIfIntPtrZero(ret);
            return ret;
        }
    }    
}
