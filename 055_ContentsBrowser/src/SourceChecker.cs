/*
 * Tracks whether the TV's current input is the tuner source and exposes the result in IsTVSource.
 * The constructor subscribes to two vconf keys, the fullscreen app ID and the current source, and
 * forces an initial check. Every change notification goes through UpdateCurrentSource, which
 * starts at most one background check at a time and sets a retry flag if a check is already
 * running. The check reads the cached fullscreen app ID. For the TV viewer apps it parses the
 * current-source key and resolves a Source value from the UUID or from the TV service; no-source
 * apps leave the flag untouched, and any other app sets it false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ContentsBrowser.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace ContentsBrowser
{
    /// <summary>
    /// 현재 소스 타입을 체크
    /// </summary>
    public class SourceChecker : Singleton<SourceChecker>
    {
        /// <summary>
        /// CoBAHome에서 필드 선언 후 확인할 수 있음.
        /// </summary>
        public bool IsTVSource { get; private set; } = false;

        /// <summary>
        /// 풀스크린 AppID는 기본적으로 Vconf("memory/appfw/current_fullscreen_appid")를 조회하도록 구현되어 있음.
        /// </summary>
        private const string vconfFullScreenAppId = "memory/appfw/current_fullscreen_appid";
        /// <summary>
        /// vconf key holding the current source, either as a JSON object with source_type and uuid
        /// fields or as a plain source-type string.
        /// </summary>
        private const string vconfCurrentSource = "memory/eden/source/current_source";

        /// <summary>
        /// Fullscreen apps for which the current-source key is consulted to decide IsTVSource.
        /// </summary>
        private static readonly List<string> tvSourceAppList = new List<string>()
        {
            "org.tizen.tv-viewer", "org.tizen.epg", "org.tizen.schedule-manager"
        };
        /// <summary>
        /// Fullscreen apps whose appearance neither replaces the cached app ID in the callback nor
        /// changes IsTVSource.
        /// </summary>
        private static readonly List<string> noSourceAppList = new List<string>()
        {
            "com.quavilor.tv.csfs"
        };

        /// <summary>
        /// Guards running and retry, so that only one check runs and a request arriving mid-check
        /// is replayed once afterward.
        /// </summary>
        private object autolock = new object();
        private bool running = false;
        private bool retry = false;

        private SourceChecker()
        {
            // Registering before the initial read means a change arriving right after the read
            // still reaches the callback.
            Vconf.NotifyKeyChanged(vconfFullScreenAppId, OnVconfCallback, IntPtr.Zero);
            UpdateFullScreenAppID();
            Vconf.NotifyKeyChanged(vconfCurrentSource, OnVconfCallback, IntPtr.Zero);

            //시작시에는 강제로 업데이트.
            UpdateCurrentSource();
        }
        /// <summary>
        /// Marshals the native key node to get the key name and string value. A fullscreen change
        /// is ignored when it is empty, equals the cached ID or is a no-source app; otherwise it
        /// updates the cache and starts a check. A current-source change always starts a check.
        /// </summary>
        public void OnVconfCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var keyname = Marshal.PtrToStringAnsi(keyNode.keyname);
            var strValue = Marshal.PtrToStringAnsi(keyNode.strValue);
            FSLogger.InfoC($"[CBHome] [3.23.05121][{keyname}::{strValue}]");
            switch (keyname)
            {
                case vconfFullScreenAppId:
                    if (!string.IsNullOrEmpty(strValue) && strValue != fullscreenAppID && !noSourceAppList.Contains(strValue))
                    {
                        UpdateFullScreenAppID(strValue);
                        UpdateCurrentSource();
                    }
                    break;
                case vconfCurrentSource:
                    // fullscreen 이 offscreen상태에서도 현재 소스를 업데이트.
                    UpdateCurrentSource();
                    break;
            }
        }
        /// <summary>
        /// Shared by every instance through the static fields; the callback writes the cache and
        /// the check thread reads it.
        /// </summary>
        private static object lockForFullscreenAppID = new object();
        private static string fullscreenAppID = "";

        /// <summary>
        /// A non-empty argument overwrites the cache. With no argument, vconf is read only while
        /// the cache is empty, so later calls from the check thread keep the value the callback
        /// last pushed.
        /// </summary>
        private void UpdateFullScreenAppID(string changedValue = "")
        {
            lock (lockForFullscreenAppID)
            {
                if (!string.IsNullOrEmpty(changedValue))
                {
                    FSLogger.InfoC($"[CBHome] [3.23.05121] Update fullscreenAppID [{fullscreenAppID}->{changedValue}]");
                    fullscreenAppID = changedValue;
                }
                else
                {
                    if (string.IsNullOrEmpty(fullscreenAppID))
                    {
                        fullscreenAppID = Vconf.GetString(vconfFullScreenAppId);
                        FSLogger.InfoC($"[CBHome] [3.23.05121] Set fullscreenAppID [{fullscreenAppID}]");
                    }
                }
                FSLogger.InfoC($"[CBHome] [3.23.05121] fullscreenAppID[{fullscreenAppID}]");
            }
        }

        /// <summary>
        /// Marks running under the lock and queues CurrentSourceCheckThread on a parallel thread.
        /// If a check is already running it only sets retry, so a burst of notifications collapses
        /// into at most one further check.
        /// </summary>
        private void UpdateCurrentSource()
        {
            lock (autolock)
            {
                FSLogger.InfoC($"[CBHome] [3.23.05121]UpdateCurrentSource:: running[{(running ? "TRUE" : "FALSE")}] retry[{(retry ? "TRUE" : "FALSE")}]");
                if (running)
                {
                    retry = true;
                    return;
                }
                running = true;
            }
            FSParallelThread.Task((o) =>
            {
                CurrentSourceCheckThread();
                return null;
            }, null, false, 5000);
        }
        private void CurrentSourceCheckThread()
        {
            FSLogger.InfoC($"[CBHome]");
            try
            {
                UpdateFullScreenAppID();
                // Copied to a local so both list lookups below compare against one value.
                string currentFullscreenAppID = fullscreenAppID;

                if (tvSourceAppList.Any(id => id == currentFullscreenAppID))
                {
                    //TVSourcelist의 Vconf Value를 조회하여 타입을 확인하고
                    //UUID가 Valid한 경우 TVS에 SourceType을 조회한다.
                    ParseCurrentSourceVconf(out string sourceType, out string uuid);
                    // Only the upper-cased "TV-SERVICE" type can give true; any other type, or a
                    // null type from JSON without source_type, sets false.
                    if (sourceType == "TV-SERVICE")
                    {
                        Source source;
                        if (GetSourceTypeFromUUID(uuid, out source)
                           && (source == Source.TV))
                        {
                            FSLogger.InfoC($"[CBHome] IsTVSource true");
                            IsTVSource = true;
                        }
                        else
                        {
                            FSLogger.InfoC($"[CBHome] IsTVSource false");
                            IsTVSource = false;
                        }
                    }
                    else
                    {
                        FSLogger.InfoC($"[CBHome] IsTVSource false");
                        IsTVSource = false;
                    }
                }
                else if (noSourceAppList.Any(id => id == currentFullscreenAppID))
                {
                    //No-Source(CSFS) 앱 실행시 Vconf에 입력을 하지 않음.
                    //no-Source 앱 중엔 origin=TV인 소스로 캡처 기능을 이용하는 앱이 있음.
                    //origin=TV인 Data Broadcasting 앱이 OTV 기능을 실행 했을 때 CBHome엔 그대로 OTV 노드가 남아있고 ImageCapture는 다른 앱에서 수행하고 있으므로 업데이트를 하지 않는다.
                    FSLogger.InfoC($"[CBHome] don't update source");
                }
                else
                {
                    FSLogger.InfoC($"[CBHome] IsTVSource false");
                    IsTVSource = false;
                }
                // The finally block still runs after this return, clearing running and replaying
                // any pending request.
                return;
            }
            catch (Exception E)
            {
                FSLogger.ErrorC($"[CBHome] exception occurs: {E.Message}");
            }
            finally
            {
                // Reads and clears retry in the same lock that clears running. A notification
                // arriving at this moment either sees running set and records a retry, or sees it
                // cleared and starts its own check.
                var gotcha = false;
                lock (autolock)
                {
                    gotcha = retry;
                    retry = false;
                    running = false;
                }
                if (gotcha) UpdateCurrentSource();
            }
        }
        /// <summary>
        /// A value starting with "{" is parsed as JSON for an upper-cased source_type and a uuid,
        /// and both stay null if parsing yields null. Any other value is taken whole as the
        /// upper-cased type, with uuid left null.
        /// </summary>
        private void ParseCurrentSourceVconf(out string source_type, out string uuid)
        {
            string currentSource = Vconf.GetString(vconfCurrentSource);
            source_type = null;
            uuid = null;
            if (currentSource.StartsWith("{"))
            {
                SafeJsonElement json = JsonMapper.ToObject(currentSource);
                if (json == null)
                {
                    FSLogger.ErrorC($"[CBHome] currentSource is null");
                    return;
                }
                source_type = json["source_type"]?.ToString().ToUpperInvariant();
                uuid = json["uuid"]?.ToString();
            }
            else
            {
                source_type = currentSource.ToUpperInvariant();
            }
            FSLogger.InfoC($"[CBHome] [3.23.05121] Current source:{source_type}|{uuid}");
        }

        /// <summary>
        /// With no uuid, asks the main source control of the TV service for the current source
        /// under a timeout. Otherwise it strips the "SOURCE_TYPE_" prefix and parses the rest
        /// case-insensitively as a Source name, so "SOURCE_TYPE_TV" becomes Source.TV.
        /// </summary>
        private bool GetSourceTypeFromUUID(string uuid, out Source sourceType)
        {
            // (Source)(-1) is the not-found sentinel; a failed call, failed parse or exception
            // leaves it in place and the method returns false.
            sourceType = (Source)(-1);
            try
            {
                if (string.IsNullOrEmpty(uuid))
                {
                    Source source = (Source)(-1);
                    int result = 0;
                    FSTimeoutCall.Run<object>((o) =>
                    {
                        using (ISourceControl interfaceSourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.TV, 0 /* MAIN */))
                        {
                            if (interfaceSourceControl != null)
                            {
                                // When the control is null, result keeps its initial value and
                                // source stays at the sentinel.
                                result = interfaceSourceControl.GetCurrentSourceInfo(ref source);
                            }
                        }
                    }, null, 5000);
                    if (result != (int)Error.None)
                    {
                        FSLogger.ErrorC($"[CBHome] [3.23.05121]Cannot get current source type from GetCurrentSourceInfo!!! result : {result}");
                        return false;
                    }
                    sourceType = source;
                    FSLogger.InfoC($"[CBHome] [3.23.05121]SourceType from TVS: {sourceType.ToString()}");
                }
                else
                {
                    // uuid string에 있는 source_type 은 upper string 이며 "SOURCE_TYPE_" string이 prefix로 더 붙어있어서 제거한 value가
                    // sourceType으로 사용
                    string uuidSourceType = uuid.Replace("SOURCE_TYPE_", "");
                    sourceType = (Source)Enum.Parse(typeof(Source), uuidSourceType, true);
                    FSLogger.InfoC($"[CBHome] [3.23.05121]SourceType from UUID:  {sourceType.ToString()}");
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"[CBHome] exception occurs: {e.Message}");
            }
            // True only when a resolved value replaced the sentinel.
            return sourceType != (Source)(-1);
        }
    }
}
