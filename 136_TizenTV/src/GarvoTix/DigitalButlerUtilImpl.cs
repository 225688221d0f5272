/*
 * Builds the dbf string and byte structures that the native calls take as arguments.
 * DigitalButlerUtilAPI is the static entry point. Its DbfStringSet fills the structure in managed
 * code. DbfStringNew and DbfBytesSet forward to the lazily created DbfUtilImpl singleton, which
 * calls the native utility functions and logs each call.
 */
using System;
using Tizen;
using Tizen.TV.GarvoTix;

namespace Tizen.TV.GarvoTix
{
    internal class DigitalButlerUtilAPI
    {
        internal static dbf_string_t DbfStringNew(String str, uint size)
        {
            return DbfUtilImpl.Instance.DbfStringNew(str, size);
        }
        /// <summary>
        /// Fills dbf_string_t without any native call. The size is the UTF-16 character count, so
        /// "ab" gives 2. A null str throws NullReferenceException at str.Length.
        /// </summary>
        internal static dbf_string_t DbfStringSet(String str)
        {
            dbf_string_t tmp = new dbf_string_t();
            tmp.str = str;
            tmp.size = (uint)str.Length;

            return tmp;
        }
        internal static dbf_bytes_t DbfBytesSet(byte[] bytes, uint size)
        {
            return DbfUtilImpl.Instance.DbfBytesSet(bytes, size);
        }
    }

    internal class DbfUtilImpl : IDisposable
    {
        internal static DbfUtilImpl Instance { get { return _instance.Value; } }

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode creates exactly one instance on the first
        /// access to Instance, even when several threads access it at once.
        /// </summary>
        private static readonly Lazy<DbfUtilImpl> _instance = new Lazy<DbfUtilImpl>(() => new DbfUtilImpl());
        // Flag: Has Dispose already been called?
        private bool _disposed = false;

        private DbfUtilImpl()
        {

        }
        //destructor
        ~DbfUtilImpl()
        {
            Dispose(false);
        }

        //Public implementation of Dispose pattern callable by consumers.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds no resources, so disposing only sets the flag; the singleton stays reachable
        /// through Instance afterwards.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                }
                _disposed = true;
            }
        }
        internal dbf_string_t DbfStringNew(string str, uint size)
        {
            dbf_string_t ret = Interop.DigitalButlerUtil.DbfStringNew(str, size);
            Log.Info(Definition.LogTag, "DbfStringNew() ");
            return ret;
        }

        /// <summary>
        /// Native counterpart of the managed DbfStringSet above; DigitalButlerUtilAPI.DbfStringSet
        /// does not route through here.
        /// </summary>
        internal dbf_string_t DbfStringSet(string str)
        {
            dbf_string_t ret = Interop.DigitalButlerUtil.DbfStringSet(str);
            Log.Info(Definition.LogTag, "DbfStringSet() ");
            return ret;
        }

        internal dbf_bytes_t DbfBytesSet(byte[] bytes, uint size)
        {
            dbf_bytes_t ret = Interop.DigitalButlerUtil.DbfBytesSet(bytes, size);
            Log.Info(Definition.LogTag, "DbfBytesSet() ");
            return ret;
        }
    }
}
