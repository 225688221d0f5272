/*
 * Wraps a native property-list handle and forwards name, push, read and emptiness calls to the
 * native property-list functions. Each DbfError becomes a bool, and only DBF_ERROR_NONE counts as
 * success. The handle comes from creating a named list or from copying an existing handle under a
 * name; the parameterless constructor leaves it as IntPtr.Zero. Keys, names and string values pass
 * through DbfStringSet on the way in, and strings come back as ANSI text. Dispose or the finalizer
 * destroys the handle once and clears it.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.GarvoTix
{
    class DbfPropertyListImpl : IDisposable
    {
        bool _disposed = false;
        /// <summary>
        /// Owned native handle. It is left at IntPtr.Zero by the parameterless constructor and set
        /// back to IntPtr.Zero after destruction.
        /// </summary>
        IntPtr propertyListH = IntPtr.Zero;

        //Constructor.
        internal DbfPropertyListImpl()
        {
            // No native list is created here, so propertyListH stays IntPtr.Zero and later calls
            // pass that zero handle to the native layer.
            Log.Info(Definition.LogTag, "DbfPropertyListImpl()");
        }

        internal DbfPropertyListImpl(string propertyListName)
        {
            propertyListH = DbfPropertyListCreate(propertyListName);
        }

        internal DbfPropertyListImpl(string propertyListName, IntPtr propertyListH)
        {
            // Stores the handle returned by the native copy, not the caller's handle, so disposing
            // this object destroys only its own list.
            this.propertyListH = DbfPropertyListCopy(propertyListName, propertyListH);
        }

        //Destructor.
        ~DbfPropertyListImpl()
        {
            Dispose(false);
        }

        //Dispose.
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization keeps the finalizer from reaching Dispose again, and the
            // _disposed check also stops a second destroy.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destroys the native list once, from Dispose or from the finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed) return;
            Interop.DigitalButlerPropertyList.DbfPropertyListDestroy(propertyListH);
            // Clearing the handle means GetPropertyListHandle returns IntPtr.Zero after disposal
            // rather than a destroyed pointer.
            propertyListH = IntPtr.Zero;
            _disposed = true;
        }

        internal IntPtr DbfPropertyListCreate(string propName)
        {
            IntPtr h = Interop.DigitalButlerPropertyList.DbfPropertyListCreate(DigitalButlerUtilAPI.DbfStringSet(propName));
            Log.Info(Definition.LogTag, "DbfPropertyListCreate(): " + propName);
            return h;
        }

        internal bool SetName(string propertyListName)
        {
            // The name is logged before the native call, so the log shows the attempt whatever the
            // result.
            Log.Info(Definition.LogTag, "DbfPropertyListSetName():" + propertyListName);
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListSetName(propertyListH, DigitalButlerUtilAPI.DbfStringSet(propertyListName));
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal string GetName()
        {
            // PtrToStringAnsi turns a null pointer from the native getter into a null string.
            string propList = Marshal.PtrToStringAnsi(Interop.DigitalButlerPropertyList.DbfPropertyListGetName(propertyListH));
            Log.Info(Definition.LogTag, "DbfPropertyListGetName():" + propList);
            return propList;
        }

        internal bool PushProperty(string key, string value)
        {
            // Key and value are each converted with DbfStringSet. The result is true only when the
            // native push returns DBF_ERROR_NONE.
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListPushPropertyString(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key),
                DigitalButlerUtilAPI.DbfStringSet(value));
            Log.Info(Definition.LogTag, $"DbfPropertyListPushPropertyString():key;{key}, value:{value}");
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool PushProperty(string key, int value)
        {
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListPushPropertyInt(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), value);
            Log.Info(Definition.LogTag, $"DbfPropertyListPushPropertyInt():key;{key}, value:{value}");
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool PushProperty(string key, bool value)
        {
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListPushPropertyBool(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), value);
            Log.Info(Definition.LogTag, $"DbfPropertyListPushPropertyBool():key;{key}, value:{value}");
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool PushProperty(string key, long value)
        {
            // The 64-bit C# long is passed to the native long-int push.
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListPushPropertyLongInt(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), value);
            Log.Info(Definition.LogTag, $"DbfPropertyListPushPropertyLongInt():key;{key}, value:{value}");
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool PushProperty(string key, double value)
        {
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListPushPropertyDouble(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), value);
            Log.Info(Definition.LogTag, $"DbfPropertyListPushPropertyDouble():key;{key}, value:{value}");
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool ReadProperty(string key, ref bool value)
        {
            Log.Info(Definition.LogTag, "DbfPropertyListReadPropertyBool()");
            // The caller's ref variable is passed on as the native out argument, so whatever the
            // native side writes there lands directly in the caller's variable.
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListReadPropertyBool(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), out value);
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool ReadProperty(string key, ref int value)
        {
            Log.Info(Definition.LogTag, "DbfPropertyListReadPropertyInt()");
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListReadPropertyInt(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), out value);
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool ReadProperty(string key, ref string value)
        {
            Log.Info(Definition.LogTag, "DbfPropertyListReadPropertyString()");
            IntPtr h;
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListReadPropertyString(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), out h);
            // Unlike the numeric reads, the string is copied into value only on success; on
            // failure, value keeps what the caller passed in.
            if (err == DbfError.DBF_ERROR_NONE)
                value = Marshal.PtrToStringAnsi(h);
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool ReadProperty(string key, ref long value)
        {
            Log.Info(Definition.LogTag, "DbfPropertyListReadPropertyLongInt()");
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListReadPropertyLongInt(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), out value);
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        internal bool ReadProperty(string key, ref double value)
        {
            Log.Info(Definition.LogTag, "DbfPropertyListReadPropertyDouble()");
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListReadPropertyDouble(propertyListH, DigitalButlerUtilAPI.DbfStringSet(key), out value);
            return err != DbfError.DBF_ERROR_NONE ? false : true;
        }

        /// <summary>
        /// Returns true only when the native call succeeded and the list is empty. The empty state
        /// is also logged.
        /// </summary>
        internal bool Empty()
        {
            Log.Info(Definition.LogTag, "DbfPropertyListIsEmpty()");
            bool bEmpty;
            DbfError err = Interop.DigitalButlerPropertyList.DbfPropertyListIsEmpty(propertyListH, out bEmpty);
            if (bEmpty == true)
                Log.Info(Definition.LogTag, "Empty property list");
            else
                Log.Info(Definition.LogTag, "Not empty property list");
            // For example, success with bEmpty false gives false, and any error also gives false,
            // so false alone does not tell an error apart from a non-empty list.
            return err == DbfError.DBF_ERROR_NONE && bEmpty;
        }

        internal IntPtr GetPropertyListHandle()
        {
            // Returns the stored handle itself; after Dispose this is IntPtr.Zero.
            return propertyListH;
        }

        internal IntPtr DbfPropertyListCopy(string propName, IntPtr plH)
        {
            // The new name is converted and passed along with the source handle. The returned
            // handle is what the constructor stores and later destroys.
            IntPtr nList = Interop.DigitalButlerPropertyList.DbfPropertyListCopy(DigitalButlerUtilAPI.DbfStringSet(propName), plH);
            Log.Info(Definition.LogTag, "DbfPropertyListCopy() ");
            return nList;
        }
    }
}
