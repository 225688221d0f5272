/*
 * Keeps the TV's resource-center zone table and audio focus in step with the multiview screens.
 * PreInitialize loads the zone list and PreInitializeAsync pre-assigns default apps to zones.
 * Initialize then sets the multiview policy, subscribes to focus, mode, screen-count, allocation
 * and conflict events, and applies an initial audio focus. Those handlers map screen positions to
 * resource zone IDs through ScreenManager and push app-to-zone and audio-focus changes to
 * RscCenter. Terminate unsubscribes, hands the resource policy back with the off app placed in its
 * zone, and clears the cached focus state.
 */
using System;
using static Interop.RscCenter;
using StateMachine = Tizen.TV.ScreenOnScreen.StateMachine;
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.RscManCenter;
using Tizen.TV.System.RscMgr;
using MSView.Common;
using MSView.Controls.Common;
using MSView.Models.Multiview;

namespace MSView.Controls.Mobile
{
    /// <summary>
    /// A single shared instance, reached through Singleton, so all callers see the same zone list,
    /// cached focus ID and layout flag.
    /// </summary>
    internal class ResourceCenterControl : Singleton<ResourceCenterControl>
    {
        public delegate void DelegateOnChangeRscAudioFocus(MVInfo.MVScreenPosition audioFocusZone);
        public delegate void DelegateOnSwitchScreen(MVInfo.MVScreenPosition source, MVInfo.MVScreenPosition destination);
        public delegate void DelegateOnShowNoTiceScreen(Screen.EnumVSName vsname, MultiviewNoticeScreenReason reason, string appId);
        public delegate void DelegateOnRemoveScreen(MVInfo.MVScreenPosition screen);

        /// <summary>
        /// Each event starts with an empty handler, so Invoke finds a delegate even when no
        /// subscriber has attached.
        /// </summary>
        public event DelegateOnChangeRscAudioFocus OnChangeRscAudioFocus = delegate { };
        public event DelegateOnSwitchScreen OnSwitchScreen = delegate { };
        public event DelegateOnShowNoTiceScreen OnShowNoticeScreen = delegate { };
        public event DelegateOnRemoveScreen OnRemoveScreen = delegate { };

        /// <summary>
        /// The screen position that is logically meant to have audio; it can differ from the zone
        /// RscCenter was last told about (see currentAudioFocusRscID).
        /// </summary>
        public MVInfo.MVScreenPosition CurrentAudioFocus { get; private set; } = MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID;

        /// <summary>
        /// Filled by PreInitialize; GetRscIDList, GetRscZone and SetDefaultAppZone read it and
        /// expect it to be loaded.
        /// </summary>
        private List<RscZone> rsczonelist = null;

        /// <summary>
        /// True between a START and a DONE layout notice, so DONE is sent only after a matching
        /// START.
        /// </summary>
        private bool IsChangingLayout = false;
        /// <summary>
        /// Resource zone ID last sent to RscCenter.SetAudioFocus; the private SetRscAudioFocus
        /// skips a request that repeats it, and Terminate resets it to 0.
        /// </summary>
        private int currentAudioFocusRscID = 0;

        /// <summary>
        /// Must run before SetDefaultAppZone and GetRscIDList, which read the loaded list.
        /// </summary>
        public void PreInitialize()
        {
            FSLogger.Info("MSprofileMajor0 GetRSCZoneList START");
            rsczonelist = RscCenter.GetZoneList();
            FSLogger.Info(String.Format("{0} GetRSCZoneList END rsczonecnt:{1}", "MSprofileMajor0", rsczonelist?.Count));

            // A null list is only logged, so later users of the list find it unset.
            if (rsczonelist == null)
            {
                FSLogger.Error("Failed to get the ResourceCenter ZoneList.");
            }
            else
            {
                CheckRscZoneCnt();
            }
        }
        /// <summary>
        /// Pre-assigns the default apps to zones; it indexes the zone list, so PreInitialize must
        /// have loaded at least two zones.
        /// </summary>
        public void PreInitializeAsync()
        {
            FSLogger.Info("PreInitializeAsync");
            SetDefaultAppZone();
        }

