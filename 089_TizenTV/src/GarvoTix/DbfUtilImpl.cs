/*
 * Wraps the DigitalButlerUtil calls that build dbf_string_t and dbf_bytes_t values, logging each
 * call, behind one lazily created instance reached through Instance.
 */
using System;
using Tizen;
using static Interop;

namespace Tizen.TV.GarvoTix
{
    internal class DbfUtilImpl : IDisposable
    {
        /// <summary>
        /// Lazy with a factory uses thread-safe initialization by default, so the private
        /// constructor runs once, on the first Instance access.
        /// </summary>
        private static readonly Lazy<DbfUtilImpl> _instance = new Lazy<DbfUtilImpl>(() =>
        {
            return new DbfUtilImpl();
        });

        internal static DbfUtilImpl Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        /// <summary>
        /// Constructor of DbfUtil.
        /// </summary>
        private DbfUtilImpl()
        {
        }

        ~DbfUtilImpl()
        {
            Dispose(false);
        }

        /// <summary>
        /// Finalizes resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;

        /// <summary>
        /// Finalizes resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // Dispose only sets this flag; nothing is released, and a second call returns here at
            // once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        internal dbf_string_t DbfStringNew(string str, uint size)
        {
            // The log line is written after DigitalButlerUtil returns, so a call that throws
            // leaves no log entry.
            dbf_string_t ret = DigitalButlerUtil.DbfStringNew(str, size);
            Log.Info(Definition.LogTag, "DbfStringNew() ");
            return ret;
        }

        internal dbf_string_t DbfStringSet(string str)
        {
            dbf_string_t ret = DigitalButlerUtil.DbfStringSet(str);
            Log.Info(Definition.LogTag, "DbfStringSet() ");
            return ret;
        }

        /// <summary>
        /// size is passed on unchanged next to the array, so it is up to the caller to keep it
        /// within bytes.Length.
        /// </summary>
        internal dbf_bytes_t DbfBytesSet(byte[] bytes, uint size)
        {
            dbf_bytes_t ret = DigitalButlerUtil.DbfBytesSet(bytes, size);
            Log.Info(Definition.LogTag, "DbfBytesSet() ");
            return ret;
        }
    }
}
