/*
 * Forwards audio/video control requests for one profile and sub id to a remote service through a
 * TVServiceAPIConnection, one call per method. Each method builds a fresh MarshalHelperProxy and
 * first pushes an out slot for the integer result. It then pushes the profile id and sub id via
 * _AddInterfaceProfiling, then its own inputs or outputs, and calls Run with interfaceName, a
 * method name and a FunctionCode number. If Run reports failure the method returns -1. Otherwise
 * it copies the output locals into the caller's ref parameters and returns the result the service
 * wrote. The connection, handle and cached process identity are set once in the constructor and
 * shared by every call.
 */
using System;
using System.Diagnostics;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// AVControl Interface
    /// </summary>
    internal class AVControl : TVSDisposable, IAVControl
    {
        #region TVS_INTERFACE_CODE

        /// <summary>
        /// Numeric codes sent to Run next to the method-name string; each call sends its member
        /// cast to int, so renumbering a member changes what goes over the wire. The overloads of
        /// MuteVideo and MuteAudio send the same name string, so only MuteVideo2 and MuteAudio2
        /// tell them apart.
        /// </summary>
        internal enum FunctionCode : int
        {
            GetCurrentAudioInfo = 0,
            SetCurrentAudioByIndex = 1,
            SetAudioFormat = 2,
            GetAudioFormat = 3,
            GetPreferredAudio = 4,
            GetAVStatus = 5,
            FlagAudioLock = 6,
            GetResolution = 7,
            SetResolution = 8,
            SetServiceLock = 9,
            MuteVideo = 10,
            MuteAudio = 11,
            MuteVideo2 = 12,
            MuteAudio2 = 13,
            SetColorSystem = 14,
            GetColorSystem = 15,
            SetSoundSystem = 16,
            GetSoundSystem = 17,
            CheckAnalogmts = 18,
            ChangeAudio = 19,
            ChangeVideo = 20,
            ReleaseComponent = 21,
            ReserveComponent = 22,
            SetAudioDescriptionOnOff = 23,
            SetAnalogMTS = 24,
            GetAnalogMTS = 25,
            UnmuteByRatingPIN = 26,
            SetAudiodescriptionVolume = 27,
            GetRatingLockState = 28,
            GetDigitalDualSound = 29,
            GetDigitalDualSound2 = 30,
            GetDigitalDualSound3 = 31,
            SetDigitalDualSound = 32,
            SetDigitalDualSound2 = 33,
            GetAnalogDualSound = 34,
            SetAnalogDualSound = 35,
            ControlDualview = 36,
            GetDualTVProperty = 37,
            SetDualTVProperty = 38,
            SetDualViewType = 39,
            GetAnalogMTSBySignal = 40,
            ReapplyResolution = 41,
            SetAnalogCleanView = 42,
            GetDirect2TVProperty = 43,
            SetStandByVideoMute = 44,
            GetTVStreamProperty = 45,
            IsPipelineTypedTV = 46,
            IsPipelineInPlayingState = 47,
            GetRecommendedResolution = 48,
            MuteVideoForCI = 49,
            MuteAudioForCI = 50,
            CheckAudioLanguageChangeAvailable = 51,
            GetAudioDecoderMetadataFormPEGH = 52,
            SetAudioDecoderMetadataFormPEGH = 53,
            RestartVideoDecoder = 54,
            SetSpokenSubtitlesOff = 55,
            SetDialogueEnhancementOff = 56,
            GetSpokenSubtitlesOnOff = 57,
            GetHDMIAudioFormat = 58,
            CheckDolbyAtmosSupport = 59,
            UnlockATSC3ServiceWithInvalidCert = 60,
            GetATSC3ServiceCertWatchStatus = 61,
            ReconnectAudioSource = 62,
            GetATSC3CertificateIgnoreFlag = 63,
            SetATSC3CertificateIgnoreFlag = 64,
            GetMuteState = 65,
            StartExclusiveAVSession = 66,
            EndExclusiveAVSession = 67,
        }
        #endregion //TVS_INTERFACE_CODE

        #region member variables
        /// <summary>
        /// Captured once in the constructor from the current process. Sent, together with
        /// processId, only by the single-argument MuteVideo and MuteAudio.
        /// </summary>
        private string processName;
        private int processId;
        private TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// Used both to wait for the interface in the constructor and as the target of every Run
        /// call, so the two must name the same interface.
        /// </summary>
        private string interfaceName = "com.quavilor.IAVControl";
        /// <summary>
        /// Carries the profile id and sub id given to the constructor; every call pushes both
        /// fields ahead of its own parameters.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();
        #endregion
        
        #region constructors and destructor
        /// <summary>
        /// Construction calls WaitForCreateInterface before logging and reading the process
        /// identity, so the object is not returned until that call comes back.
        /// </summary>
        internal AVControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("AVControl -> interface ready");
            // The Process object is disposed as soon as its Id and ProcessName have been read;
            // only those two plain values are kept.
            using (Process currentProc = Process.GetCurrentProcess())
            {
                processId = currentProc.Id;
                processName = currentProc.ProcessName;
            }
        }
        #endregion

        #region helper functions
        /// <summary>
        /// Pushes profileId, then subId widened from ushort to int. Callers invoke it right after
        /// pushing the result slot, so every request starts with result out, profileId, subId,
        /// followed by method-specific values.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);  // pushing necessary parameter for profiling
            helper.PushIn((int)tvsHandle.subId); // pushing necessary parameter for profiling
        } 
        #endregion
        #region IAVControl Interface functions

        /// <summary>
        /// On success langCode and index receive the service's values. On failure both ref
        /// parameters are left untouched and -1 is returned, whatever rtn holds.
        /// </summary>
        public unsafe int GetCurrentAudioInfo(ref LanguageCode langCode, ref int index)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            // The result slot is a pointer to the local rtn, so Run writes the service's return
            // code straight into this stack variable.
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            // Outputs go into locals with known defaults rather than straight into the ref
            // parameters, so a failed Run never changes the caller's variables.
            LanguageCode _langCode = LanguageCode.Unknown;
			Int32 _index = 0;
			helper.PushOut(new ValueWrapper(&_langCode, _langCode.GetType()));
			helper.PushOut(new ValueWrapper(&_index, _index.GetType()));

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "GetCurrentAudioInfo", (int)FunctionCode.GetCurrentAudioInfo, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }
            langCode = _langCode;
            index = _index;
            Logger.Info($"Run() returned: langCode={langCode}, index={index}, rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// index is copied back only on success. audio is filled through the object the caller
        /// passed, since it is pushed directly rather than through a local.
        /// </summary>
        public unsafe int GetPreferredAudio(ref UInt32 index, AudioInformation audio)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
			UInt32 _index = 0;
            helper.PushOut(new ValueWrapper(&_index, _index.GetType()));
            
            // Prepare to get wrapper value
            helper.PushOut(audio);    // this is wrapper value. please do not push wrapper value if it is not wrapper read-only.

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "GetPreferredAudio", (int)FunctionCode.GetPreferredAudio, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }
            
            index = _index;
            Logger.Info($"Run() returned: index={index}, rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// rtn starts at 0 here, unlike the -1 in the earlier getters. Either way a failed Run
        /// returns -1, and the starting value only shows up in the failure log.
        /// </summary>
        public unsafe int GetResolution(ref Resolution resolution, ResolutionInformation resolutionInformation)
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            // Resolution.Min is only the starting value of the local; the caller's resolution is
            // overwritten only when Run succeeds.
            Resolution _resolution = Resolution.Min;
            helper.PushOut(new ValueWrapper(&_resolution, _resolution.GetType()));

            // Prepare to get wrapper value
            helper.PushOut(resolutionInformation);    // this is wrapper value. please do not push wrapper value if it is not wrapper read-only.

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "GetResolution", (int)FunctionCode.GetResolution, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }

            resolution = _resolution;
            Logger.Info($"Run() returned: resolution={resolution}, rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Sends onoff followed by this process's id and UTF-8 name, so the service receives the
        /// caller's identity along with the mute request.
        /// </summary>
        public unsafe int MuteVideo(int onoff)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            helper.PushIn(onoff);
            helper.PushIn(processId);

            // process name
            MarshalableStringUTF8 strPNameParam = new MarshalableStringUTF8(processName);
            helper.PushIn(strPNameParam);

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "MuteVideo", (int)FunctionCode.MuteVideo, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run(onoff={onoff}, pid={processId}, pname={processName}) rtn={rtn}");
                return -1;
            }

            Logger.Info($"Run(onoff={onoff}, pid={processId}, pname={processName}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Same request layout as the single-argument MuteVideo (onoff, process id, process name),
        /// sent under the MuteAudio name and code.
        /// </summary>
        public unsafe int MuteAudio(int onoff)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            helper.PushIn(onoff);
            helper.PushIn(processId);

            // process name
            MarshalableStringUTF8 strPNameParam = new MarshalableStringUTF8(processName);
            helper.PushIn(strPNameParam);

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "MuteAudio", (int)FunctionCode.MuteAudio, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run(onoff={onoff}, pid={processId}) rtn={rtn}");
                return -1;
            }

            Logger.Info($"Run(onoff={onoff}, pid={processId}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// This overload sends a MuteMode in place of the process id and name. It reuses the
        /// "MuteVideo" name, so the MuteVideo2 code is what selects this variant.
        /// </summary>
        public unsafe int MuteVideo(int onoff, MuteMode muteMode)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            helper.PushIn(onoff);
            helper.PushIn(muteMode);

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "MuteVideo", (int)FunctionCode.MuteVideo2, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run(onoff={onoff}, muteMode={muteMode}) rtn={rtn}");
                return -1;
            }

            Logger.Info($"Run(onoff={onoff}, muteMode={muteMode}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Like the MuteMode variant of MuteVideo; the shared "MuteAudio" name is disambiguated
        /// only by the MuteAudio2 code.
        /// </summary>
        public unsafe int MuteAudio(int onoff, MuteMode muteMode)
        {
            int rtn = -1;
            
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            helper.PushIn(onoff);
            helper.PushIn(muteMode);

            bool ret = helper.Run(tvsConnection, interfaceName,
                   "MuteAudio", (int)FunctionCode.MuteAudio2, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run(onoff={onoff}, muteMode={muteMode}) rtn={rtn}");
                return -1;
            }

            Logger.Info($"Run(onoff={onoff}, muteMode={muteMode}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Sends the index unchanged, with no range check on this side; any validation happens in
        /// the service, and its verdict comes back in rtn.
        /// </summary>
        public unsafe int SetCurrentAudioByIndex(int index)
        {
            int rtn = -1;
            
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            helper.PushIn(index);

            bool ret = helper.Run(tvsConnection, interfaceName,
                   "SetCurrentAudioByIndex", (int)FunctionCode.SetCurrentAudioByIndex, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run(index={index}) rtn={rtn}");
                return -1;
            }

            Logger.Info($"Run(index={index}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// lockState is written only on success. Its local starts as false, so a successful call
        /// that leaves the slot unwritten reports false.
        /// </summary>
        public unsafe int GetRatingLockState(ref bool lockState)
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            bool _lockState = false;
            helper.PushOut(new ValueWrapper(&_lockState, _lockState.GetType()));


            bool ret = helper.Run(tvsConnection, interfaceName,
                    "GetRatingLockState", (int)FunctionCode.GetRatingLockState, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }

            lockState = _lockState;
            Logger.Info($"Run() returned: lockState={lockState}, rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Uses a single exit: failure sets rtn to -1 instead of returning early, so both paths log
        /// and then reach helper.Destroy.
        /// </summary>
        public unsafe int GetATSC3ServiceCertWatchStatus(ref bool isLocked)
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            bool _isLocked = false;
            helper.PushOut(new ValueWrapper(&_isLocked, _isLocked.GetType()));


            bool ret = helper.Run(tvsConnection, interfaceName,
                    "GetATSC3ServiceCertWatchStatus", (int)FunctionCode.GetATSC3ServiceCertWatchStatus, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            else
            {
                isLocked = _isLocked;
            }
            // On failure this logs the caller's original isLocked, because the copy from _isLocked
            // happens only in the success branch.
            Logger.Info($"Run() returned: isLocked={isLocked}, rtn={rtn}");

            // Releases the helper after the outputs have been copied out of the locals it points
            // to.
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Same single-exit shape as GetATSC3ServiceCertWatchStatus. isIgnored changes only on
        /// success, and the helper is destroyed on both paths.
        /// </summary>
        public unsafe int GetATSC3CertificateIgnoreFlag(ref bool isIgnored)
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            bool _isIgnored = false;
            helper.PushOut(new ValueWrapper(&_isIgnored, _isIgnored.GetType()));


            bool ret = helper.Run(tvsConnection, interfaceName,
                    "GetATSC3CertificateIgnoreFlag", (int)FunctionCode.GetATSC3CertificateIgnoreFlag, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            else
            {
                isIgnored = _isIgnored;
            }
            Logger.Info($"Run() returned: isLocked={isIgnored}, rtn={rtn}");

            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// The local starts at AVStatus.NotAvailableService. The caller's avStatus changes only on
        /// success, and only success logs at Info level.
        /// </summary>
        public unsafe int GetAVStatus(ref AVStatus avStatus)
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);
            // The enum local is pushed by address, so Run writes the service's status into it
            // directly.
            AVStatus _avStatus = AVStatus.NotAvailableService;
            helper.PushOut(new ValueWrapper(&_avStatus, _avStatus.GetType()));


            bool ret = helper.Run(tvsConnection, interfaceName,
                    "GetAVStatus", (int)FunctionCode.GetAVStatus, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            else
            {
                avStatus = _avStatus;
                Logger.Info($"Run() returned: avStatus={avStatus}, rtn={rtn}");
            }

            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Carries no inputs beyond the profiling pair and no outputs beyond the result code.
        /// </summary>
        public unsafe int ReapplyResolution()
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "ReapplyResolution", (int)FunctionCode.ReapplyResolution, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={rtn}");
            }

            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Only the result code comes back. Nothing on this side records whether a session is open,
        /// so pairing this with EndExclusiveAVSession is left to the caller.
        /// </summary>
        public unsafe int StartExclusiveAVSession()
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "StartExclusiveAVSession", (int)FunctionCode.StartExclusiveAVSession, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={rtn}");
            }

            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Mirrors StartExclusiveAVSession with its own function code; it sends the same profiling
        /// pair and nothing else, and destroys the helper on both paths.
        /// </summary>
        public unsafe int EndExclusiveAVSession()
        {
            int rtn = 0;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // Prepare profiling info
            _AddInterfaceProfiling(helper);

            bool ret = helper.Run(tvsConnection, interfaceName,
                    "EndExclusiveAVSession", (int)FunctionCode.EndExclusiveAVSession, false);
            if (!ret)
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            else
            {
                Logger.Info($"Run() returned: rtn={rtn}");
            }

            helper.Destroy();
            return rtn;
        }
        #endregion
    }
}
