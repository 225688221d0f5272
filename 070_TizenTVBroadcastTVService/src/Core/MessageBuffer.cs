using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.TVService.Core
{
    /// <summary>
    /// A message in native memory, for the native calls that take one: Handle points at a 4-byte
    /// length followed by the message bytes.
    /// </summary>
    internal class MessageBuffer
    {
        private byte[] content = new byte[0];
        private IntPtr handle = IntPtr.Zero;

        /// <summary>
        /// Appends bytes to the message.
        /// </summary>
        internal void PushConcatenated(byte[] bytes)
        {
            var joined = new byte[content.Length + bytes.Length];
            Buffer.BlockCopy(content, 0, joined, 0, content.Length);
            Buffer.BlockCopy(bytes, 0, joined, content.Length, bytes.Length);
            content = joined;
            Release();
        }

        internal IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero)
                {
                    handle = Marshal.AllocHGlobal(4 + content.Length);
                    Marshal.WriteInt32(handle, content.Length);
                    Marshal.Copy(content, 0, handle + 4, content.Length);
                }
                return handle;
            }
        }

        private void Release()
        {
            if (handle != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(handle);
                handle = IntPtr.Zero;
            }
        }

        ~MessageBuffer()
        {
            Release();
        }
    }
}
