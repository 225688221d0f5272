/*
 * Shows the VR view's settings key pad. It builds the pad's layouts with an entry animation, then
 * fills a settings list from EntityMgr's entity data, grouped by separator items. OnStart hooks
 * EventMgr events and calls OnCreate, which builds the layouts unless OnPreCreate already did; a
 * display timer then reaches OnDisplayTimedEvent and CreateSettingList. On the first show outside
 * INIT, the list starts with one item and the rest are added one per idle callback, chained
 * through a 5 ms timer, while a 100 ms focus timer waits for the first group to fill;
 * CheckApi.IsLoadingFinished tracks that load. The list and its grouped cache are static and
 * survive OnDestory, so a later show reattaches them, while OnEnd drops them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// Singleton settings pad built on KeyPadBase. Its layouts, list and grouped cache are static
    /// fields, so every instance shares them and they outlive one OnStart/OnDestory cycle.
    /// </summary>
    internal class KeyPadSetting : KeyPadBase
    {
        /// <summary>
        /// Created in OnStart and attached to the base, blur parent and down-arrow layouts when a
        /// mouse is supported; OnDetected handles its taps.
        /// </summary>
        private Tap tap = null;
        /// <summary>
        /// Snapshot of AppStates.AppState taken in OnStart. CreateSettingList tests this copy,
        /// while the other checks read the live AppStates.AppState.
        /// </summary>
        private AppStates.APPSTATE state = AppStates.APPSTATE.NONE;
        /// <summary>
        /// Positions in EntityMgr's EntityDataList of visible items whose adding is deferred to
        /// IdleCallbackFunction. It is sized to the whole entity count, so only the first
        /// indexoflist slots are used.
        /// </summary>
        private int[] ListIndex = null;
        /// <summary>
        /// Next ListIndex slot to add. IdleCallbackFunction advances it by one per call, and
        /// loading counts as finished once it reaches indexoflist.
        /// </summary>
        private int Index = 0;
        /// <summary>
        /// Number of ListIndex slots filled by CreateSettingList.
        /// </summary>
        private int indexoflist = 0;
        private EventMgr.ViewChangeType ChangeType = EventMgr.ViewChangeType.Number2Option;
        private string SwitchKeyName = "";
        /// <summary>
        /// Set when a down-key switch starts, so further switch events are ignored; only OnStart
        /// clears it.
        /// </summary>
        private bool IsSwitching = false;
        /// <summary>
        /// Set by OnPreCreate so OnCreate does not build the layouts a second time; no member of
        /// this class clears it.
        /// </summary>
        private bool IsPreCreate = false;
        /// <summary>
        /// Parameterless delegate type used to wrap IdleCallbackFunction as a System.Delegate for
        /// AddIdle.
        /// </summary>
        private delegate void IdleCallbackFunctionDelegate();
        public static string KeyPadType { get; set; }
        public static string LastCaller { get; set; }
        /// <summary>
        /// Lazily creates the shared instance on first read. The setter can replace it, and after
        /// it is set to null the next read creates a fresh one.
        /// </summary>
        public static KeyPadSetting Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new KeyPadSetting();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }
        /// <summary>
        /// Set by CreateSettingList. No member of this class clears it, so once it is true the
        /// one-item-plus-idle loading path is not taken again and later builds add every item at
        /// once.
        /// </summary>
        private static bool flagShowSetting = false;
        private static BlurView BlurView = null;
        /// <summary>
        /// Grouped cache of visible entity data: index 0 is the first group, and each separator
        /// item opens the next one. SettingsList is built over it, and OnDestorySettingList empties
        /// and drops it.
        /// </summary>
        private static List<List<EntityData>> entityDataListCatch = null;
        private static SettingsList settingList = null;
        private static KeyPadSetting instance = null;
        /// <summary>
        /// Each timer is owned by a Start/End pair below. Starting ends any running timer first;
        /// ending unhooks, stops, disposes and nulls it.
        /// </summary>
        private Timer focusTimer = null;
        private Timer displayListTimer = null;
        private Timer createListTimer = null;
        private Layout blurParent = null;
        private Layout fakeview = null;
        private static Layout mainBoard = null;
        /// <summary>
        /// Down-arrow layout; its opacity is kept at zero while TV access mode is on.
        /// </summary>
        private static Layout downLayout = null;
        private static Layout settingLayout = null;
        private static Layout toggleLayout = null;
        private static Layout entryBg = null;
        private ImageBox settingIcon = null;
        private ImageBox numberIcon = null;
        private ImageBox optionIcon = null;
        /// <summary>
        /// Kept so OnCreateListTimedEvent can hand the same callback to AddIdle again for each next
        /// item.
        /// </summary>
        private global::System.Delegate IdleEventDelegate;

        public void OnEndDisplayListTimer()
        {
            if (displayListTimer != null)
            {
                CommLogger.Error("Default List Timer End!!");
                // Unhooking before disposing keeps a late tick from reaching OnDisplayTimedEvent.
                displayListTimer.Tick -= OnDisplayTimedEvent;
                displayListTimer.Stop();
                displayListTimer.Dispose();
                displayListTimer = null;
            }
        }

        /// <summary>
        /// Schedules OnDisplayTimedEvent after ResourceDef.DisplayTimer milliseconds. That handler
        /// returns false, which stops the NUI timer after a single tick.
        /// </summary>
        public void OnStartDisplayTimer()
        {
            if (displayListTimer != null)
            {
                OnEndDisplayListTimer();
            }
            /* Create a timer for displaying setting pad, although it comes with display event*/
            displayListTimer = new Timer(ResourceDef.DisplayTimer);
            displayListTimer.Tick += OnDisplayTimedEvent;
            displayListTimer.Start();
        }

        /// <summary>
        /// Queues func to run when the application main loop is idle and returns whether that
        /// succeeded. With no application object it returns false, and callers then run the
        /// callback at once instead.
        /// </summary>
        public bool AddIdle(global::System.Delegate func)
        {
            if (AppEntry.Instance.App == null)
            {
                CommLogger.Error("Can not add the idle function!");
                return false;
            }

            return AppEntry.Instance.App.AddIdle(func);
        }

		
        public void OnEndFocTimer()
        {
            if (focusTimer != null)
            {
                CommLogger.Error("SettingList Timer End!!");
                focusTimer.Tick -= OnFocTimedEvent;
                focusTimer.Stop();
                focusTimer.Dispose();
                focusTimer = null;
            }
        }

        /// <summary>
        /// Starts the focus retry timer. OnFocTimedEvent returns true to keep ticking every ms
        /// milliseconds until the first group has an item.
        /// </summary>
        public void OnStartFocTimer(uint ms)
        {
            if (focusTimer != null)
            {
                OnEndFocTimer();
            }
            CommLogger.Error("Start Timer 100 ms!");
            focusTimer = new Timer(ms);
            focusTimer.Tick += OnFocTimedEvent;
            focusTimer.Start();
        }

        public void OnEndCreateListTimer()
        {
            if (createListTimer != null)
            {
                CommLogger.Error("Create List Timer End!!");
                createListTimer.Tick -= OnCreateListTimedEvent;
                createListTimer.Stop();
                createListTimer.Dispose();
                createListTimer = null;
            }
        }

        /// <summary>
        /// Starts a 5 ms timer whose single tick queues IdleCallbackFunction again, leaving the
        /// main loop a gap between two deferred list items.
        /// </summary>
        public void OnStartCreateListTimer()
        {
            if (createListTimer != null)
            {
                OnEndCreateListTimer();
            }
            createListTimer = new Timer(5);
            createListTimer.Tick += OnCreateListTimedEvent;
            createListTimer.Start();
        }

        /// <summary>
        /// Clears the switch guard, snapshots the app state, hooks the EventMgr events and creates
        /// the tap detector before OnCreate, because CreateLayouts attaches the tap detector and
        /// the later list build reads the state.
        /// </summary>
        public override void OnStart()
        {
            CommLogger.Error("---------<< OnStart >>------------");
            IsSwitching = false;
            state = AppStates.AppState;

            CheckApi.IsSettingFirstTimeTts = true;

            EventMgr.Instance.PlayExitEvent += OnPlayExit;
            EventMgr.Instance.AppResumeHandlerEvent += OnAppResumeEvent;
            EventMgr.Instance.AppPauseHandlerEvent += OnAppPauseEvent;
            EventMgr.Instance.ToggleUpdateEvent += OnToggleUpdate;
            EventMgr.Instance.SwitchEvent += OnSwitchEvent;
            EventMgr.Instance.RotationEvent += OnRotationEvent;
            EventMgr.Instance.TvAccessChangeCbEvent += OnTvAccessChangeEvent;

            tap = new Tap(OnDetected); //Create touch event for mouse

            KeyMap.Instance.GrabDirectionKey();
            if (entityDataListCatch == null)
            {
                entityDataListCatch = new List<List<EntityData>>();
            }
            OnCreate();
        }

        /// <summary>
        /// Full teardown of the list: destroys the static SettingsList, then empties and drops the
        /// grouped cache, so the next CreateSettingList rebuilds both from EntityMgr.
        /// </summary>
        public void OnDestorySettingList()
        {
            CommLogger.Error("---------<< OnDestorySettingList >>------------");

            if (settingList != null)
            {
                settingList.OnDestory();
                settingList = null;
            }

            if (entityDataListCatch != null)
            {
                for (int i = 0; i < entityDataListCatch.Count; i++)
                {
                    entityDataListCatch[i].Clear();
                }
                entityDataListCatch = null;
            }
        }

        /// <summary>
        /// Complete shutdown. OnDestory alone keeps the static list for reuse; this also drops the
        /// list and cache, then removes the root base.
        /// </summary>
        public override void OnEnd()
        {
            OnDestory();
            OnDestorySettingList();
            OnRemoveRootBase();
        }

        /// <summary>
        /// Builds the layouts ahead of OnStart, except in init launch mode; IsPreCreate then stops
        /// OnCreate from building them again.
        /// </summary>
        public void OnPreCreate()
        {
            if (EntryParameters.launch_mode == "init")
            {
                CommLogger.Error("Current State is: init, Do nothing!!");
            }
            else
            {
                IsPreCreate = true;
                CreateLayouts();
            }
        }

        /// <summary>
        /// Undoes OnStart. It unhooks every EventMgr handler, including the UpdateSettingList one
        /// added by OnDisplayTimedEvent, stops all three timers, and disposes the popups and the
        /// tap detector.
        /// </summary>
        public override void OnDestory()
        {
            EventMgr.Instance.PlayExitEvent -= OnPlayExit;
            EventMgr.Instance.AppResumeHandlerEvent -= OnAppResumeEvent;
            EventMgr.Instance.AppPauseHandlerEvent -= OnAppPauseEvent;
            EventMgr.Instance.ToggleUpdateEvent -= OnToggleUpdate;
            EventMgr.Instance.SwitchEvent -= OnSwitchEvent;
            EventMgr.Instance.RotationEvent -= OnRotationEvent;
            EventMgr.Instance.TvAccessChangeCbEvent -= OnTvAccessChangeEvent;
            EventMgr.Instance.UpdateSettingListHandlerEvent -= OnUpdateSettingList;
            FocusManager.Instance.ClearFocus();

            OnEndDisplayListTimer();
            OnEndFocTimer();
            OnEndCreateListTimer();

            SubMenuUtil.Instance.HideSubMenu();
            ToastImagePopupView.Instance.Dispose();
            ToastPopupView.Instance.Dispose();
            CbMessageBox.Instance.Dispose();
            tap?.Dispose();

            // Only the list's events are removed here; the static SettingsList itself is kept so
            // the next CreateSettingList can reattach it.
            if (settingList != null)
            {
                settingList.RemoveEvent();
            }

            CommLogger.Error(string.Format("LoadingFinished: {0}", CheckApi.IsLoadingFinished));
            // A list still being filled by idle callbacks is discarded instead, so a later show
            // rebuilds it rather than reusing a partial one. The flag is then set so the next
            // check does not repeat this.
            if (!CheckApi.IsLoadingFinished)
            {
                Instance.OnDestorySettingList();
                CheckApi.IsLoadingFinished = true;
            }

            CheckApi.IsSettingFirstTimeTts = false;
            // Reset the deferred-load cursor so a stale ListIndex is not read after teardown.
            Index = 0;
            indexoflist = 0;
            ListIndex = null;

            base.OnDestory();
        }

        /// <summary>
        /// In init launch mode nothing is built. Otherwise the layouts are built unless OnPreCreate
        /// already did. On Lite products the display timer starts here, because CreateLayouts does
        /// not start it on that path.
        /// </summary>
        protected override void OnCreate()
        {
            if (EntryParameters.launch_mode == "init")
            {
                CommLogger.Error("Current State is: init, Do nothing!!");
            }
            else
            {
                if (!IsPreCreate)
                {
                    CreateLayouts();
                }

                if (TVProductCheck.IsLite())
                {
                    OnStartDisplayTimer();
                }
            }
        }

        protected override void OnUpdate()
        {
        }

        /// <summary>
        /// Exit path: fades mainBoard out, passing ProgressFinished, and drops the fake view and
        /// any half-loaded list. It removes the stored number and option key memory; the setting
        /// key memory is kept only when the exit came from the setting button.
        /// </summary>
        private void OnPlayExit(string reason)
        {
            FocusManager.Instance.ClearFocus();

            OnShowOpcAnimation(mainBoard, 0f, ProgressFinished);
	        KeyPadBase.OnDestoryFakeView();
            CommLogger.Error(string.Format("LoadingFinished: {0}", CheckApi.IsLoadingFinished));
            if (!CheckApi.IsLoadingFinished)
            {
                Instance.OnDestorySettingList();
                CheckApi.IsLoadingFinished = true;
            }
			KeyMemory.Remove(CheckApi.GetFileType(ViewTypes.ViewType.E_VIEW_NUMBER), true);
            KeyMemory.Remove(CheckApi.GetFileType(ViewTypes.ViewType.E_VIEW_OPTION), true);
            if (reason != ResourceDef.EXIT_REASON_SETTING_BTN_CLICK)
            {
				KeyMemory.Remove(CheckApi.GetFileType(ViewTypes.ViewType.E_VIEW_SETTING), true);
            }	
        }

        /// <summary>
        /// On resume, the input region and blur are restored and the exit countdown restarts from
        /// ResourceDef.ExitSeconds.
        /// </summary>
        private void OnAppResumeEvent()
        {
            SetInputRegion();

            VrBlurView.Active();
            ExitTimer.Instance.OnStartTimer(ResourceDef.ExitSeconds, ExitTimer.TimerExitType.NORMAL_EXIT);
        }

        /// <summary>
        /// Builds the pad. The path depends on the product, the app state and
        /// LaunchCountMemory.IsSwitch(). On non-Lite products outside INIT, a zero value plays the
        /// full entry animation and leaves the setting layout to SettingKeyPadShow. Any other value
        /// builds it at once, and 4 shows mainBoard without a fade. Lite products or INIT state
        /// build it at once with a fade.
        /// </summary>
        private void CreateLayouts()
        {
            CommLogger.Error("[EntityDataListCache]: CreateLayouts");
            BaseLayout.BackgroundColor = Color.Transparent;
            BaseLayout.LayoutParam.Align = Aligns.Center;

            if (EnviromentCheck.IsSupportMouse())
            {
                tap?.Attach(BaseLayout);
            }
            int isSwitch = LaunchCountMemory.IsSwitch();
            ClearAni();
            // The fake view is the parent of the toggle and of blurParent, so it must exist before
            // either.
            fakeview = OnCreateFakeView(BaseLayout, 101);
            toggleLayout = null;
            // The toggle appears only with default color mode support outside INIT. While the
            // launch count is below ResourceDef.MaxLaunchNum on a non-switch launch, it is created
            // with the extra true argument and the count is stored plus one; for example, a stored
            // count of 2 becomes 3.
            if (CheckApi.isSupportDefaultColorMode && AppStates.AppState != AppStates.APPSTATE.INIT)
            {
                int countIndex = LaunchCountMemory.ReadCurrentCount();
                CommLogger.Error(string.Format("launch count: {0}, isswitch: {1}", countIndex, isSwitch));
                if (countIndex < ResourceDef.MaxLaunchNum && isSwitch == 0)
                {
                    CommLogger.Error("[TOGGLELAYOUT]: Create Toggle");
                    toggleLayout = CreateToggleLayout(fakeview, 52, true);
                    LaunchCountMemory.WriteCurrentCountToFile(countIndex + 1);
                }
                else
                {
                    CommLogger.Error("[TOGGLELAYOUT]: Create Toggle");
                    toggleLayout = CreateToggleLayout(fakeview, 52);
                }
            }
            blurParent = OnCreateViewLayout(48, fakeview);
            mainBoard = OnCreateMainBoard();
            if (EnviromentCheck.IsSupportMouse())
            {
                tap?.Attach(blurParent);
            }
            if (!TVProductCheck.IsLite() && AppStates.AppState != AppStates.APPSTATE.INIT)
            {
                //prepare to fade in
                if (isSwitch == 0)
                {
                    CommLogger.Info(string.Format("toggleLayout: {0}", toggleLayout));
                    if (toggleLayout != null)
                    {
                        CommLogger.Error("[TOGGLELAYOUT]: toggleLayout.Hide");
                        toggleLayout.Hide();
                    }

                    // The blur, entry background and three icons start invisible, and the
                    // background starts at zero scale, so the animations below bring them in from
                    // the center.
                    BlurView = VrBlurView.GetBlurView();
                    if (BlurView != null)
                    {
                        BlurView.Opacity = 0f;
                    }
                    entryBg = CreateEntryBg(blurParent, 48);
                    settingIcon = CreateSettingButton(blurParent);
                    numberIcon = CreateNumberButton(blurParent);
                    optionIcon = CreateOptionButton(blurParent);

                    settingIcon.Opacity = 0f;
                    numberIcon.Opacity = 0f;
                    optionIcon.Opacity = 0f;
                    entryBg.Scale = new Vector3(0, 0, 1);


                    //UI enters from center
                    AddOpacityAni(settingIcon, 1.0f, 134, 500);
                    AddOpacityAni(numberIcon, 1.0f, 134, 500);
                    AddOpacityAni(optionIcon, 1.0f, 134, 500);
                    AddScaleAni(entryBg, true, 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));


                    // SettingKeyPadShow runs when these animations finish and continues the show.
                    AddAniFinishFunction(SettingKeyPadShow);
                }
                else
                {
                    settingLayout = OnCreateSettingLayout(42);
                    downLayout = OnCreateDownArrowLayout(mainBoard, 6, true);
                    if (!TVAccess.IsTVAccessMode)
                    {
                        tap?.Attach(downLayout);
                    }
                    else
                    {
                        downLayout.Opacity = 0.0f;
                    }
                    // A value of 4 shows mainBoard fully at once and hides the down arrow;
                    // OnDisplayTimedEvent later fades the arrow in and slides the setting layout.
                    if (isSwitch == 4)
                    {
                        mainBoard.Opacity = 1.0f;
                        downLayout.Opacity = 0.0f;
                    }
                    else
                    {
                        AddOpacityAni(mainBoard, 1.0f, 0, 500);
                    }
                    // Start the display timer here, since no entry animation will do it on this
                    // path.
                    OnStartDisplayTimer();
                }
            }
            else
            {
                settingLayout = OnCreateSettingLayout(42);
                downLayout = OnCreateDownArrowLayout(mainBoard, 6, true);
                if (!TVAccess.IsTVAccessMode)
                {
                    tap?.Attach(downLayout);
                }
                else
                {
                    downLayout.Opacity = 0.0f;
                }
                AddOpacityAni(mainBoard, 1.0f, 0, 500);
            }
            // Animations queued on every path are played together, then the layout is updated.
            PlayAni();
            OnUpdateLayout();
        }

        /// <summary>
        /// Finish callback of the entry animation. It unregisters itself first so it runs once,
        /// then fades the entry background away. It creates the setting and down-arrow layouts and
        /// cross-fades from the icons to mainBoard and the setting layout.
        /// </summary>
        private void SettingKeyPadShow(object sender, EventArgs e)
        {
            RemoveAniFinishFunction(SettingKeyPadShow);
            ClearAni();

            if (toggleLayout != null)
            {
                toggleLayout.Show();
                CommLogger.Error("[TOGGLELAYOUT]: toggleLayout.Show()");
            }

            AddScaleAni(entryBg, false, 0, 133, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
            AddOpacityAni(entryBg, 0.0f, 0, 133, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));

            settingLayout = OnCreateSettingLayout(42);
            downLayout = OnCreateDownArrowLayout(mainBoard, 6, true);
            // The arrow starts hidden; it fades in after the other animations only when TV access
            // mode is off, and otherwise stays hidden.
            downLayout.Opacity = 0.0f;
            if (!TVAccess.IsTVAccessMode)
            {
                tap?.Attach(downLayout);
                AddOpacityAni(downLayout, 1.0f, 383, 500);
            }
            // In TV access mode the icons are hidden at once rather than animated.
            if (TVAccess.IsTVAccessMode)
            {
                settingIcon.Opacity = 0;
                optionIcon.Opacity = 0;
                numberIcon.Opacity = 0;
            }
            else
            {
                AddMoveAni(numberIcon, DisplayMetrics.Instance.UnitToPixel(42), 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                AddOpacityAni(numberIcon, 0.0f, 366, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                AddOpacityAni(settingIcon, 0.0f, 0, 166);
                AddOpacityAni(optionIcon, 0.0f, 0, 166, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                AddMoveAni(optionIcon, optionIcon.PositionY + DisplayMetrics.Instance.UnitToPixel(33), 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
            }
            mainBoard.Opacity = 0.0f;
            settingLayout.Opacity = 0.0f;
            // The setting layout grows from 90 percent to full scale while fading in.
            settingLayout.Scale = new Vector3(0.9f, 0.9f, 1);
            AddOpacityAni(settingLayout, 1.0f, 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
            AddOpacityAni(mainBoard, 1.0f, 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
            AddScaleAni(settingLayout, true, 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
            // BlurView was set to zero opacity in CreateLayouts and is brought back here.
            if (BlurView != null)
            {
                AddOpacityAni(BlurView, 1.0f, 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
            }
            OnUpdateLayout();
            PlayAni();
            // The display timer then builds the list.
            OnStartDisplayTimer();
        }

        /// <summary>
        /// Display tick: regrabs keys, announces the UI, builds or reattaches the settings list and
        /// hooks list updates. Returning false stops the timer after this tick.
        /// </summary>
        private bool OnDisplayTimedEvent(object sender, Timer.TickEventArgs e)
        {
            //grab again
            KeyMap.Instance.UnGrabKey();
            KeyMap.Instance.GrabKey();
            EventMgr.Instance.OnUIShowEvent();
            CreateSettingList();
            // Removing before adding keeps a single subscription even when this tick runs on
            // several shows.
            EventMgr.Instance.UpdateSettingListHandlerEvent -= OnUpdateSettingList;
            EventMgr.Instance.UpdateSettingListHandlerEvent += OnUpdateSettingList;
            if (!TVProductCheck.IsLite() && AppStates.AppState != AppStates.APPSTATE.INIT)
            {
                // For switch value 4, finish what CreateLayouts left undone: fade the arrow in,
                // and bring the setting layout from 2 units above its place back down while fading
                // it in.
                if (LaunchCountMemory.IsSwitch() == 4)
                {
                    ClearAni();
                    if (!TVAccess.IsTVAccessMode)
                    {
                        AddOpacityAni(downLayout, 1.0f, 0, 333, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                    }
                    settingLayout.Opacity = 0.0f;
                    settingLayout.UnitPositionY = settingLayout.UnitPositionY - 2;
                    AddMoveAni(settingLayout, settingLayout.PositionY + DisplayMetrics.Instance.UnitToPixel(2), 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                    AddOpacityAni(settingLayout, 1.0f, 0, 500, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                    PlayAni();
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the settings list, or reattaches the kept one. On the first show outside INIT
        /// with entities present, only the first visible item goes into the list and the rest are
        /// queued for IdleCallbackFunction. Otherwise every visible item goes into the cache before
        /// the list is made.
        /// </summary>
        private void CreateSettingList()
        {
            CommLogger.Error(string.Format("============> Count : {0}, {1},{2}, {3}, {4}", EntityMgr.Instance.EntityDataList.Count, settingLayout, flagShowSetting, state, settingList));
            bool isfirst = false;
            if (settingList == null)
            {
                if (entityDataListCatch == null)
                {
                    CommLogger.Debug("Create the entityDataListCatch");
                    entityDataListCatch = new List<List<EntityData>>();
                }

                if (state != AppStates.APPSTATE.INIT && !flagShowSetting && EntityMgr.Instance.EntityDataList.Count != 0)
                {
                    // ListIndex is sized for the case where every entity is deferred; Index and
                    // indexoflist restart at zero.
                    ListIndex = new int[EntityMgr.Instance.EntityDataList.Count];
                    Index = 0;
                    indexoflist = 0;
                    int groupIndex = 0;
                    entityDataListCatch.Add(new List<EntityData>());
                    CommLogger.Info(string.Format("Add to entityDataListCatch: {0}", entityDataListCatch.Count));
                    for (int i = 0; i < EntityMgr.Instance.EntityDataList.Count; i++)
                    {
                        // A separator adds no entry; it opens a new group for later items. For
                        // example, entities A, separator, B, C (hidden), D give groups [A] and [],
                        // with B and D, at positions 2 and 4, queued in ListIndex and indexoflist
                        // 2.
                        if (EntityMgr.Instance.EntityDataList[i].currentData.item_separator)
                        {
                            groupIndex++;
                            entityDataListCatch.Add(new List<EntityData>());
                            CommLogger.Info(string.Format("Add to entityDataListCatch: {0}, seporate: {1}", entityDataListCatch.Count, EntityMgr.Instance.EntityDataList[i].entity.ID));
                        }
                        else
                        {
                            if (EntityMgr.Instance.EntityDataList[i].entity.Visible == true)
                            {
                                CommLogger.Error(string.Format("Add Item :{0} , {1}", groupIndex, EntityMgr.Instance.EntityDataList[i].entity.ID));
                                // The group of each visible item is recorded by ID so
                                // IdleCallbackFunction can later find where a deferred item
                                // belongs.
                                GroupDictionary.Instance.OnCreate(EntityMgr.Instance.EntityDataList[i].entity.ID, groupIndex);
								// Only the first visible item builds the list; each later one is
								// deferred.
								if (settingList == null)
								{
									entityDataListCatch[groupIndex].Add(EntityMgr.Instance.EntityDataList[i]);
									settingList = new SettingsList(settingLayout, entityDataListCatch);
								}
								else
								{
									ListIndex[indexoflist++] = i;
								}
							}
                            else
                            {
                                CommLogger.Error(string.Format("Entity: {0}, Visible: {1}", EntityMgr.Instance.EntityDataList[i].entity.ID, EntityMgr.Instance.EntityDataList[i].entity.Visible));
                            }
                        }
                    }

                    // Loading then continues in the main loop's idle time; if idle registration
                    // fails, the first step runs at once.
                    IdleEventDelegate = new IdleCallbackFunctionDelegate(IdleCallbackFunction);
                    if (!AddIdle(IdleEventDelegate))
                    {
                        CommLogger.Error("Add idle Event Delegate fail!!");
                        IdleCallbackFunction();
                    }
				}
                else
                {
                    // Synchronous build, used in INIT state, after a first show, or with no
                    // entities: each visible item goes straight into its group.
                    int groupIndex = 0;
                    entityDataListCatch.Add(new List<EntityData>());
                    CommLogger.Info(string.Format("Add to entityDataListCatch: {0}", entityDataListCatch.Count));
                    for (int i = 0; i < EntityMgr.Instance.EntityDataList.Count; i++)
                    {
                        if (EntityMgr.Instance.EntityDataList[i].currentData.item_separator)
                        {
                            groupIndex++;
                            entityDataListCatch.Add(new List<EntityData>());
                            CommLogger.Info(string.Format("Add to entityDataListCatch: {0}, seporate: {1}", entityDataListCatch.Count, EntityMgr.Instance.EntityDataList[i].entity.ID));
                        }
                        else
                        {
                            if (EntityMgr.Instance.EntityDataList[i].entity.Visible == true)
                            {
                                GroupDictionary.Instance.OnCreate(EntityMgr.Instance.EntityDataList[i].entity.ID, groupIndex);
                                entityDataListCatch[groupIndex].Add(EntityMgr.Instance.EntityDataList[i]);
                                CommLogger.Info(string.Format("Add to entityDataListCatch: {0}", entityDataListCatch.Count));
                            }
                            else
                            {
                                CommLogger.Error(string.Format("Entity: {0}, Visible: {1}", EntityMgr.Instance.EntityDataList[i].entity.ID, EntityMgr.Instance.EntityDataList[i].entity.Visible));
                            }
                        }
                    }
                    CommLogger.Error(string.Format("============> Count : {0}, {1}", EntityMgr.Instance.EntityDataList.Count, entityDataListCatch.Count));
                    // On Freestyle or Smart Monitor products with no visible item at all, a
                    // placeholder with the setting icon and subtitle is added to the last group,
                    // and the exit countdown starts.
                    if ((TVProductCheck.IsFreestyle() || TVProductCheck.IsSmartMonitor()) && entityDataListCatch.All(group => group.Count == 0))
                    {
                        EntityData entity = new EntityData
                        {
                            currentData = new UIData
                            {
                                focused_icon = ResourceDef.SETTINGICON_FOCUS,
                                unfocused_icon = ResourceDef.SETTINGICON_UNFOCUS,
                                subtitle = ResourceDef.SETTINGICON_SUBTITLE
                            },
                            currentEntityIndex = 0
                        };
                        ExitTimer.Instance.OnStartTimer(ResourceDef.ExitSeconds, ExitTimer.TimerExitType.NORMAL_EXIT);
                        entityDataListCatch[groupIndex].Add(entity);
                    }
                    settingList = new SettingsList(settingLayout, entityDataListCatch);
                }
            }
            else
            {
                // Reuse path: the kept list is attached to the new setting layout, its events are
                // added again and focus is set at once, so no focus timer is needed.
                settingList.AddTo(settingLayout);
                settingList.AddEvent();
				settingLayout.UpdateLayout();
                settingList.OnSetFocus();
                isfirst = true;
                EventMgr.Instance.OnKpiProcessEvent(TypeDef.KPIEvents.SHOW);
                EventMgr.Instance.OnUIResumShowEvent();
            }
            flagShowSetting = true;
            // A newly built list may still be empty or loading, so focus is retried by timer every
            // 100 ms.
            if (!isfirst)
            {
                OnStartFocTimer(100);
            }
            OnUpdateLayout();
            EventMgr.Instance.OnUIResumShowEvent();
            CommLogger.Error(string.Format("============> Count : {0}, {1}", EntityMgr.Instance.EntityDataList.Count, settingLayout));
        }

        /// <summary>
        /// One step of the deferred load: adds the next queued item to its recorded group and
        /// starts the 5 ms timer that queues the next step. With indexoflist 2, the first call adds
        /// ListIndex[0] and sets focus, the second adds ListIndex[1] and marks loading finished,
        /// and a third run started by the timer only marks it again.
        /// </summary>
        private void IdleCallbackFunction()
        {
            // Cleared at the start of each step, so OnPlayExit and OnDestory see a load in
            // progress.
            CheckApi.IsLoadingFinished = false;
            CommLogger.Error(string.Format("IdleCallbackFunction {0}/{1}, {2}", Index, indexoflist, CheckApi.IsLoadingFinished));
            if (Index < indexoflist)
            {
                CommLogger.Error(string.Format("add item {0}/{1}/{2}", Index, ListIndex[Index], EntityMgr.Instance.EntityDataList[ListIndex[Index]].entity.ID));
                int index = GroupDictionary.Instance.OnGetGroupIndex(EntityMgr.Instance.EntityDataList[ListIndex[Index]].entity.ID);
                settingList?.AddData(index, EntityMgr.Instance.EntityDataList[ListIndex[Index++]]);
                OnStartCreateListTimer();
            }
            if (Index >= indexoflist)
            {
                CommLogger.Error("Loading finished!!");
                CheckApi.IsLoadingFinished = true;
            }
            else if (Index == 1)
            {
                settingList?.OnSetFocus();
            }
        }

        /// <summary>
        /// Focus retry tick. While the cache is missing or group 0 is empty, it returns true and
        /// ticks again. Once group 0 has an item, it loads group 0's data, sets focus, ends its own
        /// timer, sends the show events and returns false.
        /// </summary>
        private bool OnFocTimedEvent(object sender, Timer.TickEventArgs e)
        {
            if (entityDataListCatch == null || entityDataListCatch.Count == 0)
            {
                CommLogger.Error("Exception: entityDataListCatch is null");
            }
            else
            {
                CommLogger.Error(string.Format("OnFocTimedEvent Timer Come In {0}!!", entityDataListCatch[0].Count));
                if (entityDataListCatch[0].Count >= 1)
                {
                    // Focus the First setting item
                    settingList.ChangeAllSettingData(0);
                    settingList.OnSetFocus();
                    OnEndFocTimer();
                    EventMgr.Instance.OnKpiProcessEvent(TypeDef.KPIEvents.SHOW);
                    EventMgr.Instance.OnUIResumShowEvent();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Create-list tick: queues the stored idle callback again, or runs it directly if that
        /// fails, then returns false so this timer ticks once.
        /// </summary>
        private bool OnCreateListTimedEvent(object sender, Timer.TickEventArgs e)
        {
            if (!AddIdle(IdleEventDelegate))
            {
                CommLogger.Error("Add idle Event Delegate fail!!");
                IdleCallbackFunction();
            }
            else
            {
                CommLogger.Error("Add idle Event Delegate!!");
            }
            return false;
        }


        /// <summary>
        /// Handles entity updates from EventMgr after the list is shown. The editlayer ID appends
        /// an empty group, and the edit ID adds to the ListEditGroup group. Any other visible item
        /// is added to the editable group.
        /// </summary>
        private void OnUpdateSettingList(EntityData entityData)
        {
            if (entityDataListCatch == null)
            {
                CommLogger.Error("EntityDataListCatch is null!!");
                return;
            }
            CommLogger.Error(string.Format("EntityDataListCatch Count: {0}", entityDataListCatch.Count));

            if (entityData == null || entityData.entity == null || string.IsNullOrWhiteSpace(entityData.entity.ID))
            {
                CommLogger.Error("Null entity !!");
                return;
            }

            CommLogger.Error("OnUpdateSettingList : " + entityData.entity.ID);

            if (entityData.entity.ID == "s/setting.layer.editlayer")
            {
                entityDataListCatch.Add(new List<EntityData>());
                CommLogger.Error("Need to Add a new Group!");
                return;
            }
            else if (entityData.entity.ID != "s/setting.layer.edit")
            {
                if (settingList != null && settingLayout != null)
                {
                    // The Contains check keeps the same entry from being added to the editable
                    // group twice.
                    if (!entityDataListCatch[ResourceDef.EditableGroup].Contains(entityData) && entityData.entity.Visible == true)
                    {
                        // On Freestyle or Smart Monitor, the more item replaces the editable
                        // group's data when its first entry has no entity, such as a placeholder,
                        // which CreateSettingList builds without one.
                        if ((TVProductCheck.IsFreestyle() || TVProductCheck.IsSmartMonitor()) && entityData.entity.ID == "s/setting.layer.more" && entityDataListCatch[ResourceDef.EditableGroup][0].entity == null)
                        {
                            CommLogger.Error("Change Data!");
                            settingList.ChangeAllSettingData(ResourceDef.EditableGroup, entityData);
                        }
                        else
                        {
                            CommLogger.Error("Add Data!");
                            settingList.AddData(ResourceDef.EditableGroup, entityData);
                        }
                    }
                }
            }
            else
            {
                settingList.AddData(ResourceDef.ListEditGroup, entityData);
            }
        }

        /// <summary>
        /// Refreshes the toggle under the same conditions CreateLayouts uses to create it.
        /// </summary>
        private void OnToggleUpdate()
        {
            if (CheckApi.isSupportDefaultColorMode && AppStates.AppState != AppStates.APPSTATE.INIT)
            {
                UpdateToggleLayout(BaseLayout);
            }
        }

        /// <summary>
        /// Only the down key starts a switch, and only outside INIT with no switch running. It
        /// announces Setting2Num, fades the setting layout out, and bounces the arrow down one unit
        /// and back while fading it.
        /// </summary>
        private void OnSwitchEvent(EventMgr.ViewChangeType changetype, string keyname)
        {
            CommLogger.Info(string.Format("IsSwitching: {0}", IsSwitching));
            if (AppStates.AppState != AppStates.APPSTATE.INIT && IsSwitching == false)
            {
                if (keyname == ResourceDef.DownKey)
                {
                    EventMgr.Instance.OnViewChangeEvent(EventMgr.ViewChangeType.Setting2Num, "Down");
                    ClearAni();
                    IsSwitching = true;
                    ChangeType = changetype;
                    SwitchKeyName = keyname;

                    AddOpacityAni(settingLayout, 0.0f, 167, 333, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                    if (!TVAccess.IsTVAccessMode)
                    {
                        AddOpacityAni(downLayout, 0.0f, 167, 333);
                        AddMoveAni(downLayout, downLayout.PositionY + DisplayMetrics.Instance.UnitToPixel(1), 0, 166, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                        AddMoveAni(downLayout, downLayout.PositionY, 167, 333, new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1)));
                    }
                    // SwitchPad only unregisters itself once the animation ends.
                    AddAniFinishFunction(SwitchPad);
                    PlayAni();
                }
            }
        }

        private void SwitchPad(object sender, EventArgs e)
        {
            RemoveAniFinishFunction(SwitchPad);
        }

        /// <summary>
        /// On pause, popups are disposed and the blur is deactivated; OnAppResumeEvent activates it
        /// again.
        /// </summary>
        private void OnAppPauseEvent()
        {
            CommLogger.Error("OnAppPause Event");
            ToastImagePopupView.Instance.Dispose();
            ToastPopupView.Instance.Dispose();
            CbMessageBox.Instance.Dispose();
            VrBlurView.DeActive();
        }

        /// <summary>
        /// Hides the down arrow while TV access mode is on and shows it otherwise; nothing happens
        /// before the arrow exists.
        /// </summary>
        private void OnTvAccessChangeEvent(bool val)
        {
            CommLogger.Error(string.Format("Tv Access Mode: {0}, Set DownLayout", val));
            if (downLayout == null)
            {
                return;
            }
            if (val == true)
            {
                downLayout.Opacity = 0;
            }
            else
            {
                downLayout.Opacity = 1.0f;
            }
        }

        /// <summary>
        /// Tap handler for the attached layouts. A tap on the down icon outside TV access mode
        /// sends key code 116 through KeyMap, and a tap on the blur parent only logs. With a mouse
        /// supported, a tap on any other attached layout exits with the ETC reason and calls
        /// CheckApi.SetPadShowVconf(0).
        /// </summary>
        private void OnDetected(object sender, TapGestureDetector.DetectedEventArgs e)
        {
            CommLogger.Error("OnDetected");
            // Views that are not Layouts are ignored.
            Layout temp = e.View as Layout;
            if (temp == null)
            {
                CommLogger.Error("Detected e.View is null!");
                return;
            }

            CommLogger.Error(temp.Name + " click");
            if ((temp.Name == "downIcon") && !TVAccess.IsTVAccessMode)
            {
                KeyMap.Instance.SendKey(116);
            }
            else if (temp.Name == "blurViewParent")
            {
                CommLogger.Error("Tap: " + temp.Name);
            }
            else//emulator
            {
                if (EnviromentCheck.IsSupportMouse())
                {
                    EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
                    CheckApi.SetPadShowVconf(0);
                }
            }
        }

        /// <summary>
        /// The input region is recalculated when the orientation changes.
        /// </summary>
        private void OnRotationEvent(bool isLandscape)
        {
            SetInputRegion();
        }
    }
}
