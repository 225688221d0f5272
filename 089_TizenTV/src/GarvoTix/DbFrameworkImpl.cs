/*
 * Holds one lazily created instance that forwards framework start-up and shut-down to the native
 * Digital Butler layer. It logs each native result and turns it into a bool for the public
 * wrapper. Dispose only sets a flag and releases nothing.
 */
using System;

namespace Tizen.TV.GarvoTix
{
    internal class DbFrameworkImpl : IDisposable
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, on the first read of
        /// Instance, and creation is thread-safe.
        /// </summary>
        private static readonly Lazy<DbFrameworkImpl> _instance =
            new Lazy<DbFrameworkImpl>(() => { return new DbFrameworkImpl(); });
        private bool _disposed = false;

        internal static DbFrameworkImpl Instance
        {
            get { return _instance.Value; }
        }

        //Constructor.
        private DbFrameworkImpl() { }

        //Destructor.
        ~DbFrameworkImpl()
        {
            Dispose(false);
        }
        //Dispose.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
        }

        internal bool DbfInitialize()
        {
            var res = Interop.DigitalButlerFramework.DbfInitialize();

            Log.Error(Definition.LogTag, "DbfInitialize() ret " + res);
            // Only DBF_ERROR_NONE maps to true; every other error code yields false.
            return res != DbfError.DBF_ERROR_NONE ? false : true;
        }
        internal bool DbfFinalize()
        {
            var res = Interop.DigitalButlerFramework.DbfFinalize();

            Log.Error(Definition.LogTag, "DbfFinalize() ret " + res);
            return res != DbfError.DBF_ERROR_NONE ? false : true;
        }
    }
}
