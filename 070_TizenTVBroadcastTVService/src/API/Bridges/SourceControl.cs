/*
 * Forwards source selection, picture-by-picture layout, preview and multi-screen order requests
 * from managed callers to a remote service over a TVServiceAPIConnection. Every public method
 * follows one pattern. It builds a MarshalHelperProxy, registers the address of a local int as the
 * first output slot, and pushes the profile id and sub-id through AddInterfaceProfiling. It then
 * pushes the call's own inputs and outputs and calls Run with the interface name, a method-name
 * string and a FunctionCode value. When Run succeeds, the method copies any output locals into the
 * caller's ref parameters and returns the service's int result; when Run fails, it logs, leaves
 * ref parameters as they were and returns -1. The connection, interface name and handle are set
 * once at construction and shared by every call.
 */
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Implements ISourceControl on top of TVSDisposable; the only constructor is internal, so
    /// instances are created inside this assembly.
    /// </summary>
    class SourceControl : TVSDisposable, ISourceControl
    {
        /// <summary>
        /// Numeric codes sent with each Run call. The values are implicit and sequential from
        /// SetSource = 0, so inserting, removing or reordering a member shifts every later code.
        /// For example, GetPBPLayout is 27 and GetMultiScreenOrder is 47, and both would move by
        /// one if a member were added above them.
        /// </summary>
        internal enum FunctionCode : int
        {
            SetSource = 0,
            /// <summary>
            /// SetSource2 is 1. The three-argument SetSource overload sends it with the same
            /// "SetSource" name string as the two-argument overload, so the code is what differs
            /// between the two calls.
            /// </summary>
            SetSource2,
            SetSHMSingAttribute,
            DeactivateSource,
            GetCurrentSourceInfo,
            GetPreviousSourceInfo,
            TVServiceStop,
            GetSourceState,
            CheckEXTSourcePlugged,
            SourceLockStatus,
            ResetCurrentSourceInfo,
            LiveTVShowReady,
            LiveTVShowClose,
            IsActive,
            GetAvailablSources,
            CheckSourceStatus,
            StartSourceMonitoring,
            StopSourceMonitoring,
            StartHDMIAnalysis,
            StopHDMIAnalysis,
            PrepareLFDSoundOnVideoCall,
            SetAVMode,
            EnableSignLanguageZoom,
            DisableSignLanguageZoom,
            GetWeakSignalHistory,
            GetHDMIInfoPacket,
            SetPBPLayout,
            GetPBPLayout,
            SetPBPSourceCount,
            GetPBPSourceCount,
            SetPBPSourceOrder,
            GetPBPSourceOrder,
            SetPBPFocus,
            GetPBPFocus,
            SetSourceAndsize,
            SetSourceAnd_2,
            SetSourceAndTemporarySize,
            SetSourceAndTemporarySize_2,
            SetSourceWithDefaultSize,
            SetSourceWithDefaultSize_2,
            SetSourceWithoutChangingSourceInfo,
            SetSourceWithoutChangingSourceInfo_2,
            SetPreviewSource,
            SetPreviewSource_2,
            GetCurrentSourceInfoBeforePreview,
            StopPreviewSource,
            SetMultiScreenOrder,
            GetMultiScreenOrder
        };

        /// <summary>
        /// Stores the connection and handle values, then calls WaitForCreateInterface with the
        /// interface name, so construction does not finish until that call returns. interfaceName
        /// and tvsHandle already hold their values here because field initializers run before the
        /// constructor body.
        /// </summary>
        internal SourceControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug($"SourceControl -> interface ready");
        }

        /// <summary>
        /// Pushes the handle's profile id and then its sub-id, widened from ushort to int (sub-id 3
        /// goes out as int 3). Every method calls this right after registering its return slot and
        /// before its own arguments, so these two values sit at the same place in every call's
        /// sequence.
        /// </summary>
        void AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Asks the service to switch to sourcetype on behalf of appID, sent with
        /// FunctionCode.SetSource (0). Returns the service's result on success, or -1 when Run
        /// fails.
        /// </summary>
        public unsafe int SetSource(Source sourcetype, string appID = "NoAppId")
        {
            Logger.Info("SetSource(Source sourcetype, string appID)");
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            // rtn is a stack local, so taking its address needs no pinning, but the pointer is
            // only valid while this method runs. After Run, rtn holds the value this method
            // returns. Its -1 start value is what the error log prints if it was never filled.
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            helper.PushIn(sourcetype);
            // Both branches push a UTF-8 string with the same text as appID; when the caller omits
            // the argument, the default "NoAppId" is sent literally.
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(str);
            }
            else
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8(appID);
                helper.PushIn(str);
            }

            // The name string and the FunctionCode travel together. A false result means the call
            // did not complete, and whatever rtn holds is then not returned.
            if (helper.Run(tvsConnection, interfaceName, "SetSource", (int)FunctionCode.SetSource))
            {
                Logger.Info($"Run(sourceType={sourcetype}, appId={appID}) rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run(sourceType={sourcetype}, appId={appID}) rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Same as the two-argument overload but also sends serviceid, a 64-bit value pushed
        /// between the source and appID. Uses FunctionCode.SetSource2 (1) with the same "SetSource"
        /// name string.
        /// </summary>
        public unsafe int SetSource(Source sourcetype, ulong serviceid, string appID = "NoAppId")
        {
            Logger.Info("SetSource(Source sourcetype, ulong serviceid, string appID)");
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            helper.PushIn(sourcetype);
            helper.PushIn(serviceid);
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(str);
            }
            else
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8(appID);
                helper.PushIn(str);
            }

            if (helper.Run(tvsConnection, interfaceName, "SetSource", (int)FunctionCode.SetSource2))
            {
                Logger.Info($"Run(sourcetype={sourcetype}, serviceid={serviceid}, appID={appID}) returned: rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run(sourcetype={sourcetype}, serviceid={serviceid}, appID={appID}) rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Reads the active source into a local that starts as Source.Undefined and copies it into
        /// source only when Run succeeds. On failure, source keeps the caller's value and -1 is
        /// returned.
        /// </summary>
        public unsafe int GetCurrentSourceInfo(ref Source source)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            // Output slots follow the profile values, so in this call the return int is the first
            // output and the source is the second.
            Source sourceInfo = Source.Undefined;
            helper.PushOut(new ValueWrapper(&sourceInfo, sourceInfo.GetType()));

            if (helper.Run(
                        tvsConnection,
                        interfaceName,
                        "GetCurrentSourceInfo",
                        (int)FunctionCode.GetCurrentSourceInfo))
            {
                // The copy happens after Run because the helper was given the local's address, not
                // the ref parameter's.
                source = sourceInfo;

                Logger.Info($"Run() returned: source={source}, rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Same shape as GetCurrentSourceInfo, with SourceState.None as the start value of the
        /// local that Run fills and that is copied to sourceState only on success.
        /// </summary>
        public unsafe int GetSourceState(ref SourceState sourceState)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            SourceState sourceStateInfo = SourceState.None;
            helper.PushOut(new ValueWrapper(&sourceStateInfo, sourceStateInfo.GetType()));

            if (helper.Run(
                        tvsConnection,
                        interfaceName,
                        "GetSourceState",
                        (int)FunctionCode.GetSourceState))
            {
                sourceState = sourceStateInfo;

                Logger.Info($"Run() returned: sourceState={sourceState}, rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Sends the list of sources as input and hands the caller's dictionary to the helper as an
        /// output item. Unlike the scalar getters, no local copy is made, so no copy-back step
        /// follows Run. This method never assigns status itself.
        /// </summary>
        public unsafe int CheckSourceStatus(List<Source> sources, ref SortedDictionary<Source, SourceStatus> status)
        {
            // sources.Count is read before anything is sent, so a null list throws
            // NullReferenceException here.
            Logger.Info($"sources.Count={sources.Count}");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            // Inputs and outputs can be interleaved; here the input list is pushed before the
            // dictionary output.
            helper.PushIn(sources);
            helper.PushOut(status);
            if (helper.Run(
                        tvsConnection,
                        interfaceName,
                        "CheckSourceStatus",
                        (int)FunctionCode.CheckSourceStatus))
            {
                Logger.Info($"Run() returned: rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Sends nothing beyond the profile values and returns the service's result, or -1 if Run
        /// fails.
        /// </summary>
        public unsafe int DeactivateSource()
        {
            Logger.Info("SetSource(Source sourcetype, string appID)");
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            if (helper.Run(tvsConnection, interfaceName, "DeactivateSource", (int)FunctionCode.DeactivateSource))
            {
                Logger.Info($"Run() returned: rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Sends layout as a UTF-8 string with FunctionCode.SetPBPLayout (26), passing the text
        /// through as given.
        /// </summary>
        public unsafe int SetPBPLayout(string layout)
        {
            Logger.Info("SetPBPLayout(string layout)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            MarshalableStringUTF8 str = new MarshalableStringUTF8(layout);
            helper.PushIn(str);

            if (helper.Run(tvsConnection, interfaceName, "SetPBPLayout", (int)FunctionCode.SetPBPLayout))
            {
                Logger.Info($"Run(layout={layout}) returned: rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run(layout={layout}) returned: rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Registers an empty UTF-8 string as an output, and after a successful Run its Str value
        /// becomes layout. On failure, layout is left as passed in, and that value is what the
        /// error log shows.
        /// </summary>
        public unsafe int GetPBPLayout(ref string layout)
        {
            Logger.Info("GetPBPLayout(string layout)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            MarshalableStringUTF8 str = new MarshalableStringUTF8();
            helper.PushOut(str);

            if (helper.Run(tvsConnection, interfaceName, "GetPBPLayout", (int)FunctionCode.GetPBPLayout))
            {
                layout = str.Str;
                Logger.Info($"Run() returned: layout={layout}, rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run() returned: layout={layout}, rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Sends the count as a uint with FunctionCode.SetPBPSourceCount (28). No range check is
        /// done here, so any value, including 0, is passed through.
        /// </summary>
        public unsafe int SetPBPSourceCount(uint sourceCount)
        {
            Logger.Info("SetPBPSourceCount(uint sourceCount)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            helper.PushIn(sourceCount);

            if (helper.Run(tvsConnection, interfaceName, "SetPBPSourceCount", (int)FunctionCode.SetPBPSourceCount))
            {
                Logger.Info($"Run(sourceCount={sourceCount}) returned: rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run(sourceCount={sourceCount}) returned: rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// The local starts at 0 and is copied into sourceCount only on success, so the caller's
        /// value survives a failed call.
        /// </summary>
        public unsafe int GetPBPSourceCount(ref uint sourceCount)
        {
            Logger.Info("GetPBPSourceCount(ref uint sourceCount)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            uint sourceUInt = 0;
            helper.PushOut(new ValueWrapper(&sourceUInt, sourceUInt.GetType()));

            if (helper.Run(tvsConnection, interfaceName, "GetPBPSourceCount", (int)FunctionCode.GetPBPSourceCount))
            {
                sourceCount = sourceUInt;
                Logger.Info($"Run() returned: sourceCount={sourceCount}, rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run() returned: sourceCount={sourceCount}, rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Sends sourceOrder unchanged as a uint with FunctionCode.SetPBPSourceOrder (30).
        /// </summary>
        public unsafe int SetPBPSourceOrder(uint sourceOrder)
        {
            Logger.Info("SetPBPSourceOrder(uint  sourceOrder)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            helper.PushIn(sourceOrder);

            if (helper.Run(tvsConnection, interfaceName, "SetPBPSourceOrder", (int)FunctionCode.SetPBPSourceOrder))
            {
                Logger.Info($"Run(sourceOrder={sourceOrder}) returned: rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run(sourceOrder={sourceOrder}) returned: rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Same pattern as GetPBPSourceCount: a zeroed local is filled by Run and copied to
        /// sourceOrder only on success.
        /// </summary>
        public unsafe int GetPBPSourceOrder(ref uint sourceOrder)
        {
            Logger.Info("GetPBPSourceOrder(ref uint sourceOrder)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            uint sourceOrderUInt = 0;
            helper.PushOut(new ValueWrapper(&sourceOrderUInt, sourceOrderUInt.GetType()));

            if (helper.Run(tvsConnection, interfaceName, "GetPBPSourceOrder", (int)FunctionCode.GetPBPSourceOrder))
            {
                sourceOrder = sourceOrderUInt;
                Logger.Info($"Run() returned: sourceOrder={sourceOrder}, rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Run() returned: sourceOrder={sourceOrder}, rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Pushes focus and then focusType as inputs, in that order, after the profile values.
        /// </summary>
        public unsafe int SetPBPFocus(uint focus, FocusType focusType)
        {
            Logger.Info("SetPBPFocus(uint focus)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            helper.PushIn(focus);
            helper.PushIn(focusType);

            if (helper.Run(tvsConnection, interfaceName, "SetPBPFocus", (int)FunctionCode.SetPBPFocus))
            {
                Logger.Info($"Run(focus={focus}, focusType={focusType}) returned: rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Run(focus={focus}, focusType={focusType}) returned: rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Combines one output and one input: the focus slot is registered first and focusType is
        /// pushed after it. focusType is passed by value because it is only sent, never read back.
        /// </summary>
        public unsafe int GetPBPFocus(ref uint focus, FocusType focusType)
        {
            Logger.Info("GetPBPFocus(ref uint focus)");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            uint focusOrderUInt = 0;
            helper.PushOut(new ValueWrapper(&focusOrderUInt, focusOrderUInt.GetType()));

            helper.PushIn(focusType);

            if (helper.Run(tvsConnection, interfaceName, "GetPBPFocus", (int)FunctionCode.GetPBPFocus))
            {
                // focus changes only on success; the failure log prints the caller's original
                // value.
                focus = focusOrderUInt;
                Logger.Info($"Run(focusType={focusType}) returned: focus={focus}, rtn={rtn}");
                return rtn;
            }
            else
            {
                Logger.Error($"Fail: Run(focusType={focusType}) returned: focus={focus}, rtn={rtn}");
                return -1;
            }
        }

        /// <summary>
        /// Preview counterpart of SetSource, sent with FunctionCode.SetPreviewSource (42). This
        /// method has a single exit: on failure rtn is overwritten with -1, then the helper is
        /// destroyed and rtn is returned.
        /// </summary>
        public unsafe int SetPreviewSource(Source sourceType, string appID = "NoAppId")
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            helper.PushIn(sourceType);
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(str);
            }
            else
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8(appID);
                helper.PushIn(str);
            }

            if (helper.Run(tvsConnection, interfaceName, "SetPreviewSource", (int)FunctionCode.SetPreviewSource))
            {
                Logger.Info($"Run(sourcetype={sourceType}, appID={appID}) returned: rtn={rtn}");
            }
            else
            {
                Logger.Error($"Fail: Run(sourcetype={sourceType}, appID={appID}) rtn={rtn}");
                rtn = -1;
            }
            // Destroy runs after both branches, so the helper is released whether or not Run
            // succeeded, and rtn is returned afterwards.
            helper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Adds serviceId between sourceType and appID. Unlike the SetSource overloads, it uses its
        /// own name string "SetPreviewSource_2" together with FunctionCode.SetPreviewSource_2 (43).
        /// </summary>
        public unsafe int SetPreviewSource(Source sourceType, ulong serviceId, string appID = "NoAppId")
        {
            Logger.Info("SetSource(Source sourcetype, ulong serviceid, string appID)");
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            helper.PushIn(sourceType);
            helper.PushIn(serviceId);
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(str);
            }
            else
            {
                MarshalableStringUTF8 str = new MarshalableStringUTF8(appID);
                helper.PushIn(str);
            }

            if (helper.Run(tvsConnection, interfaceName, "SetPreviewSource_2", (int)FunctionCode.SetPreviewSource_2))
            {
                Logger.Info($"Run(sourcetype={sourceType}, serviceid={serviceId}, appID={appID}) returned: rtn={rtn}");
            }
            else
            {
                Logger.Error($"Fail: Run(sourcetype={sourceType}, serviceid={serviceId}, appID={appID}) rtn={rtn}");
                rtn = -1;
            }
            helper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Reads a source into a local that starts as Source.Undefined and copies it into source
        /// only on success. Sent with FunctionCode.GetCurrentSourceInfoBeforePreview (44), and the
        /// helper is destroyed on both paths before rtn is returned.
        /// </summary>
        public unsafe int GetCurrentSourceInfoBeforePreview(ref Source source)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            Source sourceInfo = Source.Undefined;
            helper.PushOut(new ValueWrapper(&sourceInfo, sourceInfo.GetType()));

            if (helper.Run(
                        tvsConnection,
                        interfaceName,
                        "GetCurrentSourceInfoBeforePreview",
                        (int)FunctionCode.GetCurrentSourceInfoBeforePreview))
            {
                source = sourceInfo;
                Logger.Info($"Run() returned: source={source}, rtn={rtn}");
            }
            else
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            helper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Sends only the profile values with FunctionCode.StopPreviewSource (45). Result handling
        /// and Destroy follow the same single-exit pattern as SetPreviewSource.
        /// </summary>
        public unsafe int StopPreviewSource()
        {
            Logger.Info("StopPreviewSource()");

            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            if (helper.Run(tvsConnection, interfaceName, "StopPreviewSource", (int)FunctionCode .StopPreviewSource))
            {
                Logger.Info($"Run() returned: rtn={rtn}");
            }
            else
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            helper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Sends order as a UTF-8 string with FunctionCode.SetMultiScreenOrder (46). The string is
        /// passed as given, with no parsing or validation here.
        /// </summary>
        public unsafe int SetMultiScreenOrder(string order)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            MarshalableStringUTF8 str = new MarshalableStringUTF8(order);
            helper.PushIn(str);

            if (helper.Run(tvsConnection, interfaceName, "SetMultiScreenOrder", (int)FunctionCode.SetMultiScreenOrder))
            {
                Logger.Info($"Run(order={order}) returned: rtn={rtn}");
            }
            else
            {
                Logger.Error($"Fail: Run(order={order}) rtn={rtn}");
                rtn = -1;
            }
            helper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Mirrors GetPBPLayout with FunctionCode.GetMultiScreenOrder (47). An empty UTF-8 string
        /// is registered as an output, and its Str becomes order only when Run succeeds; the helper
        /// is then destroyed on both paths.
        /// </summary>
        public unsafe int GetMultiScreenOrder(ref string order)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            AddInterfaceProfiling(helper);

            MarshalableStringUTF8 str = new MarshalableStringUTF8();
            helper.PushOut(str);

            if (helper.Run(tvsConnection, interfaceName, "GetMultiScreenOrder", (int)FunctionCode.GetMultiScreenOrder))
            {
                order = str.Str;
                Logger.Info($"Run() returned: order={order}, rtn={rtn}");
            }
            else
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                rtn = -1;
            }
            helper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Assigned once by the constructor and passed to every Run call; null until the
        /// constructor sets it.
        /// </summary>
        private TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// Passed to WaitForCreateInterface in the constructor and to every Run call, so all
        /// methods here address the same interface.
        /// </summary>
        private string interfaceName = "com.quavilor.ISourceControl";
        /// <summary>
        /// Holds the profile id and sub-id that AddInterfaceProfiling pushes at the start of every
        /// call; both are assigned in the constructor.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();
    }
}
