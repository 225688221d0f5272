/*
 * Drives the multiview add-screen button through its display statuses (ShowUp, UnFocused,
 * UnFocused_ToolTip, Focused and Hidden) and reports each change through two events that views
 * subscribe to. Focus, mode, rotation, screen-count, PBP and contextual-menu callbacks registered
 * in Initialize choose the next status. A 5-second timer steps through NextTimeoutStatusMap, and a
 * 60-second timer moves focus off a button left idle. Before a Focused status is published, the
 * lists of addable content and deletable screens are rebuilt from the current state. Selecting an
 * entry asks StateChangeFacade to add or remove a screen, and the work is finished in a state
 * machine completion handler that unsubscribes itself once it has run.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.ScreenOnScreen.MVMultiHDMI;
using Tizen.TV.ScreenOnScreen.StateMachine;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.AddView;
using MSView.Controls.Common;
using MSView.Controls.KPI;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.SourceInfo;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.CoBAComponent;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using MSView.Models.VirtualScreeen.VSInfo;
using MSView.Views.AddView;
using MSView.TextResource;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.ScreenOnScreen.AppData.RecentApps;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using MSView.Controls.ContextualMenu;
using MSView.Views.MVLayout;
using MSView.Models.AppInfo;

namespace MSView.Controls.AddView
{
    /// <summary>
    /// On models where CheckIfNotSupportAddView is true, the constructor, Initialize and Terminate
    /// return at once, so no callbacks or timers exist and the list getters return null until a
    /// Make method runs.
    /// </summary>
    class AddScreenButtonControl : Singleton<AddScreenButtonControl>
    {
        /// <summary>
        /// Limit shared by the persisted session counter and the in-memory display counter;
        /// reaching it in either one turns the unfocused tooltip off.
        /// </summary>
        private const int ADD_GUIDE_MAX_COUNT = 5;
        /// <summary>
        /// Five-second step timer; each tick moves currentStatus one step along
        /// NextTimeoutStatusMap.
        /// </summary>
        private Timer addViewTimer = null;
        /// <summary>
        /// Sixty-second idle timer for the focused button; started when focus lands on the button,
        /// and stopped when focus leaves or a screen is added or deleted.
        /// </summary>
        private Timer addViewButtonTimer = null;

        /// <summary>
        /// Stays Invalid until the first status is published, so the first InvokeStatus call is
        /// never dropped as a repeat.
        /// </summary>
        private AddViewStatus currentStatus = AddViewStatus.Invalid;
        /// <summary>
        /// True until a status other than ShowUp is invoked; while it is true, a focus time-in
        /// shows ShowUp instead of reacting to the focus target.
        /// </summary>
        private bool firstTime = true;
        private MVLayoutFocus currentFocus = MVLayoutFocus.Invalid;
        /// <summary>
        /// Counts tooltip displays since the last ClearData; nothing else resets it.
        /// </summary>
        private int unfocusedTooltipCount = 0;
        /// <summary>
        /// Becomes Unavailable once the stored count equals the limit, or once a screen is added or
        /// deleted; nothing in this class sets it back to Available.
        /// </summary>
        private UnfocusedTooltipStatus unfocusedTooltipStatus = UnfocusedTooltipStatus.Available;

        /// <summary>
        /// Timeout chain: ShowUp goes to UnFocused after 5 seconds, then to Hidden after another 5;
        /// UnFocused_ToolTip falls back to UnFocused first. Statuses missing from the map, such as
        /// Focused and Hidden, end the chain.
        /// </summary>
        private static Dictionary<AddViewStatus, AddViewStatus> NextTimeoutStatusMap = new Dictionary<AddViewStatus, AddViewStatus>
        {
            { AddViewStatus.ShowUp, AddViewStatus.UnFocused },
            { AddViewStatus.UnFocused, AddViewStatus.Hidden },
            { AddViewStatus.UnFocused_ToolTip, AddViewStatus.UnFocused },
        };

        /// <summary>
        /// Filled by MakeAddViewContentData and MakeDeleteViewData and handed out by the getters as
        /// the same list instances.
        /// </summary>
        private List<AddViewData> addViewDataList = null;
        private List<DeleteViewData> deleteViewDataList = null;
        /// <summary>
        /// Entry chosen in OnAddButtonSelected, held until the add request reaches PostCondition so
        /// that OnAddCompleteEvent can finish the selection.
        /// </summary>
        private AddViewData selectedData = null;

        public delegate void DelegateOnAddViewStatusChanged(AddViewStatus currentStatus);
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event DelegateOnAddViewStatusChanged OnAddViewStatusChanged = (AddViewStatus e) => { };
        public delegate void DelegateOnFocusedStatusChanged(MVScreenPosition screen, string iconPath);
        public event DelegateOnFocusedStatusChanged OnFocusedStatusChanged = (MVScreenPosition e, string h) => { };

        /// <summary>
        /// The stored counter is read here only to set unfocusedTooltipStatus; the returned count
        /// is discarded.
        /// </summary>
        public AddScreenButtonControl() : base()
        {
            if (CheckIfNotSupportAddView())
            {
                return;
            }
            FSLogger.Error("Create");

            GetUnfocusedToolTipVconfCount();
        }

        /// <summary>
        /// Lists and timers are created first, then the callbacks that use them are registered, and
        /// then the stored session counter is incremented once.
        /// </summary>
        public void Initialize()
        {
            if (CheckIfNotSupportAddView())
            {
                return;
            }
            FSLogger.Info("Initialize");
            InitData();
            RegisterCallback();
            SetUnfocusedTooltipVconfCount();
        }

        /// <summary>
        /// Callbacks are removed before the data is cleared, so no callback runs against the nulled
        /// lists and timers.
        /// </summary>
        public void Terminate()
        {
            if (CheckIfNotSupportAddView())
            {
                return;
            }
            FSLogger.Info("Terminate");
            UnregisterCallback();
            ClearData();
        }

        /// <summary>
        /// Called on each focus time-in on the button, so the 60-second idle window runs from the
        /// latest arrival.
        /// </summary>
        public void ResetAddViewButtonTimer()
        {
            FSLogger.Error("Reset AddViewButtonTimer");
            addViewButtonTimer?.Start();
        }

        /// <summary>
        /// In edit mode the status follows the same layout rules as OnChangeMode, with the current
        /// focus used as the zone. In any other mode the tooltip status is requested, and
        /// InvokeStatus drops it if it is already current.
        /// </summary>
        private void OnContextualMenuKeyChanged()
        {
            FSLogger.Error("OnContextualMenuKeyChanged");

            if (Singleton<ModeControl>.GetInstance().GetCurrentMode() == MVMode.Edit)
            {
                // Without a current state no status is chosen.
                var curState = (MVState)Singleton<StateMachine>.GetInstance().CurState;
                if (curState == null)
                {
                    return;
                }
                var curFocus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
                var status = GetAddViewStatusOnEditMode(curState, curFocus);
                InvokeStatus(status);
            }
            else
            {
                InvokeStatus(AddViewStatus.UnFocused_ToolTip);
            }
        }

        public void StopAddViewButtonTimer()
        {
            FSLogger.Error("Stop AddViewButtonTimer");
            addViewButtonTimer?.Stop();
        }

        /// <summary>
        /// Stores the PC or Mobile detail that MakeDeleteViewData and IsIncludeMobileScreen read
        /// back later.
        /// </summary>
        private void UpdateMobileScreenContentType(MVScreenPosition pos, bool isPCMirroring)
        {
            if (isPCMirroring)
            {
                Singleton<ScreenManager>.GetInstance().SetMobileScreenContentType(pos, MSView.Models.Screen.Screen.MobileDetailType.PC);
            }
            else
            {
                Singleton<ScreenManager>.GetInstance().SetMobileScreenContentType(pos, MSView.Models.Screen.Screen.MobileDetailType.Mobile);
            }
        }

        /// <summary>
        /// Only the parent entity's class id is checked, so any tile under the source layer counts
        /// as a source, whatever its own class id.
        /// </summary>
        private bool IsSourceLayer(EntityData entityData)
        {
            return entityData.Parent.Entity.ClassID == "s/source.layer";
        }

        /// <summary>
        /// Records what the new zone will show before it exists, so later lookups such as
        /// MakeDeleteViewData can pick an icon. The source-layer check runs before the switch, and
        /// unknown class ids fall back to AddScreen.
        /// </summary>
        private void SetZoneContentType(EntityData entityData, MVScreenPosition pos)
        {
            FSLogger.Error(entityData.Entity.ClassID ?? "");
            if (IsSourceLayer(entityData))
            {
                FSLogger.Error("Source");
                Singleton<ScreenManager>.GetInstance().SetZoneContentType(pos, MSView.Models.Screen.Screen.ScreenContentType.Source);
                return;
            }
            switch (entityData.Entity.ClassID)
            {
                case "s/mvcontentsapp.tile":
                    FSLogger.Error("App");
                    AppInformation appInfo = Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(entityData.Entity.InstanceID);
                    // Only an app that reports itself locked gets LockedApp, and a null app info
                    // counts as unlocked. The locked app is also stored under the zone's virtual
                    // screen name, so MakeDeleteViewData can show its icon and name.
                    if (appInfo?.IsLocked() == true)
                    {
                        Singleton<ScreenManager>.GetInstance().SetZoneContentType(pos, MSView.Models.Screen.Screen.ScreenContentType.LockedApp);
                        Singleton<ScreenListManager>.GetInstance().AddLockedAppInformation(Singleton<ScreenManager>.GetInstance().GetVSName(pos), appInfo);
                    }
                    else
                    {
                        Singleton<ScreenManager>.GetInstance().SetZoneContentType(pos, MSView.Models.Screen.Screen.ScreenContentType.App);
                    }
                    break;
                case "s/usbcam.tile":
                    FSLogger.Error("usbcam");
                    Singleton<ScreenManager>.GetInstance().SetZoneContentType(pos, MSView.Models.Screen.Screen.ScreenContentType.UsbCam);
                    break;
                case "s/mvmobile.tile":
                    FSLogger.Error("tile");
                    // An instance id of exactly "PC" marks PC mirroring; every other mobile tile
                    // is stored as Mobile.
                    UpdateMobileScreenContentType(pos, entityData.Entity.InstanceID == "PC");
                    break;
                default:
                    Singleton<ScreenManager>.GetInstance().SetZoneContentType(pos, MSView.Models.Screen.Screen.ScreenContentType.AddScreen);
                    break;
            }
        }

        /// <summary>
        /// Add flow: remember the entry, log KPI and the launch source, subscribe the completion
        /// handler, and only then request the add, so any completion raised while AddScreen runs
        /// already reaches the handler.
        /// </summary>
        public void OnAddButtonSelected(AddViewData data)
        {
            FSLogger.Error("OnAddViewButtonSelected");
            selectedData = data;
            KPIManager.API.SelectAddViewButton(Singleton<StateMachineControl>.GetInstance().GetCurMVState());
            Singleton<MVInfoController>.GetInstance().LaunchInfo.UpdateLaunchBy(MVLaunchBy.AddScreenBtn);

            Singleton<StateMachine>.GetInstance().OnCompleteStatus += OnAddCompleteEvent;

            // The state is read before AddScreen, so its screen count plus one is the position of
            // the screen being added; for example, two screens give position 3.
            MVState pre = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            Singleton<StateChangeFacade>.GetInstance().AddScreen(LayoutChangeAction.LandScapeScreen_Add, CheckIfMobileTile(data));
            SetZoneContentType(data.EntityData, (MVScreenPosition)(pre.GetScreenCount() + 1));
            // Adding a screen ends the tooltip guide for this and later sessions and stops the
            // idle timer.
            SetUnfocusedTooltipCountToMax();
            StopAddViewButtonTimer();
        }

        /// <summary>
        /// With a single screen, deleting exits multiview through Exiter instead of removing the
        /// screen. Otherwise the completion handler moves focus back to the add button once the
        /// delete finishes.
        /// </summary>
        public void OnDeleteButtonSelected(DeleteViewData data)
        {
            FSLogger.Error($"OnDeleteButtonSelected {data.Screen}");
            if (IsOneScreen())
            {
                Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.ONE_SCREEN);
            }
            else
            {
                Singleton<StateChangeFacade>.GetInstance().RemoveScreen(data.Screen);
                Singleton<StateMachine>.GetInstance().OnCompleteStatus += OnDeleteCompleteEvent;
                SetUnfocusedTooltipCountToMax();
                StopAddViewButtonTimer();
            }
        }

        public List<AddViewData> GetAddViewContentData()
        {
            return addViewDataList;
        }

        public List<DeleteViewData> GetDeleteViewData()
        {
            return deleteViewDataList;
        }

        /// <summary>
        /// Reads the id saved by SetRecentlyUsedGraphicAppId; any parse status other than Success
        /// gives null.
        /// </summary>
        public string GetRecentlyUsedGraphicAppId()
        {
            if (UIDataStorage.GetUIDataFromStorage(UIDataStorage.KEY_RECENTLY_USED_GRAPHIC_APP_ID, out var appId, true) == UIDataStorage.ParseStatus.Success)
            {
                FSLogger.Error($"GetRecentlyUsedGraphicAppId {appId}");
                return appId;
            }
            else
            {
                FSLogger.Error("GetRecentlyUsedGraphicAppId Fail");
                return null;
            }
        }

        /// <summary>
        /// Called from OnScreenCountChanged when a graphic app becomes the top app of a newly added
        /// screen.
        /// </summary>
        public void SetRecentlyUsedGraphicAppId(string appId)
        {
            UIDataStorage.SaveUIDataToStorage(UIDataStorage.KEY_RECENTLY_USED_GRAPHIC_APP_ID, appId);
        }

        /// <summary>
        /// Get the application ID corresponding to the provided instance ID.
        /// </summary>
        /// <param name="instanceId">The instance ID of the application.</param>
        /// <returns>The application ID corresponding to the instance ID.</returns>
        private string GetAppIdByInstanceId(string instanceId)
        {
            // Any exception thrown by the store lookup or by reading ApplicationId is logged and
            // returned as null, as is an empty instance id.
            try
            {
                if (string.IsNullOrEmpty(instanceId))
                {
                    return null;
                }

                var appId = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(instanceId).ApplicationId;
                FSLogger.Error($"GetAppIdByInstanceId instanceId: {instanceId} appId: {appId}");
                return appId;
            }
            catch (Exception ex)
            {
                FSLogger.Error($"Fail to get App ID: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Builds candidates for the next screen position from ContentEntityDataListControl and
        /// then filters them. Among class ids in ToolTipCaseClassIdList, only the first entry is
        /// kept. Entries under the graphic layer are kept only when their app id matches the stored
        /// recently used graphic app id.
        /// </summary>
        public void MakeAddViewContentData()
        {
            if (addViewDataList == null)
            {
                addViewDataList = new List<AddViewData>();
            }
            // The list is cleared in place rather than replaced, so callers holding it from
            // GetAddViewContentData see the new contents.
            addViewDataList.Clear();

            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            List<EntityData> contentList = new List<EntityData>();

            FSLogger.Error("MakeAddViewContentData");
            // Both enums are compared by their numeric values. When the layout is already at its
            // maximum, contentList stays empty, and so does the result.
            if ((int)curState.GetScreenType() < (int)curState.GetMaxScreenCount())
            {
                // The target position and state must be set before GetEntityDataList, so the list
                // reflects the zone that would be added.
                Singleton<ContentEntityDataListControl>.GetInstance().UpdateCurrentScreen((MVScreenPosition)(curState.GetScreenCount() + 1));
                Singleton<ContentEntityDataListControl>.GetInstance().UpdateCurrentState(curState);
                contentList = Singleton<ContentEntityDataListControl>.GetInstance().GetEntityDataList();
            }

            string graphicAppId = GetRecentlyUsedGraphicAppId();
            var isSmartthingsAdded = false;
            contentList.ForEach((EntityData content) =>
            {
                if (ContextualMenuContentConstants.ToolTipCaseClassIdList.Contains(content.Entity.ClassID))
                {
                    if (isSmartthingsAdded)
                    {
                        return;
                    }
                    isSmartthingsAdded = true;
                }
                else if (content.Parent.Entity.ID == "s/mvcontents.layer@graphic")
                {
                    // A failed lookup returns null, and a missing stored id is also null, so in
                    // that case the entry still matches and is kept.
                    var appId = GetAppIdByInstanceId(content.Entity.InstanceID);
                    // Only the most recently used graphic app is offered.
                    if (graphicAppId != appId)
                    {
                        return;
                    }
                }
                addViewDataList.Add(new AddViewData(content));
            });

            addViewDataList.ForEach((AddViewData data) => FSLogger.Error(data.EntityData.Entity.ClassID + " " + data.EntityData.Entity.InstanceID));
        }

        /// <summary>
        /// Produces one entry per screen, from position 1 to the screen count, in position order,
        /// so every screen gets an entry even when no icon is found.
        /// </summary>
        public void MakeDeleteViewData()
        {
            if (deleteViewDataList == null)
            {
                deleteViewDataList = new List<DeleteViewData>();
            }
            deleteViewDataList.Clear();

            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            for (int index = 1; index <= curState.GetScreenCount(); index++)
            {
                DeleteViewData data;
                // A mobile screen shows a PC or a mobile icon depending on the connected device.
                if (Singleton<ScreenManager>.GetInstance().GetContentType((MVScreenPosition)index) == MSView.Models.Screen.Screen.ScreenContentType.Mobile)
                {
                    // A connected PC mirroring session forces the PC icon for every mobile screen,
                    // even one whose stored detail is Mobile.
                    if (CommonConfig.IsPCMirroringConnected || Singleton<ScreenManager>.GetInstance().GetMobileScreenContentType((MVScreenPosition)index) == MSView.Models.Screen.Screen.MobileDetailType.PC)
                    {
                        data = new DeleteViewData((MVScreenPosition)index, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "contextual_menu/multiview_icon_contents_notepc" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg")), string.Format(TextResource.TextResource.Resources.TV_SID_BILLING_42682_MSG_10, TextResource.TextResource.Resources.COM_SID_PC, TextResource.TextResource.Resources.COM_SID_REMOTE_CBJAN_MACK));
                    }

                    else
                    {
                        data = new DeleteViewData((MVScreenPosition)index, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_preset_mobile" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg")), TextResource.TextResource.Resources.COM_IDWS_MOIP_MOBILE_KR_MO);
                    }
                }
                else
                {
                    string appIconPath = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo((MVScreenPosition)index)?.CurTopApp?.AppIconPath;
                    // The top app's icon is tried first, then a locked app recorded by
                    // SetZoneContentType, and otherwise empty icon and name strings.
                    if (appIconPath != null && !string.IsNullOrEmpty(appIconPath))
                    {
                        data = new DeleteViewData((MVScreenPosition)index, appIconPath, Singleton<ScreenListManager>.GetInstance().GetTopAppInfo((MVScreenPosition)index)?.CurTopApp.AppName);
                    }
                    else if (Singleton<ScreenListManager>.GetInstance().GetLockedAppInformation((MVScreenPosition)index, out AppInformation lockedApp) && !string.IsNullOrEmpty(lockedApp.IconPath))
                    {
                        data = new DeleteViewData((MVScreenPosition)index, lockedApp.IconPath, lockedApp.Name);
                    }
                    else
                    {
                        data = new DeleteViewData((MVScreenPosition)index, string.Empty, string.Empty);
                    }
                }

                deleteViewDataList.Add(data);
            }

            deleteViewDataList.ForEach((DeleteViewData data) => FSLogger.Error(data.IconPath ?? ""));
        }

        /// <summary>
        /// Every lifecycle method checks this first, so unsupported models never register callbacks
        /// or create timers.
        /// </summary>
        private bool CheckIfNotSupportAddView()
        {
            return CommonConfig.NumOfViews == 2 || CommonConfig.IsFunctionLimited;
        }

        private bool CheckIfMobileTile(AddViewData data)
        {
            return data.EntityData.Entity.ClassID == "s/mvmobile.tile";
        }

        /// <summary>
        /// Reads the persisted count and marks the tooltip unavailable when it equals the limit.
        /// count starts at the limit, so a read that throws without setting count leaves the
        /// tooltip treated as used up.
        /// </summary>
        private int GetUnfocusedToolTipVconfCount()
        {
            FSLogger.Error("GetUnfocusedToolTipVconfCount");
            int count = ADD_GUIDE_MAX_COUNT;

            try
            {
                Tizen.TV.System.Vconf.GetInt("db/multiscreen/add_view_guide_count", out count);
                FSLogger.Error($"count {count}");
            }
            catch (Exception e)
            {
                FSLogger.CheckTime(e.Message ?? "");
            }

            if (count == ADD_GUIDE_MAX_COUNT)
            {
                unfocusedTooltipStatus = UnfocusedTooltipStatus.Unavailable;
            }

            return count;
        }

        /// <summary>
        /// Runs once per Initialize and raises the stored count by one. For example, a stored 3
        /// becomes 4, and a stored 4 becomes 5, which disables the tooltip; a stored 5 is left
        /// unchanged.
        /// </summary>
        private void SetUnfocusedTooltipVconfCount()
        {
            FSLogger.Error("SetUnfocusedTooltipVconfCount");
            if (unfocusedTooltipStatus == UnfocusedTooltipStatus.Unavailable)
            {
                FSLogger.Error("already unavailable");
                return;
            }

            int count = GetUnfocusedToolTipVconfCount();
            if (count == ADD_GUIDE_MAX_COUNT)
            {
                FSLogger.Error("already 5 counted");
                unfocusedTooltipStatus = UnfocusedTooltipStatus.Unavailable;
                return;
            }

            try
            {
                Tizen.TV.System.Vconf.SetInt("db/multiscreen/add_view_guide_count", ++count);
                FSLogger.Error($"success to set count {count}");

                if (count == ADD_GUIDE_MAX_COUNT)
                {
                    unfocusedTooltipStatus = UnfocusedTooltipStatus.Unavailable;
                }
            }
            catch (Exception e)
            {
                FSLogger.CheckTime(e.Message ?? "");
            }
        }

        /// <summary>
        /// Writes the limit directly so later sessions start with the tooltip disabled; if the
        /// write throws, the in-memory status stays Available.
        /// </summary>
        private void SetUnfocusedTooltipCountToMax()
        {
            if (unfocusedTooltipStatus == UnfocusedTooltipStatus.Unavailable)
            {
                FSLogger.Error("already unvailable");
                return;
            }

            try
            {
                Tizen.TV.System.Vconf.SetInt("db/multiscreen/add_view_guide_count", ADD_GUIDE_MAX_COUNT);
                unfocusedTooltipStatus = UnfocusedTooltipStatus.Unavailable;
            }
            catch (Exception e)
            {
                FSLogger.CheckTime(e.Message ?? "");
            }
        }

        private enum UnfocusedTooltipStatus
        {
            Available = 0,
            Unavailable = 1,
        }

        /// <summary>
        /// Returns the fields to their constructed values, so the next Initialize starts like the
        /// first one: with ShowUp pending, an Invalid status and new timers from CreateTimer.
        /// unfocusedTooltipStatus is not reset.
        /// </summary>
        private void ClearData()
        {
            firstTime = true;
            currentFocus = MVLayoutFocus.Invalid;
            addViewTimer = null;
            addViewButtonTimer = null;
            currentStatus = AddViewStatus.Invalid;
            unfocusedTooltipCount = 0;
            addViewDataList = null;
            deleteViewDataList = null;
        }

        private void InitData()
        {
            addViewDataList = new List<AddViewData>();
            deleteViewDataList = new List<DeleteViewData>();
            CreateTimer();
        }

        /// <summary>
        /// Both timers are created together, and nothing is done when both already exist.
        /// </summary>
        private void CreateTimer()
        {
            if(addViewTimer != null && addViewButtonTimer != null)
            {
                return;
            }

            addViewTimer = new Timer(5000u);
            addViewTimer.Tick += OnTimerExpired;

            addViewButtonTimer = new Timer(60000u);
            addViewButtonTimer.Tick += OnAddViewButtonTimerExpired;
        }

        /// <summary>
        /// The result of InvokeNextStatus goes back to the NUI timer, which keeps ticking only on
        /// true; a status with no map entry therefore stops it.
        /// </summary>
        private bool OnTimerExpired(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnTimerExpired");
            return InvokeNextStatus();
        }

        /// <summary>
        /// Always returns false, so the idle timer fires once per start and only acts while the
        /// button is still focused.
        /// </summary>
        private bool OnAddViewButtonTimerExpired(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnAddViewButtonTimerExpired");
            if (currentStatus == AddViewStatus.Focused)
            {
                Singleton<FocusControl>.GetInstance().FocusBackFromAddViewButton();
            }
            return false;
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterCallback; keep the two
        /// methods in step.
        /// </summary>
        private void RegisterCallback()
        {
            Singleton<FocusControl>.GetInstance().FocusOnScreenTimein += OnFocusTimeIn;
            Singleton<FocusControl>.GetInstance().OnFocusBackFromAddViewButton += OnFocusBackFromAddViewButton;
            Singleton<ModeControl>.GetInstance().OnChangeMode += OnChangeMode;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCountChanged;
            Singleton<ContextualMenuControl>.GetInstance().OnContextualMenuKeyChanged += OnContextualMenuKeyChanged;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
            Singleton<MVMultiHDMIController>.GetInstance().OnChangedPBPStatus += OnChangedPBPStatus;
        }

        private void UnregisterCallback()
        {
            Singleton<FocusControl>.GetInstance().FocusOnScreenTimein -= OnFocusTimeIn;
            Singleton<FocusControl>.GetInstance().OnFocusBackFromAddViewButton -= OnFocusBackFromAddViewButton;
            Singleton<ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCountChanged;
            Singleton<ContextualMenuControl>.GetInstance().OnContextualMenuKeyChanged -= OnContextualMenuKeyChanged;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
            Singleton<MVMultiHDMIController>.GetInstance().OnChangedPBPStatus -= OnChangedPBPStatus;
        }

        /// <summary>
        /// On a one-screen layout, rotation rebuilds the lists and publishes UnFocused directly.
        /// This bypasses InvokeStatus, so the repeat check is skipped, firstTime is left as it is
        /// and no step timer is started.
        /// </summary>
        private void OnChangeRotationState(RotationState curRotationState)
        {
            FSLogger.Error($"OnChangeRotationState {IsOneScreen()} {currentStatus}");
            if (!IsOneScreen())
            {
                return;
            }

            InvokeStatusFocusedStatusCase(AddViewStatus.UnFocused);
        }

        /// <summary>
        /// With a single screen, leaving the button exits multiview.
        /// </summary>
        private void OnFocusBackFromAddViewButton()
        {
            FSLogger.Error("OnFocusBackFromAddViewButton");
            if (!IsOneScreen())
            {
                return;
            }
            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.ONE_SCREEN);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a change means either the screen gained its first
        /// app or the top app id differs. A focused button is then republished with rebuilt lists,
        /// because delete icons come from top apps.
        /// </summary>
        private void OnScreenCountChanged(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            FSLogger.Error($"OnScreenCountChanged pos: {pos} currentStatus: {currentStatus} preCount: {preCount} curCount: {curCount}");
            var isAppidChanged = preCount == 0 && curCount > 0 || preTopApp.AppID != curTopApp.AppID;
            if (AddViewStatus.Focused == currentStatus && isAppidChanged)
            {
                InvokeStatusFocusedStatusCase(AddViewStatus.Focused);
            }
            // Only an increase of exactly one screen with a graphic top app updates the stored id
            // that MakeAddViewContentData filters on.
            if (Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(curTopApp.AppID) && curCount - preCount == 1)
            {
                SetRecentlyUsedGraphicAppId(curTopApp.AppID);
            }
        }

        /// <summary>
        /// A PBP change while the button is focused republishes Focused with rebuilt lists; in
        /// other statuses it is ignored.
        /// </summary>
        private void OnChangedPBPStatus(MVMultiHDMIConstants.PBPStatus status)
        {
            FSLogger.Error($"OnChangedPBPMode currentStatus: {currentStatus} PBPStatus: {status}");
            if (AddViewStatus.Focused == currentStatus)
            {
                InvokeStatusFocusedStatusCase(AddViewStatus.Focused);
            }
        }

        /// <summary>
        /// Checks only the stored mobile detail type, so a screen whose detail is PC does not
        /// count.
        /// </summary>
        private bool IsIncludeMobileScreen(MVState curState)
        {
            for (int i = 1; i <= curState.GetScreenCount(); ++i)
            {
                if (Singleton<ScreenManager>.GetInstance().GetMobileScreenContentType((MVScreenPosition)i) == MSView.Models.Screen.Screen.MobileDetailType.Mobile)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the edit-mode status from the layout and zone. Screen3 in portrait gives Focused
        /// on zone 3 and the screen-3 variant on other zones, which InvokeStatus publishes as
        /// Focused. A two-screen portrait layout hides the button on zone 2 when maximized or when
        /// any screen is mobile. All other cases give the tooltip.
        /// </summary>
        private AddViewStatus GetAddViewStatusOnEditMode(MVState curState, MVScreenPosition curZone)
        {
            if (curState.IsUltraWideMode())
            {
                if (curState.GetDeviceRotationType() != DeviceRotationType.Portrait)
                {
                    // Ultra-wide in landscape: with Top placement, focus on any zone other than
                    // the ultra-wide one hides the button; with Bottom placement, focus on the
                    // ultra-wide zone itself hides it.
                    if ((curState.GetUltraWidePositionType() == UltraWidePositionType.Top && curZone != curState.GetUltraWideScreenPosition()) ||
                        (curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom && curZone == curState.GetUltraWideScreenPosition()))
                    {
                        return AddViewStatus.Hidden;
                    }
                }
                return AddViewStatus.UnFocused_ToolTip;
            }
            else if (curState.GetScreenType() == ScreenType.Screen2)
            {
                if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait && curZone == (MVScreenPosition)2 && 
                    (curState.IsMaximizationMode() || IsIncludeMobileScreen(curState)))
                {
                    return AddViewStatus.Hidden;
                }
                return AddViewStatus.UnFocused_ToolTip;
            }
            else if (curState.GetScreenType() == ScreenType.Screen3)
            {
                if (curState.GetDeviceRotationType() == DeviceRotationType.Portrait)
                {
                    return curZone == (MVScreenPosition)3 ? AddViewStatus.Focused : AddViewStatus.Focused_ForScreen3_LandscapePosition_RightTop;
                }
                return AddViewStatus.UnFocused_ToolTip;
            }
            return AddViewStatus.UnFocused_ToolTip;
        }

        /// <summary>
        /// Repeated mode notifications are ignored. Viewing mode leaves the current status
        /// untouched, and every other mode except Edit hides the button.
        /// </summary>
        private void OnChangeMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            if (pre == cur)
            {
                return;
            }

            FSLogger.Error($"OnChangeMode {cur}");
            if (cur == MVMode.Edit)
            {
                var status = GetAddViewStatusOnEditMode(curState, curZone);
                InvokeStatus(status);
            }
            else if (cur != MVMode.Viewing)
            {
                InvokeStatus(AddViewStatus.Hidden);
            }
        }

        private void OnFocusTimeIn(MVLayoutFocus focus)
        {
            FSLogger.Error($"OnFocusTimeIn {focus}");
            // While firstTime holds, a time-in on the same target, or the first target recorded,
            // shows ShowUp and starts the 5-second chain. Afterwards, focus on the button starts
            // the idle timer and shows Focused, and any other target shows the tooltip status and
            // stops it.
            if (firstTime && (currentFocus == MVLayoutFocus.Invalid || currentFocus == focus))
            {
                InvokeStatus(AddViewStatus.ShowUp);
                currentFocus = focus;
                return;
            }
            if (focus == MVLayoutFocus.AddViewButton)
            {
                ResetAddViewButtonTimer();
                InvokeStatus(AddViewStatus.Focused);
            }
            else
            {
                InvokeStatus(AddViewStatus.UnFocused_ToolTip);
                StopAddViewButtonTimer();
            }
            currentFocus = focus;
        }

        /// <summary>
        /// Single entry point for status changes. A request equal to currentStatus is dropped and
        /// returns false. It returns true only for the statuses that restart the 5-second timer,
        /// and the tick handler passes that result back to keep the chain going.
        /// </summary>
        private bool InvokeStatus(AddViewStatus status)
        {
            if (currentStatus == status)
            {
                return false;
            }

            FSLogger.Error($"InvokeStatus {status}");

            if (status != AddViewStatus.ShowUp)
            {
                firstTime = false;
            }

            switch (status)
            {
                case AddViewStatus.ShowUp:
                case AddViewStatus.UnFocused:
                    InvokeStatusWithNextStatusCase(status);
                    return true;
                case AddViewStatus.UnFocused_ToolTip:
                    InvokeStatusUnfocusedTooltipCase(status);
                    return true;
                case AddViewStatus.Focused_ForScreen3_LandscapePosition_RightTop:
                case AddViewStatus.Focused:
                    // The view draws Focused alone, so the screen-3 variant is shown as Focused.
                    InvokeStatusFocusedStatusCase(AddViewStatus.Focused);
                    return false;
                case AddViewStatus.Hidden:
                    InvokeStatusWithoutNextStatusCase(status);
                    return false;
            }
            return false;
        }

        /// <summary>
        /// The lists are rebuilt before publishing, so Focused handlers and the per-screen icon
        /// events read current data.
        /// </summary>
        private void InvokeStatusFocusedStatusCase(AddViewStatus status)
        {
            MakeAddViewContentData();
            MakeDeleteViewData();

            InvokeStatusChangingCurrentStatus(status);
        }

        /// <summary>
        /// Publishes the status first and then starts the 5-second timer, so the next step is taken
        /// from NextTimeoutStatusMap.
        /// </summary>
        private void InvokeStatusWithNextStatusCase(AddViewStatus status)
        {
            InvokeStatusChangingCurrentStatus(status);
            addViewTimer?.Start();
        }

        private void InvokeStatusWithoutNextStatusCase(AddViewStatus status)
        {
            InvokeStatusChangingCurrentStatus(status);
        }

        /// <summary>
        /// Focused sends each screen's delete icon through OnFocusedStatusChanged, and any other
        /// status sends an empty icon for zones 1 through the screen count to clear them.
        /// currentStatus is set only after OnAddViewStatusChanged, so handlers that read this class
        /// still see the previous status.
        /// </summary>
        private void InvokeStatusChangingCurrentStatus(AddViewStatus status)
        {
            FSLogger.Error($"InvokeStatusChangingCurrentStatus {status}");
            if (status == AddViewStatus.Focused)
            {
                deleteViewDataList?.ForEach((DeleteViewData data) => OnFocusedStatusChanged(data.Screen, data.IconPath));
            }
            else
            {
                MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
                for (MVScreenPosition index = MVScreenPosition.Zone1; (int)index <= curState.GetScreenCount(); ++index)
                {
                    OnFocusedStatusChanged(index, string.Empty);
                }
            }
            OnAddViewStatusChanged(status);
            currentStatus = status;
        }

        /// <summary>
        /// Ignores every phase except PostCondition. For an app tile, the focused zone is recorded
        /// and the app is marked recent, then the entity's current element is selected. The handler
        /// unsubscribes only when selectedData is set.
        /// </summary>
        private void OnAddCompleteEvent(State src, State dest, Status status, RequestInfo requestInfo)
        {
            if (status != Status.PostCondition)
            {
                return;
            }
            else if(selectedData != null)
            {
                Singleton<StateMachine>.GetInstance().OnCompleteStatus -= OnAddCompleteEvent;
                FSLogger.Error("OnCompleteStatusEvent " + selectedData.EntityData.Entity.ClassID);

                if (selectedData.EntityData.Entity.ClassID == "s/mvcontentsapp.tile")
                {
                    MVScreenPosition pos = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
                    Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone = pos;
                    Singleton<RecentAppsManager>.GetInstance().SetRecentApp(selectedData.EntityData.Entity.InstanceID);
                }
                selectedData.EntityData.Entity.OnSelected(selectedData.EntityData.Entity.CurrentElement);
                selectedData = null;
            }
        }

        /// <summary>
        /// Acts only on PostCondition of a DeleteScreen request: it sets the one-screen focus,
        /// unsubscribes and focuses the add button. Other completions leave it subscribed.
        /// </summary>
        private void OnDeleteCompleteEvent(State src, State dest, Status status, RequestInfo requestInfo)
        {
            if (status != Status.PostCondition)
            {
                return;
            }
            else if (requestInfo.Reason == RequestReason.DeleteScreen)
            {
                FSLogger.Error("OnDeleteCompleteEvent");
                Singleton<FocusControl>.GetInstance().SetFocusOneScreenCase();
                Singleton<StateMachine>.GetInstance().OnCompleteStatus -= OnDeleteCompleteEvent;
                Singleton<FocusControl>.GetInstance().SetFocusToAddViewButton();
            }
        }

        private bool IsOneScreen()
        {
            MVState curState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            return curState.IsOneScreen();
        }

        /// <summary>
        /// When the tooltip is disabled, the request is shown as UnFocused. Otherwise the display
        /// is counted; for example, after four earlier displays this one makes five and writes the
        /// limit to storage. The timer starts in both cases, so the chain continues to UnFocused
        /// and then Hidden.
        /// </summary>
        private void InvokeStatusUnfocusedTooltipCase(AddViewStatus status)
        {
            if (!IsUnfocusedTooltipAvailable())
            {
                status = AddViewStatus.UnFocused;
            }
            else
            {
                unfocusedTooltipCount++;
                FSLogger.Error($"unfocused tool tip show time : {unfocusedTooltipCount}");
                if (unfocusedTooltipCount == ADD_GUIDE_MAX_COUNT)
                {
                    FSLogger.Error("unfocused tool tip shows 5 times in multiview.");
                    SetUnfocusedTooltipCountToMax();
                }
            }

            InvokeStatusChangingCurrentStatus(status);
            addViewTimer?.Start();
        }

        /// <summary>
        /// Looks up the successor of currentStatus in NextTimeoutStatusMap; with no entry it
        /// returns false, which stops the step timer.
        /// </summary>
        private bool InvokeNextStatus()
        {
            AddViewStatus nextAddViewStatus;
            if (NextTimeoutStatusMap.TryGetValue(currentStatus, out nextAddViewStatus))
            {
                return InvokeStatus(nextAddViewStatus);
            }
            return false;
        }

        private bool IsUnfocusedTooltipAvailable()
        {
            return unfocusedTooltipStatus == UnfocusedTooltipStatus.Available;
        }
    }
}
