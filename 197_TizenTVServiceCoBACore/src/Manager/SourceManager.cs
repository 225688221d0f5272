/*
 * Answers whether a given input source is the current one, reports the current source ID in two
 * formats, and sends current-source change events to subscribers. The private entry points first
 * block until Phase1 readiness, then call GetCurrentSourceID. That method lets only one caller run
 * the lookup at a time and runs GetCurrentSourceInfoInternal on its own task; a concurrent caller
 * gets the cached previousSourceID instead. GetCurrentServiceTypeInfo turns a source-changed JSON
 * message, or the stored config value, into a SourceServiceType, and
 * GetCurrentSourceIDFromTVService maps a SourceType to a generated source ID. Shared state
 * includes previousSourceInfoList under sourceInfoLock, previousSourceID/previousSourceType, and
 * the last-sent event pair that SendCurrentSourceEvent uses to filter repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.Hybridcast;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        #region Current Source Mothods
        /// <summary>
        /// Check Current Source
        /// </summary>
        /// <param name="sourceID">sourceID to check</param>
        /// <returns>true: current-source, false: else</returns>
        private bool _IsCurrentSource(string sourceID)
        {
            FSLogger.DebugC("SourceID: %s1", sourceID);
            // A null ID fails before any readiness wait, so a null request never blocks.
            if (sourceID == null)
            {
                throw new NullReferenceException("sourceID is null");
            }

            // Blocks until Phase1 readiness, so the source list and cached IDs below are only read
            // after that point.
            WaitForReady(ReadyForUse.Phase1);

            // 2017-06-12 : preload is not ended ===> when SourceManager is ready early for using ( from client )
            if (myContentsPreloadReady == false && previousSourceID != null)
            {
                // Until preloading ends, the answer comes only from the cached previous ID and the
                // service is not queried. For example, with previous ID "X", "X" gives true and
                // any other ID gives false.
                FSLogger.ErrorC("preloading... return previous value:[%s1|%s2]", sourceID, previousSourceID);
                return (sourceID == previousSourceID);
            }

            try
            {
                bool bRet = false;

                // 2016-12-24 : sourceID = Generated source id ( same rule Source Manager )
                bool bFind = false;
                // previousSourceInfoList is shared with other threads, so the membership test
                // holds sourceInfoLock.
                lock (sourceInfoLock)
                {
                    bFind = previousSourceInfoList.ContainsKey(sourceID);
                }

                if (bFind == false)
                {
                    FSLogger.ErrorC("Cannot find : %s1", sourceID);
                    // An ID missing from the known list is reported through
                    // NotifyNonDetectedRemovedSource and always answers false.
                    NotifyNonDetectedRemovedSource(sourceID);
                    return bRet;
                }

                string currentSourceID;
                string outputSourceType;
                // A null key_value means no event message is passed in. A false result, such as
                // when another caller holds the lookup lock, answers false even though cached
                // values were written to the outputs.
                if (GetCurrentSourceID(null, out currentSourceID, out outputSourceType) == false)
                {
                    FSLogger.ErrorC("Cannot Get Current SourceID!!!");
                    return bRet;
                }

                // True on a direct match. It is also true when the service reports no current ID
                // and the requested ID equals the cached previous ID. For example, current null,
                // previous "X", request "X" gives true; current "Y", request "X" gives false.
                bRet = (sourceID == currentSourceID) || ((currentSourceID == null) && (sourceID == previousSourceID));

                return bRet;
            }
            catch (Exception ex)
            {
                // Any failure during the lookup is logged and answers false instead of
                // propagating.
                FSLogger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Check Current Source
        /// </summary>
        /// <param name="sourceInfo">sourceInfo to check</param>
        /// <returns>true: current-source, false: else</returns>
        private bool _IsCurrentSource(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            WaitForReady(ReadyForUse.Phase1);

            // Builds the ID with the same generation rule used for previousSourceInfoList keys,
            // then delegates to the string-based check.
            string sourceID = GenerateSourceID(sourceInfo);
            return IsCurrentSource(sourceID);
        }

        /// <summary>
        /// Return Current Source ID
        /// </summary>
        /// <param name="sourceID">Current SourceID String</param>
        /// <returns>true: sucesss, false: failure </returns>
        private bool _GetCurrentSourceID(out string sourceID)
        {
            WaitForReady(ReadyForUse.Phase1);

            string systemSourceType;
            bool bRet = GetCurrentSourceID(null, out sourceID, out systemSourceType);

            // An app-source with no reported ID falls back to the cached previous ID. The returned
            // flag still comes from the lookup itself.
            if (sourceID == null && systemSourceType == "app-source")
            {
                sourceID = previousSourceID;
            }

            return bRet;
        }

        /// <summary>
        /// Return Current Source ID for Launcher
        /// </summary>
        /// <param name="sourceID">Current SourceID String</param>
        /// <returns>true: sucesss, false: failure </returns>
        private bool _GetCurrentSourceIDForLauncher(out string sourceID, out string systemSourceType)
        {
            WaitForReady(ReadyForUse.Phase1);

            try
            {
                // A null ID from the lookup is thrown into the catch below, which clears both
                // outputs and returns false.
                bool bRet = GetCurrentSourceID(null, out sourceID, out systemSourceType);

                if (sourceID == null)
                {
                    throw new Exception("sourceID is null");
                }

                // 2017-03-14 : SourceID => SourceRF
                if (sourceID == (Common.SourceType.TV.ToString()) && systemSourceType == "tv-service")
                {
                    #region crashfix 20171019
                    // A TV source served by tv-service is reported as "RF". It becomes "TVPLUS"
                    // only when the current service's channel type is TVPlus; if that check fails,
                    // the error is logged and "RF" is kept.
                    sourceID = "RF";
                    try
                    {
                        // The using block disposes the ServiceData even when GetChannelType
                        // throws.
                        using (ServiceData data = TVServiceManager.GetInstance().GetCurrentServiceData(Profile.Source))
                        {
                            if (data.GetChannelType() == ChannelType.TVPlus)
                            {
                                sourceID = "TVPLUS";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Can't determine current source is TVPlus / RF. %s1", e.Message);
                    }
                    #endregion crashfix 20171019

                }
                else if (systemSourceType == "vc-service")
                {
                    // Any vc-service source is reported as "TVPLUS", whatever ID the service gave.
                    sourceID = "TVPLUS";
                }
                else if (sourceID.Contains("HDMI"))
                {
                }
                else if (systemSourceType == "app-source")
                {
                    // HDMI IDs pass through the empty branch above unchanged. An app-source ID
                    // becomes null while the lookup flag is still returned, so a true result can
                    // carry a null ID.
                    sourceID = null;
                }

                FSLogger.DebugC("Converted Current Source ID for Launcher : [%s1]_[%s2]", sourceID, systemSourceType);
                return bRet;
            }
            catch (Exception e)
            {
                sourceID = null;
                systemSourceType = null;
                FSLogger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Return Current Source ID
        /// </summary>
        /// <param name="key_value">When the source changed, the service receives source changed event with json message.</param>
        /// <param name="_sourceID">Return sourceID</param>
        /// <param name="_systemSourceType">Return current sourceType</param>
        /// <returns>true: sucesss, false: failure </returns>
        private bool GetCurrentSourceID(string key_value, out string _sourceID, out string _systemSourceType)
        {
            using (var tl = new CheckTime("GetCurrentSourceID", "GetCurrentSourceID"))
            {
                // A zero timeout means the call never waits. If another thread is already inside,
                // control goes straight to the else branch with cached values.
                if (Monitor.TryEnter(lockForGetCurrentSourceID,
                                    TimeSpan.FromMilliseconds(0)))
                {
                    try
                    {
                        bool bRet = true;
                        string sourceID = null;
                        string systemSourceType = null;

                        // 2017-01-12 : Fix - prevent Deadlock
                        Task task = Task.Factory.StartNew(() =>
                        {
                            // The lookup runs on a separate long-running task that the lambda's
                            // captured variables carry results back from. The caller then waits
                            // for it, so the call stays synchronous.
                            bRet = GetCurrentSourceInfoInternal(key_value, out sourceID, out systemSourceType);
                        }, TaskCreationOptions.LongRunning);

                        try
                        {
                            // If the task fails, Wait rethrows. The catch logs it and leaves both
                            // outputs null.
                            task.Wait();
                            _sourceID = sourceID;
                            _systemSourceType = systemSourceType;
                        }
                        catch (Exception e)
                        {
                            FSLogger.ErrorC("Exception: %s1", e.Message);
                            _sourceID = null;
                            _systemSourceType = null;
                        }

                        return bRet;
                    }
                    finally
                    {
                        // Releases the lock on every path once TryEnter has succeeded, including
                        // returns and exceptions.
                        Monitor.Exit(lockForGetCurrentSourceID);
                    }
                }
                else
                {
                    FSLogger.ErrorC("Already processing... SKIP : [%s1|%s2]", previousSourceID, FSLogger.GetEnumName(previousSourceType));
                    // The skip path reuses the last known ID and looks up the service-type string
                    // for previousSourceType in the SourceServiceType map. It returns false so
                    // callers can tell these are cached values.
                    _sourceID = previousSourceID;

                    _systemSourceType = SourceServiceType[previousSourceType];

                    return false;
                }
            }
        }

        /// <summary>
        /// Return Current Source Type Info
        /// </summary>
        /// <param name="json">When the source changed, the service receives source changed event with json message.</param>
        /// <param name="serviceType">Return SourceServiceType</param>
        /// <param name="obj">Return  Json Object</param>
        /// 
        private void GetCurrentServiceTypeInfo(string json, out SourceServiceType serviceType, out JObject obj)
        {
            try
            {
                string lastService;
                if (json == null)
                {
                    // Without an event message, the stored LiveTvCurrentSource config value is
                    // used. A failed or empty read yields Unknown with no JSON object.
                    if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LiveTvCurrentSource, out json) == false
                        || string.IsNullOrEmpty(json))
                    {
                        serviceType = Core.Manager.SourceServiceType.Unknown;
                        obj = null;
                        return;
                    }
                }

                string currentSource = null;
                // A value starting with "{" is parsed as JSON and its source_type field is used.
                // Any other value is taken as the source-type string itself, and obj stays null.
                if (json.StartsWith("{"))
                {
                    obj = JObject.Parse(json);
                    currentSource = obj["source_type"].ToString();
                }
                else
                {
                    currentSource = json;
                    obj = null;
                }
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LiveTvLastService, out lastService);

                FSLogger.InfoC("CurrentSource : [%s1]    LastService: [%s2]", currentSource, lastService);

                SourceServiceType currentSourceType = Core.Manager.SourceServiceType.Unknown;
                // Reverse lookup from string to enum key. When nothing matches, FirstOrDefault
                // returns the default pair, which the Equals check below treats as "not found".
                var srcType = SourceServiceType
                    .Where(kvp => kvp.Value == currentSource)
                    .FirstOrDefault();
                if (!srcType.Equals(default(KeyValuePair<SourceServiceType, string>)))
                {
                    currentSourceType = srcType.Key;
                }

                SourceServiceType lastSourceType = Core.Manager.SourceServiceType.Unknown;
                var lastSrcType = SourceServiceType
                    .Where(kvp => kvp.Value == lastService)
                    .FirstOrDefault();
                if (!lastSrcType.Equals(default(KeyValuePair<SourceServiceType, string>)))
                {
                    lastSourceType = lastSrcType.Key;
                }

                FSLogger.ErrorC("ServiceType -- CurrentSource : [%s1]    LastService : [%s2]",
                    FSLogger.GetEnumName(currentSourceType),
                    FSLogger.GetEnumName(lastSourceType));

                // Only the pair Unknown current with a VcService last service is replaced. For
                // example, an unmatched current value plus a last service matching VcService gives
                // VcService; every other combination keeps the current type, even if that is
                // Unknown.
                if (currentSourceType == Core.Manager.SourceServiceType.Unknown && lastSourceType == Core.Manager.SourceServiceType.VcService)
                {
                    serviceType = lastSourceType;
                    FSLogger.DebugC("Replace with LastService : [%s1]", FSLogger.GetEnumName(serviceType));
                }
                else
                {
                    serviceType = currentSourceType;
                    FSLogger.DebugC("Keep Current Source Type : [%s1]", FSLogger.GetEnumName(serviceType));
                }

            }
            catch (Exception e)
            {
                // Parse errors, including a JSON object without source_type, end here and yield
                // Unknown with a null obj.
                FSLogger.DebugC("Exception: %s1", e.Message);
                serviceType = Core.Manager.SourceServiceType.Unknown;
                obj = null;
            }
        }

        /// <summary>
        /// Resolves a source ID for the given SourceType and writes it back through the ref
        /// parameter. When needToGenerateID is true, the known-list and HDMI lookups are skipped
        /// and the incoming ID is kept unless it is null. Returns false only on the HDMI path, when
        /// a regenerated ID matches no stored SourceInfo.
        /// </summary>
        private bool GetCurrentSourceIDFromTVService(ref string currentSourceID, SourceType source, bool needToGenerateID)
        {
            bool bRet = true;
            string sourceID = currentSourceID;
            SourceType realSourceType = source;

            FSLogger.InfoC("Source Info : [%s1]|[%s2]", currentSourceID, FSLogger.GetEnumName(source));

            switch (realSourceType)
            {
                // 2017-04-11 : Wrong Source ID (G2 PVR Spec)
                case Common.SourceType.TV:
                case Common.SourceType.AV1:
                case Common.SourceType.AV2:
                case Common.SourceType.AV3:
                case Common.SourceType.COMP1:
                case Common.SourceType.COMP2:
                case Common.SourceType.COMP3:
                case Common.SourceType.USB_C: // 2017-10-24 : Fix for Updated sourceID

                    if (needToGenerateID == false)
                    {
                        // Takes the first known entry of the same SourceType. If there is none,
                        // the default pair gives a null key, which triggers generation below.
                        lock (sourceInfoLock)
                        {
                            // DTV / TV+ / AV / COMP Duplicated => Check current SourceID
                            var pair = previousSourceInfoList.Where(kvp =>
                            kvp.Value != null
                            && kvp.Value.SourceType == realSourceType
                            ).FirstOrDefault();

                            sourceID = pair.Key;
                        }
                    }

                    // 2017-08-11 : SourceID null => Generate SourceID => not same id => update SourceList => new list => compare with current id
                    if (sourceID == null)
                    {
                        // Generation uses a SourceInfo with only SourceType set, so the ID depends
                        // on the type alone.
                        SourceInfo srcInfo = new SourceInfo();
                        srcInfo.SourceType = realSourceType;
                        sourceID = SourceManager.GetInstance().GenerateSourceID(srcInfo);
                    }

                    break;

                case Common.SourceType.HDMI1:
                case Common.SourceType.HDMI2:
                case Common.SourceType.HDMI3:
                case Common.SourceType.HDMI4:
                case Common.SourceType.HDMI5:
                case Common.SourceType.HDMI6:
                case Common.SourceType.HDMI7:
                case Common.SourceType.HDMI8:

                    if (needToGenerateID == false)
                    {
                        // for pmpm timeout workaround
                        bool bRunOk = FSTimeoutCall.Run((object o) =>
                        {
                            sourceID = GetCurrentHdmiSourceID(realSourceType);
                        }, null, 5000);

                        if (bRunOk == false)
                        {
                            FSLogger.ErrorC("Timeout - Mbr.GetActivityIndex");
                            sourceID = null;
                        }
                    }

                    if (sourceID == null)
                    {
					    // Regenerates the ID from the source's activity index, then confirms it
					    // against the stored source info. An unknown ID is cleared and makes the
					    // method return false.
					    SourceMbrActivityIndex actIndex = MbrManager.GetActivityIndexBySource(realSourceType);
					    FSLogger.DebugC("Cannot find current sourceID ===> retry to get Current Activity Index : [%s1]", FSLogger.GetEnumName(actIndex));

					    // regenerate source id from activity index mbr
					    SourceInfo srcInfo = new SourceInfo();
					    srcInfo.SourceType = realSourceType;
					    srcInfo.MbrActivityIndex = actIndex;
					    sourceID = SourceManager.GetInstance().GenerateSourceID(srcInfo);

					    SourceInfo outSourceInfo;
					    SourceManager.GetInstance().GetSourceInfo(sourceID, out outSourceInfo);

					    if (outSourceInfo == null)
					    {
						    FSLogger.ErrorC("cannot find [%s1] ---> need to check MBR or non-existent source", sourceID);
						    sourceID = null;
						    bRet = false; // 2018-07-10 : Support wrong Source ID info( TVLoad - MainVideofocus -> Load some Apps -> nowtv on pc -> sourcegroup changed -> not current source )
					    }
                    }
                    break;

                case Common.SourceType.PLAYBACK:
                    FSLogger.DebugC("PLAYBACK ---> Set Focus on LiveTV");
                    // PLAYBACK is reported under the TV enum name.
                    sourceID = Common.SourceType.TV.ToString();
                    break;

                case Common.SourceType.HDMIPBP:
                    FSLogger.DebugC("HDMIPBP");
                    // HDMIPBP is reported under its own enum name.
                    sourceID = Common.SourceType.HDMIPBP.ToString();
                    break;

                default:
                    // Other source types keep the incoming ID unchanged and still return true.
                    FSLogger.ErrorC("unknwon source : [%s1|%s2]/[%s3]", currentSourceID, sourceID, FSLogger.GetEnumName(source));
                    break;
            }

            // The resolved value, possibly null, replaces the caller's ID through the ref
            // parameter.
            currentSourceID = sourceID;

            return bRet;
        }

        /// <summary>
        /// Send Current Source Event With Filtering 
        /// </summary>
        /// <param name="args">CurrentSourceEventArgs</param>
        private void SendCurrentSourceEvent(CurrentSourceEventArgs e)
        {
            // Repeats are dropped only when both the ID and the service type equal the last sent
            // pair. Two nulls also count as equal.
            if (e.sourceID == lastSentCurrentSourceID && e.sourceServiceType == lastSentCurrentSourceServiceType)
            {
                // Do NOT send same current source event
                FSLogger.ErrorC("Same Source : [%s1|%s2] ==> Do NOT send Event!!!", e.sourceID, e.sourceServiceType);
                return;
            }

            using (var cd = new CheckDeadlock("SendCurrentSourceEvent", "SendCurrentSourceEvent"))
            {
                // copy
                List<CurrentSourceEvent> handlerList = new List<CurrentSourceEvent>();
                // Live handlers are copied out under the lock and dead weak references are
                // skipped. Callbacks therefore run outside the lock, and subscribers can still be
                // garbage-collected.
                lock (lockForCurrentSourceEvent)
                {
                    foreach (var handlerRef in currentSourceEventHandler.ToList())
                    {
                        CurrentSourceEvent handler;
                        handlerRef.TryGetTarget(out handler);
                        if (handler != null)
                        {
                            handlerList.Add(handler);
                        }
                    }
                }

                foreach (CurrentSourceEvent handler in handlerList)
                {
                    // workaround
                    if (GetInstance().IsPowerOn() == false)
                    {
                        FSLogger.ErrorC("POWER OFF ==> DO NOT SEND Update Event!!!");
                        lastSentCurrentSourceID = null; // for next update
                        lastSentCurrentSourceServiceType = null;
                        return;
                    }

                    // Each handler and the event args are packed into the param array and posted
                    // at NORMAL priority. The callback unpacks them and calls the handler with
                    // context.userdata as sender.
                    FSEventManager.Send(
                    (FSEventManager.Object context) =>
                    {
                        var method = context.param[0] as CurrentSourceEvent;
                        if (method != null)
                        {
                            method(context.userdata, context.param[1] as CurrentSourceEventArgs);
                        }
                    },
                    new FSEventManager.Object(this, new object[2]{
                        handler,
                        e
                    }), FSEventManager.Priority.NORMAL);
                }

                // The last-sent pair is recorded only after the loop completes. An early power-off
                // return leaves it cleared instead.
                lastSentCurrentSourceID = e.sourceID;
                lastSentCurrentSourceServiceType = e.sourceServiceType;

                FSLogger.ErrorC("Last Sent Source : [%s1|%s2]", lastSentCurrentSourceID, lastSentCurrentSourceServiceType);
            }
        }

        #endregion Current Source Methods

        /// <summary>
        /// Readable anywhere in the assembly but settable only inside SourceManager.
        /// </summary>
        internal static bool IsCreated
        {
            get;
            private set;
        }
    }
}
