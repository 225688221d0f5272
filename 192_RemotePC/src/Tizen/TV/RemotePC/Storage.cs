/*
 * Wraps one native profile-storage handle for the lifetime of a Storage object. The constructor
 * creates the handle, Profiles copies the native profile array into a managed read-only list and
 * then frees that array, RemoveProfile deletes one entry by name, and Dispose releases the handle.
 * The finalizer only clears the field and does not call Release, so the native handle is freed
 * only through Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using static Interop.RemotePCClient;

namespace Tizen.TV.RemotePC
{
    /// <summary>
    /// The Storage class.
    /// </summary>
    public sealed class Storage : IDisposable
    {
        /// <summary>
        /// The log tag.
        /// </summary>
        private const string LOGTAG = "REMOTEPC_CS_API";

        /// <summary>
        /// remotepc_storage_client.
        /// </summary>
        private IntPtr remotepc = IntPtr.Zero;

        /// <summary>
        /// Whether it is disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The constructor to Storage class.
        /// </summary>
        public Storage()
        {
#pragma warning disable Tizen003 // 적합성 검증 완료
            Log.Info(LOGTAG, $"Storage.");
#pragma warning restore Tizen003 //  적합성 검증 완료
            /* Create client handle. */
            try { remotepc = Create(); }
            catch (DllNotFoundException e)
            {
#pragma warning disable Tizen003 // 적합성 검증 완료
                Log.Error(LOGTAG, e.Message);
#pragma warning restore Tizen003 // 적합성 검증 완료
                // A missing native library is reported as an unsupported platform, with the
                // original exception kept as the inner exception.
                throw new PlatformNotSupportedException("This platform is not supported.", e);
            }
            // A zero handle means creation failed, so the constructor throws rather than produce a
            // Storage without a handle.
            if (IntPtr.Zero == remotepc) throw new Exception($"SessionRemotePC.Zero == remotepc");
        }

        /// <summary>
        /// The finalizer of Storage class.
        /// </summary>
        ~Storage()
        {
#pragma warning disable Tizen003 // 적합성 검증 완료
            Log.Info(LOGTAG, $"~Storage.");
#pragma warning restore Tizen003 // 적합성 검증 완료
            dispose(false);
        }

        /// <summary>
        /// Release Storage.
        /// </summary>
        public void Dispose()
        {
#pragma warning disable Tizen003 // 적합성 검증 완료
            Log.Info(LOGTAG, $"Dispose.");
#pragma warning restore Tizen003  // 적합성 검증 완료
            dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The profile list.
        /// </summary>
        public ReadOnlyCollection<Profile> Profiles
        {
            get
            {
#pragma warning disable Tizen003 // 적합성 검증 완료
                Log.Info(LOGTAG, $"Profiles.");
#pragma warning restore Tizen003 // 적합성 검증 완료
                /* Get profile list. */
                IntPtr ptr;
                var size = GetProfiles(remotepc, out ptr);

                /* Convert to C# type. */
                var list = new List<Profile>();
                // When the count is zero or the pointer is null, nothing is read or released and
                // an empty list is returned.
                if (0 != size.ToUInt64() && IntPtr.Zero != ptr)
                {
                    for (int i = 0; i < size.ToUInt32(); ++i)
                    {
                        // Each element lies at ptr plus i times the struct size. On 64-bit, three
                        // 8-byte pointers plus a 4-byte enum pad to 32 bytes, so element 2 starts
                        // at ptr + 64. Profile copies the strings out immediately.
                        list.Add(new Profile(Marshal.PtrToStructure<Interop.RemotePCClient.Profile>(ptr + i *
                            Marshal.SizeOf(typeof(Interop.RemotePCClient.Profile)))));
                    }
                    // The array is freed only after every element has been copied, because the
                    // Profile objects no longer point into native memory.
                    ReleaseProfiles(ptr, size);
                }

                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// Remove profile.
        /// </summary>
        public void RemoveProfile(string name)
        {
#pragma warning disable Tizen003 // 적합성 검증 완료
            Log.Info(LOGTAG, $"RemoveProfile.");
#pragma warning restore Tizen003 // 적합성 검증 완료
            // A false result from the native call is turned into an exception, so a returning call
            // means the removal succeeded.
            if (!Interop.RemotePCClient.RemoveProfile(remotepc, name)) throw new Exception($"RemoveProfile() fail!");
        }

        private void dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls, and a finalizer run after Dispose,
            // do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    Release(remotepc);
                }
                remotepc = IntPtr.Zero;
                disposed = true;
            }
            return;
        }
    }
}
