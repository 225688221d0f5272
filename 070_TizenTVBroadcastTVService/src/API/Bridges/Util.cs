/*
 * Util forwards a few TV control requests to a remote service interface and returns the integer
 * result each one reports. Each method builds a fresh MarshalHelperProxy, pushes a pointer to a
 * local result slot, then any further output slots and the input values, and calls Run with the
 * connection, the interface name, a method name and a function code. If Run fails, the method logs
 * and returns -1. Because Util derives from TVSDisposable, each instance registers itself with
 * TVServiceAPI when it is built.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;


namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class Util : TVSDisposable, IUtil
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, and the cast value is sent
        /// with each call, so inserting or reordering members changes the codes sent. For example,
        /// SetMultiHdmiMode is 29.
        /// </summary>
        internal enum FunctionCode
        {
            SetDualTVAVOff,
            SelectMasterAudio,
            GetMasterAudio,
            SetTVSystemTime,
            GetTimeZoneOffSet,
            GetAutoClockType,
            CheckRCNEditable,
            SetRCNEditable,
            GetPreferredLanguage,
            GetServiceDB,
            ReplaceServiceDB,
            Backup,
            Restore,
            SaveHistoryTrace,
            ClearHistoryTrace,
            CheckServiceDeleteSupport,
            BackupISSDB,
            RestoreISSDB,
            GetSOVersion,
            ResetSOVersion,
            SetSOMode,
            GetSOMode,
            GetSOServiceList,
            GetSOUserTransponders,
            SetSOUserTransponders,
            IsServiceOperatorInCertificationMode,
            UpdateTVSConfigurationFile,
            GetSOMessage,
            IsSOVersionChanged,
            SetMultiHdmiMode
        }

        private TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// The same name is passed to the constructor's wait and to every Run call.
        /// </summary>
        private string interfaceName = "com.quavilor.IUtil";
        internal Util(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            // This runs before the constructor returns, so no method can be called until this wait
            // is done.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("Util -> interface ready");
        }

        public int SetDualTvAvOff(bool onOff)
        {
            int rtn = -1;
            unsafe
            {
                MarshalHelperProxy mhProxy = new MarshalHelperProxy();
                // The address of the stack local rtn is the output slot, so it is only valid while
                // this method runs. The result slot is pushed before the inputs here, as in every
                // method in this class.
                mhProxy.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
                mhProxy.PushIn(onOff);
                if (!mhProxy.Run(tvsConnection, interfaceName, "SetDualTvAvOff", (int)FunctionCode.SetDualTVAVOff))
                {
                    Logger.Error(string.Format("Fail: Run(onOff={0}) rtn={1}", onOff, rtn));
                    // A failed Run and a remote result of -1 both give -1, so callers cannot tell
                    // them apart.
                    return -1;
                }
                Logger.Info(string.Format("Run(onOff={0}) returned: rtn={1}", onOff, rtn));
                return rtn;
            }
        }

        public int SelectMasterAudio(Profile profileId, int screenId)
        {
            int rtn = -1;
            unsafe
            {
                MarshalHelperProxy mhProxy = new MarshalHelperProxy();
                mhProxy.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
                mhProxy.PushIn(profileId);
                mhProxy.PushIn(screenId);
                if (!mhProxy.Run(tvsConnection, interfaceName, "SelectMasterAudio", (int)FunctionCode.SelectMasterAudio))
                {
                    Logger.Error(string.Format("Fail: Run(profileId={0}, screenId={1}) rtn={2}", profileId, screenId, rtn));
                    return -1;
                }
                Logger.Info(string.Format("Run(profileId={0}, screenId={1}) returned: rtn={2}", profileId, screenId, rtn));
                return rtn;
            }
        }

        public int GetMasterAudio(ref Profile profileId, ref int screenId)
        {
            int rtn = -1;
            unsafe
            {
                MarshalHelperProxy mhProxy = new MarshalHelperProxy();
                mhProxy.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
                Profile resProfileId = Profile.Main;
                int resScreenId = 0;
                // The profile and screen slots come after the result slot. If the remote side
                // leaves them unwritten, they keep Profile.Main and 0.
                mhProxy.PushOut(new ValueWrapper(&resProfileId, resProfileId.GetType()));
                mhProxy.PushOut(new ValueWrapper(&resScreenId, resScreenId.GetType()));
                if (!mhProxy.Run(tvsConnection, interfaceName, "GetMasterAudio", (int)FunctionCode.GetMasterAudio))
                {
                    Logger.Error(string.Format("Fail: Run() rtn={0}", rtn));
                    return -1;
                }
                // The ref arguments are assigned only after Run succeeds, so on failure the
                // caller's values stay as they were.
                profileId = resProfileId;
                screenId = resScreenId;
                Logger.Info(string.Format("Run() returned: profileId={0}, screenId={1}, ret={2}", profileId, screenId, rtn));
                return rtn;
            }
        }

        public int SetMultiHDMIMode(bool flag)
        {
            int rtn = -1;
            unsafe
            {
                MarshalHelperProxy mhProxy = new MarshalHelperProxy();
                mhProxy.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
                mhProxy.PushIn(flag);
                // The method name sent is "SetMultiHdmiMode", not this method's own name,
                // "SetMultiHDMIMode".
                if (!mhProxy.Run(tvsConnection, interfaceName, "SetMultiHdmiMode", (int)FunctionCode.SetMultiHdmiMode))
                {
                    Logger.Error(string.Format("Fail: Run(MultiHDMIMode={0}) rtn={1}", flag, rtn));
                    return -1;
                }
                Logger.Info(string.Format("Run(MultiHDMIMode={0}) returned: rtn={1}", flag, rtn));
                return rtn;
            }
        }
    }
}