        /// <summary>
        /// Order matters: the multiview policy is set first, then handlers are attached, then the
        /// initial focus is picked and applied.
        /// </summary>
        public bool Initialize()
        {
            FSLogger.Error("MSprofileMajor0 SetPolicy START");
            RscCenter.SetResourcePolicy(rc_rsc_policy_e.RC_RSC_POLICY_MULTIVIEW);
            FSLogger.Error("MSprofileMajor0 SetPolicy END");

            // Each Initialize needs a matching Terminate; a second registration without one would
            // attach every handler twice.
            RegisterCallback();

            // The position is chosen from the launch type and stored before SetDefaultAudioFocus
            // sends it to RscCenter.
            CurrentAudioFocus = GetInitialAudioFocus();
            SetDefaultAudioFocus(CurrentAudioFocus);

            return true;
        }

        /// <summary>
        /// Reverses Initialize: detaches the handlers first so focus changes made here are not
        /// answered by this class's own handlers.
        /// </summary>
        public void Terminate()
        {
            UnregisterCallback();

            // set rsczone policy recovery
            string offAppId = Singleton<MVInfoController>.GetInstance().GetOffAppId();

            // Apps in this config list are handed back as the tv-viewer app instead of their own
            // ID.
            if (MVConfig.NeedToAllocTVViewerBelowAppList.Contains(offAppId))
            {
                offAppId = "org.tizen.tv-viewer";
            }

            // Stays -1 when no screen shows the off app, and that value is then what goes into the
            // app list.
            int lastMultiScreenRscId = -1;
            // Visits positions from the first one while the numeric value is at most NumOfViews;
            // when several positions show the off app, each gets focus in turn and the last one's
            // zone ID is kept.
            for (MVInfo.MVScreenPosition zone = MVInfo.MVScreenPosition.MVSCREEN_POSITION_FIRST; (int)zone <= CommonConfig.NumOfViews; zone++)
            {
                if (offAppId == Singleton<Screen.ScreenListManager>.GetInstance().GetTopAppInfo(zone)?.CurTopApp.AppID)
                {
                    SetAudioFocus(zone);
                    lastMultiScreenRscId = Singleton<Screen.ScreenManager>.GetInstance().GetRscID(zone);
                }
            }

            FSLogger.Error("Clear RscPolicy START");

            // With no off app the policy is cleared with no app list; otherwise the off app is
            // pinned to its last zone.
            if (string.IsNullOrEmpty(offAppId))
            {
                RscCenter.SetResourcePolicy(rc_rsc_policy_e.RC_RSC_POLICY_NONE);
            }
            else
            {
                // The list holds a single entry pairing the zone ID found above with the off app.
                RscAppList rscAppList = RscCenter.GetEmptyAppList();

                FSLogger.Error(string.Format("RSC OffAppID:[{0}] RSCZoneID:[{1}]", offAppId, lastMultiScreenRscId));

                rscAppList.AddApp(lastMultiScreenRscId, offAppId);
                RscCenter.SetResourcePolicy(rc_rsc_policy_e.RC_RSC_POLICY_NONE, rscAppList);
            }
            FSLogger.Error("Clear RscPolicy END");

            // Writes 0 to the remove-screen value so no removed zone ID is left published.
            SetMultiScreenRemoveScreenInfo(0);
            // After reset, the next focus request is sent even if it names the zone that was
            // focused before, unless that zone's ID is 0.
            ResetCurrentAudioFocusRscID();
        }

        /// <summary>
        /// Setting the cache to 0 means a later SetRscAudioFocus is skipped only for zone ID 0.
        /// </summary>
        private void ResetCurrentAudioFocusRscID()
        {
            FSLogger.Error("ResetCurrentAudioFocusRscID");
            currentAudioFocusRscID = 0;
        }

        /// <summary>
        /// Returns the zone IDs in the order RscCenter listed them; relies on the list loaded by
        /// PreInitialize.
        /// </summary>
        public List<int> GetRscIDList()
        {
            List<int> rscIDList = new List<int>();
            foreach (RscZone rscZone in rsczonelist)
            {
                rscIDList.Add(rscZone.GetZoneId());
            }

            return rscIDList;
        }

