/*
 * Forwards caption and subtitle queries over a TVServiceAPIConnection by packing each call into a
 * MarshalHelperProxy and running it against a named remote interface. Every method pushes its
 * values in the same order: a pointer to the integer result, then the profile and sub id from
 * tvsHandle, then its own arguments and result slots. Run is then called with both the method name
 * and the numeric FunctionCode. If Run reports failure the method returns -1 and leaves its ref
 * parameters untouched. Otherwise it copies the received values into them and returns the remote
 * result.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Exception;
using Tizen.TV.Broadcast.TVService.Serializer;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class DataControl
        : TVSDisposable, IDataControl
    {
        /// <summary>
        /// Run receives each member's ordinal as the function code: GetCaptionDataMode is 0,
        /// SetCurrentHybridSBT is 5 and GetCurrentHybridSBT is 6. Inserting or reordering members
        /// shifts every code after that point.
        /// </summary>
        internal enum FunctionCode
        {
            GetCaptionDataMode,
            GetDefaultCaptionService,
            GetCaptionLanguage,
            SetCurrentTTX,
            GetCurrentTTX,
            SetCurrentHybridSBT,
            GetCurrentHybridSBT,
            GetPreferredTTXSubtitle,
            GetPreferredHybridSBT,
            SetCurrentISDBText,
            SetCurrentISDBTextService,
            GetSTCCount,
            GetCurrentISDBText,
            SetCurrentCaption,
            GetCurrentCaption,
            GetPreferredCaption,
            SetSubtitleSystem,
            CheckCaptionExists
        }

        private TVServiceAPIConnection tvsConnection = null;
        private String interfaceName = "com.quavilor.IDataControl";
        /// <summary>
        /// Holds the profile and sub id fixed at construction, which _AddInterfaceProfiling adds to
        /// every call.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();

        internal DataControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            // Blocks until the remote interface exists, so no method can run before the interface
            // is available.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("DataControl -> interface ready");
        }

        /// <summary>
        /// Must be called straight after the result slot is pushed, so that the handle values come
        /// before the method's own arguments.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn(tvsHandle.subId);
        }

        /// <summary>
        /// Returns -1 without touching mode if Run fails; otherwise mode receives the received
        /// value and the method returns the remote result.
        /// </summary>
        public unsafe int GetCaptionDataMode(ref CaptionDataMode mode)
        {
            int res_rtn = -1;

            using MarshalHelperProxy m_helper = new MarshalHelperProxy();

            // The helper stores a pointer to this stack local, which is why the method is unsafe;
            // the pointer is only valid until the method returns.
            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            // Starts as Invalid, so a successful Run that writes nothing still leaves mode as
            // CaptionDataMode.Invalid.
            var res_mode = CaptionDataMode.Invalid;
            m_helper.PushOut(new ValueWrapper(&res_mode, typeof(CaptionDataMode)));

            if (m_helper.Run(tvsConnection, interfaceName, "GetCaptionDataMode", (Int32)FunctionCode.GetCaptionDataMode))
                mode = res_mode;
            else
            {
                Logger.Error("Fail: Run() rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run() returned: mode=" + mode + ", rtn=" + res_rtn);
            return res_rtn;
        }

        public unsafe int SetCurrentHybridSBT(uint index)
        {
            int res_rtn = -1;

            using MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            // The index is sent after the handle values and is not checked here; any range check
            // happens on the remote side.
            m_helper.PushIn(index);

            if (!m_helper.Run(tvsConnection, interfaceName, "SetCurrentHybridSBT", (Int32)FunctionCode.SetCurrentHybridSBT))
            {
                Logger.Error("Fail: Run(index=" + index + ") rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run(index=" + index + ") returned: rtn=" + res_rtn);
            return res_rtn;
        }

        /// <summary>
        /// Both ref parameters are updated together and only when Run succeeds; on failure both
        /// keep the caller's values.
        /// </summary>
        public unsafe int GetCurrentHybridSBT(ref LanguageCode language, ref uint index)
        {
            int res_rtn = -1;

            using MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            // The defaults are LanguageCode.Unknown and 0, and they reach the caller if Run
            // succeeds without filling them.
            var res_language = LanguageCode.Unknown;
            uint res_index = 0;
            m_helper.PushOut(new ValueWrapper(&res_language, typeof(LanguageCode)));
            m_helper.PushOut(new ValueWrapper(&res_index, typeof(uint)));

            if (m_helper.Run(tvsConnection, interfaceName, "GetCurrentHybridSBT", (Int32)FunctionCode.GetCurrentHybridSBT))
            {
                language = res_language;
                index = res_index;
            }
            else
            {
                Logger.Error("Fail: Run() rtn=" + res_rtn);
                return -1;
            }
            Logger.Info("Run() returned: language=" + language + ", index=" + index + ", rtn=" + res_rtn);
            return res_rtn;
        }
    }
}
