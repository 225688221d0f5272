/*
 * Forwards rating and child-lock queries over a TVServiceAPIConnection through MarshalHelperProxy
 * calls keyed by method name and FunctionCode ordinal. The constructor waits for the remote
 * interface and stores the profile and sub id that start every call's arguments. A call returns -1
 * on failure and otherwise returns the remote result.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Exception;
using Tizen.TV.Broadcast.TVService.Serializer;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class RatingUtil
        : TVSDisposable, IRatingUtil
    {
        /// <summary>
        /// Only the ordinal goes over the wire; FlagTempUnblockedValsalinChildLock is member 11.
        /// </summary>
        internal enum FunctionCode
        {
            SetUnlockedInfo,
            GetTempRatingBlockedFlag,
            SetTempRatingBlockedFlag,
            SetTempUnblockedLevel,
            GetTempUnblockedLevel,
            SetUnblockedFlag18,
            SetRespondToCam,
            FlagRespondToCam,
            SetServiceLocked,
            FlagServiceLocked,
            SetTempUnblockedValsalinChildLock,
            FlagTempUnblockedValsalinChildLock,
            SetTempRatingBlockedByCamFlag,
            GetTempRatingBlockedByCamFlag,
            SetUnlockedInfoWhenFactoryMode,
            SendRatingChangedFromGuide
        }

        private TVServiceAPIConnection tvsConnection = null;
        private String interfaceName = "com.quavilor.IRatingUtil";
        private TVSHandle tvsHandle = new TVSHandle();

        internal RatingUtil(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            // Blocks construction until the remote interface has been created.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("RatingUtil -> interface ready");
        }

        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn(tvsHandle.subId);
        }

        /// <summary>
        /// childLocked is both sent as input and received as output; it is overwritten only when
        /// Run succeeds.
        /// </summary>
        public unsafe int FlagTempUnblockedValsalinChildLock(ref bool childLocked)
        {
            int res_rtn = -1;

            MarshalHelperProxy m_helper = new MarshalHelperProxy();

            m_helper.PushOut(new ValueWrapper(&res_rtn, typeof(int)));
            _AddInterfaceProfiling(m_helper);
            // The input is a copy of the current flag, and a separate local receives the result,
            // so the caller's variable is written in just one place.
            bool param_childLocked = childLocked;
            bool res_childLocked = false;
            m_helper.PushIn(param_childLocked);
            m_helper.PushOut(new ValueWrapper(&res_childLocked, typeof(bool)));

            if (!m_helper.Run(tvsConnection, interfaceName, "FlagTempUnblockedValsalinChildLock", (Int32)FunctionCode.FlagTempUnblockedValsalinChildLock))
            {
                Logger.Error("Fail: Run() rtn=" + res_rtn);
                // Failure does not return early, so control still reaches Destroy below and the
                // helper is released on both paths.
                res_rtn = -1;
            }
            else
            {
                childLocked = res_childLocked;
                Logger.Info("Run() returned: childLocked=" + childLocked + ", rtn=" + res_rtn);
            }
            // The helper is not in a using declaration here, so this explicit call is what
            // releases it.
            m_helper.Destroy();
            return res_rtn;
        }
    }
}