        /// <summary>
        /// Tells RscCenter which zone an app runs in, turning the screen position into a zone ID
        /// through ScreenManager.
        /// </summary>
        public void SetAppToRscZone(MVInfo.MVScreenPosition pos, string appID)
        {
            if (pos == MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID)
            {
                FSLogger.Error("MVScreenPosition is invalid.");
                return;
            }

            // The launcher ID is replaced by the ID of the app currently running in the Android
            // context, so the zone is tied to that app.
            if (appID.Equals("com.quavilor.tv.android-launcher"))
            {
                appID = Tizen.TV.Application.Android.AppContext.GetCurrentAndroidApplicationId();
            }

            FSLogger.Error(String.Format("{0} SetAppToRscZone START zone:{1} appid:{2} RscZoneId:{3}",
                "MSprofileMajor0", pos, appID, Singleton<Screen.ScreenManager>.GetInstance().GetRscID(pos)));

            // GetRscID is called again here rather than reused from the log line; both calls take
            // the same position.
            RscCenter.SetAppZoneInfo(appID, Singleton<Screen.ScreenManager>.GetInstance().GetRscID(pos));
            FSLogger.Error("MSprofileMajor0 SetAppToRscZone END");
        }

        /// <summary>
        /// Builds one RscAppList from screen-to-app pairs and sends it in a single call.
        /// </summary>
        internal void SetPreAssignedAppList(Dictionary<Screen.EnumVSName, string> preAssignedAppList)
        {
            // An empty dictionary returns before any RscCenter call, so no empty list is sent in
            // that case.
            if (preAssignedAppList.Count <= 0)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "List is empty. Skip to set preAssignedAppList");
                return;
            }

            RscAppList rscAppList = RscCenter.GetEmptyAppList();
            foreach (KeyValuePair<Screen.EnumVSName, string> item in preAssignedAppList)
            {
                int rscId = Singleton<Screen.ScreenManager>.GetInstance().GetRscID(item.Key);
                // A screen with no zone ID is skipped with a log and the rest still go through; if
                // every entry is skipped an empty list is still sent.
                if (rscId == -1)
                {
                    FSLogger.Error("Fail to get RscID. App:[" + item.Value + "]");
                    continue;
                }

                rscAppList.AddApp(rscId, item.Value);
                MVLogger.Error(MVLogger.MVScenario.PF, String.Format("Add RscID:[{0}] AppID:[{1}]", rscId, item.Value));
            }

