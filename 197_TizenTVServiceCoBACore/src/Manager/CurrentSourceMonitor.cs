/*
 * Tracks whether one configured source, such as the TV tuner, an HDMI input or a USB device, is
 * the one currently on screen, and tells a listener whenever that answer changes. The constructor
 * registers vconf key callbacks and a vdb refresh key. Each callback funnels into
 * UpdateCurrentSource, which runs at most one background check at a time and queues one rerun. A
 * check first matches the fullscreen app ID against the interest app IDs. When the source type
 * needs it, it then parses the current_source key and compares type, UID and MBR activity index,
 * records the status in CurrentSourceInfo, and posts an event if the result changed.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Linq;

using Tizen.TV.Broadcast.TVService;
using TVSTypes = Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// current source monitor
    /// </summary>
    internal sealed class CurrentSourceMonitor : CurrentSourceInfo, IDisposable, IChangeValue
    {
        /// <summary>
        /// vconf keys to check current source monitor
        /// </summary>
        private const string VCONF_VS_TOP_APP_ID = "memory/visualcontroller/vs_top_app_id";
        /// <summary>
        /// Read in IsVirtualControllerConfict; the value "conflict" makes the monitor use the appfw
        /// fullscreen key instead of the visual controller key.
        /// </summary>
        private const string VCONF_VS_RUNNING_STATE = "memory/visualcontroller/running_state";
        private const string VCONF_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        private const string VCONF_LAST_SERVICE = "memory/volt/last_service";
        private const string VCONF_CURRENT_SOURCE = "memory/eden/source/current_source";
        /// <summary>
        /// An integer key, unlike the others; OnVconfCallback reads its intValue instead of
        /// strValue.
        /// </summary>
        private const string VCONF_CURRENT_MBR_ACTIVITY_INDEX = "db/mbr/activityindex";

        /// <summary>
        /// custom command
        /// </summary>
        private const string REQUEST_TO_REFRESH = "refresh";

        private const int TIME_1SEC_TO_MSEC = 1000;

        /// <summary> Timeout [msec] </summary>
        private const int TIMEOUT_MSEC = 5000;

        /// <summary> vdb key to request a refresh </summary>
        private const string VDB_CUSTOM_REFRESH = "refresh_CurrentSourceMonitor";

        /// <summary> mbr activity index when it is not supported </summary>
        private const int ACTIVITY_INDEX_NOT_SUPPORTED = -2;

        /// <summary>
        /// current fullscreen appid
        /// </summary>
        private static object lockForFullscreenAppID = new object();
        /// <summary>
        /// Static, so every monitor in the process shares one cached fullscreen app ID, guarded by
        /// the static lock above. Empty means not read yet, and the next UpdateFullScreenAppID
        /// without an argument reads it from config.
        /// </summary>
        private static string fullscreenAppID = "";

        /// <summary>
        /// current source monitor black list
        /// </summary>
        private static readonly List<string> currentSourceMonitorBlackList = new List<string>()
        {
            // DO NOT handle csfs Application, this application affect chanel change transition before channel load completed
            "com.quavilor.tv.csfs",
        };

        /// <summary>
        /// running is true while a background check is in progress; retry records that more
        /// triggers came during that check, so exactly one more check follows however many arrived.
        /// Both are read and written only under autolock.
        /// </summary>
        private bool running = false, retry = false;
        private object autolock = new object();
        /// <summary>
        /// Built from the sourceID by SetInterestInformation and mutated in place by
        /// UpdateInterestSourceID, so the same instance must stay registered in CurrentSourceInfo
        /// under its current SourceID.
        /// </summary>
        private Source interestSource = null;
        /// <summary>
        /// Fullscreen app IDs that mark this source as possibly current; replaced wholesale by
        /// SetInterestInformation, not copied.
        /// </summary>
        private List<string> interestAppIDs = new List<string>();
        /// <summary>
        /// Optional extra app IDs; a match here always forces the current_source check, unlike a
        /// match in interestAppIDs, which may settle the result by itself.
        /// </summary>
        private List<string> additionalAppIDs = null;

        /// <summary>
        /// Serializes listener calls from the event thread against Dispose clearing the listener,
        /// so no callback runs after Dispose has taken the lock.
        /// </summary>
        private object lockForCurrentSource = new object();

        /// <summary>
        /// listeners for changes
        /// </summary>
        private ICurrentSource listener = null;

        /// <summary>
        /// caller of currentSourceMonitor
        /// </summary>
        private string caller = null;
        /// <summary>
        /// Holds only the last path segment of the caller's source file, used to tag log lines.
        /// </summary>
        public string Caller
        {
            get
            {
                return caller;
            }
            private set
            {
                // A null or empty value leaves the previous caller unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    // Splits on both separators so Windows and Unix paths work: "C:\src\Foo.cs"
                    // and "/src/Foo.cs" both give "Foo.cs".
                    caller = value.Split('\\', '/').Last();
                }
            }
        }

        /// <summary>
        /// Result of the last completed check; Process compares against it to decide whether the
        /// listener must be told.
        /// </summary>
        public bool IsCurrent { get; private set; } = false;

        /// <summary>
        /// is VC service
        /// </summary>
        private bool isVCService = false;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="sourceID"></param>
        /// <param name="appIDs"></param>
        /// <param name="listener"></param>
        public CurrentSourceMonitor(string sourceID, List<string> appIDs, ICurrentSource listener, [CallerFilePath] string filepath = null)
        {
            // To log "{source}|{caller}", declare caller string before SetInterestInformation
            Caller = filepath;
            // A null listener is logged but not rejected; construction continues and change events
            // are then dropped by the null-conditional call.
            if (listener == null)
            {
                FSLogger.Exception(new Exception(string.Format("[{0}] listener cannot be NULL (from:{1}|{2})", interestSource?.Type, Caller, sourceID)));
            }
            // The listener is stored before any vconf callback is registered, so the first change
            // event can already reach it.
            this.listener = listener;

            // Must run before CurrentSourceInfo.Add and every callback registration, since all of
            // them dereference interestSource.
            SetInterestInformation(sourceID, appIDs);

            // Update the current source
            CurrentSourceInfo.Add(interestSource.SourceID);


            // monitor current source change
            Vconf.NotifyKeyChanged(VCONF_FULLSCREEN_APPID, OnVconfCallback, IntPtr.Zero);
            // The visual controller key is watched only on hardware that supports it; Dispose
            // applies the same condition when unregistering.
            if (FSSystemProperty.IsVisualControllerSupport)
            {
                Vconf.NotifyKeyChanged(VCONF_VS_TOP_APP_ID, OnVconfCallback, IntPtr.Zero);
            }
            // Primes the shared fullscreen app ID from config if no monitor has cached it yet,
            // before the remaining keys can trigger a check.
            UpdateFullScreenAppID();
            Vconf.NotifyKeyChanged(VCONF_LAST_SERVICE, OnVconfCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged(VCONF_CURRENT_SOURCE, OnVconfCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged(VCONF_CURRENT_MBR_ACTIVITY_INDEX, OnVconfCallback, IntPtr.Zero);
            // Lets another component request a re-check through the vdb key, handled in
            // OnChangeValue(string, object).
            Vdb.GetInstance().RegisterListener(VDB_CUSTOM_REFRESH, this);
        }

        /// <summary>
        /// Empty finalizer; callbacks and the CurrentSourceInfo entry are released only by Dispose.
        /// </summary>
        ~CurrentSourceMonitor()
        {
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            // Dispose must be called exactly once after successful construction; it relies on
            // interestSource being set.
            FSLogger.DebugC("[%s1]", interestSource.SourceID);

            // Cancel registed key monitor for current source
            Vdb.GetInstance().UnregisterListener(VDB_CUSTOM_REFRESH, this);
            // Unregisters the same key set the constructor registered, using the same delegate and
            // the same visual controller condition.
            Vconf.IgnoreKeyChanged(VCONF_FULLSCREEN_APPID, OnVconfCallback);
            if (FSSystemProperty.IsVisualControllerSupport)
            {
                Vconf.IgnoreKeyChanged(VCONF_VS_TOP_APP_ID, OnVconfCallback);
            }
            Vconf.IgnoreKeyChanged(VCONF_LAST_SERVICE, OnVconfCallback);
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_SOURCE, OnVconfCallback);
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_MBR_ACTIVITY_INDEX, OnVconfCallback);

            // Taking the lock waits for any listener call already running on the event thread;
            // later queued events see null and do nothing.
            lock (lockForCurrentSource)
            {
                listener = null;
            }

            // Update interest source
            CurrentSourceInfo.Remove(interestSource.SourceID);
        }

        /// <summary>
        /// vconf changed callback
        /// </summary>
        /// <param name="node">vconf key node</param>
        /// <param name="userData">user data</param>
        public void OnVconfCallback(IntPtr node, IntPtr userData)
        {
            // Runs on the vconf notification thread; every exception is logged and swallowed so
            // the callback never propagates an error back.
            try
            {
                // Convert IntPtr into vconfnode
                VconfKeyNode vconfnode = Marshal.PtrToStructure<VconfKeyNode>(node);

                // The node is a native vconf key node; its key name and string value are ANSI C
                // strings.
                string key = Marshal.PtrToStringAnsi(vconfnode.keyname);
                // Only the MBR activity index is an integer key; for every other key the string
                // value is read.
                string curr = key == VCONF_CURRENT_MBR_ACTIVITY_INDEX ?
                    vconfnode.intValue.ToString() : Marshal.PtrToStringAnsi(vconfnode.strValue);
                FSLogger.DebugC("[%s1] Changed: %s2|%s3", interestSource.Type, key, curr);

                switch (key)
                {
                    // A change in service, source or MBR index can change the answer without any
                    // app change, so the cached fullscreen app ID is left alone and a check is
                    // queued.
                    case VCONF_LAST_SERVICE:
                    case VCONF_CURRENT_SOURCE:
                    case VCONF_CURRENT_MBR_ACTIVITY_INDEX:
                        UpdateCurrentSource();
                        break;
                    // Both fullscreen keys are watched, but only one is authoritative at a time,
                    // depending on visual controller support and its running state.
                    case VCONF_VS_TOP_APP_ID:
                    case VCONF_FULLSCREEN_APPID:
                        var expectedkey = GetFullScreenVconf();
                        // Changes from the key not currently selected are ignored, so the two keys
                        // cannot overwrite each other's value in the shared cache.
                        if (key != expectedkey)
                        {
                            FSLogger.DebugC("%s1 is not valid fullscreen key", key);
                            return;
                        }
                        // Empty values and blacklisted app IDs are dropped without a check, so the
                        // cache keeps the previous app and the current source status stays as it
                        // was.
                        if (!string.IsNullOrEmpty(curr) && !currentSourceMonitorBlackList.Contains(curr))
                        {
                            // The shared cache is updated before the check is queued, so the check
                            // sees the new app ID.
                            UpdateFullScreenAppID(curr);
                            UpdateCurrentSource();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        /// <summary>
        /// set interest informations
        /// </summary>
        /// <param name="sourceID"></param>
        /// <param name="appIDs"></param>
        public void SetInterestInformation(string sourceID, List<string> appIDs)
        {
            // Requires a non-empty sourceID and at least one app ID; otherwise it logs and returns
            // without touching the existing interest source or app list.
            if (!(!string.IsNullOrEmpty(sourceID) && appIDs != null && appIDs.Count > 0))
            {
                FSLogger.Exception(new Exception("Invalid type or appIDs!!!"));
                return;
            }

            // Logs the source and each app ID for diagnostics before storing them.
            FSLogger.DebugC("[%s1] Interest Source", sourceID);
            foreach (var appID in appIDs)
            {
                FSLogger.DebugC("[%s1]  APP ID: %s2", sourceID, appID);
            }

            // Parses the sourceID into type and UID; see Source.UpdateSourceID.
            interestSource = new Source(sourceID);
            // Stores the caller's list reference directly; later changes to that list are visible
            // to the checks.
            interestAppIDs = appIDs;
        }

        /// <summary>
        /// Renames the interest source in place and moves its CurrentSourceInfo registration from
        /// the old ID to the new one. It does nothing on an empty ID or before an interest source
        /// exists.
        /// </summary>
        public void UpdateInterestSourceID(string sourceID)
        {
            // Remove must use the old ID before UpdateSourceID overwrites it, and Add the new one
            // afterwards, or the registration would be lost or duplicated.
            if (!string.IsNullOrEmpty(sourceID) && interestSource != null)
            {
                FSLogger.InfoC("Update InterestSourceID - Old : [%s1] -> New : [%s2]", interestSource.SourceID, sourceID);
                // Update
                CurrentSourceInfo.Remove(interestSource.SourceID);
                interestSource.UpdateSourceID(sourceID);
                CurrentSourceInfo.Add(interestSource.SourceID);
            }
        }

        /// <summary>
        /// additional app id list
        /// </summary>
        /// <param name="appIDs"></param>
        public void SetAdditionalAppIDs(List<string> appIDs)
        {
            // Null or empty input is logged and ignored, keeping any earlier additional list.
            if (appIDs == null || appIDs.Count <= 0)
            {
                FSLogger.Exception(new Exception("[" + interestSource.SourceID + "] Wrong Addition appIDs!!!"));
                return;
            }
            // Logs the source and each additional app ID for diagnostics before storing them.
            FSLogger.DebugC("[%s1] Interest Source", interestSource.SourceID);
            foreach (var appID in appIDs)
            {
                FSLogger.DebugC("[%s1]  Addition APP ID: %s2", interestSource.SourceID, appID);
            }

            // Replaces, not merges, any earlier additional app IDs.
            additionalAppIDs = appIDs;
        }

        /// <summary>
        /// Queues a check through the same single-runner path as the vconf callbacks.
        /// </summary>
        public void Refresh()
        {
            UpdateCurrentSource();
        }

        /// <summary>
        /// Chooses which vconf key holds the fullscreen app ID: the visual controller key when
        /// supported and not in conflict, otherwise the appfw key.
        /// </summary>
        private string GetFullScreenVconf()
        {
            if (FSSystemProperty.IsVisualControllerSupport && !IsVirtualControllerConfict())
            {
                return VCONF_VS_TOP_APP_ID;
            }
            else
            {
                return VCONF_FULLSCREEN_APPID;
            }
        }

        /// <summary>
        /// Reads the visual controller running state on every call, so the key choice follows that
        /// state as it changes.
        /// </summary>
        private bool IsVirtualControllerConfict()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_VS_RUNNING_STATE, out string confValue);
            FSLogger.InfoC("%s1 : %s2", VCONF_VS_RUNNING_STATE, confValue);
            // Any value other than exactly "conflict", including empty, counts as no conflict.
            return (confValue == "conflict");
        }

        /// <summary>
        /// update full screen app id
        /// </summary>
        /// <param name="changedValue">changedValue</param>
        private void UpdateFullScreenAppID(string changedValue = "")
        {
            // Guards the static cache shared by all monitors.
            lock (lockForFullscreenAppID)
            {
                // A pushed value from a callback always wins over the cache.
                if (!string.IsNullOrEmpty(changedValue))
                {
                    FSLogger.DebugC("Update fullscreenAppID [%s1->%s2]", fullscreenAppID, changedValue);
                    fullscreenAppID = changedValue;
                }
                else if (string.IsNullOrEmpty(fullscreenAppID))
                {
                    // Reads from config only when called without a value and the cache is still
                    // empty; after that, the cache changes only through callbacks.
                    var fullscreenkey = GetFullScreenVconf();
                    FSConfigAdapter.GetInstance().GetConfigStr(fullscreenkey, out string confValue);
                    fullscreenAppID = confValue;
                    // Set fullscreenAppID
                    FSLogger.DebugC("Set fullscreenAppID [%s1|%s2]", fullscreenAppID, fullscreenkey);
                }
                // Logs the cached value whichever branch ran.
                FSLogger.DebugC("fullscreenAppID[%s1]", fullscreenAppID);
            }
        }

        /// <summary>
        /// update the current source when apps change
        /// </summary>
        private void UpdateCurrentSource()
        {
            // The flag test and set are atomic under autolock, so two threads cannot both start a
            // check.
            lock (autolock)
            {
                FSLogger.DebugC("[%s1] UpdateCurrentSource:: running[%s2] retry[%s3]", interestSource.Type, running ? "T" : "F", retry ? "T" : "F");
                // A check is already running: mark that another is needed and return; the finally
                // block in CurrentSourceCheckThread starts it.
                if (running)
                {
                    retry = true;
                    return;
                }
                // Set before the task is queued, so triggers that arrive before the task starts
                // are also collapsed into the retry.
                running = true;
            }

            // The check runs on a pooled worker with the 5000 ms timeout passed to
            // FSParallelThread; exceptions are logged there so the worker never fails.
            FSParallelThread.Task(_ =>
                {
                    try
                    {
                        CurrentSourceCheckThread();
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Exception(ex);
                    }
                    return null;
                }, null, false, TIMEOUT_MSEC);
        }

        /// <summary>
        /// current source check thread
        /// </summary>
        private void CurrentSourceCheckThread()
        {
            // Exceptions from the check are logged here so the finally block always clears running
            // and can run the queued retry.
            try
            {
                // CheckTime wraps the whole check, tagged with source type, caller and source ID.
                using (new CheckTime(string.Format("[{0}] Caller: {1}|{2}", interestSource.Type, Caller, interestSource.SourceID)))
                {
                    // True only when IsCurrent or the VC service state changed.
                    bool desired = this.Process();

                    if (desired)
                    {
                        // Event will block before CheckTime is returned
                        // If m_listener->OnSourceChanged() is executed directly 
                        // Run TV Source changed will be blocked
                        // Run related decision in TV Source changed is blocked and cannot execute
                        FSEventManager.Send(
                            (FSEventManager.Object o) =>
                            {
                                // The listener is read under the same lock Dispose uses to clear
                                // it.
                                lock (lockForCurrentSource)
                                {
                                    listener?.OnCurrentSourceChanged(IsCurrent);
                                }
                            },
                            new FSEventManager.Object(),
                            FSEventManager.Priority.NORMAL);
                    }
                    // Logs the outcome whether or not the listener was notified.
                    FSLogger.InfoC("Caller: [%s1|%s2] isCurrent[%s3] updated[%s4]", Caller, interestSource.SourceID, IsCurrent ? "T" : "F", desired ? "T" : "F");
                }
            }
            catch (Exception ex)
            {
                // Logs and absorbs the exception; the finally block still resets the flags.
                FSLogger.ErrorC("[%s1] Exception: %s2", interestSource.Type, ex.Message);
            }
            finally
            {
                // The retry flag is copied and both flags cleared under the lock before any new
                // check is started.
                bool retryLocal = false;
                lock (autolock)
                {
                    retryLocal = retry;
                    retry = false;
                    running = false;
                }
                // Retry shall be executed without lock(autolock) to avoid a deadlock with lockForFullscreenAppID
                if (retryLocal)
                {
                    // Starts at most one follow-up, since retry was consumed; it goes through
                    // UpdateCurrentSource, so it can again collapse later triggers.
                    UpdateCurrentSource();
                }
            }
        }

        /// <summary>
        /// Process
        /// </summary>
        /// <returns></returns>
        private bool Process()
        {
            // check source
            bool isCurrent = false;
            // The previous VC service flag is kept for comparison; CheckCurrentSource sets
            // isVCService to true again only when the TV source is shown through vc-service.
            bool beforeVCService = isVCService;
            isVCService = false;

            // On an exception, isCurrent keeps whatever was assigned before the failure, so the
            // result is computed from partial data rather than aborted.
            try
            {
                // The return value here means the current_source check is required; the out flag
                // is the app-ID-only answer, which stays false whenever a further check is needed.
                bool found = this.CheckInterestAPPIDs(out isCurrent);
                FSLogger.DebugC("[%s1] %s2", interestSource.Type, isCurrent ? "T" : "F");

                // When a further check is required, its answer replaces the app-ID result
                // entirely.
                if (found)
                {
                    isCurrent = this.CheckCurrentSource();
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[%s1] Exception: %s2", interestSource.Type, ex.Message);
            }
            // Logs old and new IsCurrent and VC service values before they are compared.
            FSLogger.DebugC("[%s1]:: IsCurrent[%s2->%s3] VCService[%s4 -> %s5]", interestSource.Type, IsCurrent ? "T" : "F", isCurrent ? "T" : "F", beforeVCService ? "T" : "F", isVCService ? "T" : "F");

            // decide result
            bool result = (IsCurrent != isCurrent) || (beforeVCService != isVCService);
            // update
            IsCurrent = isCurrent;
            // Every check records a status, even when nothing changed. For example, isCurrent true
            // with isVCService true gives VC, isCurrent true alone gives FRONT, and isCurrent
            // false gives BACKGROUND.
            CurrentSourceInfo.Update(interestSource.SourceID, isCurrent ? (isVCService ? Status.VC : Status.FRONT) : Status.BACKGROUND);

            // The result is true if either IsCurrent or the VC service flag differs from the
            // previous check.
            return result;
        }

        /// <summary>
        /// check interest app id
        /// </summary>
        /// <param name="found">found interest appid on fullscreenAppID</param>
        /// <returns>true if the current source has to be checked</returns>
        private bool CheckInterestAPPIDs(out bool found)
        {
            // Reset first, so every path other than the app-ID-sufficient one reports not found.
            found = false;

            // Update FullScreenAppID
            UpdateFullScreenAppID();

            // A local copy lets the lambdas below read one consistent value, without holding the
            // lock, while callbacks may change the shared field.
            var currentFullscreenAppID = fullscreenAppID;

            // Example: an HDMIPBP monitor whose app is fullscreen sets found and returns false, so
            // Process treats the source as current with no further check. A TV monitor in the same
            // case returns true, so current_source decides.
            if (interestAppIDs.Any(id => id == currentFullscreenAppID))
            {
                if (!NeedToCheckMore())
                {
                    // return interest source
                    found = true;

                    return false;
                }
            }
            else
            {
                // An additional-app match always defers to the current_source check and never sets
                // found.
                if (additionalAppIDs != null && additionalAppIDs.Any(id => id == currentFullscreenAppID))
                {
                    return true;
                }

                FSLogger.DebugC("[%s1] NONE --- %s2", interestSource.Type, currentFullscreenAppID);
                // No app matched: the source is not current and nothing more is read.
                return false;
            }
            return true;
        }

        /// <summary>
        /// True for every source type except Undefined, HDMIPBP and REMOTEWORKSPACE, whose
        /// fullscreen app alone identifies them.
        /// </summary>
        private bool NeedToCheckMore()
        {
            switch (interestSource.Type)
            {
                case SourceType.Undefined:
                case SourceType.HDMIPBP:
                case SourceType.REMOTEWORKSPACE:
                    // The app id is enough for the source
                    return false;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// True only when last_service is exactly "vc-service" and this monitor's type is TV; any
        /// other source never counts as shown through vc-service.
        /// </summary>
        private bool CheckLastService()
        {
            FSLogger.DebugC("[%s1] check last_service", interestSource.Type);
            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_LAST_SERVICE, out string confValue);
            if (confValue == "vc-service" && interestSource.Type == SourceType.TV)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// check interest from current source. called when interest app id is found.
        /// </summary>
        /// <returns>true if check is successed</returns>
        private bool CheckCurrentSource()
        {
            // Runs only after an app-ID match; reads current_source and compares it with the
            // interest type and UID.
            FSLogger.DebugC("[%s1] check current_source", interestSource.Type);
            bool isCurrent = false;

            // Any failure here, including a null config value or malformed JSON, is logged and
            // leaves isCurrent false.
            try
            {
                FSConfigAdapter.GetInstance().GetConfigStr(VCONF_CURRENT_SOURCE, out string confValue);

                string currentType = null, uid = null, currentSourceName = null, addressNumber = null;
                // The key holds either a JSON object or a bare source type name. Example:
                // {"source_type":"usb","uuid":"u1","mount_path":"sda1"} gives type "USB", uid "u1"
                // and name "sda1".
                if (confValue.StartsWith("{"))  // JSON String
                {
                    var json = JObject.Parse(confValue);
                    currentType = json["source_type"]?.ToString().ToUpperInvariant();
                    uid = json["uuid"]?.ToString();
                    // The mount path is read only for USB and the address number only for PTP;
                    // both stay null for other types.
                    if (currentType == "USB")
                    {
                        currentSourceName = json["mount_path"]?.ToString();
                    }
                    if (currentType == "PTP")
                    {
                        addressNumber = json["address_number"]?.ToString();
                    }
                }
                else
                {
                    // A plain string is just the type name, with no UID, so UID comparisons in the
                    // switch see null.
                    currentType = confValue.ToUpperInvariant();
                }
                FSLogger.DebugC("[%s1] Current:%s2|%s3|%s4|%s5", interestSource.Type, currentType, uid, currentSourceName, addressNumber);
                FSLogger.DebugC("[%s1] Interest:%s2|%s3", interestSource.Type, interestSource.Type, interestSource.UID);

                var currentSourceType = SourceType.Undefined;
                switch (currentType)
                {
                    // TV-SERVICE covers several inputs; the VC service check comes first, then the
                    // concrete type is taken from the uuid or, failing that, from the TV service
                    // API.
                    case "TV-SERVICE":
                        if (CheckLastService())
                        {
                            isCurrent = true;
                            isVCService = true;
                        }
                        else if (!GetSourceTypeFromUUID(uid, out currentSourceType))
                        {
                            // Exit because unexpected source type
                            isCurrent = false;
                        }
                        else
                        {
                            // The resolved type is compared against the interest source, with HDMI
                            // needing extra disambiguation.
                            isCurrent = CheckCurrentSourceWithSourceType(currentSourceType);
                        }
                        break;
                    case "DLNA":
                    case "USBCAM":
                        // The string switch guarantees the type name; Enum.Parse ignores case, so
                        // "DLNA" and "USBCAM" must exist as SourceType members.
                        currentSourceType = (SourceType)Enum.Parse(typeof(SourceType), currentType, true);
                        // Requires both the type and the exact uuid to match the interest source.
                        isCurrent = (interestSource.Type == currentSourceType) && (interestSource.UID == uid);
                        break;
                    case "PTP":
                        currentSourceType = (SourceType)Enum.Parse(typeof(SourceType), currentType, true);
                        // PTP devices are matched by address number, not by uuid.
                        isCurrent = (interestSource.Type == currentSourceType) && (interestSource.UID == addressNumber);
                        break;
                    case "USB":
                        currentSourceType = (SourceType)Enum.Parse(typeof(SourceType), currentType, true);
                        // The trailing dot anchors the mount path. For example, with mount path
                        // "sda1", an interest UID "sda1.x" matches but "sda10.x" does not contain
                        // "sda1.".
                        string sourceName = currentSourceName + ".";
                        // Either the exact uuid or a mount-path prefix within the interest UID is
                        // accepted for USB.
                        isCurrent = (interestSource.Type == currentSourceType)
                                    && (interestSource.UID == uid
                                        || interestSource.UID.Contains(sourceName)
                                       );
                        break;
                    case "REMOTEWORKSPACE":
                        currentSourceType = (SourceType)Enum.Parse(typeof(SourceType), currentType, true);
                        // Only the type is compared; remote workspace has no UID to check.
                        isCurrent = (interestSource.Type == currentSourceType);
                        break;
                    // Unknown types leave isCurrent false.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[%s1] Exception: %s2", interestSource.Type, ex.Message);
            }
            return isCurrent;
        }

        /// <summary>
        /// Maps a uuid such as "SOURCE_TYPE_HDMI2" to HDMI2 by removing the prefix. It falls back
        /// to the TV service API when the name is empty or unknown and returns false only if both
        /// ways yield Undefined.
        /// </summary>
        private bool GetSourceTypeFromUUID(string uuid, out SourceType sourceType)
        {
            sourceType = SourceType.Undefined;
            try
            {
                // Convert uuid into Source Type
                if (!string.IsNullOrEmpty(uuid))
                {
                    string curr = uuid.Replace("SOURCE_TYPE_", "");
                    sourceType = ConvertSourceNameToSourceType(curr);
                    FSLogger.DebugC("[%s1] SourceType from UUID: %s2", interestSource.Type, sourceType);
                }

                // Backup solution to get correct source type from TVSDK API
                if (sourceType == SourceType.Undefined)
                {
                    // The request starts with source -1 and result 0, so a call that never assigns
                    // them still reads as a failure below.
                    var request = new CurrentSourceRequest();
                    request.source = (TVSTypes.Source)(-1);
                    request.result = 0;
                    FSTimeoutCall.Run<object>(request.Request, null, TIMEOUT_MSEC);
                    // Only a result of 1 counts as success; any other value keeps Undefined and
                    // makes the method return false.
                    if (request.result != 1)
                    {
                        FSLogger.ErrorC("[%s1] Cannot get current source type from GetCurrentSourceInfo!!! result : %d1", interestSource.Type, (long)request.result);
                    }
                    else
                    {
                        // The TV service source value is cast straight into SourceType, which
                        // relies on both enums sharing numeric values.
                        sourceType = (SourceType)request.source;
                        FSLogger.DebugC("[%s1] SourceType from TVS: %s2", interestSource.Type, sourceType);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[%s1] Exception: %s2", interestSource.Type, ex.Message);
            }

            return !(sourceType == SourceType.Undefined);
        }

        /// <summary>
        /// Returns Undefined when the name cannot be parsed; only ArgumentException is caught here,
        /// and callers catch the rest.
        /// </summary>
        private SourceType ConvertSourceNameToSourceType(string sourceName)
        {
            SourceType result = SourceType.Undefined;
            try
            {
                switch (sourceName)
                {
                    // The uuid spelling "DISPLAY_PORT" has an underscore that the enum name
                    // DISPLAYPORT lacks, so it is mapped explicitly.
                    case "DISPLAY_PORT":
                        result = SourceType.DISPLAYPORT;
                        break;
                    default:
                        // Parsing ignores case, so "hdmi1" and "HDMI1" give the same type.
                        result = (SourceType)Enum.Parse(typeof(SourceType), sourceName, true);
                        break;
                }
            }
            catch (ArgumentException ex)
            {
                FSLogger.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// check interest from current source with source type
        /// </summary>
        /// <param name="sourceType">current source type</param>
        /// <returns>true if check is successed</returns>
        private bool CheckCurrentSourceWithSourceType(SourceType sourceType)
        {
            FSLogger.DebugC("[%s1] Current:%s2 Interest:%s3|%s4", interestSource.Type, sourceType, interestSource.Type, interestSource.UID);

            // Types not listed below fall through to return false.
            switch (sourceType)
            {
                case SourceType.TV:
                case SourceType.AV1:
                case SourceType.AV2:
                case SourceType.AV3:
                case SourceType.COMP1:
                case SourceType.COMP2:
                case SourceType.COMP3:
                case SourceType.DISPLAYPORT:
                case SourceType.USB_C:
                    // These inputs exist once each, so a type match is enough.
                    return (interestSource.Type == sourceType);
                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                case SourceType.HDMI5:
                case SourceType.HDMI6:
                case SourceType.HDMI7:
                case SourceType.HDMI8:
                    // A different HDMI port is never a match, whatever the UID.
                    if (interestSource.Type != sourceType)
                    {
                        // just return false
                        return false;
                    }
                    // The count CurrentSourceInfo reports for this HDMI type decides whether a
                    // monitor without a UID can claim the port alone.
                    int count = CurrentSourceInfo.GetCount(sourceType);
                    FSLogger.DebugC("[%s1] count:%d1", FSLogger.GetEnumName(sourceType), count);
                    // check with not only UUID for closed caption and caption
                    // closed caption use uuid, caption use mbr index
                    if (string.IsNullOrEmpty(interestSource.UID))
                    {
                        // Only one entry of this type and no UID: nothing needs telling apart, so
                        // this monitor is current.
                        if (count == 1)
                        {
                            // just one hdmi source
                            return true;
                        }
                    }

                    // Read only when the type and count alone cannot decide.
                    int mbrActivityIndex = GetMbrCurrentActivityIndex();

                    // ex: caption HDMI is connected on multistream mode
                    if (string.IsNullOrEmpty(interestSource.UID) && mbrActivityIndex == ACTIVITY_INDEX_NOT_SUPPORTED)
                    {
                        // No UID and an MBR that reports -2 (not supported): the port match is
                        // accepted.
                        return true;
                    }

                    // check mbr activity index
                    if (mbrActivityIndex >= 0 && int.TryParse(interestSource.UID, NumberStyles.Any, CultureInfo.InvariantCulture, out int result))
                    {
                        // compare mbr activity index if it is valid
                        if (result == mbrActivityIndex)
                        {
                            // Example: interest "HDMI1/2" and MBR index 2 gives true. A
                            // non-numeric UID, a negative index or different numbers fall through
                            // to false.
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// get mbr current source index
        /// </summary>
        /// <returns>mbr source index if is it valid</returns>
        private int GetMbrCurrentActivityIndex()
        {
            // Stays -2 unless the timed lambda assigns a value before it is read, so callers treat
            // that outcome as not supported.
            int activityIndex = ACTIVITY_INDEX_NOT_SUPPORTED;

            FSTimeoutCall.Run<object>((_) =>
                {
                    // The MBR call runs through FSTimeoutCall with the 5000 ms limit, like the TV
                    // service request.
                    activityIndex = (int)Mbr.GetActivityIndex();
                }, null, TIMEOUT_MSEC);

            FSLogger.DebugC("[%s1] CurrentActivityIndex:%d1", interestSource.SourceID, activityIndex);
            return activityIndex;
        }

        #region IChangeValue implementation

        /// <summary>
        /// Typed vdb notifications are not used; only the string-keyed overload below acts.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        /// <summary>
        /// Handles the custom refresh key registered in the constructor.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if (key == VDB_CUSTOM_REFRESH)
            {
                // A refresh is run only when CurrentSourceInfo reports two or more entries of this
                // type, the case where HDMI UID and MBR index matching matter.
                int count = CurrentSourceInfo.GetCount(interestSource.Type);
                FSLogger.DebugC("[%s1] same:%d1", interestSource.SourceID, count);
                if (count >= 2)
                {
                    Refresh();
                }
            }
        }

        #endregion

        /// <summary>
        /// interest source type and source id(type + "/" + uuid/mbrindex)
        /// </summary>
        private class Source
        {
            /// <summary>
            /// Parsed from the prefix before '/'; Undefined when the prefix is not a SourceType
            /// name.
            /// </summary>
            public SourceType Type { get; private set; } = SourceType.Undefined;
            /// <summary>
            /// The text after the first '/', or null when there is no '/'.
            /// </summary>
            public string UID { get; private set; } = null;
            /// <summary>
            /// The full ID as given, used as the CurrentSourceInfo key.
            /// </summary>
            public string SourceID { get; private set; } = null;

            /// <summary>
            /// Callers must pass a non-null ID; UpdateSourceID calls IndexOf on it.
            /// </summary>
            public Source(string sourceID)
            {
                UpdateSourceID(sourceID);
            }

            public void UpdateSourceID(string sourceID)
            {
                SourceID = sourceID;
                // Only the first '/' splits. Example: "HDMI1/2" gives name "HDMI1" and UID "2";
                // "USB/a/b" gives UID "a/b".
                int split = sourceID.IndexOf('/');
                string sourceName = sourceID;

                if (split != -1)
                {
                    sourceName = sourceID.Substring(0, split);
                    UID = sourceID.Substring(split + 1); // except "/" string
                }
                else
                {
                    // Cleared so a renamed source without a UID does not keep the old one.
                    UID = null;
                }

                // The TVPLUS prefix, matched case-sensitively, is treated as the TV type, while
                // SourceID keeps "TVPLUS".
                if (sourceName.Equals("TVPLUS"))
                {
                    sourceName = "TV";
                }

                // Parsing ignores case, so "hdmi1" and "HDMI1" give the same type.
                if (Enum.TryParse(sourceName, true, out SourceType type))
                {
                    Type = type;
                }
                else
                {
                    Type = SourceType.Undefined;
                    // An unknown type is logged, and the source then matches only where Undefined
                    // is accepted.
                    FSLogger.Exception(new Exception("Unsupported SourceType: " + sourceName));
                }
                FSLogger.DebugC("[%s1] Source Info : %s2|%s3|%s4", Type, SourceID, Type, UID);
            }

            /// <summary>
            /// Rebuilds "Type/UID" from the parsed parts, so a TVPLUS ID prints as "TV/...".
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrEmpty(UID))
                {
                    return Type.ToString();
                }
                else
                {
                    return string.Format("{0}/{1}", Type, UID);
                }
            }
        }

        /// <summary>
        /// request of the current source info from TVSDK
        /// </summary>
        private sealed class CurrentSourceRequest
        {
            /// <summary>
            /// Set by Request; Process-side code treats only 1 as success.
            /// </summary>
            public int result;
            /// <summary>
            /// Filled by GetCurrentSourceInfo through ref.
            /// </summary>
            public TVSTypes.Source source;

            /// <summary>
            /// Creates a source control with profile 1 and index 0, disposes it after one query,
            /// and stores the API result and source in the fields.
            /// </summary>
            internal void Request(object o)
            {
                using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl((TVSTypes.Profile)1, 0))
                {
                    result = sourceControl.GetCurrentSourceInfo(ref source);
                }
            }
        }
    }
}
