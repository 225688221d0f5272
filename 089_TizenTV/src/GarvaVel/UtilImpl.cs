/*
 * Builds the string_t and bytes_t values passed to native calls. StringSet fills a string_t in
 * managed code. StringNew and BytesSet go through one lazily created UtilImpl, which forwards to
 * the native utility functions and logs each call. UtilImpl holds no native resources, so its
 * Dispose only marks it disposed.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class SmartthingsUtilAPI
    {
        internal static string_t StringNew(string str, uint size)
        {
            return UtilImpl.Instance.StringNew(str, size);
        }

        internal static string_t StringSet(string str)
        {
            string_t value;
            value.str = str;
            // The size is the UTF-8 byte count, not the character count; for example "é" gives 2.
            // A null str makes GetByteCount throw ArgumentNullException.
            value.size = (uint)global::System.Text.Encoding.UTF8.GetByteCount(str);
            return value;
        }

        internal static bytes_t BytesSet(byte[] bytes, uint size)
        {
            return UtilImpl.Instance.BytesSet(bytes, size);
        }
    }

    internal class UtilImpl : IDisposable
    {
        /// <summary>
        /// Lazy&lt;T&gt; builds the single instance on first access to Instance, and its default
        /// mode lets only one thread run the factory.
        /// </summary>
        private static readonly Lazy<UtilImpl> instance = new Lazy<UtilImpl>(() => new UtilImpl());

        private bool disposed = false;

        internal static UtilImpl Instance
        {
            get
            {
                return instance.Value;
            }
        }

        private UtilImpl()
        {
        }

        ~UtilImpl()
        {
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
            disposed = true;
        }

        internal string_t StringNew(string str, uint size)
        {
            string_t value = Interop3.SmartthingsUtil.StringNew(str, size);
            Logger.Info("StringNew() ");
            return value;
        }

        internal string_t StringSet(string str)
        {
            string_t value = Interop3.SmartthingsUtil.StringSet(str);
            Logger.Info("StringSet() ");
            return value;
        }

        internal bytes_t BytesSet(byte[] bytes, uint size)
        {
            bytes_t value = Interop3.SmartthingsUtil.BytesSet(bytes, size);
            Logger.Info("BytesSet() ");
            return value;
        }
    }
}
