/*
 * Runs daily time-window "routines" that rotate content full screen while the TV is in ambient
 * mode. Routine definitions come from DataAPI, and which routines are enabled is kept as a
 * comma-separated ID list in the "db/ambientscreen/routine_activation" vconf key and posted to the
 * server. UpdateRoutineStatus is the single point that decides whether to start, keep, restart or
 * stop a routine, and it always runs on the main thread. Four System.Timers timers drive it.
 * routineTimer fires at the next routine start, contentTimer rotates content every Interval
 * minutes, delayTimer retries 10 seconds after a start found the TV outside ambient mode, and
 * ssoChangedTimer holds back mobile activation changes for 10 seconds after login. Routine windows
 * are compared as seconds since midnight, with a second test for windows that run past midnight.
 */
using Com.Quavilor.TV.ArtApp.UI;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Screen;
using Timer = System.Timers.Timer;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Implements ITvsSignalListener so that system time updates can re-evaluate the routine
    /// schedule through OnTvsSignalReceived.
    /// </summary>
    public class AmbientRoutineControl : ITvsSignalListener
    {
        /// <summary>
        /// Extra-data values that, on a forced status update outside ambient mode, suppress the
        /// notification and let the routine start anyway.
        /// </summary>
        public const string ExtraNoti = "noti";
        public const string ExtraInstantOn = "instanton";

        /// <summary>
        /// Cached routine list, guarded by lockObj. An empty list is treated as "not loaded yet",
        /// so several readers call UpdateRoutineList when they find it empty. UpdateRoutineList
        /// replaces the whole list rather than merging into it.
        /// </summary>
        private List<AmbientContentRoutine> contentRoutines = null;
        /// <summary>
        /// One-shot timer armed for the next routine start. It is created by StartRoutineTimer and
        /// torn down by StopRoutineTimer.
        /// </summary>
        private Timer routineTimer = null;
        /// <summary>
        /// Repeating timer that moves to the next content of RunningRoutine every Interval minutes.
        /// </summary>
        private Timer contentTimer = null;
        /// <summary>
        /// One-shot 10-second retry of UpdateRoutineStatus, used when a routine start time arrived
        /// while the TV was not in ambient mode.
        /// </summary>
        private Timer delayTimer = null;
        /// <summary>
        /// One-shot 10-second window after login during which mobile-originated activation updates
        /// are deferred.
        /// </summary>
        private Timer ssoChangedTimer = null;
        /// <summary>
        /// Holds only the most recent deferred UpdateRoutineActivation call. A later deferral
        /// overwrites an earlier one, and the action is cleared after it runs.
        /// </summary>
        private Action DoAfterSsoChangeAction = null;
        /// <summary>
        /// Guards contentRoutines and the timer fields. C# lock is re-entrant on the same thread,
        /// so UpdateRoutineList and the Stop*Timer methods can take it again while a caller already
        /// holds it.
        /// </summary>
        private Object lockObj = new Object();

        /// <summary>
        /// Eagerly created singleton; constructing it subscribes it to time-update signals.
        /// </summary>
        public static AmbientRoutineControl Instance { get; } = new AmbientRoutineControl();
        /// <summary>
        /// True from the moment UpdateRoutineStatusOnMainThread starts a routine until
        /// StopRoutineOnMainThread clears it.
        /// </summary>
        public bool RoutineStatus { get; private set; } = false;
        /// <summary>
        /// ID of the content currently shown by the running routine. GetNextContentID uses it to
        /// pick the following item.
        /// </summary>
        public string RunningContentID { get; private set; } = null;
        /// <summary>
        /// Set when a routine starts and cleared by ShowRoutineToastPopup, so the start toast is
        /// shown only once per start.
        /// </summary>
        public bool IsShowRoutineStartToastPopUp { get; set; } = false;
        /// <summary>
        /// Routine currently being played, or null. StopRoutineOnMainThread clears it together with
        /// RoutineStatus and RunningContentID.
        /// </summary>
        private AmbientContentRoutine RunningRoutine { get; set; } = null;

        /// <summary>
        /// Field initializers have already set contentRoutines to null, so this check always
        /// creates an empty list. The first reader then loads the real list through
        /// UpdateRoutineList.
        /// </summary>
        private AmbientRoutineControl()
        {
            if(contentRoutines == null)
            {
                contentRoutines = new List<AmbientContentRoutine>();
            }

            // Devices of the SMART_TRAINING lifestyle type never subscribe, so OnTvsSignalReceived
            // is not driven by time updates on them.
            if(SystemInfoUtil.LifeStyleType != LifeStyleTypes.SMART_TRAINING)
            {
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.SIGNALING_TIME_UPDATED, this);
            }
        }

        /// <summary>
        /// Finalizer that unsubscribes under the same lifestyle condition used for subscribing.
        /// </summary>
        ~AmbientRoutineControl()
        {
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.SMART_TRAINING)
            {
                TVSSignalSubscriber.GetInstance().Unsubscribe(SignalType.SIGNALING_TIME_UPDATED, this);
            }
        }

        /// <summary>
        /// Enables or disables one routine by ID and then republishes the enabled set. Enabling a
        /// routine whose window overlaps another enabled routine returns early, leaving Enable
        /// unchanged and uploading nothing. An unknown ID changes no routine, but the current set
        /// is still uploaded and the status re-evaluated.
        /// </summary>
        public void RoutineActivate(string routineID, bool isEnable)
        {
            bool isLaunchContent = false;
            lock (lockObj)
            {
                if (contentRoutines.Any() == false)
                {
                    UpdateRoutineList();
                }

                foreach (AmbientContentRoutine routine in contentRoutines)
                {
                    if (routine.RoutineID == routineID)
                    {
                        ArtLog.E($"Routine ID : {routineID}, Enable : {isEnable}, item.Enable : {routine.Enable}");
                        if (isEnable == true)
                        {
                            // RoutineTimeConflictCheck returns true whenever another enabled
                            // routine's window overlaps this one.
                            if(RoutineTimeConflictCheck(routine) == true)
                            {
                                return;
                            }
                            else if (IsAvailableRoutine(routine) == true)
                            {
                                isLaunchContent = true;
                                UpdateLatestContentStartDate();
                            }
                        }
                        // Enable is written for both enabling and disabling. The loop stops at the
                        // first matching ID.
                        routine.Enable = isEnable;
                        break;
                    }
                }
            }

            // Runs outside the lock: it posts the enabled IDs to the server, writes the vconf list
            // and sets the routinemode flag.
            UploadActivatedRoutines();
            // isLaunchContent becomes isForced. Outside ambient mode a forced update shows a
            // notification instead of stopping, and inside ambient mode the routine starts at
            // once.
            UpdateRoutineStatus(false, isLaunchContent);
        }

        /// <summary>
        /// Replaces the whole activation set with the comma-separated ids. Every routine not listed
        /// is disabled, and null or empty ids disable all of them. For example, "r1,,r2" yields
        /// ["r1","r2"] because empty entries are removed.
        /// </summary>
        public void UpdateRoutineActivation(string ids, bool byMobile)
        {
            ArtLog.E($"UpdateRoutineActivation, ids : {ids} , by mobile ? {byMobile}");

            if (byMobile == true)
            {
                lock (lockObj)
                {
                    // While the post-login timer runs, a mobile update is stored as a closure over
                    // ids and byMobile and returns at once. OnSsoChangedTimerElapsed replays it
                    // after the timer is gone, so the replay passes this check.
                    if (ssoChangedTimer?.Enabled == true)
                    {
                        ArtLog.E("SSO changed timer is running. Do this job later.");
                        DoAfterSsoChangeAction = () => UpdateRoutineActivation(ids, byMobile);
                        return;
                    }
                    else
                    {
                        DoAfterSsoChangeAction = null;
                    }
                }
            }

            string launchRoutineID = null;
            bool isRoutineLaunch = false;
            bool hasUnavailableRoutine = false;

            List<string> idList = ids?.Split(',', StringSplitOptions.RemoveEmptyEntries)?.ToList();
            if (idList == null)
            {
                idList = new List<string>();
            }

            // The vconf activation list is written before the in-memory flags are updated below.
            SetRoutineActivationVconf(idList);

            lock (lockObj)
            {
                if (contentRoutines.Any() == false)
                {
                    UpdateRoutineList();
                }

                // Every routine's Enable is overwritten. If several enabled routines cover the
                // current time, the last one in list order becomes launchRoutineID.
                foreach (AmbientContentRoutine routine in contentRoutines)
                {
                    bool isEnabled = idList.Contains(routine.RoutineID);
                    ArtLog.E($"routine.RoutineID : {routine.RoutineID}, isEnabled : {isEnabled}, routine.Enable : {routine.Enable}");

                    if (isEnabled == true)
                    {
                        if (IsAvailableRoutine(routine))
                        {
                            ArtLog.E("There is available Routine");
                            // A mobile request launches the routine even if the user cancelled it
                            // in this window. Other sources respect the cancellation.
                            if (byMobile == true || IsCanceledRoutine(routine) == false)
                            {
                                ArtLog.E("Need to set RoutineID to launch Routine Content");
                                launchRoutineID = routine.RoutineID;
                                isRoutineLaunch = true;
                            }
                        }
                        else
                        {
                            hasUnavailableRoutine = true;
                        }
                    }
                    routine.Enable = isEnabled;
                }
            }

            ArtLog.E($"isRoutineLaunch : {isRoutineLaunch}");

            // The launch branch sends a deeplink launch request for the routine and does not call
            // UploadActivatedRoutines or UpdateRoutineStatus itself.
            if (isRoutineLaunch == true)
            {
                LaunchRoutineContent(launchRoutineID);

                // UpdateRoutineStatus is not called on this path, so when an enabled routine lies
                // outside its window, the next-start timer is recomputed here directly.
                if(hasUnavailableRoutine == true)
                {
                    ArtLog.E("Need to update routine Ontimer by force!!");
                    SetNextRoutineOnTimer();
                }
            }
            else
            {
                // With nothing to launch, the given list is uploaded as-is and the status is
                // re-evaluated without forcing.
                UploadActivatedRoutines(idList);
                UpdateRoutineStatus();
            }
        }

        /// <summary>
        /// Reloads routine definitions from DataAPI and then marks as enabled every routine whose
        /// ID appears in the vconf activation list. Routines not in that list keep whatever Enable
        /// value the data layer returned, and IDs with no matching routine are ignored.
        /// </summary>
        public void UpdateRoutineList()
        {
            ArtLog.E("UpdateRoutineList");
            lock (lockObj)
            {
                // The out parameter writes straight into contentRoutines. On failure the list is
                // replaced with an empty one so that later Any() and Find calls have a list to
                // work on.
                if (DataAPI.GetRoutineList(out contentRoutines) == false)
                {
                    contentRoutines = new List<AmbientContentRoutine>();
                }

                string activatedRoutineIDs;
                VconfKeyUtil.GetVconfString("db/ambientscreen/routine_activation", out activatedRoutineIDs);

                ArtLog.E("## activatedRoutineIDs : " + activatedRoutineIDs);
                if (!string.IsNullOrEmpty(activatedRoutineIDs))
                {
                    // Split here keeps empty entries, but an empty entry is only looked up with
                    // Find and changes nothing when no routine matches it.
                    string[] ids = activatedRoutineIDs.Split(',');

                    for (int i = 0; i < ids.Length; i++)
                    {
                        string id = ids[i];
                        ArtLog.E("routine " + id + " is actived");
                        AmbientContentRoutine activatedRoutine = contentRoutines.Find(x => x.RoutineID == id);
                        if(activatedRoutine != null)
                        {
                            activatedRoutine.Enable = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Off the main thread, the stop is posted and this method returns before it happens. A
        /// caller on a timer thread can therefore still see RoutineStatus true right after calling
        /// it.
        /// </summary>
        public void StopRoutine(bool launchLatestApp = false, bool isAppPaused = false)
        {
            ArtLog.E($"Stop routine, launchLatestApp : {launchLatestApp} , isAppPaused : {isAppPaused}");
            if (Thread.CurrentThread.ManagedThreadId != MainThreadUtil.MainThreadId)
            {
                MainThreadUtil.MainContext.Post(obj =>
                {
                    StopRoutineOnMainThread(launchLatestApp, isAppPaused);
                }, null);
                return;
            }

            StopRoutineOnMainThread(launchLatestApp, isAppPaused);
        }

        /// <summary>
        /// Sends the routine KPI record only when a routine is actually running, then clears the
        /// routine state in the screen manager and stops content rotation. With isAppPaused,
        /// routineTimer is kept so the next routine start still fires. Running state is always
        /// reset, and launchLatestApp then brings back the content saved before the routine.
        /// </summary>
        private void StopRoutineOnMainThread(bool launchLatestApp = false, bool isAppPaused = false)
        {
            ArtLog.E($"Stop routine, launchLatestApp : {launchLatestApp} , isAppPaused : {isAppPaused}");
            if (RoutineStatus == true && RunningRoutine != null)
            {
                KPILog.Instance.PG004_ROUTINE.RoutineName = RunningRoutine.Name;
                KPILog.Instance.PG004_ROUTINE.RoutineId = RunningRoutine.RoutineID;
                KPILog.Instance.PG004_ROUTINE.SettingTime = RunningRoutine.StartTime + "~" + RunningRoutine.EndTime;
                KPILog.Instance.PG004_ROUTINE.SelectedContent = RunningRoutine.ContentsIDs;
                KPILog.Instance.PG004_ROUTINE.SendKPILog();
            }

            ScreenAPI.ScreenManagerSetAmbientRoutineStatus(false);
            ScreenAPI.ScreenManagerUnSetAmbientRoutineTimer(ScreenManagerAmbientRoutineTimerType.CONTENT);

            StopContentTimer();

            if (isAppPaused == false)
            {
                StopRoutineTimer();
            }

            RunningRoutine = null;
            RunningContentID = null;
            RoutineStatus = false;

            if (launchLatestApp)
            {
                LaunchRollbackedLatestApp();
            }
        }

        /// <summary>
        /// Returns a new list holding the enabled routine objects themselves, not copies. Reloads
        /// the cache first if it is empty.
        /// </summary>
        public List<AmbientContentRoutine> GetActivatedRoutines()
        {
            lock (lockObj)
            {
                if (contentRoutines.Any() == false)
                {
                    UpdateRoutineList();
                }

                List<AmbientContentRoutine> activatedRoutines = contentRoutines.FindAll(x => x.Enable == true);
                List<string> activatedRoutineIDs = activatedRoutines.Select(x => x.RoutineID).ToList();
                string resultIDs = string.Join(",", activatedRoutineIDs);
                ArtLog.E("Activated routines : " + resultIDs);

                return activatedRoutines;
            }
        }

        /// <summary>
        /// Two windows conflict when either window's start lies inside the other, checked with
        /// IsTimeOverlapped and inclusive bounds. For example, 09:00–11:00 (32400–39600) against an
        /// enabled 10:00–12:00 (36000–43200) conflicts because 36000 falls in 32400–39600. Windows
        /// that only touch, one ending at 11:00 and the other starting at 11:00, also conflict.
        /// </summary>
        public bool RoutineTimeConflictCheck(AmbientContentRoutine selectedRoutine)
        {
            bool result = false;

            try
            {
                long startTime;
                long endTime;
                // If this conversion throws, the catch below returns false, so that failure is
                // reported as "no conflict".
                selectedRoutine.GetConvertedSeconds(out startTime, out endTime);

                lock (lockObj)
                {
                    string resultMessage = "";
                    foreach (AmbientContentRoutine routine in contentRoutines)
                    {
                        if (routine.Enable == true && routine.RoutineID != selectedRoutine.RoutineID)
                        {
                            long targetStartTime;
                            long targetEndTime;
                            routine.GetConvertedSeconds(out targetStartTime, out targetEndTime);

                            if (IsTimeOverlapped(startTime, endTime, targetStartTime) == true || IsTimeOverlapped(targetStartTime, targetEndTime, startTime) == true)
                            {
                                result = true;
                                resultMessage += "[" + routine.RoutineID + " | " + routine.Name + "] , [" + routine.StartTime + "] ~ [" + routine.EndTime + "]\n";
                            }
                        }
                    }

                    ArtLog.E($"Selected Routine [{selectedRoutine.RoutineID} | {selectedRoutine.Name}] , [{selectedRoutine.StartTime}] ~ [{selectedRoutine.EndTime}] / Time Confilict ? {result}\n{resultMessage}");

                    if (result == true)
                    {
                        // This exception is caught by the method's own catch, which logs it and
                        // returns result, which is already true. The net effect is a logged
                        // conflict and a true return value.
                        throw new Exception($"Routine Time Conflict!!, Selected Routine [{selectedRoutine.RoutineID} | {selectedRoutine.Name}] , [{selectedRoutine.StartTime}] ~ [{selectedRoutine.EndTime}] / Time Confilict ? {result}\n{resultMessage}");
                    }

                    return result;
                }
            }
            catch(Exception ex)
            {
                ArtLog.E(ex.ToString());
                return result;
            }
        }

        /// <summary>
        /// With null ids, the list is derived from the current Enable flags. The same list is
        /// posted to the server, stored in vconf, and turned into the routinemode flag, which is
        /// true when at least one ID is present.
        /// </summary>
        public void UploadActivatedRoutines(List<string> ids = null)
        {
            ArtLog.E("");
            if (ids == null)
            {
                ids = GetActivatedRoutines().Select(x => x.RoutineID).ToList();
            }

            SendContentRoutineConfigChanged(ids);
            SetRoutineActivationVconf(ids);

            bool isRoutine = ids.Any();
            VconfKeyUtil.SetVconfBool("db/ambientscreen/routinemode", isRoutine);
        }

        /// <summary>
        /// Marshals the evaluation onto the main thread when needed. followUp always runs after the
        /// evaluation on that same thread, so it sees the RoutineStatus the evaluation produced.
        /// </summary>
        internal void UpdateRoutineStatus(bool isOtherContentLaunched = false, bool isForced = false, EntranceInfo entInfo = null,
            string extraData = null, Action followUp = null)
        {
            ArtLog.E($"isOtherContentLaunched : {isOtherContentLaunched}, isForced : {isForced}, extraData : {extraData}");
            if (Thread.CurrentThread.ManagedThreadId != MainThreadUtil.MainThreadId)
            {
                MainThreadUtil.MainContext.Post(obj =>
                {
                    UpdateRoutineStatusOnMainThread(isOtherContentLaunched, isForced, entInfo, extraData);
                    followUp?.Invoke();
                }, null);
                return;
            }

            UpdateRoutineStatusOnMainThread(isOtherContentLaunched, isForced, entInfo, extraData);
            followUp?.Invoke();
        }

        /// <summary>
        /// Decides the routine state in a fixed order: ambient-mode check, other content launched,
        /// no routine available, running routine changed, and finally start or keep running. Any
        /// pending 10-second retry is cancelled first so it cannot repeat this decision later.
        /// </summary>
        private void UpdateRoutineStatusOnMainThread(bool isOtherContentLaunched = false, bool isForced = false, EntranceInfo entInfo = null,
            string extraData = null)
        {
            ArtLog.E($"isOtherContentLaunched : {isOtherContentLaunched}, isForced : {isForced}, extraData : {extraData}");
            StopDelayTimer();

            if (IsAmbientMode() == false)
            {
                ArtLog.I("Not Ambient Mode!");

                // Outside ambient mode, a non-forced update stops any running routine and re-arms
                // the next-start timer. A forced update shows the routine notification and leaves
                // the current state untouched, unless extraData is "noti" or "instanton". In that
                // case it falls through and starts the routine as if in ambient mode.
                if (isForced == false)
                {
                    StopRoutineAndSetNextRoutineTimer();
                    return;
                }
                else
                {
                    bool isSkipNoti = (extraData == ExtraNoti || extraData == ExtraInstantOn);
                    if (isForced == true && isSkipNoti == false)
                    {
                        ArtLog.E("Show Notification - When it is already scheduled time");
                        NotificationControl.ShowNotifcation(NotificationControl.NotificationType.AmbientRoutine);
                        return;
                    }
                }
            }

            if (isOtherContentLaunched == true)
            {
                ArtLog.I("Other Content is Launched");
                StopRoutineAndSetNextRoutineTimer();
                return;
            }

            // Nothing enabled covers the current time, or the covering routine was cancelled. Any
            // running routine is then stopped and the content saved before the routine is
            // relaunched.
            AmbientContentRoutine availableRoutine = GetAvailableRoutine();
            if (availableRoutine == null)
            {
                StopRoutineAndSetNextRoutineTimer(true);
                return;
            }

            if (RoutineStatus == true)
            {
                string currentContents = RunningRoutine.ContentsIDs;
                string availableContents = availableRoutine.ContentsIDs;
                ArtLog.I($"Running routine : [{RunningRoutine.RoutineID}][{RunningRoutine.StartTime} ~ {RunningRoutine.EndTime}][{RunningRoutine.Interval}][{currentContents}]");
                ArtLog.E($"Available routine : [{availableRoutine.RoutineID}][{availableRoutine.StartTime} ~ {availableRoutine.EndTime}][{availableRoutine.Interval}][{availableContents}]");

                // Any change to the running routine's ID, window, interval or content list stops
                // it. On the main thread that stop completes synchronously, so RoutineStatus is
                // false at the next check and the start branch restarts with the new definition.
                if (RunningRoutine.RoutineID != availableRoutine.RoutineID ||
                    RunningRoutine.StartTime != availableRoutine.StartTime ||
                    RunningRoutine.EndTime != availableRoutine.EndTime ||
                    RunningRoutine.Interval != availableRoutine.Interval ||
                    currentContents != availableContents)
                {
                    ArtLog.E("Running routine["+ RunningRoutine.RoutineID + "] is invalid. Stop this routine.");
                    StopRoutine();
                }
            }

            if (RoutineStatus == false)
            {
                ArtLog.E("Start routine");

                // If the routine yields no content ID, nothing starts and RoutineStatus stays
                // false. The next-start timer is not re-armed on this path.
                string contentId = availableRoutine.GetNextContentID();
                if (string.IsNullOrEmpty(contentId))
                {
                    ArtLog.E("Next content is invalid. Cannot start the routine [" + availableRoutine.RoutineID + " | " + availableRoutine.Name + "].");
                    return;
                }

                RunningContentID = contentId;
                RunningRoutine = availableRoutine;
                RequestFullScreenType fullScreenType = RequestFullScreenType.Routine;

                // The screen manager is told the routine is active and when it ends before the
                // content launches. RoutineStatus is set only after the launch call, and rotation
                // then begins every Interval minutes.
                ScreenAPI.ScreenManagerSetAmbientRoutineStatus(true);
                ScreenAPI.ScreenManagerSetAmbientRoutineTimer(ScreenManagerAmbientRoutineTimerType.CONTENT,
                    RunningRoutine.EndTimeHour, RunningRoutine.EndTimeMin);

                SetNextRoutineOnTimer();
                LaunchApp(contentId, fullScreenType, extraData);

                RoutineStatus = true;
                IsShowRoutineStartToastPopUp = true;
                StartContentTimer(RunningRoutine.Interval);
            }
            else
            {
                ArtLog.I("Routine[" + RunningRoutine.RoutineID + " | " + RunningRoutine.Name + "] is already working");
            }
        }

        /// <summary>
        /// Returns immediately if no routine item exists at all. On logout the vconf activation
        /// list is cleared, and on login the 10-second deferral window for mobile updates opens. In
        /// both cases the user's routines and their activation are requested again from the server.
        /// </summary>
        public void OnLoginStateChanged(bool login)
        {
            ArtLog.E($"Login state : {login}");
            if (DataAPI.IsRoutineExist() == false)
            {
                ArtLog.E("Routine item does NOT exist");
                return;
            }

            if (login == false)
            {
                SetRoutineActivationVconf(null);
            }
            else
            {
                StartSsoChangedTimer();
            }

            CommandTask.QuickRequestCommand(DataAPI.ServerCommand, new ServerGetAmbientMyRoutineCommand());
            CommandTask.QuickRequestCommand(DataAPI.ServerCommand, new ServerGetAmbientRoutineActivationCommand());
        }

        /// <summary>
        /// Returns the first enabled routine, in list order, whose window contains the current time
        /// of day; for example, 14:05:30 gives 50730 seconds. With checkCanceledRoutine, a
        /// cancelled match returns null without looking at later routines. It also returns null
        /// when nothing is enabled or the clock cannot be read.
        /// </summary>
        public AmbientContentRoutine GetAvailableRoutine(bool checkCanceledRoutine = true)
        {
            var activatedRoutines = GetActivatedRoutines();
            if (activatedRoutines.Count == 0)
            {
                ArtLog.I("There are no activated routines. return null !!!");
                return null;
            }

            DateTime curTime;
            if (TryGetCurrentTime(out curTime) == false)
            {
                ArtLog.I("Fail to get current time. return null !!!");
                return null;
            }

            AmbientContentRoutine availableRoutine = null;

            long compareTime = (curTime.Hour * 3600) + (curTime.Minute * 60) + curTime.Second;
            foreach (AmbientContentRoutine routine in activatedRoutines)
            {
                long startTimeSec;
                long endTimeSec;
                routine.GetConvertedSeconds(out startTimeSec, out endTimeSec);

                if (IsTimeOverlapped(startTimeSec, endTimeSec, compareTime) == true)
                {
                    ArtLog.E("[" + routine.RoutineID + " | " + routine.Name + "] is available !!!");
                    availableRoutine = routine;
                    break;
                }
            }

            if (availableRoutine == null)
            {
                ArtLog.I("There are no available routine");
            }
            else if(checkCanceledRoutine == true && IsCanceledRoutine(availableRoutine) == true)
            {
                ArtLog.I("Routine[" + availableRoutine.RoutineID + " | " + availableRoutine.Name + "] has already been canceled. return null.");
                return null;
            }

            return availableRoutine;
        }

        /// <summary>
        /// Reports whether contentId belongs to the routine. When it does, it also clears the
        /// latest content's ExecutionTime, so the routine is no longer counted as cancelled in its
        /// current window.
        /// </summary>
        public bool IsExistedRoutineContent(AmbientContentRoutine routine, string contentId)
        {
            bool tmp = routine.ContentIDList.Exists(x => x == contentId);
            ArtLog.E($"{contentId} is exsisted : {tmp}");

            if (tmp == true)
            {
                UpdateLatestContentStartDate();
                return true;
            }

            return false;
        }

        public enum RoutineToastPopupType { RoutineStart };
        /// <summary>
        /// Uses GetAvailableRoutine(false) so the toast can name the routine even if it was
        /// cancelled. Clearing IsShowRoutineStartToastPopUp keeps the start toast from showing
        /// twice.
        /// </summary>
        public void ShowRoutineToastPopup(RoutineToastPopupType type)
        {
            string message = "";

            AmbientContentRoutine availableRoutine = GetAvailableRoutine(false);
            if (availableRoutine == null)
            {
                ArtLog.I("There is no available routine !!");
                return;
            }

            if (type == RoutineToastPopupType.RoutineStart)
            {
                IsShowRoutineStartToastPopUp = false;
                ArtLog.I("Show Routine Start Toast Popup");

                message = String.Format(TextResourceHelper.GetText(TextTypes.RoutineScheduleStarted), availableRoutine.Name);
            }

            ViewControl.Instance.CreateView(new ToastPopupViewInfo(
                ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = message }));
        }

        /// <summary>
        /// Creates the exit confirmation only while a routine is running and the current view is
        /// not already a RoutineExitPopup, so repeated key presses do not stack popups. It returns
        /// true only when it created the popup.
        /// </summary>
        public bool ShowRoutineExitPopupIfRoutineStatus(string exitBy = null)
        {
            ArtLog.E($"Routine ExitBy : {exitBy}");
            if (RunningRoutine != null)
            {
                PopupView popupView = ViewControl.Instance.GetCurrentView() as PopupView;
                if (popupView == null || (popupView.GetPopupInfo() is RoutineExitPopup) == false)
                {
                    switch (exitBy)
                    {
                        case "XF86Home":
                            KPILog.Instance.PG004_ROUTINE.ExitBy = KPILogUtil.ExitBy.HOME;
                            break;
                        case "XF86Exit":
                            KPILog.Instance.PG004_ROUTINE.ExitBy = KPILogUtil.ExitBy.EXIT;
                            break;
                        case "XF86Back":
                            // Back is recorded as RETURN unless the exit was already recorded as
                            // POWER_OFF, which takes precedence.
                            if (KPILog.Instance.PG004_ROUTINE.ExitBy != KPILogUtil.ExitBy.POWER_OFF)
                            {
                                KPILog.Instance.PG004_ROUTINE.ExitBy = KPILogUtil.ExitBy.RETURN;
                            }
                            break;
                    }

                    KPILog.Instance.PG004_ROUTINE.NextStatus = KPILogUtil.NextStatus.ROUTINE;

                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null,
                        new RoutineExitPopup(RunningRoutine, RoutineExitHandler)));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs when the user confirms leaving the routine. Stamping the current time into the
        /// saved content makes IsCanceledRoutine treat this routine as cancelled for the rest of
        /// its current window.
        /// </summary>
        private void RoutineExitHandler()
        {
            ArtLog.E("Exit routine");

            // Update latest app to show on next routine time.
            UpdateLatestContentStartDate(true);

            var exitEventArg = new ExitEventArgs(ScreenManagerAmbientappTerminateReason.BY_USER, ExitType.DefaultFocus);
            UIEventManager.Instance.SendEvent(exitEventArg, typeof(MainControl));
        }

        /// <summary>
        /// dateSet true stores the current time as yyyyMMddHHmmss, and false stores "", which
        /// IsCanceledRoutine reads as not cancelled. If the time cannot be formatted, the default
        /// DateTime string "00010101000000" is stored, which IsCanceledRoutine reads as cancelled.
        /// The updated record is saved back as a Normal, COMMON request, and without saved rollback
        /// info nothing is written.
        /// </summary>
        public void UpdateLatestContentStartDate(bool dateSet = false)
        {
            if (DataAPI.GetRollbackScreenInfo(out SaveFullScreen savedFullscreen, out bool availableRoutine))
            {
                try
                {
                    savedFullscreen.Content.ExecutionTime = (dateSet == true) ? TimeUtil.CurrentTime.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) : "";
                }
                catch (Exception ex)
                {
                    savedFullscreen.Content.ExecutionTime = default(DateTime).ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    ArtLog.I("Fail to get current time. " + ex.ToString());
                }
                finally
                {
                    ArtLog.E("Set Latest Content StartDate to " + savedFullscreen.Content.ExecutionTime);
                    DataAPI.UpdateRollbackScreenInfo(new RequestFullScreen(savedFullscreen.Category, savedFullscreen.Content,
                        FullScreenRequester.COMMON, RequestFullScreenType.Normal));
                }
                return;
            }

            ArtLog.E("Fail to get fullscreen info, Need to set default content");
        }

        /// <summary>
        /// Checks only whether the current time falls in this routine's window. It does not look at
        /// Enable or cancellation, and an unreadable clock counts as not available.
        /// </summary>
        private bool IsAvailableRoutine(AmbientContentRoutine activatedRoutine)
        {
            ArtLog.I("");
            DateTime curTime;
            if (TryGetCurrentTime(out curTime) == false)
            {
                ArtLog.I("Fail to get current time.");
                return false;
            }

            long compareTime = (curTime.Hour * 3600) + (curTime.Minute * 60) + curTime.Second;
            long startTimeSec, endTimeSec;
            activatedRoutine.GetConvertedSeconds(out startTimeSec, out endTimeSec);
            bool isAvailable = IsTimeOverlapped(startTimeSec, endTimeSec, compareTime);
            if (isAvailable == true)
            {
                ArtLog.I("[" + activatedRoutine.RoutineID + " | " + activatedRoutine.Name + "] is available.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops the routine only if one is running, so launchLatestApp has effect only then. The
        /// next-start timer and the screen manager's CONTENT timer reset are applied on every call.
        /// </summary>
        private void StopRoutineAndSetNextRoutineTimer(bool launchLatestApp = false)
        {
            ArtLog.I($"Routine status : {RoutineStatus} , Launch latest app? {launchLatestApp}");
            if (RoutineStatus == true)
            {
                StopRoutine(launchLatestApp);
            }
            SetNextRoutineOnTimer();
            ScreenAPI.ScreenManagerUnSetAmbientRoutineTimer(ScreenManagerAmbientRoutineTimerType.CONTENT);
        }

        private void SendContentRoutineConfigChanged(List<string> ids)
        {
            ArtLog.E("SendContentRoutineConfigChanged");
            // Posts the activation list to the server through "ArtServerPostManager".
            CommandTask.QuickRequestCommand("ArtServerPostManager", new ServerPostAmbientRoutineActivationCommand(ids));
        }

        private void SetRoutineActivationVconf(List<string> ids)
        {
            // A null list is stored as an empty string, which clears all activations;
            // UpdateRoutineList skips an empty value.
            string resultString = ids != null ? string.Join(",", ids) : string.Empty;
            ArtLog.I("Activated routines : " + resultString);
            VconfKeyUtil.SetVconfString("db/ambientscreen/routine_activation", resultString);
        }

        /// <summary>
        /// Arms routineTimer for the nearest enabled routine start and gives the screen manager
        /// that start hour and minute. With no enabled routine or no readable clock, both the timer
        /// and the screen manager's ROUTINE timer are cleared.
        /// </summary>
        private void SetNextRoutineOnTimer()
        {
            ArtLog.I("");
            AmbientContentRoutine nextRoutine;
            long timeRemaining;

            if (TryGetNextRoutine(out nextRoutine, out timeRemaining) == true)
            {
                ArtLog.E("Set next routine. ( id = " + nextRoutine.RoutineID + ", start = " + nextRoutine.StartTime);

                StartRoutineTimer(timeRemaining);
                ScreenAPI.ScreenManagerSetAmbientRoutineTimer(ScreenManagerAmbientRoutineTimerType.ROUTINE,
                    nextRoutine.StartTimeHour, nextRoutine.StartTimeMin);
            }
            else
            {
                ArtLog.E("Next routine is null. Stop routine timer!");
                StopRoutineTimer();
                ScreenAPI.ScreenManagerUnSetAmbientRoutineTimer(ScreenManagerAmbientRoutineTimerType.ROUTINE);
            }
        }

        /// <summary>
        /// Picks the enabled routine whose start comes soonest, wrapping past midnight. It returns
        /// true whenever at least one routine is enabled and the clock is readable, and in that
        /// case nextRoutine is never null.
        /// </summary>
        private bool TryGetNextRoutine(out AmbientContentRoutine nextRoutine, out long timeRemaining)
        {
            nextRoutine = null;
            timeRemaining = 0;

            var activatedRoutines = GetActivatedRoutines();
            if (activatedRoutines.Count == 0)
            {
                ArtLog.I("There is no activated routine");
                return false;
            }

            DateTime curTime;
            if (TryGetCurrentTime(out curTime) == false)
            {
                ArtLog.I("Fail to get current time");
                return false;
            }

            // The 86401 sentinel is above the 86400 maximum that GetTimeRemaining returns, so the
            // first routine always replaces it. The strict < keeps the earlier routine in list
            // order on ties.
            timeRemaining = 24 * 3600 + 1;
            foreach (AmbientContentRoutine routine in activatedRoutines)
            {
                long tmpTimeRemaining = GetTimeRemaining(curTime.Hour, curTime.Minute, curTime.Second, routine.StartTimeHour, routine.StartTimeMin);
                string thour, tmin, tsec;
                ConvertSecondsToString(tmpTimeRemaining, out thour, out tmin, out tsec);
                ArtLog.E("[" + routine.RoutineID + " | " + routine.Name + "] " + routine.StartTime + ":00 ~ " +
                    routine.EndTime + ":00 => [" + thour + ":" + tmin + ":" + tsec + "]");

                if (tmpTimeRemaining < timeRemaining)
                {
                    timeRemaining = tmpTimeRemaining;
                    nextRoutine = routine;
                }
            }

            string hour, min, sec;
            ConvertSecondsToString(timeRemaining, out hour, out min, out sec);
            ArtLog.E("Next routine : [" + nextRoutine?.RoutineID + " | " + nextRoutine?.Name + "] , time remaining : [" + hour + ":" + min + ":" + sec + "]");

            return true;
        }

        private void StartRoutineTimer(long seconds)
        {
            StopRoutineTimer();

            lock (lockObj)
            {
                ArtLog.E($"The next routine starts after {seconds} seconds.");

                // Seconds are converted to milliseconds for the timer; for example, 5400 seconds
                // becomes 5,400,000 ms. AutoReset false makes it fire once.
                double remainTime = seconds * 1000;
                routineTimer = new Timer(remainTime);
                routineTimer.AutoReset = false;
                routineTimer.Elapsed += OnRoutineTimerElapsed;
                routineTimer.Start();
            }
        }

        private void StopRoutineTimer()
        {
            lock (lockObj)
            {
                ArtLog.E("Stop routine timer");
                if (routineTimer == null)
                    return;

                routineTimer.Stop();
                routineTimer.Elapsed -= OnRoutineTimerElapsed;
                routineTimer.Dispose();
                routineTimer = null;
            }
        }

        /// <summary>
        /// Runs on a timer thread at a routine's start time. A still-running routine is stopped
        /// first. Outside ambient mode the notification is shown and a 10-second retry is armed.
        /// Otherwise the status is re-evaluated and, if no routine started, the content saved
        /// before the routine is relaunched.
        /// </summary>
        private void OnRoutineTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ArtLog.E("OnRoutineTimerElapsed !!");

            StopRoutineTimer();

            if (RoutineStatus == true)
            {
                ArtLog.I("Running routine ID : " + RunningRoutine?.RoutineID + " , content ID : " + RunningContentID);
                StopRoutine();
            }

            if (IsAmbientMode() == false)
            {
                NotificationControl.ShowNotifcation(NotificationControl.NotificationType.AmbientRoutine);
                ArtLog.I("Not ambient mode. Wait 10 seconds for TV to turn on in ambient mode.");
                StartDelayTimer();
                return;
            }

            UpdateRoutineStatus(false, false, null, null, () => {
                if(RoutineStatus == false)
                {
                    ArtLog.E("There is no currently available routine. Launch rollbacked lastest app !!!");
                    LaunchRollbackedLatestApp();
                }
            });
        }

        /// <summary>
        /// AutoReset true makes the timer fire every Interval minutes until stopped; for example, 5
        /// minutes gives 300,000 ms. System.Timers.Timer rejects an interval of zero or less with
        /// an ArgumentException.
        /// </summary>
        private void StartContentTimer(int minutes)
        {
            StopContentTimer();

            lock (lockObj)
            {
                ArtLog.I($"The next content starts after {minutes} min.");

                double remainTime = minutes * 60 * 1000;
                contentTimer = new Timer(remainTime);
                contentTimer.AutoReset = true;
                contentTimer.Elapsed += OnContentTimerElapsed;
                contentTimer.Start();
            }
        }

        private void StopContentTimer()
        {
            lock (lockObj)
            {
                ArtLog.I("Stop content timer");
                if (contentTimer == null)
                    return;

                contentTimer.Stop();
                contentTimer.Elapsed -= OnContentTimerElapsed;
                contentTimer.Dispose();
                contentTimer = null;
            }
        }

        /// <summary>
        /// Runs on a timer thread on each rotation tick. Once the current time has left the running
        /// window, only content rotation stops; RoutineStatus and RunningRoutine stay as they are.
        /// An empty next ID stops the routine and relaunches the saved content.
        /// </summary>
        private void OnContentTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ArtLog.E("OnContentTimerElapsed !!");

            if (RunningRoutine == null)
            {
                throw new Exception("RunningRoutine is null");
            }

            ArtLog.I("Running routine id : " + RunningRoutine.RoutineID + " , content : " + RunningContentID);

            DateTime curTime;
            if (TryGetCurrentTime(out curTime) == false)
            {
                ArtLog.I("Fail to get current time. return");
                return;
            }

            long compareStartTime = (curTime.Hour * 3600) + (curTime.Minute * 60) + curTime.Second;

            long startTimeSec, endTimeSec;
            RunningRoutine.GetConvertedSeconds(out startTimeSec, out endTimeSec);
            bool isTimeOverlapped = IsTimeOverlapped(startTimeSec, endTimeSec, compareStartTime);

            if (isTimeOverlapped == false)
            {
                ArtLog.I($"Routine[{RunningRoutine.Name}] time's up. [{RunningRoutine.StartTime}:00] ~ [{RunningRoutine.EndTime}:00] | Current time : [{curTime.Hour}:{curTime.Minute}:{curTime.Second}]");
                StopContentTimer();
                return;
            }

            // The next ID is chosen relative to the content now showing. LaunchApp posts the
            // launch to the main thread.
            string contentID = RunningRoutine.GetNextContentID(RunningContentID);
            if (string.IsNullOrEmpty(contentID))
            {
                ArtLog.E("Next content is invalid. Stop routine.");
                StopRoutine(true);
                return;
            }

            RunningContentID = contentID;

            LaunchApp(contentID, RequestFullScreenType.Routine);
        }

        private void StartDelayTimer()
        {
            StopDelayTimer();

            lock (lockObj)
            {
                ArtLog.I("Start delay timer 10 seconds.");

                // Fixed 10-second wait, giving the TV time to enter ambient mode before the
                // routine is re-evaluated.
                double delayTime = 10 * 1000;
                delayTimer = new Timer(delayTime);
                delayTimer.AutoReset = false;
                delayTimer.Elapsed += OnDelayTimerElapsed;
                delayTimer.Start();
            }
        }

        private void StopDelayTimer()
        {
            lock (lockObj)
            {
                ArtLog.I("Stop delay timer");
                if (delayTimer == null)
                    return;

                delayTimer.Stop();
                delayTimer.Elapsed -= OnDelayTimerElapsed;
                delayTimer.Dispose();
                delayTimer = null;
            }
        }

        /// <summary>
        /// Re-evaluates without forcing. If the TV is still outside ambient mode, that evaluation
        /// stops any routine and re-arms the next-start timer instead of waiting again.
        /// </summary>
        private void OnDelayTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ArtLog.I("OnDelayTimerElapsed !!");

            UpdateRoutineStatus();
        }

        /// <summary>
        /// Restarting replaces any running window, so each login opens a fresh 10-second deferral.
        /// </summary>
        private void StartSsoChangedTimer()
        {
            StopSsoChangedTimer();

            lock (lockObj)
            {
                ArtLog.I("Start sso changed timer 10 seconds.");

                double delayTime = 10 * 1000;
                ssoChangedTimer = new Timer(delayTime);
                ssoChangedTimer.AutoReset = false;
                ssoChangedTimer.Elapsed += OnSsoChangedTimerElapsed;
                ssoChangedTimer.Start();
            }
        }

        private void StopSsoChangedTimer()
        {
            lock (lockObj)
            {
                if (ssoChangedTimer == null)
                    return;

                ArtLog.I("Stop sso changed timer");
                ssoChangedTimer.Stop();
                ssoChangedTimer.Elapsed -= OnSsoChangedTimerElapsed;
                ssoChangedTimer.Dispose();
                ssoChangedTimer = null;
            }
        }

        /// <summary>
        /// The timer is stopped and nulled before the post, so the replayed UpdateRoutineActivation
        /// finds no running timer and proceeds. The pending action is read and cleared on the main
        /// thread, outside lockObj.
        /// </summary>
        private void OnSsoChangedTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ArtLog.I("OnSsoChangedTimer Elapsed !!");

            StopSsoChangedTimer();
            MainThreadUtil.MainContext.Post(obj =>
            {
                ArtLog.E("Invoke DoAfterSsoChangeAction");
                DoAfterSsoChangeAction?.Invoke();
                DoAfterSsoChangeAction = null;
            }, null);
        }

        /// <summary>
        /// Seconds until the next occurrence of nextHour:nextMin, in the range 1 to 86400. For
        /// example, current 23:30:00 (84600) with next 01:00 (3600) gives 3600 - 84600 + 86400 =
        /// 5400, which is 1h30m. A start equal to the current time maps to 86400, so it is
        /// scheduled for tomorrow rather than immediately.
        /// </summary>
        private long GetTimeRemaining(int curHour, int curMin, int curSec, int nextHour, int nextMin)
        {
            long currentTimeSec = (curHour * 3600) + (curMin * 60) + curSec;
            long timeRemaining = (nextHour * 3600) + (nextMin * 60) - currentTimeSec + 24 * 3600;
            timeRemaining = timeRemaining % (24 * 3600);
            if (timeRemaining == 0)
            {
                timeRemaining = 24 * 3600;
            }

            string hour, min, sec;
            ConvertSecondsToString(timeRemaining, out hour, out min, out sec);
            ArtLog.E($"[{curHour}:{curMin}:{curSec}] ~ [{nextHour}:{nextMin}:00] => Time remaining : [{hour}:{min}:{sec}]");

            return timeRemaining;
        }

        /// <summary>
        /// Turns an exception from TimeUtil.CurrentTime into a false return with a default
        /// DateTime.
        /// </summary>
        private bool TryGetCurrentTime(out DateTime currentTime)
        {
            try
            {
                currentTime = TimeUtil.CurrentTime;
            }
            catch (Exception ex)
            {
                ArtLog.I("Fail to get current time. " + ex.ToString());
                currentTime = default(DateTime);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Launches one content item full screen as a BACKGROUND request. It does nothing if the ID
        /// is empty or the content item cannot be found, and it does not check the category
        /// lookup's result. The launch itself is posted to the main thread when called from
        /// elsewhere.
        /// </summary>
        private void LaunchApp(string contentID, RequestFullScreenType fullScreenType = RequestFullScreenType.Routine, string extraData = null)
        {
            ArtLog.E("Launch content : " + contentID);
            if (string.IsNullOrEmpty(contentID))
            {
                ArtLog.E("contentID is null or empty");
                return;
            }

            if (DataAPI.GetContentItem(out Content content, contentID) == false)
            {
                ArtLog.E("failed to GetContentItem : " + contentID);
                return;
            }
            DataAPI.GetDefaultCategory(out Category category, contentID, false);
            RequestFullScreen fullscreen = new RequestFullScreen(category, content, FullScreenRequester.BACKGROUND, fullScreenType, String.Empty, extraData);

            if (Thread.CurrentThread.ManagedThreadId != MainThreadUtil.MainThreadId)
            {
                MainThreadUtil.MainContext.Post(obj =>
                {
                    ContentControl.Instance.LaunchContent(fullscreen);
                }, null);
                return;
            }

            ContentControl.Instance.LaunchContent(fullscreen);
        }

        /// <summary>
        /// Relaunches the content saved before the routine as a Normal request. If the saved info
        /// cannot be read, the ID stays "" and LaunchApp returns without launching anything.
        /// </summary>
        private void LaunchRollbackedLatestApp()
        {
            string latestContentID = "";
            try
            {
                if (DataAPI.GetRollbackScreenInfo(out SaveFullScreen savedFullscreen, out bool availableRoutine))
                {
                    latestContentID = savedFullscreen.Content.ContentID;
                }
                else
                {
                    ArtLog.E("Fail to get fullscreen info, Need to set default content");
                }
            }
            catch (Exception ex)
            {
                ArtLog.E("Failed to get latest app info. Get default content ID. exception : " + ex.ToString());
            }

            ArtLog.I("Rollbacked latest app : " + latestContentID);

            LaunchApp(latestContentID, RequestFullScreenType.Normal);
        }

        /// <summary>
        /// Sends a launch request to the ArtApp whose "deeplink" extra carries a JSON object with
        /// mode, command, content_type ROUTINE, the routine id and extra "enable". A separate
        /// "mode" extra is set to "deeplink".
        /// </summary>
        private void LaunchRoutineContent(string availableRoutineID)
        {
            ArtLog.E($"availableRoutineID : {availableRoutineID}");
            AppControl appControl = new AppControl();

            appControl.ApplicationId = Config.Define.ApplicationID.ArtApp;

            var jObject = new JObject();
            jObject.Add("mode", "deeplink");
            jObject.Add("command", "content");
            jObject.Add("content_type", "ROUTINE");
            jObject.Add("id", availableRoutineID);
            jObject.Add("extra", "enable");

            var payload = new Dictionary<string, string>()
                    {
                        { "deeplink",  jObject.ToString() },
                        { "mode", "deeplink"},
                    };

            foreach (var keyValue in payload)
            {
                appControl.ExtraData?.Add(keyValue.Key, keyValue.Value);
            }

            AppControl.SendLaunchRequest(appControl);
        }

        /// <summary>
        /// Bounds are inclusive. The second clause also accepts target + 86400, so a window whose
        /// end is given beyond 86400 matches early-morning times. For example, start 79200 (22:00)
        /// and end 93600, with target 3600 (01:00): 3600 is outside the range, but 90000 lies
        /// inside it.
        /// </summary>
        private bool IsTimeOverlapped(long startTime, long endTime, long targetTime)
        {
            string sHour, sMin, sSec;
            ConvertSecondsToString(startTime, out sHour, out sMin, out sSec);

            string eHour, eMin, eSec;
            ConvertSecondsToString(endTime, out eHour, out eMin, out eSec);

            string tHour, tMin, tSec;
            ConvertSecondsToString(targetTime, out tHour, out tMin, out tSec);

            string tmp = "Start [" + sHour + ":" + sMin + ":" + sSec + "] ~ End [" + eHour + ":" + eMin + ":" + eSec
                        + "] | Target [" + tHour + ":" + tMin + ":" + tSec + "] => ";

            if ((startTime <= targetTime && targetTime <= endTime) ||
                (startTime <= targetTime + 24 * 3600 && targetTime + 24 * 3600 <= endTime))
            {
                ArtLog.I(tmp + " Overlap");
                return true;
            }

            ArtLog.I(tmp + " Don't overlap");
            return false;
        }

        /// <summary>
        /// A routine counts as cancelled when the saved content's ExecutionTime, stamped by
        /// RoutineExitHandler, falls within the run of this window now in progress. For example,
        /// with 09:00–11:00 and an exit stamped at 10:15 today, a check at 10:30 returns true. The
        /// next day the stamp is before that day's start, so it returns false. The default-date
        /// marker always counts as cancelled, while an empty or unparsable stamp does not.
        /// </summary>
        private bool IsCanceledRoutine(AmbientContentRoutine routine)
        {
            ArtLog.E("");
            if (routine == null)
            {
                ArtLog.I("routine is null");
                return false;
            }

            if (DataAPI.GetRollbackScreenInfo(out SaveFullScreen savedFullscreen, out bool availableRoutine) == false)
            {
                ArtLog.E("Fail to get fullscreen info");
                return false;
            }

            Content latestContent = savedFullscreen.Content;
            if (latestContent.ExecutionTime == default(DateTime).ToString("yyyyMMddHHmmss"))
            {
                ArtLog.E("Latest Content StartDate is default Value. Return true");
                return true;
            }

            try
            {
                string contentId = latestContent.ContentID;
                string launchedTimeString = latestContent.ExecutionTime;

                ArtLog.I("latest content id: " + contentId + " time : " + launchedTimeString);

                if (string.IsNullOrEmpty(contentId) || string.IsNullOrEmpty(launchedTimeString))
                {
                    ArtLog.I("Latest Info is null.");
                    return false;
                }

                DateTime launchedTime;
                if (DateTime.TryParseExact(launchedTimeString, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out launchedTime) == false)
                {
                    ArtLog.I("Fail to parse latest content time : " + launchedTimeString);
                    return false;
                }

                DateTime currentTime;
                if(TryGetCurrentTime(out currentTime) == false)
                {
                    ArtLog.I("Fail to get current time");
                    return false;
                }

                // Both bounds are built on today's date. A launch exactly at the start time is not
                // after it, so it does not count. An invalid hour or minute makes the DateTime
                // constructor throw, and the catch then returns false.
                DateTime routineStart = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day,
                    routine.StartTimeHour, routine.StartTimeMin, 0);
                DateTime routineEnd = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day,
                    routine.EndTimeHour, routine.EndTimeMin, 0);

                // For a window that crosses midnight, a launch after today's start up to
                // tomorrow's end, or, while today's end is not past, a launch after yesterday's
                // start up to today's end, falls in the run now going. Either way the user left
                // this run, so it stays cancelled.
                if (routine.EndTimeHour < routine.StartTimeHour)
                {
                    DateTime routineEndPlusDay = routineEnd.AddDays(1);
                    if ((DateTime.Compare(launchedTime, routineStart) == 1 && DateTime.Compare(launchedTime, routineEndPlusDay) != 1)
                        || (DateTime.Compare(currentTime, routineEnd) != 1 && DateTime.Compare(launchedTime, routineStart.AddDays(-1)) == 1 && DateTime.Compare(launchedTime, routineEnd) != 1))
                    {
                        ArtLog.I("routine is unsetted. routine  start time : " + routineStart.ToString()
                           + " routine end time : " + routineEnd.ToString() + " latest content launched time " + launchedTime.ToString());
                        return true;
                    }
                }
                else if (DateTime.Compare(launchedTime, routineStart) == 1 && DateTime.Compare(launchedTime, routineEnd) != 1)
                {
                    ArtLog.I("routine is unsetted. routine  start time : " + routineStart.ToString()
                        + " routine end time : " + routineEnd.ToString() + " latest content launched time " + launchedTime.ToString());
                    return true;
                }

                ArtLog.E("routine start time : " + routineStart.ToString() + " routine end time : " + routineEnd.ToString() + " latest content launched time " + launchedTime.ToString());
            }
            catch (Exception ex)
            {
                ArtLog.I("exception : " + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Formats a seconds count as two-digit hour, minute and second strings for logging; for
        /// example, 3725 gives "01","02","05". Hours are not wrapped, so 90000 gives "25".
        /// </summary>
        private void ConvertSecondsToString(long seconds, out string hour, out string min, out string sec)
        {
            hour = (seconds / 3600).ToString("D2");
            long rem = seconds % 3600;
            min = (rem > 0) ? (rem / 60).ToString("D2") : "00";
            sec = ((seconds % 60)).ToString("D2");
        }

        private bool IsAmbientMode()
        {
            bool isAmbientMode = false;
            var deviceAmbientMode = Deviced.GetAmbientMode();
            var deviceAmbientType = Deviced.GetAmbientType();

            // Ambient mode counts only when the mode is ON and the lowest bit of the ambient type
            // is set.
            if (deviceAmbientMode == AmbientMode.ON && (deviceAmbientType & 1) != 0)
            {
                isAmbientMode = true;
            }

            ArtLog.E($"Deviced_ambientMode : {deviceAmbientMode} , Deviced_ambientType : {deviceAmbientType} => isAmbientMode = {isAmbientMode}");
            return isAmbientMode;
        }

        /// <summary>
        /// Only SIGNALING_TIME_UPDATED is handled. Exceptions are logged and not rethrown to the
        /// signal source.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            try
            {
                ArtLog.E($"signal is {signal.ToString()}");
                if (signal != SignalType.SIGNALING_TIME_UPDATED)
                {
                    return;
                }

                OnSystemTimeUpdated();
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
        }

        /// <summary>
        /// Queues a chain of three worker tasks, each queued from the previous one. The first stops
        /// if no routine item exists. The second stops unless the power state is NORMAL, though an
        /// exception while reading the state is only logged and the chain continues. The third
        /// shows the notification when a routine covers the current time outside ambient mode, and
        /// otherwise re-evaluates the status.
        /// </summary>
        private void OnSystemTimeUpdated()
        {
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                bool isExistRoutineItem = DataAPI.IsRoutineExist();
                ArtLog.E($"Routine exist ? {isExistRoutineItem}");
                if (isExistRoutineItem == false)
                {
                    ArtLog.E("###### Routine is not supported ");
                    return null;
                }
                
                FSParallelThread.Task(new WorkerTask((ob) =>
                {
                    try
                    {
                        ArtLog.E($"######Time is updated");
                        PowerState powerState = Deviced.DevicePowerGetState();
                        ArtLog.E($"Power state : {powerState}");
                        if (powerState != PowerState.NORMAL)
                        {
                            ArtLog.E("Power state isn't Normal. return !!!");
                            return null;
                        }
                    }
                    catch(Exception e)
                    {
                        ArtLog.E(e.Message);
                    }

                    FSParallelThread.Task(new WorkerTask((obj) =>
                    {
                        if (GetAvailableRoutine() != null && IsAmbientMode() == false)
                        {
                            ArtLog.E("Show Routine Notification!");
                            NotificationControl.ShowNotifcation(NotificationControl.NotificationType.AmbientRoutine);
                        }
                        else
                        {
                            UpdateRoutineStatus();
                        }
                        return null;
                    }), null, false, 5000);
                    return null;
                }), null, false, 5000);
                return null;
            }), null, false, 5000);
        }
    }
}
