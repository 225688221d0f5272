/*
 * Holds the one process-wide object behind the public static Initialize and Finalize calls. It
 * forwards each call to the native framework and turns the returned error code into a bool that is
 * true only for DBF_ERROR_NONE.
 */
using System;
using Interop;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    internal class DbFrameworkImpl : IDisposable
    {
        /// <summary>
        /// Lazy's default mode builds the instance on the first read of Instance, and only once
        /// even when several threads read it at the same time.
        /// </summary>
        private static readonly Lazy<DbFrameworkImpl> _instance = new Lazy<DbFrameworkImpl>(() => new DbFrameworkImpl());

        internal static DbFrameworkImpl Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        private bool _disposed = false;

        private DbFrameworkImpl()
        {
        }

        ~DbFrameworkImpl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {

            }
            _disposed = true;
        }

        internal bool DbfInitialize()
        {
            DbfError ret = DigitalButlerFramework.DbfInitialize();
            // The raw code is logged before it is reduced to a bool, so the log keeps the exact
            // error that the return value hides.
            Log.Error(Definition.LogTag, "DbfInitialize() ret " + ret.ToString());
            return ((ret == DbfError.DBF_ERROR_NONE) ? true : false);
        }

        internal bool DbfFinalize() //memory free
        {
            DbfError ret = DigitalButlerFramework.DbfFinalize();
            Log.Error(Definition.LogTag, "DbfFinalize() ret " + ret.ToString());
            return ((ret == DbfError.DBF_ERROR_NONE) ? true : false);
        }
    }
}
