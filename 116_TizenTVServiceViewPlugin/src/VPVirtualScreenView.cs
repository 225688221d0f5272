/*
 * Shows a tile that plays a live virtual screen of the most recent app while focused, and falls
 * back to a static thumbnail image with a title otherwise. Create builds a hidden
 * VirtualScreenComponent and a thumbnail layout, and UpdateView reads the entity's UI JSON for the
 * icon, the title and the topmost app's id and lock state. OnFocused starts a one-shot timer; when
 * it fires, IsThumbnailVisibleCase chooses between tearing down the virtual screen and showing the
 * thumbnail, or OnPresented, which binds the app's process to virtual screen 101 (SetVSC) and
 * shows the wind (SetWind). OnUnfocused, app termination and the "vs_hide" value undo this through
 * DestroyVSC, which unbinds the process, hides the wind and disposes the component. The bound
 * process ID and the bound flag are static, so every instance shares them.
 */
using System;
using System.IO;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Accessibility;
using Tizen.NUI.Binding;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.Vdb;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Animation;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.State;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.ViewPlugin;
using Timer = Tizen.NUI.Timer;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This class is used to display Home Dashboard VirtualScreenView.
    /// </summary>
    internal class VPVirtualScreenView : VPFlexibleViewBase, IChangeValue
    {
        public static readonly string CLASS_ID = "VirtualScreenView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display recent app.";
        /// <summary>
        /// Process ID currently bound to the virtual screen, shared by all instances because it is
        /// static; -1 means no process is bound. OnPresented only binds a new process while this is
        /// -1, and UnsetVSC sets it back to -1.
        /// </summary>
        private static int recentPID = -1;
        /// <summary>
        /// True only after SetVSC has bound a process to the virtual screen; DestroyVSC unbinds
        /// only when this is set, and SetWind shows the wind only when it is set.
        /// </summary>
        private static bool isSetVSC = false;

        /// <summary>
        /// Created in Create and again in SetVSC if it was disposed; DestroyVSC disposes it and
        /// leaves it null, so every user checks it for null first.
        /// </summary>
        private VirtualScreenComponent virtualScreenComponent;
        private Layout thumbnailLayout;
        /// <summary>
        /// Passed to the VirtualScreenComponent constructor together with virtualScreenID.
        /// </summary>
        private string VirtualStateName = "FLUX";
        private TextBox textBox;
        private Wind wind = null;
        private string topmostAppID = null;
        private string topmostAppStoreID = null;
        /// <summary>
        /// Process ID of this host, looked up once in Create and registered with
        /// VirtualScreenLinker as the parent of the virtual screen.
        /// </summary>
        private int myPID = -1;
        /// <summary>
        /// Same ID is given to the component and to every VirtualScreenLinker call, so the
        /// component and the process binding refer to one screen.
        /// </summary>
        private readonly int virtualScreenID = 101;
        private bool isAppTerminated = false;
        /// <summary>
        /// Read from the entity's extension data in UpdateView; while set, UpdateThumbnail can pick
        /// the lock icon and OnSelected may defer the selection.
        /// </summary>
        private bool isAppLocked = false;
        private string lockFocusedIcon = "";
        private string focusedIcon = "";
        /// <summary>
        /// Set in OnSelected when a locked app's thumbnail is showing; OnAppStateChanged then
        /// forwards the selection once that app comes to the foreground. Focus changes, new
        /// selections and UnsetVSC clear it.
        /// </summary>
        private bool isLockedAppSelected = false;

        // Set a timer because TV plays autoplay after a certain time.
        Timer thumbnailTimer = new Timer(500);
        // Save the last focused tile in FocusChanged()
        private Common.CoBA.Tile FocusedTile = null;
        /// <summary>
        /// Created in Create, so methods that use it must not run before Create.
        /// </summary>
        private VirtualScreenController screenController = null;

        /// @see ViewPluginBase.cs : ViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
        public VPVirtualScreenView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.InfoC("");
            // Kept for UpdateView, which resolves the focused icon to a local file path through
            // it.
            rmInstance = ResourceManager.GetInstance();


            // One-shot handler: returning false from a NUI Timer tick stops the timer, so it runs
            // once per start in OnFocused. The true branch drops the live screen and shows the
            // static thumbnail; the other branch hides the thumbnail, binds and shows the live
            // screen, and limits the window frame rate.
            thumbnailTimer.Tick += (source, args) => {

                bool visible = IsThumbnailVisibleCase();
                if (visible)
                {
                    FSLogger.InfoC("Not visible case. Need to destroy VSC.");
                    UpdateVSCThumbnailVisible(false);
                    DestroyVSC();
                    ShowThumbnail(true);
                }
                else
                {
                    UpdateVSCThumbnailVisible(false);
                    thumbnailLayout.Hide();
                    OnPresented();
                    CurrentState.SetWindowHintLimitFPS(true);
                }

                FSLogger.DebugC("onShowTimer with thumbnail: %s1", visible ? "T" : "F");
                return false;
            };
        }

        /// @see ViewPluginBase.cs : Alloc(ViewPluginBase parent, string instanceId)
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC("Alloc : %s1 %s2", instanceId, CLASS_ID);

            return new VPVirtualScreenView(parent, CLASS_ID, instanceId);
        }

        /// @see ViewPluginBase.cs : Create(FluxView myView, JsonObject data)
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.InfoC("Create: %s1 - %s2", ClassID, InstanceID);

            // Disables the list effect and keeps the focus line always visible; FocusLineVisible
            // is then switched by OnFocused and OnUnfocused.
            NoListEffect = true;
            FocusLine = FocusLineEffect.VisibleAlways;
            // Handlers are registered before the controller exists, so an event that arrives
            // during Create would find screenController null.
            RegisterEventHandler();

            screenController = new VirtualScreenController();
            myPID = GetAppPid("com.quavilor.tv.csfs");

            using (CheckTime time = new CheckTime("Create VirtualScreenView"))
            {
                base.Create(myView, entity);
                time.Check("Start");

                // The component is created before the thumbnail layout is added to myView;
                // CreateVSC also lowers it to the bottom, so the thumbnail layout is drawn above
                // the live screen.
                CreateVSC();

                thumbnailLayout = new Layout(LayoutTypes.AbsoluteLayout);
                thumbnailLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                thumbnailLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;

                myView.Add(thumbnailLayout);

                textBox = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "EdenVSTextBox",
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    PointSize = PortraitMode ? Constant.T40 : Constant.T44,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center
                };
                // Touch and tap input are turned off so the title text box does not take input
                // meant for the tile.
                textBox.InputEnabler["Touch"] = false;
                textBox.InputEnabler["Tap"] = false;
                textBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
                thumbnailLayout.Add(textBox);

                // Fills the icon, title and app data; it needs both textBox and thumbnailLayout,
                // which is why it runs last.
                UpdateView(entity);
            }
        }

        /// @see ViewPluginBase.cs : Destroy()
        public override void Destroy()
        {
            FSLogger.InfoC("");
            // Handlers are removed first so that no termination, state or focus event reaches the
            // plugin while its parts are being disposed.
            UnregisterEventHandler();
            UpdateVSCThumbnailVisible(false);
            DestroyVSC();

            EraseUtil.DisposeAndErase(ref textBox);
            EraseUtil.DisposeAndErase(ref thumbnailLayout);
            EraseUtil.DisposeAndEraseTimer(ref thumbnailTimer);
            // dispose focused information
            FocusedTile = null;

            screenController.Dispose();

            // When the plugin is being recycled (see IsViewPluginRecycled), the virtual screen is
            // not resumed through InitInstantOn.
            if (!IsViewPluginRecycled())
            {
                // Resume virtual screen
                screenController.InitInstantOn();
            }
            base.Destroy();
        }

        /// <summary>Destroy VirtualScreenComponent and unset wind</summary>
        private void DestroyVSC()
        {
            // Tears down in a fixed order: unbind the process if one is bound, hide the wind, then
            // dispose the component, which leaves the field null so SetVSC will create it again.
            FSLogger.DebugC("isSetVSC: %s1", isSetVSC ? "T" : "F");

            if (isSetVSC)
            {
                UnsetVSC();
            }

            UnsetWind();

            EraseUtil.DisposeAndErase(ref virtualScreenComponent);
        }

        /// @see ViewPluginBase.cs : OnFocused(bool notifyEvent)
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.InfoC("");

            // A new focus cancels any selection still waiting for a locked app to resume.
            isLockedAppSelected = false;

            base.OnFocused(notifyEvent);
            // OnPresented only binds a process when none is bound yet, so calling it on every
            // focus is harmless when the screen is already live.
            OnPresented();
            FocusLineVisible = true;

            // Start timer at OnFocused. Stop on OnUnfocused.
            if (thumbnailTimer.IsRunning())
            {
                thumbnailTimer.Stop();
            }
            // The 500 ms interval set at construction is replaced here by the platform auto-play
            // delay before each start.
            thumbnailTimer.Interval = HomeVideoUtil.GetAutoPlayTimerForTV();
            FSLogger.InfoC("AutoPlay time = %d1", thumbnailTimer.Interval);
            thumbnailTimer.Start();
            CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.AutoPlayReentry;
            
            Singleton<AutoTuneTimeManager>.GetInstance().UpdateAutoTuneTime(MyEntity?.ID);

            // The entity's UI JSON supplies the bp_id that is passed to the controller together
            // with the store ID and lock state found by UpdateView.
            JObject data = JObject.Parse(MyEntity?.CurrentElement?.UIJson);
            screenController.SetAppData(MyEntity?.ID, data["bp_id"]?.ToString(), this.topmostAppStoreID, isAppLocked);
            screenController.OnFocused();
        }

        /// @see ViewPluginBase.cs : OnUnfocused(bool selected, bool notifyEvent)
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.InfoC("");

            // Undoes the frame-rate limit that the timer tick sets when the live screen is shown.
            CurrentState.SetWindowHintLimitFPS(false);
            isLockedAppSelected = false;
            FocusLineVisible = false;
            // Becomes true only if focus leaves before the timer fired and no process is bound.
            // ShowThumbnail(true) then also resets the controller's show state, while
            // ShowThumbnail(false) keeps it.
            bool wasTimerRunning = false;
            // Stop timer at OnUnfocused. Stopped automatically when thumbnail appears.
            if (thumbnailTimer.IsRunning())
            {
                FSLogger.InfoC("isSetVSC: %s1", isSetVSC ? "T" : "F");
                if (!isSetVSC)
                {
                    // Need to show thumbnail again
                    wasTimerRunning = true;
                }
                thumbnailTimer.Stop();
            }

            // While loading is shown the thumbnail is left as it is, but the timer has already
            // been stopped.
            if(!CurrentState.ShowLoading)
            {
                ShowThumbnail(wasTimerRunning);
            }
            screenController.OnUnfocused();
            base.OnUnfocused(selected, notifyEvent);
        }

        /// @see ViewPluginBase.cs : public virtual void OnSelected()
        public override void OnSelected()
        {
            FSLogger.DebugC("OnSelected %s1 - %s2 ", ClassID, InstanceID);
            isLockedAppSelected = false;

            base.OnSelected();

            // A locked app that is running and still shows its thumbnail is waiting for a PIN. In
            // that case the selection is held in isLockedAppSelected and forwarded by
            // OnAppStateChanged once the app reaches the foreground; otherwise it goes to the
            // controller at once.
            if(isAppLocked && IsVSCThumbnailVisible() && CommonApp.IsRunning(topmostAppID))
            { // isAppLocked == true means that visible thumbnail case is pin ready state
              // To avoid pin popup, run resume at app_state_change
                FSLogger.InfoC("To avoid pin popup, wait to be app resumed.");
                isLockedAppSelected = true;
            }
            else
                screenController.OnSelected();
        }

        /// @see LinearLayoutView.cs : public override void Update(Entity entity)
        public override void Update(Entity entity)
        {
            FSLogger.InfoC("");
            base.Update(entity);
            UpdateView(entity);
        }

        /// @see LinearLayoutView.cs : public virtual string Doxygen()
        public override string Doxygen()
        {
            return DOXYGEN;
        }


        // privates ----
        /// <summary>if VSC need to be updated, create VSC</summary>
        private void CreateVSC()
        {
            virtualScreenComponent = new VirtualScreenComponent(
                "C_VirtualScreenComponent_01", virtualScreenID, VirtualStateName, false)
            {
                Name = "EdenVSComponent"
            };
            virtualScreenComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            virtualScreenComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

            virtualScreenComponent.InputEnabler["Touch"] = false;
            virtualScreenComponent.InputEnabler["Tap"] = false;
            virtualScreenComponent.Hide();

            MyFluxView.Add(virtualScreenComponent);
            virtualScreenComponent.LowerToBottom();
            //Set UnitSize to calculate current size properly.
            virtualScreenComponent.UnitSize = viewSize;
            // Need to calculate the size with UseNaturalSize. (calculate current size properly)
            virtualScreenComponent.UpdateLayout();

            VirtualScreenLinker.Instance().SetParentPID(virtualScreenID, myPID);
        }

        /// <summary>Update thumbnain and visibility</summary>
        private void ShowThumbnail(bool isAlways = true)
        {
            // true also clears the controller's current show state; the thumbnail flag on the
            // component, the thumbnail image and the layout are updated in either case.
            if (isAlways)
            {
                screenController.UpdateCurrentShowState(false);
            }
            UpdateVSCThumbnailVisible(true);
            UpdateThumbnail();
            thumbnailLayout.Show();
        }

        /// @see LinearLayoutView.cs : private override void UpdateView(Entity entity)
        private void UpdateView(Entity entity)
        {
            // Runs for Create and Update. It resolves the focused icon, resizes every child when
            // viewSize changed, sets the title, and copies the topmost app's id, store ID and lock
            // fields from the "extension" object.
            FSLogger.ErrorC("CurrentMode = %s1", FSLogger.GetEnumName(CurrentState.CurrentMode));
            JObject data = JObject.Parse(entity?.CurrentElement?.UIJson);

            rmInstance.GetLocalPath(entity, data["focused_icon"]?.ToString(), out focusedIcon);
            // viewSize is compared after this call, so the image size can change the unit size
            // used below.
            CalculateImageSize(focusedIcon);
            // UnitSize is pushed to the view, the component and the thumbnail children only when
            // it differs, so repeated updates of the same size skip the relayout.
            if(MyFluxView.UnitSize != viewSize)
            {
                MyFluxView.UnitSize = viewSize;
                if (virtualScreenComponent != null)
                {
                    virtualScreenComponent.UnitSize = viewSize;
                    virtualScreenComponent.UpdateLayout();
                }
                thumbnailLayout.UnitSize = viewSize;
                textBox.UnitSize = viewSize;
                thumbnailLayout.UpdateLayout();
            }

            // update title
            textBox.Text = data["title"]?.ToString() ?? "";
            textBox.PointSize = PortraitMode ? Constant.T40 : Constant.T44;
            textBox.UpdateLayout();
            
            VirtualScreenViewExtension? ext = data["extension"]?.ToObject<VirtualScreenViewExtension>();
            topmostAppID = ext?.app_id;
            topmostAppStoreID = ext?.app_store_id;
            isAppLocked = ext?.is_lock ?? false;
            // Without a lock_focused_icon in the extension, the lock icon falls back to the normal
            // focused icon, so UpdateThumbnail always has an image to show.
            lockFocusedIcon = ext?.lock_focused_icon ?? focusedIcon;
            FSLogger.DebugC("title: %s1, app_id: %s2, app_store_id: %s3", textBox.Text, ext?.app_id, ext?.app_store_id);
            FSLogger.DebugC("is_lock: %s1", isAppLocked ? "T" : "F");
            // If the app is not running, it is regarded as terminated
            isAppTerminated = !CommonApp.IsRunning(topmostAppID);
            
            UpdateThumbnail();

            // Only the focused tile hands its new app data to the controller, mirroring the call
            // in OnFocused.
            if(Focused)
            {
                // in case of hide and start
                screenController.SetAppData(MyEntity?.ID, data["bp_id"]?.ToString(), topmostAppStoreID, isAppLocked);
            }
        }

        /// <summary>Set thumbnail image. If locked app, set lock_focused_icon</summary>
        private void UpdateThumbnail()
        {
            // The controller decides the lock state from isAppLocked; the lock icon is used only
            // when it reports a lock.
            if(screenController.IsLockState(isAppLocked))
            {
                thumbnailLayout.BackgroundImage = lockFocusedIcon;
            }
            else
            {
                thumbnailLayout.BackgroundImage = focusedIcon;
            }
        }

        /// <summary>Set VSC.ThumbnailVisible. If visible is true, ThumbnailVisible with showing thumbnail of the last running app in VSC is enabled.</summary>
        /// <param name="visible"></param>
        private void UpdateVSCThumbnailVisible(bool visible)
        {
            // The component is null between DestroyVSC and the next SetVSC or CreateVSC, so the
            // call does nothing then.
            if(virtualScreenComponent == null)
            {
                return;
            }

            FSLogger.InfoC("UnitSize[%d1, %d2] CurrentSize[%d3, %d4]",
                virtualScreenComponent.UnitSize.Width, virtualScreenComponent.UnitSize.Height,
                (int)(virtualScreenComponent.CurrentSize.Width * virtualScreenComponent.WorldScale.X),
                (int)(virtualScreenComponent.CurrentSize.Height * virtualScreenComponent.WorldScale.Y));

            // Manual geometry updates are switched on only when the component has a real on-screen
            // width. For example, a CurrentSize.Width of 0 (or a WorldScale.X of 0) gives false
            // even when visible is true; any nonzero width gives the value of visible.
            virtualScreenComponent.ManualScreenGeometryUpdate =
                virtualScreenComponent.CurrentSize.Width * virtualScreenComponent.WorldScale.X == 0 ? false : visible;
            FSLogger.InfoC("ManualScreenGeometryUpdate[%s1]", virtualScreenComponent.ManualScreenGeometryUpdate ? "T" : "F");
            virtualScreenComponent.ThumbnailVisible = visible;
            virtualScreenComponent.UpdateLayout();
        }

        /// <summary>
        /// Reports false when no component exists, which lets ApplicationTerminated and OnSelected
        /// treat a destroyed screen as showing no thumbnail.
        /// </summary>
        private bool IsVSCThumbnailVisible()
        {
            if(virtualScreenComponent == null)
            {
                return false;
            }
            return virtualScreenComponent.ThumbnailVisible;
        }

        /// <summary>
        /// Binds the recent app to the virtual screen and shows it, but only when all of these
        /// hold: no process is bound yet, recent-app mode is DYNAMIC_VIDEO_PREVIEW, the show mode
        /// is not STATIC_VIDEO_PLAYBACK, and this tile still has focus. An update caused by
        /// rotation always returns early.
        /// </summary>
        private void OnPresented()
        {
            FSLogger.InfoC("AppID: %s1 PID: %d1 ShownWithRecentApp: %s2", recentPID, topmostAppID, FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));

            // Because of short-circuit evaluation, IsOtherTileFocused, which records FocusedTile
            // and may reset the show state, runs only when the first three conditions hold.
            if (!(recentPID == -1 && CurrentState.ShownWithRecentApp == RecentAppSupportType.DYNAMIC_VIDEO_PREVIEW
               && CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.STATIC_VIDEO_PLAYBACK && !IsOtherTileFocused())
               // To avoid VSC shown without app run
               || screenController.IsUpdateByRotation()
               )
            {
                return;
            }

            SetVSC();
            SetWind();
            virtualScreenComponent?.Show();
        }

        /// <summary>
        /// Records the current focused tile in FocusedTile as a side effect. It returns true when
        /// another tile has focus, also resetting the controller's show state, and true when no
        /// tile has focus, without resetting it.
        /// </summary>
        private bool IsOtherTileFocused()
        {
            FocusedTile = CurrentState.FocusedTile;
            if(CurrentState.FocusedTile != null)
            {
                if (CurrentState.FocusedTile?.InstanceID != this.InstanceID)
                {
                    FSLogger.InfoC("Other tile is focused. Focused tile: "+CurrentState.FocusedTile?.ID);
                    // Need to reset current showing state
                    screenController.UpdateCurrentShowState(false);
                    return true;
                }
            }
            else
            {
                FSLogger.ErrorC("FocusedTile is null");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the component when it was disposed, or otherwise registers the parent PID again.
        /// It then marks the show state, looks up the topmost app's process and binds it to screen
        /// 101.
        /// </summary>
        private void SetVSC()
        {
            if (virtualScreenComponent == null)
            {
                FSLogger.ErrorC("Need to create VSC");
                CreateVSC();
            }
            else
            {
                VirtualScreenLinker.Instance().SetParentPID(virtualScreenID, myPID);
            }

            screenController.UpdateCurrentShowState(true);
            recentPID = GetAppPid(topmostAppID);
            FSLogger.InfoC("PID: %d1", recentPID);
            // When no process is found, isSetVSC stays false, so SetWind will not show the wind
            // and DestroyVSC will not try to unbind.
            if(recentPID == -1)
            {
                return;
            }

            VirtualScreenLinker.Instance().VirtualScreenAssignPID(recentPID, virtualScreenID);
            isSetVSC = true;
        }

        /// <summary>Unset VSC</summary>
        private void UnsetVSC()
        {
            FSLogger.InfoC("recentPID: %d1", recentPID);

            // Binding the process to screen -1 detaches it from screen 101; the shared PID and
            // flag are reset so that the next OnPresented can bind again.
            VirtualScreenLinker.Instance().VirtualScreenAssignPID(recentPID, -1);
            recentPID = -1;
            isSetVSC = false;
            isLockedAppSelected = false;
        }

        /// <summary>
        /// The wind is fetched lazily on first use and then reused for every later show and hide.
        /// </summary>
        private void SetWind()
        {
            if (!isSetVSC)
            {
                FSLogger.InfoC("no show wind");
                return;
            }

            if (wind == null)
            {
                // Show wind
                wind = WindManager.GetWind();
            }
            FSLogger.ErrorC("ShowWind");
            wind.ShowWind();
        }

        private void UnsetWind()
        {
            FSLogger.InfoC("");

            if (wind == null)
            {
                FSLogger.ErrorC("wind is null");
                return;
            }

            string oldPage = CurrentStateManager.SelectedPageTile?.ID ?? "";
            // In landscape, when the plugin is being recycled, the wind is left shown; in any
            // other case it is hidden.
            if (!CurrentState.PortraitMode && IsViewPluginRecycled())
            {
                FSLogger.InfoC("Do not hide wind");
            }
            else
            {
                FSLogger.ErrorC("HideWind");
                wind.HideWind();
            }
        }

        /// <summary>
        /// Treated as recycled only when the home is shown, page focus is active, and the selected
        /// page tile's ID equals the literal compared below.
        /// </summary>
        private bool IsViewPluginRecycled()
        {
            string oldPage = CurrentStateManager.SelectedPageTile?.ID ?? "";
            FSLogger.InfoC("Shown: %s1 FocusToPage: %s2 PageId: %s3", FSLogger.GetEnumName(CurrentState.CurrentMode), CurrentState.IsFocused(FocusType.PAGE) ? "T" : "F", oldPage);

            return (CurrentState.Shown &&
                        CurrentState.IsFocused(FocusType.PAGE) && oldPage == "d/media.category");
        }

        /// <summary>Get app pid</summary>
        /// <param name="appId">app id</param>
        /// <returns>app pid. If invalid, return -1.</returns>
        private int GetAppPid(string appId)
        {
            int pid = -1;
            try
            {
                using (var app = new ApplicationRunningContext(appId))
                {
                    pid = app.ProcessId;
                }
            }
            catch (Exception e)
            {
                // When the lookup throws, the show state is cleared as well as returning -1, so
                // the controller no longer treats the screen as showing.
                FSLogger.ErrorC("[%s1] Invalid %s2", appId, e.Message);
                // It means that appId is invalid. Must delete VSC
                screenController.UpdateCurrentShowState(false);
                return -1;
            }
            return pid;
        }

        /// <summary>
        /// Values are compared as integers with AppStateChangeEventArgs.State, so their order
        /// matters: Undefined is 0, Launch 1, Foreground 2, Background 3, Focus 4.
        /// </summary>
        enum AppState
        {
            Undefined,
            Launch,
            Foreground,
            Background,
            Focus
        };

        /// <summary>True if thumbnail need to be visible.</summary>
        /// <returns></returns>
        bool IsThumbnailVisibleCase()
        {
            if(string.IsNullOrEmpty(topmostAppID) == false)
            {
                try
                {
                    // An app that is not running counts as terminated. The browser app also counts
                    // as terminated while it is in the background.
                    if (ApplicationManager.IsRunning(topmostAppID) == false)
                    {
                        isAppTerminated = true;
                    }
                    else if (topmostAppID == "org.tizen.browser")
                    {
                        using (var app = new ApplicationRunningContext(topmostAppID))
                        {
                            FSLogger.InfoC("%s1 status = %s2", topmostAppID, app.State.ToString());
                            if (app.State == ApplicationRunningContext.AppState.Background)
                            {
                                isAppTerminated = true;
                            }
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    FSLogger.ErrorC("InvalidOperation - %s1 is not exist!!", topmostAppID);
                }
                catch(ArgumentException e)
                {
                    FSLogger.DebugC("ArgumentException: %s1", e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            FSLogger.InfoC("ShownWithRecentApp: %s1, isAppTerminated: %s2, PortraitMode: %s3", FSLogger.GetEnumName(CurrentState.ShownWithRecentApp), isAppTerminated ? "T" : "F", PortraitMode ? "T" : "F");

            // To avoid VSC shown without app run
            return !(CurrentState.ShownWithRecentApp == RecentAppSupportType.DYNAMIC_VIDEO_PREVIEW
                    && !isAppTerminated && PortraitMode == false
                   ) || screenController.IsLockState();
        }

        /// <summary>App terminated. If terminated app is current topmost app, need to set isAppTerminated = true and set thumbnail visible.</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationTerminated(object sender, ApplicationTerminatedEventArgs e)
        {
            // Ignored outside DYNAMIC_VIDEO_PREVIEW, and ignored for an unlocked app whose
            // thumbnail is already visible. A locked app's termination still refreshes the
            // thumbnail.
            if (CurrentState.ShownWithRecentApp != RecentAppSupportType.DYNAMIC_VIDEO_PREVIEW ||
                (isAppLocked == false && IsVSCThumbnailVisible()))
            {
                return;
            }

            // Only the termination of the app this tile shows matters; ShowThumbnail() with its
            // default also clears the controller's show state.
            if(topmostAppID == e?.ApplicationRunningContext?.ApplicationId)
            {
                FSLogger.ErrorC("Terminated App: %s1", topmostAppID);
                isAppTerminated = true;
                ShowThumbnail();
            }
        }

        private void OnAppStateChanged(object sender, AppStateChangeEventArgs e)
        {
            // Forwards the deferred selection from OnSelected only for the bound process, and only
            // once it reports Foreground (2).
            if(e.Pid == recentPID && isLockedAppSelected)
            { // Wait app resume to avoid pin popup
                if(e.State == (int)AppState.Foreground)
                {
                    screenController.OnSelected();
                }
            }
        }
        /// <summary>
        /// String-key and integer-key changes are not used; only the object overload below reacts.
        /// </summary>
        public void OnChangeValue(StringKey key, string value)
        {
        }

        public void OnChangeValue(IntegerKey key, int value)
        {
        }

        /// <summary>
        /// A "vs_hide" value of true removes the live screen the same way Destroy does, then
        /// restarts the controller through Dispose and InitInstantOn. Any other key, or a value
        /// that is not true, is ignored.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            FSLogger.InfoC("vs_hide. isSetVSC: %s1", isSetVSC ? "T" : "F");
            if (key == "vs_hide")
            {
                if (value is bool hide && hide == true)
                {
                    UpdateVSCThumbnailVisible(false);
                    DestroyVSC();
                    screenController.Dispose();
                    screenController.InitInstantOn();
                }
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterEventHandler; Destroy calls
        /// it so that static events no longer keep this instance alive.
        /// </summary>
        private void RegisterEventHandler()
        {
            Singleton<Vdb>.GetInstance().RegisterListener("vs_hide", this);
            ApplicationManager.ApplicationTerminated += ApplicationTerminated;
            AppManagerExtension.appStateChanged += OnAppStateChanged;
            CurrentState.FocusChanged += FocusChanged;
        }

        private void UnregisterEventHandler()
        {
            Singleton<Vdb>.GetInstance().UnregisterListener("vs_hide", this);
            ApplicationManager.ApplicationTerminated -= ApplicationTerminated;
            AppManagerExtension.appStateChanged -= OnAppStateChanged;
            CurrentState.FocusChanged -= FocusChanged;
        }

        /// <summary>
        /// Only re-checks focus while FocusedTile is null, that is, before IsOtherTileFocused has
        /// recorded a tile or after Destroy cleared it; the check then records the tile and resets
        /// the show state when another tile is focused.
        /// </summary>
        private void FocusChanged()
        {
            FSLogger.InfoC("Focused tile: %s1 -> %s2", FocusedTile?.ID, CurrentState.FocusedTile?.ID);
            if(FocusedTile == null)
            {
                // This is when focus move to another tile
                IsOtherTileFocused();
            }

            // Do not update FocusedTile here.
        }

        /// <summary>
        /// Newtonsoft maps the "extension" JSON object onto these properties by name, so the
        /// property names have to match the JSON keys exactly.
        /// </summary>
        private struct VirtualScreenViewExtension
        {
            public string app_id { get; set; }
            public string app_store_id { get; set; }
            public bool is_lock { get; set; }
            public string lock_focused_icon { get; set; }

            /// <summary>
            /// Deserialized along with the other fields, but not read anywhere in this class.
            /// </summary>
            public bool app_play { get; set; }
        }
    }
}
