/*
 * Tracks Routine objects and which routine IDs are active, keeping the active set in line with a
 * system Vconf key. The constructor reads the key as a comma-separated list and subscribes to its
 * changes. The change callback then sets or clears each loaded routine's Enable flag and fires the
 * handler registered for that ID. SetRoutineState does not set flags itself. When enabling, it
 * first checks the active-count limit and time overlaps, then asks for the change through a
 * deep-link launch or shows a popup. The routine list and the handler map are accessed under one
 * lock object, which the conflict popup's OK action also takes.
 */
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{

    /// <summary>
    /// Time helpers that work on values given in seconds.
    /// </summary>
    class RoutineUtil
    {
        static void ConvertSecondsToString(long seconds, out string hour, out string min, out string sec)
        {
            // Formats seconds as two-digit fields for log text. For example, 3725 gives "01",
            // "02", "05". Hours are not wrapped, so 90000 gives "25".
            hour = (seconds / 3600).ToString("D2");
            long minRemainSec = seconds % 3600;
            min = minRemainSec > 0 ? (minRemainSec / 60).ToString("D2") : "00";
            sec = (seconds % 60).ToString("D2");
        }

        //startTime & endTime & targetTime in secs
        public static bool IsTimeOverlapped(long startTime, long endTime, long targetTime)
        {
            // Checks whether targetTime lies in the inclusive range from startTime to endTime. It
            // also tries targetTime plus one day, so a range running past midnight can match an
            // early target. Example: start 79200 (22:00), end 93600 (02:00 next day), target 3600:
            // 3600 is below the start, but 90000 is inside the range, so the result is true.
            string startHour, startMin, startSec, endHour, endMin, endSec, targetHour, targetMin, targetSec;
            ConvertSecondsToString(startTime, out startHour, out startMin, out startSec);
            ConvertSecondsToString(endTime, out endHour, out endMin, out endSec);
            ConvertSecondsToString(targetTime, out targetHour, out targetMin, out targetSec);

            string strInfo = "Start [" + startHour + ":" + startMin + ":" + startSec
                + "] ~ End [" + endHour + ":" + endMin + ":" + endSec
                + "] | Target [" + targetHour + ":" + targetMin + ":" + targetSec + "] => ";

            // Next day 00:00:00 = 24 * 60 * 60;
            if ((startTime <= targetTime && targetTime <= endTime)
                || (startTime <= targetTime + 86400 && targetTime + 86400 <= endTime))
            {
                FSLogger.Debug("%s1 Overlap", strInfo);
                return true;
            }
            FSLogger.Debug("%s1 Don't overlap", strInfo);
            return false;
        }
    }

    class LifestyleRoutineManager : Common.Singleton<LifestyleRoutineManager>
    {
        /// <summary>
        /// Once this many routines have Enable set, enabling another shows a popup instead.
        /// </summary>
        const int MAX_ACTIVE_ROUTINE = 6;
        List<Routine> routines = new List<Routine>();
        /// <summary>
        /// Active IDs parsed from the Vconf key; the list is replaced as a whole rather than
        /// edited.
        /// </summary>
        List<string> activedIDs = new List<string>();

        /// <summary>
        /// One handler per routine ID; registering again for the same ID replaces the earlier
        /// handler.
        /// </summary>
        Dictionary<string, EventHandler<Routine>> routineEvents = new Dictionary<string, EventHandler<Routine>>();

        readonly object autolock = new object();

        private LifestyleRoutineManager()
        {
            try
            {
                // Split turns an empty string into a list holding one empty entry, not an empty
                // list.
                string state = Tizen.TV.System.Vconf.GetString(CommonVconfKeys.ROUTINEACTIVATION);

                if (null != state)
                {
                    activedIDs = new List<string>(state.Split(new char[] { ',' }));
                }

                // Later key changes arrive in RoutineActivationChangedCallback. If reading or
                // subscribing throws, the error is only logged and the list keeps what was read so
                // far.
                Tizen.TV.System.Vconf.NotifyKeyChanged(CommonVconfKeys.ROUTINEACTIVATION, new Tizen.TV.System.Vconf.VconfCallBack(RoutineActivationChangedCallback), IntPtr.Zero);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }

        private void RoutineActivationChangedCallback(IntPtr node, IntPtr userData)
        {
            try
            {
                // Copies the native key node into a managed struct so its new string value can be
                // read.
                Tizen.TV.System.VconfKeyNode vconfKeyNode = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);
                string newActivateIDs = Tizen.TV.System.Vconf.KeynodeGetStr(ref vconfKeyNode);
                FSLogger.Error("RoutineActivationChangedCallback routine[%s1]", newActivateIDs);

                lock (autolock)
                {
                    // The whole update runs under the lock, so the list swap and the flag changes
                    // happen together with respect to AddRoutine and the other locked readers.
                    activedIDs = new List<string>(newActivateIDs.Split(new char[] { ',' }));
                    
                    // First pass: enables loaded routines that are newly listed. Listed IDs with
                    // no loaded routine are skipped; AddRoutine picks up their state later through
                    // GetRoutineState.
                    foreach (var id in activedIDs)
                    {
                        var find = routines.Find(x => x.RoutineID == id);
                        if (null != find && find.Enable == false)
                        {
                            find.Enable = true;
                            // Routines without a registered handler only get their flag updated.
                            if (routineEvents.TryGetValue(find.RoutineID, out var enableHandler))
                                enableHandler?.Invoke(null, find);
                        }
                    }

                    // Second pass: disables routines that were enabled but are no longer listed.
                    // Handlers receive a null sender and the routine.
                    foreach (var routine in routines)
                    {
                        if (routine.Enable && !activedIDs.Contains(routine.RoutineID))
                        {
                            routine.Enable = false;
                            if (routineEvents.TryGetValue(routine.RoutineID, out var disableHandler))
                                disableHandler?.Invoke(null, routine);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }

        }

        /// <summary>
        /// A single OK button with no action, so it only closes the popup.
        /// </summary>
        MessageBoxWidget.MessageAttributes GetRoutineNumExceedMessageAttributes()
        {
            MessageBoxWidget.MessageAttributes msgAttr = new MessageBoxWidget.MessageAttributes();
            msgAttr.Title = ResourceHelper.GetText(ResourceHelper.TextType.MaximumRoutinesPopupTitle);
            msgAttr.Contents = ResourceHelper.GetText(ResourceHelper.TextType.MaximumRoutinesPopupDescription);

            msgAttr.ListButtons = new List<Button>()
            {
                new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.OK),null),
            };

            msgAttr.FocusButtonIndex = 0;
            return msgAttr;
        }

        /// <summary>
        /// OK asks to disable every conflicting routine and then to enable the selected one, each
        /// through a deep-link request; Cancel has no action. Routines are looked up again when OK
        /// is pressed, so IDs no longer loaded by then are logged and skipped.
        /// </summary>
        MessageBoxWidget.MessageAttributes GetRoutineConflictMessageAttributes(List<string> conflictIDs,string selectedID)
        {
            MessageBoxWidget.MessageAttributes msgAttr = new MessageBoxWidget.MessageAttributes();
            msgAttr.Title = ResourceHelper.GetText(ResourceHelper.TextType.TimeConflict);
            msgAttr.Contents = ResourceHelper.GetText(ResourceHelper.TextType.DescriptionTimeConflictRoutine);

            msgAttr.ListButtons = new List<Button>()
            {
                new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.OK), () =>
                {
                    lock(autolock)
                    {
                        foreach (var id in conflictIDs)
                        {
                            var find = routines.Find(x => x.RoutineID == id);
                            if (null != find)
                            {
                                DeepLinkControl.GetInstance().LaunchArtApp(
                                    DeepLinkParam.Command.Content, DeepLinkParam.ContentType.Routine, find.RoutineID, DeepLinkParam.Extra.Disable);
                            }
                            else
                            {
                                FSLogger.Error("Can not find the conflicted routine[%s1]", id);
                            }
                        }

                        var findSelected = routines.Find(x => x.RoutineID == selectedID);
                        if (null != findSelected)
                        {
                          DeepLinkControl.GetInstance().LaunchArtApp(
                              DeepLinkParam.Command.Content, DeepLinkParam.ContentType.Routine, findSelected.RoutineID, DeepLinkParam.Extra.Enable); 
                        }
                        else
                        {
                            FSLogger.Error("Can not find the selected routine[%s1]", selectedID);
                        }
                    }
                }),
                new Button(ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Cancel),null),
            };

            msgAttr.FocusButtonIndex = 0;
            return msgAttr;
        }

        /// <summary>
        /// Counts routines with Enable set. With MAX_ACTIVE_ROUTINE at 6, it returns true once 6
        /// are active, so a seventh cannot be enabled.
        /// </summary>
        bool CheckMaxExceed()
        {
            int activedCount = 0;
            lock(autolock)
            {
                foreach (var routine in this.routines)
                {
                    if (routine.Enable)
                       activedCount++;
                }
            }

            if (activedCount >= MAX_ACTIVE_ROUTINE)
                return true;

            return false;
        }
        /// <summary>
        /// Two routines conflict when either one's start lies inside the other's range. Checking
        /// both directions catches containment: a selected 08:00–09:00 routine inside an active
        /// 07:00–10:00 one fails the first check but matches the second.
        /// </summary>
        List<string> GetConflictedRoutineIDs(Routine selectedRoutine)
        {
            List<string> conflictedRoutineIDslist = new List<string>();
            selectedRoutine.GetConvertedSeconds(out long convertedstartTime, out long convertedendTime);
            lock (autolock)
            {
                foreach (Routine routine in this.routines)
                {
                    // Only enabled routines count. SetRoutineState calls this only when the
                    // selected routine is disabled, so the routine never matches itself.
                    if (routine.Enable)
                    {
                        routine.GetConvertedSeconds(out long startTime, out long endTime);

                        // check overlapped both way, selected searching in active routines and active routines searching in selected
                        if (RoutineUtil.IsTimeOverlapped(convertedstartTime, convertedendTime, startTime) ||
                            RoutineUtil.IsTimeOverlapped(startTime, endTime, convertedstartTime))
                        {
                            conflictedRoutineIDslist.Add(routine.RoutineID);
                        }
                    }
                }
            }

            return conflictedRoutineIDslist;
        }
        public void AddRoutine(Routine routine)
        {
            lock (autolock)
            {
                FSLogger.Error("AddRoutine [%s1]", routine.RoutineName);
                // Replaces any routine with the same ID, so the list holds at most one routine per
                // ID.
                var find = routines.Find(x => x.RoutineID == routine.RoutineID);
                if (null != find)
                    routines.Remove(find);

                // The state comes from the active-ID list, not from the incoming object's own
                // flag.
                routine.Enable = GetRoutineState(routine.RoutineID);

                // The handler is invoked inside the lock, before the new object is added to the
                // list, and it fires even when the state is unchanged.
                if (routineEvents.ContainsKey(routine.RoutineID))
                {
                    FSLogger.Error("AddRoutine call routine change");
                    routineEvents[routine.RoutineID]?.Invoke(null, routine);
                }
                routines.Add(routine);
            }
        }

        public void RegisterRoutineStateChangeCallback(string routineID, EventHandler<Routine> cb)
        {
            lock (autolock)
            {
                if (routineEvents.ContainsKey(routineID))
                {
                    routineEvents[routineID] = cb;
                }
                else
                {
                    routineEvents.Add(routineID, cb);
                }
            }
        }

        /// <summary>
        /// Only the routine objects are dropped; the handlers and the active-ID list stay.
        /// </summary>
        public void ClearRoutines()
        {
            lock (autolock)
            {
                FSLogger.Error("ClearRoutines");
                routines.Clear();
            }

        }

        /// <summary>
        /// Answers from the Vconf-derived ID list, so it works for IDs with no loaded routine.
        /// </summary>
        public bool GetRoutineState(string routineID)
        {
            return activedIDs.Contains(routineID);
        }

        /// <summary>
        /// Returns the icon paths of the routine's related contents in list order. It returns an
        /// empty list when the ID is unknown or the routine has no related-content list. Only the
        /// lookup holds the lock.
        /// </summary>
        public List<string> GetRelatedContentImgs(string routineID)
        {
            List<string> contentBgImgs = new List<string>();
            Routine routineFinded = null;
            lock (autolock)
            {
                routineFinded = routines.Find(x => x.RoutineID == routineID);
            }
            
            if(null != routineFinded && null != routineFinded.RelatedContentList)
            {
                foreach (RoutineRelatedContent content in routineFinded.RelatedContentList)
                {
                    contentBgImgs.Add(content.ContentIconPath);
                }
            }
            return contentBgImgs;
        }

        /// <summary>
        /// Returns early when the ID is unknown or the routine is already in the requested state.
        /// </summary>
        public void SetRoutineState(string routineID, bool enable)
        {
            try
            {
                Routine routineFind = null;
                lock (autolock)
                {
                    routineFind = routines.Find(x => x.RoutineID == routineID);
                }

                if (null == routineFind)
                {
                    FSLogger.Error("Can not find the Routine [%s1]", routineID);
                    return;
                }

                if (routineFind.Enable == enable)
                {
                    FSLogger.Error("Routine [%s1] state is already [%s2] , not need to set", routineID, CommonUtil.Bool2String(enable));
                    return;
                }

                // Disabling needs no checks and goes straight to the deep-link request.
                if (!enable)
                {
                    DeepLinkControl.GetInstance().LaunchArtApp(DeepLinkParam.Command.Content, DeepLinkParam.ContentType.Routine, routineFind.RoutineID, DeepLinkParam.Extra.Disable);
                }
                else
                {
                    // Enabling stops at the first failed check, first the active limit and then
                    // time conflicts, and shows that check's popup instead of launching.
                    if (CheckMaxExceed())
                    {
                        MessageBoxWidget.MessageAttributes msgAttr = GetRoutineNumExceedMessageAttributes();
                        MessageBoxWidget.Instance.ShowMessageBox(msgAttr);
                        return;
                    }

                    List<string> conflictedIDs = GetConflictedRoutineIDs(routineFind);
                    if (null != conflictedIDs && conflictedIDs.Count > 0)
                    {
                        MessageBoxWidget.MessageAttributes msgAttr = GetRoutineConflictMessageAttributes(conflictedIDs, routineFind.RoutineID);
                        MessageBoxWidget.Instance.ShowMessageBox(msgAttr);
                        return;
                    }

                    DeepLinkControl.GetInstance().LaunchArtApp(DeepLinkParam.Command.Content, DeepLinkParam.ContentType.Routine, routineFind.RoutineID, DeepLinkParam.Extra.Enable);

                    // The popup is optional and shown only when the service reports ready.
                    if (ServiceManager.GetInstance().IsServiceReady("update_routine_popup"))
                    {
                        string title = ResourceHelper.GetText(ResourceHelper.TextType.RoutineOnPopupTitle);
                        string buttonLabel = ResourceHelper.GetMessageText(ResourceHelper.MessageTextType.Close);
                        // The spoken text joins the title, the routine's preview description, the
                        // button label and the button word, separated by spaces.
                        string tts = title + " " + routineFind.PreviewDescription + " " + buttonLabel + " " + ResourceHelper.GetText(ResourceHelper.TextType.Button);
                        // The "routine" entry carries the whole Routine object serialized by
                        // Json.NET.
                        Dictionary<string, string> param = new Dictionary<string, string> {
                                    { "title", title },
                                    { "button_label", buttonLabel },
                                    { "tts_text", tts },            // Text to speak
                                    { "routine", JsonConvert.SerializeObject(routineFind) }, // json of selected routine
                        };
                        ServiceManager.GetInstance().InvokeService("update_routine_popup", param);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }
    }
}