            MVLogger.Error(MVLogger.MVScenario.PF, "SetPreAssignedAppList START");
            RscCenter.SetPreAssignedAppList(rscAppList);
            MVLogger.Error(MVLogger.MVScenario.PF, "SetPreAssignedAppList END");
        }

        /// <summary>
        /// Sends the zone ID as given and updates the cache without comparing it to the cached ID
        /// and without raising OnChangeRscAudioFocus.
        /// </summary>
        public void SetRscAudioFocus(int zondID)
        {
            FSLogger.Error(string.Format("SetRscAudioFocus zondID:[{0}]", zondID));
            RscCenter.SetAudioFocus(zondID);
            currentAudioFocusRscID = zondID;
        }

        /// <summary>
        /// Re-sends the current logical focus through the deduplicating overload, so it reaches
        /// RscCenter only when the cached zone ID differs.
        /// </summary>
        public void ResetCurrentAudioFocus()
        {
            FSLogger.Error(String.Format("ResetCurrentAudioFocus {0}", CurrentAudioFocus));
            if (CurrentAudioFocus == MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID)
            {
                return;
            }

            SetRscAudioFocus(CurrentAudioFocus);
        }

        /// <summary>
        /// Publishes a zone ID to a vconf memory key; Terminate writes 0 and RemoveScreen writes
        /// the removed screen's zone ID.
        /// </summary>
        public void SetMultiScreenRemoveScreenInfo(int vsid)
        {
            using (CheckTime timer = new CheckTime(String.Format("MSprofileMajor SetMultiScreenRemoveScreenInfo : {0}", vsid)))
            {
                try
                {
                    // A -1 result is logged, and an exception is caught and logged, so this method
                    // never throws to its caller.
                    int ret = Tizen.TV.System.Vconf.SetInt("memory/multiscreen/remove_screen_info", vsid);
                    if (ret == -1)
                    {
                        FSLogger.Error(String.Format("Fail to set SetMultiScreenRemoveScreenInfo Error = {0}", ret));
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("======================== Fail to set SetMultiScreenRemoveScreenInfo. Error : " + e.Message);
                }
            }
        }

        /// <summary>
        /// When key events are being skipped, the work runs through FSParallelThread.Task and this
        /// call can return before the focus is applied; otherwise it runs inline.
        /// </summary>
        public void SetDefaultAudioFocus(MVInfo.MVScreenPosition zone)
        {
            FSLogger.Error(String.Format("SetDefaultAudioFocus zone:[{0}]", zone));

            if (Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().SkipReceiveKeyEvent)
            {
                FSParallelThread.Task(o =>
                {
                    InternalSetDefaultAudioFocus(zone);
                    return null;
                }, null, false, 5000);
            }
            else
            {
                InternalSetDefaultAudioFocus(zone);
            }
        }

        public MVInfo.MVScreenPosition GetCurrentAudioFocus()
        {
            return CurrentAudioFocus;
        }

        /// <summary>
        /// Only raises OnSwitchScreen; no zone or focus state is changed here.
        /// </summary>
        public void SwitchScreen(MVInfo.MVScreenPosition source, MVInfo.MVScreenPosition destination)
        {
            FSLogger.Error(String.Format("SwitchScreen source : {0} <-> dest : {1}", source, destination));

            OnSwitchScreen?.Invoke(source, destination);
        }

        public bool ChangeAudioFocus(MVInfo.MVScreenPosition pos)
        {
            FSLogger.Error(String.Format("ChangeAudioFocus pos:[{0}]", pos));
            return SetAudioFocus(pos);
        }

        /// <summary>
        /// Order: subscribers hear of the removal first, then the app-zone entry is dropped, then
        /// the removed zone ID is published.
        /// </summary>
        internal void RemoveScreen(Models.Layout.MVState curState, MVInfo.MVScreenPosition pos)
        {
            FSLogger.Error(String.Format("RemoveScreen pos:[{0}]", pos));

            OnRemoveScreen?.Invoke(pos);
            RemoveAppZoneInfo(pos);
            SetMultiScreenRemoveScreenInfo(Singleton<Screen.ScreenManager>.GetInstance().GetRscID(pos));
        }

        /// <summary>
        /// Clears the app-to-zone entry for the app on top of the given screen; the zone object
        /// comes from GetRscZone, which is null when no loaded zone has that ID.
        /// </summary>
        public void RemoveAppZoneInfo(MVInfo.MVScreenPosition pos)
        {
            FSLogger.Error(String.Format("RemoveAppZoneInfo START pos:[{0}]", pos));

            int rscID = Singleton<Screen.ScreenManager>.GetInstance().GetRscID(pos);
            Models.VirtualScreeen.VSInfo.VSTopInfo vsTopAppInfo = Singleton<Screen.ScreenListManager>.GetInstance().GetTopAppInfo(pos);

            // With no top app or an empty app ID, the removal is still sent with an empty string
            // for that zone.
            if (vsTopAppInfo != null && !string.IsNullOrEmpty(vsTopAppInfo.CurTopApp?.AppID))
            {
                RscCenter.RemoveAppZoneInfo(vsTopAppInfo.CurTopApp.AppID, GetRscZone(rscID));
                FSLogger.Error(string.Format("RemoveAppZoneInfo AppID:[{0}] RscID:[{1}]", vsTopAppInfo.CurTopApp.AppID, rscID));
            }
            else
            {
                RscCenter.RemoveAppZoneInfo(string.Empty, GetRscZone(rscID));
                FSLogger.Error(string.Format("Fail to get AppID. RemoveAppZoneInfo with empty string. RscID:[{0}]", rscID));
            }
            FSLogger.Error("RemoveAppZoneInfo END");
        }

        /// <summary>
        /// Applies the given zone only while no logical focus has been chosen; CurrentAudioFocus
        /// itself is left unchanged.
        /// </summary>
        internal void CheckDefaultAudioFocus(MVInfo.MVScreenPosition zone)
        {
            if (CurrentAudioFocus == MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID)
            {
                FSLogger.Error("Set Default Audio Focus");

                SetRscAudioFocus(zone);
            }
        }

        /// <summary>
        /// Sends START and sets the flag, so the next NotifyLayoutChangeDone or a focus change can
        /// close the layout change.
        /// </summary>
        internal void NotifyLayoutChangeStart()
        {
            FSLogger.Error("NotifyLayoutChangeStart");

            RscCenter.NotifyLayoutState(RCLayoutState.RSC_LAYOUT_START);

            IsChangingLayout = true;
        }

        /// <summary>
        /// Calls made when no START is pending do nothing, so DONE is sent at most once for each
        /// START.
        /// </summary>
        internal void NotifyLayoutChangeDone()
        {
            FSLogger.Error(String.Format("NotifyLayoutChangeDone IsChangingLayout:[{0}]", IsChangingLayout));

            if (IsChangingLayout)
            {
                RscCenter.NotifyLayoutState(RCLayoutState.RSC_LAYOUT_DONE);

                IsChangingLayout = false;
            }
        }

        /// <summary>
        /// These handlers connect focus, mode, screen-count and allocation changes to the zone and
        /// focus updates below.
        /// </summary>
        private void RegisterCallback()
        {
            FSLogger.Error("RegisterCallback");

            Singleton<Layout.FocusControl>.GetInstance().OnChangeFocus += OnChangeFocus;
            Singleton<Layout.ModeControl>.GetInstance().OnChangeMode += OnChangeMode;
            Singleton<Screen.ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChange;
            RscManager.ConflictCb += OnRscConflictCb;

            Singleton<VirtualScreen.AppAllocatorControl>.GetInstance().OnAllocRequest += OnAllocRequest;
            Singleton<VirtualScreen.AppAllocatorControl>.GetInstance().OnCancelAllocRequest += OnCancelAllocRequest;
        }

        /// <summary>
        /// Detaches the same six handlers that RegisterCallback attached.
        /// </summary>
        private void UnregisterCallback()
        {
            FSLogger.Error("UnregisterCallback");

            RscManager.ConflictCb -= OnRscConflictCb;
            Singleton<Layout.ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;
            Singleton<Layout.FocusControl>.GetInstance().OnChangeFocus -= OnChangeFocus;
            Singleton<Screen.ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCntChange;

            Singleton<VirtualScreen.AppAllocatorControl>.GetInstance().OnAllocRequest -= OnAllocRequest;
            Singleton<VirtualScreen.AppAllocatorControl>.GetInstance().OnCancelAllocRequest -= OnCancelAllocRequest;
        }

        /// <summary>
        /// Zone 0 is taken as the left zone and zone 1 as the right one; screen mirroring always
        /// goes to the right zone.
        /// </summary>
        private void SetDefaultAppZone()
        {
            FSLogger.Error("MSprofileMajor0 Set Default AppZone START");

            RscZone leftZone = rsczonelist[0];
            RscZone rightZone = rsczonelist[1];
            // The left-position config puts the tv-viewer app in the left zone; otherwise the
            // airplay app is put in the right zone.
            RscCenter.SetPreAssignedAppZoneInfo("org.tizen.ScreenMirroring-app-tv", rightZone);

            // Nike-L Model (Zone positions are different)
            if (CommonConfig.AppsSupportPosition == MVConfig.AppsSupportPosition.LEFT)
            {
                RscCenter.SetPreAssignedAppZoneInfo("org.tizen.tv-viewer", leftZone);
                FSLogger.Error("This is NikeL Model");
            }
            else
            {
                RscCenter.SetPreAssignedAppZoneInfo("com.quavilor.tv.airplay-app-2", rightZone);
            }

            FSLogger.Error("MSprofileMajor0 Set Default AppZone END");
        }

        /// <summary>
        /// Returns false without touching state when the screen is empty or a blocking state change
        /// is in progress; otherwise stores the position and sends its zone.
        /// </summary>
        public bool SetAudioFocus(MVInfo.MVScreenPosition pos)
        {
            FSLogger.Error(string.Format("SetAudioFocus curFocus:[{0}]", pos));

            //  Ignore changing audio focus request if screen is empty case
            if (Singleton<Screen.ScreenListManager>.GetInstance().IsScreenEmpty(pos))
            {
                FSLogger.Error(String.Format("Fail to SetAudioFocus because zone:{0} is empty.", pos));
                return false;
            }

            // Checked after the empty test, so a refusal here also leaves CurrentAudioFocus
            // unchanged.
            if (CheckIfChangingStatusCase(pos))
            {
                return false;
            }

            // Set before the RscCenter call, so the logical focus moves even if the deduplicating
            // send below is skipped.
            CurrentAudioFocus = pos;

            FSLogger.Error(String.Format("{0} SetAudioFocus START focus:{1} RscZoneId:{2}",
                "MSprofileMajor0", pos, Singleton<Screen.ScreenManager>.GetInstance().GetRscID(pos)));
            SetRscAudioFocus(pos);
            FSLogger.Error("MSprofileMajor0 SetAudioFocus END");

            return true;
        }

        /// <summary>
        /// Skips the empty-screen, state-change and duplicate checks: it always calls RscCenter,
        /// raises the event, updates the cache and returns true.
        /// </summary>
        public bool ForceToSetAudioFocus(MVInfo.MVScreenPosition pos)
        {
            FSLogger.Error(String.Format("{0} SetAudioFocus START focus:{1} RscZoneId:{2}",
                "MSprofileMajor0", pos, Singleton<Screen.ScreenManager>.GetInstance().GetRscID(pos)));
            int rscID = Singleton<Screen.ScreenManager>.GetInstance().GetRscID(pos);
            RscCenter.SetAudioFocus(rscID);

            CurrentAudioFocus = pos;

            OnChangeRscAudioFocus.Invoke(pos);

            currentAudioFocusRscID = rscID;

            FSLogger.Error("MSprofileMajor0 SetAudioFocus END");
            return true;
        }

        /// <summary>
        /// Example: cache 2 and the position maps to zone 2, so nothing is sent and no event fires;
        /// if it maps to zone 3, zone 3 is sent, the event fires and the cache becomes 3.
        /// </summary>
        private void SetRscAudioFocus(MVInfo.MVScreenPosition curFocus)
        {
            int rscID = Singleton<Screen.ScreenManager>.GetInstance().GetRscID(curFocus);
            FSLogger.Error(String.Format("SetRscAudioFocus curFocus:[{0}] rscID:[{1}]", curFocus, rscID));

            if (currentAudioFocusRscID == rscID)
            {
                FSLogger.Error("Already set. Don't need to set audio focus again.");
                return;
            }

            RscCenter.SetAudioFocus(rscID);

            OnChangeRscAudioFocus.Invoke(curFocus);

            currentAudioFocusRscID = rscID;
        }

        /// <summary>
        /// Invalid, app-boot, Eden and Voice launches start on the first screen; Mobile and Casting
        /// start on the second; any other type starts on the first.
        /// </summary>
        private MVInfo.MVScreenPosition GetInitialAudioFocus()
        {
            MVInfo.MVScreenPosition audioFocus = MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID;

            switch (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType)
            {
                case Models.Multiview.LaunchInfo.LaunchTypeEnum.Invalid:
                case Models.Multiview.LaunchInfo.LaunchTypeEnum.AppBooting:
                case Models.Multiview.LaunchInfo.LaunchTypeEnum.Eden:
                case Models.Multiview.LaunchInfo.LaunchTypeEnum.Voice:
                    audioFocus = MVInfo.MVScreenPosition.MVSCREEN_POSITION_FIRST;

                    // For those launch types, the second screen wins if any app first placed on
                    // VS2 is one of the three listed app IDs.
                    foreach (VirtualScreen.VirtualScreenContext.VSContextAppInfo info in Singleton<VirtualScreen.VirtualScreenContext>.GetInstance().GetInitialResIDList(Screen.EnumVSName.VS2))
                    {
                        switch (info.AppID)
                        {
                            case "org.tizen.ScreenMirroring-app-tv":
                            case "com.quavilor.tv.airplay-app-2":
                            case "com.quavilor.tv.UsbCameraApp":
                                audioFocus = MVInfo.MVScreenPosition.MVSCREEN_POSITION_SECOND;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case Models.Multiview.LaunchInfo.LaunchTypeEnum.Mobile:
                case Models.Multiview.LaunchInfo.LaunchTypeEnum.Casting:
                    audioFocus = MVInfo.MVScreenPosition.MVSCREEN_POSITION_SECOND;
                    break;
                default:
                    audioFocus = MVInfo.MVScreenPosition.MVSCREEN_POSITION_FIRST;
                    break;
            }
            return audioFocus;
        }

        /// <summary>
        /// A count that differs from NumOfViews is passed to FSLogger.Exception as an exception
        /// object; it is not thrown here.
        /// </summary>
        private void CheckRscZoneCnt()
        {
            FSLogger.Error(String.Format("CheckRscZoneCnt Cur NUM_OF_VIEWS:{0}, RscZoneCnt:{1}", CommonConfig.NumOfViews, rsczonelist.Count));
            if (CommonConfig.NumOfViews != rsczonelist.Count)
            {
                FSLogger.Exception(
                    new Exception(String.Format("Not Matched, Cur NUM_OF_VIEWS:{0}, RscZoneCnt:{1}", CommonConfig.NumOfViews, rsczonelist.Count)));
            }
        }
        /// <summary>
        /// Stores the given position as is, but sends only the second zone or the first: for
        /// example INVALID is kept as CurrentAudioFocus while the first zone gets the resource
        /// focus.
        /// </summary>
        private void InternalSetDefaultAudioFocus(MVInfo.MVScreenPosition zone)
        {
            CurrentAudioFocus = zone;

            FSLogger.Error(String.Format("{0} Set Default Audio Focus {1} START", "MSprofileMajor0", CurrentAudioFocus));

            if (CurrentAudioFocus == MVInfo.MVScreenPosition.MVSCREEN_POSITION_SECOND)
            {
                SetRscAudioFocus(CurrentAudioFocus);
            }
            else
            {
                SetRscAudioFocus(MVInfo.MVScreenPosition.MVSCREEN_POSITION_FIRST);
            }
            FSLogger.Error(String.Format("{0} Set Default Audio Focus {1} END", "MSprofileMajor0", CurrentAudioFocus));
        }

        /// <summary>
        /// Linear search by zone ID; List.Find returns null when no zone matches.
        /// </summary>
        private RscZone GetRscZone(int rscID)
        {
            return rsczonelist.Find(zone => zone.GetZoneId() == rscID);
        }
        /// <summary>
        /// Returns true only while a state change is running whose reason is FullScreen2P or
        /// FullScreen2P_Break and whose current status is not PerformingScreenResizeAnimation;
        /// every other case allows the focus change.
        /// </summary>
        private bool CheckIfChangingStatusCase(MVInfo.MVScreenPosition pos)
        {
            if (!Singleton<StateChange.StateMachineControl>.GetInstance().IsChangingStatus())
            {
                return false;
            }

            var reason = Singleton<StateChange.StateMachineControl>.GetInstance().GetRequestInfo().Reason;
            switch (reason)
            {
                case StateMachine.RequestReason.FullScreen2P_Break:
                case StateMachine.RequestReason.FullScreen2P:
                    if (Singleton<StateChange.StateMachineControl>.GetInstance().GetCurStatus() != StateMachine.Status.PerformingScreenResizeAnimation)
                    {
                        FSLogger.Error("Do not change the audio focus during screen size/position change animation.");
                        return true;
                    }

                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// A focus change ends a pending layout change when the state machine is idle, then moves
        /// audio to the newly focused screen; equal positions are ignored.
        /// </summary>
        private void OnChangeFocus(MVInfo.MVScreenPosition preFocus, MVInfo.MVScreenPosition curFocus)
        {
            if (preFocus != curFocus)
            {
                if (IsChangingLayout && !Singleton<StateChange.StateMachineControl>.GetInstance().IsChangingStatus())
                {
                    NotifyLayoutChangeDone();
                }

                SetAudioFocus(curFocus);
            }
        }

        /// <summary>
        /// Audio follows the zone reported with the new mode, subject to the same empty-screen and
        /// state checks as any SetAudioFocus call.
        /// </summary>
        private void OnChangeMode(Models.Multiview.MVMode pre, Models.Multiview.MVMode cur, Models.Layout.MVState curState, MVInfo.MVScreenPosition curZone, MVInfo.MVScreenPosition soundDistributionPos)
        {
            FSLogger.Error(String.Format("{0}", cur));

            SetAudioFocus(curZone);
        }

        /// <summary>
        /// SetAudioFocus refuses empty screens, so a focus chosen while its screen was empty is
        /// sent again once that screen gets its first app.
        /// </summary>
        private void OnScreenCntChange(MVInfo.MVScreenPosition pos, int preCount, int curCount, Models.VirtualScreeen.VSInfo.VSScreenInfo preTopApp, Models.VirtualScreeen.VSInfo.VSScreenInfo curTopApp)
        {
            if (CurrentAudioFocus == MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID)
            {
                FSLogger.Error("CurrentAudioFocus is invalid");
                return;
            }

            // Example: focus SECOND, preCount 0, curCount 1 resends SECOND; a change from 1 to 2,
            // or on another screen, is ignored.
            if (pos == CurrentAudioFocus && preCount == 0 && curCount >= 1)
            {
                FSLogger.Error(String.Format("OnScreenCntChange curAudioFocus:[{0}]", CurrentAudioFocus));

                SetAudioFocus(CurrentAudioFocus);
            }
        }

        /// <summary>
        /// An allocation request ties the app to the zone of the named virtual screen; an unknown
        /// screen maps to INVALID and SetAppToRscZone rejects it.
        /// </summary>
        private void OnAllocRequest(Screen.EnumVSName vsName, string appID)
        {
            FSLogger.Error(string.Format("OnAllocRequest VSName:[{0}] AppID:[{1}]", vsName, appID));
            SetAppToRscZone(Singleton<Screen.ScreenManager>.GetInstance().GetZonePosition(vsName), appID);
        }

        /// <summary>
        /// On cancel, the zone is given back to the app still on top of that screen, so the
        /// cancelled app does not keep it.
        /// </summary>
        private void OnCancelAllocRequest(Screen.EnumVSName vsName, string appID)
        {
            FSLogger.Error(string.Format("OnAllocRequest VSName:[{0}] AppID:[{1}]", vsName, appID));
            MVInfo.MVScreenPosition zone = Singleton<Screen.ScreenManager>.GetInstance().GetZonePosition(vsName);
            if (MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID != zone)
            {
                var topAppInfo = Singleton<Screen.ScreenListManager>.GetInstance().GetTopAppInfo(zone);
                if (null != topAppInfo && !string.IsNullOrEmpty(topAppInfo.CurTopApp.AppID))
                {
                    SetAppToRscZone(zone, topAppInfo.CurTopApp.AppID);
                }
            }
        }

        /// <summary>
        /// Logs the conflict details, then shows a notice screen only when the conflict is between
        /// two different known multiview zones.
        /// </summary>
        private void OnRscConflictCb(object sender, RscManConflictEventArgs e)
        {
            FSLogger.Error("RscManager_ConflictCb");

            FSLogger.Error("CategoryId:" + RscManager.ConflictGetCategoryId(e.rm_conflict_resource_h).ToString());
            FSLogger.Error("DeviceId:" + RscManager.ConflictGetDeviceId(e.rm_conflict_resource_h).ToString());
            FSLogger.Error("ConsumerId:" + RscManager.ConflictGetConsumerId(e.rm_conflict_resource_h).ToString());
            FSLogger.Error("AppId:" + RscManager.ConflictGetAppId(e.rm_conflict_resource_h));

            int consumerId = -1, requesterId = -1;
            consumerId = RscManager.ConflictGetMultiviewZoneIdConsumer(e.rm_conflict_resource_h);
            requesterId = RscManager.ConflictGetMultiviewZoneIdRequester(e.rm_conflict_resource_h);

            FSLogger.Error("ZoneId Consumer:" + consumerId.ToString());
            FSLogger.Error("ZoneId Requester:" + requesterId.ToString());

            // A value of -1 on either side, or the same zone on both, means no cross-zone conflict
            // and nothing is shown.
            if (consumerId != -1 && requesterId != -1 && consumerId != requesterId)
            {
                String appId = RscManager.ConflictGetAppId(e.rm_conflict_resource_h);

                // The notice goes to the screen where the conflicting app is on top; if it is on
                // top nowhere, the consumer's zone picks the screen.
                MVInfo.MVScreenPosition screenPos = Singleton<Screen.ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId);

                if (screenPos == MVInfo.MVScreenPosition.MVSCREEN_POSITION_INVALID)
                {
                    screenPos = Singleton<Screen.ScreenManager>.GetInstance().GetScreenPositionByRscID(consumerId);
                }

                OnShowNoticeScreen?.Invoke(Singleton<Screen.ScreenManager>.GetInstance().GetVSName(screenPos), MultiviewNoticeScreenReason.RESOURCE_CONFLICT, appId);
            }
        }
    }
}
