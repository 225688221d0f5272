/*
 * Reads the per-service component data (audio tracks and HybridSBT entries) from a remote
 * interface through MarshalHelperProxy. The calls come in pairs: a SizeOf method reports a count
 * for a serviceId, and the matching Get method takes that serviceId and an index and fills a
 * caller-supplied object. Every call pushes the result pointer, then the profile and sub id stored
 * at construction, then its arguments. Each method returns -1 when Run fails and leaves its
 * outputs unchanged; otherwise it returns the remote result.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Exception;
using Tizen.TV.Broadcast.TVService.Serializer;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceDataAux
        : TVSDisposable, IServiceDataAux
    {
        /// <summary>
        /// Ordinals are sent as codes: SizeOfAudio is 0, GetAudio is 1, SizeOfHybridSBT is 6 and
        /// GetHybridSBT is 7.
        /// </summary>
        internal enum FunctionCode
        {
            SizeOfAudio,
            GetAudio,
            SizeOfAudioDescription,
            GetAudioDescription,
            SizeOfTTX,
            GetTTX,
            SizeOfHybridSBT,
            GetHybridSBT,
            GetComponentByPID,
            GetComponentByTag,
            GetAllComponents,
            CheckHardOfHearingSBT,
            GetPreferredAudio,
            SizeOfISDBText,
            GetISDBText,
            GetPreferredHybridSBT,
            ReturnChannelAccessAllowed,
            InteractiveServiceAllowed,
            CheckAudioDescription,
            SizeOfCaption,
            GetPreferredCaption,
            GetCaption,
            CheckSpokenSubtitles,
            SizeOfSpokenSubtitles,
            GetSpokenSubtitles
        }

        private TVServiceAPIConnection tvsConnection = null;
        private String interfaceName = "com.quavilor.IServiceDataAux";
        private TVSHandle tvsHandle = new TVSHandle();

        internal ServiceDataAux(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            // Construction blocks until the remote interface has been created.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("ServiceDataAux -> interface ready");
        }

        /// <summary>
        /// Places the profile id and then the sub id straight after the result slot in every call.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn(tvsHandle.subId);
        }

        /// <summary>
        /// The count lands in res_size and is copied to size only on success; a successful Run that
        /// writes nothing gives 0.
        /// </summary>
        public unsafe int SizeOfAudio(ulong serviceId, ref uint size)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            m_helper.PushIn(serviceId);
            var res_size = (uint)0;
            m_helper.PushOut(new ValueWrapper(&res_size, typeof(uint)));


            if (m_helper.Run(tvsConnection, interfaceName, "SizeOfAudio", (Int32)FunctionCode.SizeOfAudio)) size = res_size;
            else
            {
                Logger.Error("Fail: Run(serviceId=" + serviceId + ") rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run(serviceId=" + serviceId + ") returned: size=" + size + ", rtn=" + res_rtn);
            return res_rtn;
        }

        /// <summary>
        /// audio is pushed as an output and filled in place by the helper; index is sent as given
        /// and is not checked against SizeOfAudio here.
        /// </summary>
        public unsafe int GetAudio(ulong serviceId, uint index, AudioInformation audio)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            m_helper.PushIn(serviceId);
            m_helper.PushIn(index);
            m_helper.PushOut(audio);

            if (!m_helper.Run(tvsConnection, interfaceName, "GetAudio", (Int32)FunctionCode.GetAudio))
            {
                Logger.Error("Fail: Run(serviceId=" + serviceId + ", index=" + index + ") rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run(serviceId=" + serviceId + " index=" + index + ") returned: audio=" + audio + ", rtn=" + res_rtn);
            return res_rtn;
        }

        /// <summary>
        /// Follows the same pattern as SizeOfAudio but is sent with code 6; size changes only when
        /// Run succeeds.
        /// </summary>
        public unsafe int SizeOfHybridSBT(ulong serviceId, ref uint size)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            m_helper.PushIn(serviceId);
            var res_size = (uint)0;
            m_helper.PushOut(new ValueWrapper(&res_size, typeof(uint)));


            if (m_helper.Run(tvsConnection, interfaceName, "SizeOfHybridSBT", (Int32)FunctionCode.SizeOfHybridSBT))
                size = res_size;
            else
            {
                Logger.Error("Fail: Run(serviceId=" + serviceId + ") rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run(serviceId=" + serviceId + ") returned: size=" + size + ", rtn=" + res_rtn);
            return res_rtn;
        }

        /// <summary>
        /// Returns the entry's language through the ref parameter and its remaining data through
        /// hybridSbt, which the helper fills.
        /// </summary>
        public unsafe int GetHybridSBT(ulong serviceId, uint index, ref LanguageCode language, HybridSBT hybridSbt)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            m_helper.PushIn(serviceId);
            m_helper.PushIn(index);
            // The default here is LanguageCode.Undefined, and it is what language receives if a
            // successful Run does not write it.
            var res_language = LanguageCode.Undefined;
            m_helper.PushOut(new ValueWrapper(&res_language, typeof(LanguageCode)));
            m_helper.PushOut(hybridSbt);

            // language is assigned only on success; on failure the caller's value stays and -1 is
            // returned.
            if (m_helper.Run(tvsConnection, interfaceName, "GetHybridSBT", (Int32)FunctionCode.GetHybridSBT))
                language = res_language;
            else
            {
                Logger.Error("Fail: Run(serviceId=" + serviceId + ", index=" + index + ") rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run(serviceId=" + serviceId + ", index=" + index + ") returned: language=" + language + ", rtn=" + res_rtn);
            return res_rtn;
        }
    }
}
