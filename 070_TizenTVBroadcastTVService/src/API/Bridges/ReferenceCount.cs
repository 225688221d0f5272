/*
 * Wraps the remote reference-count interface, sending calls through MarshalHelperProxy with the
 * profile and sub id in front of each call's own values. The constructor waits for the interface
 * and records the current process id. GetReferenceCount returns -1 when Run fails; otherwise it
 * writes the count and returns the remote result.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Exception;
using Tizen.TV.Broadcast.TVService.Serializer;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ReferenceCount : TVSDisposable, IReferenceCount
    {
        /// <summary>
        /// Codes follow the declaration order up to GetReferenceCountHelp, which is 9. The last two
        /// are pinned to 16 and 17, so 10 to 15 are left unused. GetReferenceCount is sent as 7.
        /// </summary>
        internal enum FunctionCode
        {
            IncreaseCount,
            DecreaseCount,
            ClearReferenceCount,
            AddReferenceCount,
            ReleaseReferenceCount,
            AddReferenceCountReady,
            ReleaseReferenceCountReady,
            GetReferenceCount,
            GetReferenceCountReady,
            GetReferenceCountHelp,
            AddReferenceCountReady2 = 16,
            ReleaseReferenceCountReady2 = 17,
        }

        private TVServiceAPIConnection tvsConnection = null;
        private String interfaceName = "com.quavilor.IReferenceCount";
        private TVSHandle tvsHandle = new TVSHandle();

        /// <summary>
        /// Set once in the constructor from the running process.
        /// </summary>
        private int processId;

        /// <summary>
        /// The handle is filled before the wait, and the constructor does not return until the
        /// remote interface is ready.
        /// </summary>
        internal ReferenceCount(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("ReferenceCount -> interface ready");

            processId = global::System.Diagnostics.Process.GetCurrentProcess().Id;
        }

        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn(tvsHandle.subId);
        }

        /// <summary>
        /// value is assigned only on success; on failure it keeps the caller's value and -1 is
        /// returned.
        /// </summary>
        public unsafe int GetReferenceCount(ref int value)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            // Starts at 0, so a successful Run that writes nothing yields a count of 0.
            int res_value = 0;
            m_helper.PushOut(new ValueWrapper(&res_value, typeof(int)));

            if (m_helper.Run(tvsConnection, interfaceName, "GetReferenceCount", (Int32)FunctionCode.GetReferenceCount)) value = res_value;
            else
            {
                Logger.Error("Fail: Run() rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run() returned: value=" + value + ", rtn=" + res_rtn);
            return res_rtn;
        }
    }
}
