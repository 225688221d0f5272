/*
 * Singleton that forwards string and byte struct construction to native SmartThings util calls and
 * logs each call at Info level. The instance is created lazily on first access to Instance.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class UtilImpl : IDisposable
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safety mode builds the instance once, even when
        /// several threads access it first at the same time.
        /// </summary>
        private static readonly Lazy<UtilImpl> instance = new Lazy<UtilImpl>(() => new UtilImpl());

        internal static UtilImpl Instance { get { return instance.Value; } }
        private bool disposed = false;

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private UtilImpl() { }

        ~UtilImpl()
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
            // Repeat calls return here. The disposed flag is the only state Dispose changes.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Free managed objects.
            }

            disposed = true;
        }

        internal string_t StringNew(string str, uint size)
        {
            string_t output = Interop3.SmartthingsUtil.StringNew(str, size);
            Logger.Info("StringNew() ");
            return output;
        }

        internal string_t StringSet(string str)
        {
            string_t output = Interop3.SmartthingsUtil.StringSet(str);
            Logger.Info("StringSet() ");
            return output;
        }

        internal bytes_t BytesSet(byte[] bytes, uint size)
        {
            bytes_t output = Interop3.SmartthingsUtil.BytesSet(bytes, size);
            Logger.Info("BytesSet() ");
            return output;
        }
    }
}
