/*
 * Starts a single shared Stub on the port name "DGB_STUB" that serves IPCService. Initialize
 * returns at once if the static stub is already listening. Otherwise a background task creates the
 * stub if it is null and calls Listen, logging any exception instead of rethrowing it. The
 * finalizer disposes and clears the static stub, so a later Initialize builds a new one.
 */
using System;
using RemoteType = Tizen.TV.Service.CoBA.BPI.RemoteType;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Stub = Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class IPCStub : Singleton<IPCStub>
    {
        private string port = "DGB_STUB";
        public IPCStub()
        {
        }

        /// <summary>
        /// The stub is static, so every IPCStub instance shares this one listener.
        /// </summary>
        internal static Stub.Stub stub;
        public void Initialize()
        {
            if (stub != null && stub.IsListening())
            {
                return;
            }

            FSParallelThread.Task(o =>
            {
                FSLogger.DebugC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "");
                try
                {
                    if (stub == null)
                    {
                        stub = new Stub.Stub(port);
                    }
                    stub.Listen(typeof(IPCService));
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.Message);
                }
                return null;
            },
            null,
            false,
            5000);
        }

        ~IPCStub()
        {
            stub?.Dispose();
            stub = null;
        }
    }
}
