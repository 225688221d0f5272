/*
 * Resolves which input source the TV is currently showing into a source ID and a system source
 * type string. GetCurrentSourceInfoInternal first asks for the current service type under a
 * timeout. For each service type it then looks for a matching entry in previousSourceInfoList, or
 * makes a new ID with GenerateSourceID; TV-service sources go through
 * GetCurrentSourceIDFromTVService. Each read of previousSourceInfoList happens under
 * sourceInfoLock. The method also keeps previousSourceID and previousSourceType as a fallback
 * after timeouts, and calls _TryToUpdateCurrentSource when the service type changes.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.TV.System.Mbr;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager
    {
        public delegate void CurrentSourceEvent(object sender, CurrentSourceEventArgs e);

        public delegate void SourceListChangedEvent(object sender, SourceListChangedEventArgs e);

        private enum CurrentSourceEventType
        {
            Init = 0,
            Vconf = 1,
            User = 2,
            SourceList = 3,
            Update = 4,
        }

        /// <summary>
        /// Member names carry their unit: Delay1SecInMsec is in milliseconds, while the other
        /// values are counts of seconds.
        /// </summary>
        private enum Delay
        {
            Delay1SecInMsec = 1000,
            Delay60Sec = 60,
            Delay5Sec = 5,
            Delay120Sec = 120,
            Delay90Sec = 90,
        }

        /// <summary>
        /// Source is an alias of Phase2 (both equal 2), so a value set through either name compares
        /// equal to the other.
        /// </summary>
        private enum ReadyForUse
        {
            Init = 0,
            Phase1 = 1,
            Phase2 = 2,
            Done = 3,
            Source = Phase2,
        }

        private enum SourceChangeEventType
        {
            Cache = 0,
            SourceList = 1,
            USBTest = 2,
        }

        /// <summary>
        /// Fills sourceID and systemSourceType for the source described by key_value. After a
        /// TV-service timeout, both fall back to previousSourceID and previousSourceType. Any
        /// exception inside the lookup is logged and the method returns false, with the outputs
        /// holding whatever had been assigned before the throw.
        /// </summary>
        private bool GetCurrentSourceInfoInternal(string key_value, out string sourceID, out string systemSourceType)
        {
            DebugC($"key_value : {key_value}");

            using (new CheckTime("GetCurrentSourceIDAsync"))
            {
                // The out parameters are set up front, which the early timeout return needs, and
                // they stay null if an exception happens before any branch assigns them.
                sourceID = null;
                systemSourceType = null;

                var bRet = false;

                var bNoSources = false;
                // Emptiness is sampled once under the lock, and later branches use this snapshot
                // to skip their searches. Each search takes the lock again because the list is
                // only read under it.
                lock (sourceInfoLock)
                {
                    bNoSources = (previousSourceInfoList.Count == 0);
                }
                
                if (bNoSources)
                {
                    DebugC("no list");
                }

                try
                {
                    SourceServiceType sourceServiceType = Manager.SourceServiceType.Unknown;
                    JObject obj = null;
                    // The result of this timeout call is not checked. If it does not finish in
                    // time, sourceServiceType and obj can still be Unknown and null when the
                    // switch runs, which then takes the default case.
                    FSTimeoutCall.Run<object>((o) =>
                    {
                        GetCurrentServiceTypeInfo(key_value, out sourceServiceType, out obj);
                    }, null, 5000);

                    switch (sourceServiceType)
                    {
                        case Manager.SourceServiceType.TvService:
                        {
                            Source source = Source.None;
                            int result = 0;

                            // Until sourceUpdateReady is set, only 1000 ms is allowed instead of
                            // 5000 ms, so an early call falls back to the cached values sooner.
                            int timeout = sourceUpdateReady ? 5000 : 1000;

                            var bGetSourceType = FSTimeoutCall.Run<object>((o) =>
                            {
                                using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.DEFAULT, 0))
                                {
                                    result = control.GetCurrentSourceInfo(ref source);
                                }
                            }
                            , null, timeout);

                            // On timeout the cached ID and type are returned at once, so
                            // previousSourceType is not updated and _TryToUpdateCurrentSource is
                            // not called.
                            if (!bGetSourceType)
                            {
                                sourceID = previousSourceID;
                                systemSourceType = SourceServiceType[previousSourceType];
                                ErrorC($"TIMEOUT -> use previous value:[{sourceID}|{systemSourceType}]");
                                bRet = false;
                                return bRet;
                            }

                            // Only a result of 1 is treated as success. Any other value leaves
                            // sourceID null, which keeps previousSourceID as it was.
                            if (result != 1)
                            {
                                ErrorC($"Cannot get current source type from GetCurrentSourceInfo!!! result : {result}");
                                bRet = false;
                            }
                            else
                            {
                                bRet = GetCurrentSourceIDFromTVService(ref sourceID, source, bNoSources);
                            }
                            break;
                        }
                        case Manager.SourceServiceType.VcService:
                        {
                            // VcService is always reported as the TV source name, without
                            // searching the list or generating an ID.
                            sourceID = Common.SourceType.TV.ToString();
                            break;
                        }
                        case Manager.SourceServiceType.Rvu:
                        {
                            // The match key is the url field, then "uiid:", then the uiid field;
                            // for url "A" and uiid "7" the key is "Auiid:7".
                            var sourceType = Common.SourceType.RVU;
                            var uuid = (obj["uuid"]).ToString();
                            var url = (obj["url"]).ToString() + "uiid:";
                            var id = (obj["uiid"]).ToString();
                            var RvuUUID = url + id;

                            // The search is skipped when the snapshot was empty. When nothing
                            // matches, FirstOrDefault returns a default pair whose Key is null,
                            // which leads to ID generation below.
                            if (!bNoSources)
                            {
                                lock (sourceInfoLock)
                                {
                                    var kvp = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == sourceType)
                                        .Where(kvp => kvp.Value.UniqueKey == RvuUUID)
                                        .FirstOrDefault();

                                    sourceID = kvp.Key;
                                }
                            }
                            
                            if (sourceID == null)
                            {
                                // A new SourceInfo holding only the type and key is used to derive
                                // the ID; it is not added to previousSourceInfoList here.
                                var sInfo = new SourceInfo
                                {
                                    SourceType = sourceType,
                                    UniqueKey = RvuUUID
                                };

                                sourceID = GenerateSourceID(sInfo);
                            }
                            break;
                        }
                        case Manager.SourceServiceType.Dlna:
                        case Manager.SourceServiceType.Widi:
                        {
                            // The SourceType member is found by upper-casing the service type
                            // name, so Dlna becomes DLNA and Widi becomes WIDI. Enum.Parse throws
                            // if there is no such member, and the outer catch turns that into a
                            // false return.
                            var sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceServiceType.ToString().ToUpperInvariant());
                            var uuid = (obj["uuid"]).ToString();

                            if (!bNoSources)
                            {
                                lock (sourceInfoLock)
                                {
                                    var kvp = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == sourceType)
                                        .Where(kvp => kvp.Value.UniqueKey == uuid)
                                        .FirstOrDefault();

                                    sourceID = kvp.Key;
                                }
                            }
                            
                            if (sourceID == null)
                            {
                                var sInfo = new SourceInfo
                                {
                                    SourceType = sourceType,
                                    UniqueKey = uuid
                                };

                                sourceID = GenerateSourceID(sInfo);
                            }
                            break;
                        }
						
                        case Manager.SourceServiceType.Ptp:
                        {
                            var sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceServiceType.ToString().ToUpperInvariant());
                            // PTP sources are keyed by the address_number field instead of uuid;
                            // otherwise the lookup and generation steps are the same as for DLNA
                            // and WiDi.
                            var uuid = (obj["address_number"]).ToString();

                            if (!bNoSources)
                            {
                                lock (sourceInfoLock)
                                {
                                    var kvp = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == sourceType)
                                        .Where(kvp => kvp.Value.UniqueKey == uuid)
                                        .FirstOrDefault();

                                    sourceID = kvp.Key;
                                }
                            }
                            
                            if (sourceID == null)
                            {
                                var sInfo = new SourceInfo
                                {
                                    SourceType = sourceType,
                                    UniqueKey = uuid
                                };

                                sourceID = GenerateSourceID(sInfo);
                            }
                            break;
                        }

                        case Manager.SourceServiceType.Usb:
                        {
                            // Existing USB entries are matched on UsbDevicePath, while a newly
                            // generated entry stores the mount path in UniqueKey.
                            var mountPath = (obj["mount_path"]).ToString();
                            
                            if (!bNoSources)
                            {
                                lock (sourceInfoLock)
                                {
                                    var kvp = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == Common.SourceType.USB)
                                        .Where(kvp => kvp.Value.UsbDevicePath == mountPath)
                                        .FirstOrDefault();

                                    sourceID = kvp.Key;
                                }
                            }
                            
                            if (sourceID == null)
                            {
                                var sInfo = new SourceInfo
                                {
                                    SourceType = Common.SourceType.USB,
                                    UniqueKey = mountPath
                                };

                                sourceID = GenerateSourceID(sInfo);
                            }
                            break;
                        }

                        case Manager.SourceServiceType.AppSource:
                        {
                            // An empty but non-null ID is returned, so it still replaces
                            // previousSourceID below.
                            sourceID = "";
                            break;
                        }
                        case Manager.SourceServiceType.RemoteWorkspace:
                        {
                            sourceID = "";
                            break;
                        }
                        case Manager.SourceServiceType.UsbCam:
                        {
                            // USB camera entries are matched by type and uuid, in the same way as
                            // the DLNA and WiDi branch.
                            var sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceServiceType.ToString().ToUpperInvariant());
                            var uuid = (obj["uuid"]).ToString();

                            if (!bNoSources)
                            {
                                lock (sourceInfoLock)
                                {
                                    var kvp = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == sourceType)
                                        .Where(kvp => kvp.Value.UniqueKey == uuid)
                                        .FirstOrDefault();

                                    sourceID = kvp.Key;
                                }
                            }
                            
                            if (sourceID == null)
                            {
                                var sInfo = new SourceInfo
                                {
                                    SourceType = sourceType,
                                    UniqueKey = uuid
                                };

                                sourceID = GenerateSourceID(sInfo);
                            }
                            break;
                        }

                        default:
                        {
                            // Any other service type, including Unknown, leaves sourceID null, so
                            // previousSourceID is kept, but systemSourceType is still looked up
                            // below.
                            DebugC("unknwon source!!!");
                            bRet = false;
                            break;
                        }
                    }

                    // This lookup in the SourceServiceType map runs for every branch that reaches
                    // it, including default.
                    systemSourceType = SourceServiceType[sourceServiceType];

                    // A null ID never overwrites the cached one, so the next timeout can still
                    // fall back to the last resolved source.
                    if (sourceID != null)
                    {
                        previousSourceID = sourceID;
                    }

                    // Only a change of service type triggers _TryToUpdateCurrentSource; a new
                    // sourceID under the same service type does not.
                    if (sourceServiceType != previousSourceType)
                    {
                        DebugC($"Source Type changed - Prev[{previousSourceType.GetEnumName()}] Cur[{sourceServiceType.GetEnumName()}]");

                        previousSourceType = sourceServiceType;
                        _TryToUpdateCurrentSource();
                    }

                    InfoC($"Current SourceID is : {sourceID}");
                }
                catch (Exception e)
                {
                    // This also catches failures from a null obj or a missing JSON field, because
                    // indexing a null JObject, or calling ToString on the null returned for an
                    // absent key, throws.
                    FSLogger.Exception(e);
                    bRet = false;
                }

                return bRet;
            }
        }

        /// <summary>
        /// Maps the TV-service Source to a SourceType and resolves its ID. Returns false only when
        /// the Source has no mapping; otherwise it returns true, even if sourceID is still null.
        /// </summary>
        private bool GetCurrentSourceIDFromTVService(ref string sourceID, Source realSource, bool bNoSources)
        {
            sourceID = null;

            string mediaUid;

            SourceType realSourceType;
            if (!SourceTypeMapTvService.TryGetValue(realSource, out realSourceType))
                return false;

            switch (realSource)
            {
                // Taken only when the list was non-empty at the earlier check. It matches on the Mbr
                // activity index and never generates an ID, so sourceID may stay null.
                case Source.AirTvService when !bNoSources:
                case Source.AirCableTvService when !bNoSources:
                {
                    // The current Mbr activity index narrows the match to the entry recorded with
                    // that index, instead of taking the first entry of the type.
                    SourceMbrActivityIndex currentActivityIndex = (SourceMbrActivityIndex)Mbr.GetActivityIndex();
                    DebugC($"Current Activity Index : [{currentActivityIndex.GetEnumName()}]");

                    lock (sourceInfoLock)
                    {
                        var kvp = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == realSourceType)
                        .Where(kvp => kvp.Value.MbrActivityIndex == currentActivityIndex)
                        .FirstOrDefault();

                        sourceID = kvp.Key;
                    }
                    
                    break;
                }
                default:
                {
                    // This branch also handles air and cable air sources when the list was empty.
                    // It takes the first entry of the mapped type in enumeration order, and if
                    // there is none it generates an ID from the type alone, with no unique key.
                    lock (sourceInfoLock)
                    {
                        var kvp = previousSourceInfoList.Where(kvp => kvp.Value.SourceType == realSourceType)
                        .FirstOrDefault();
                        sourceID = kvp.Key;
                    }
                    

                    if (sourceID == null)
                    {
                        var sInfo = new SourceInfo
                        {
                            SourceType = realSourceType
                        };

                        sourceID = GenerateSourceID(sInfo);
                    }
                    break;
                }
            }

            return true;
        }
    }
}
