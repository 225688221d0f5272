using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Controls the partial UI's behavior.
    /// </summary>
    internal class PartialUIController : PageControllerBase, IConfigStrListener
    {
        /// <summary>
        /// Cast from the view-model passed to CreateController; stays null if that cast failed, and
        /// then the controller is never built.
        /// </summary>
        private FullViewModel parentVM = null;
        private PageView page = null;
        private Layout bgLayout = null;
        /// <summary>
        /// Set by the first OnShow and cleared by OnHide. The app-state handler is attached and
        /// detached only on these flips, so it is never added twice.
        /// </summary>
        private bool isShown = false; // Whether it has the system focus

        /// <summary>
        /// Gets or sets the currently focused component.
        /// </summary>
        public Tile FocusedTile { get; set; } = null;

        private Layout partialUILayout = null; // The parent of the partial UI.
        /// <summary>
        /// Set when an angle change arrives before a page exists. LoadPage then applies the menu
        /// unit size once and clears it.
        /// </summary>
        private bool skipAngleChanged = false;
        internal event Action HidePartialUIEvent = null;

        /// <summary>
        /// Initializes a new instance of the PartialUIController class.
        /// </summary>
        public PartialUIController() { }

        /// <summary>
        /// Creates the partial controllers.
        /// </summary>
        /// <param name="vm">The listview-model</param>
        /// <param name="parent">The parent</param>
        /// <param name="secendParent">The secondary parent</param>
        internal override void CreateController(ListViewModel vm, object parent, object secendParent)
        {
            // Both casts must succeed. On failure nothing is created or registered, so
            // partialUILayout stays null and later calls that touch it directly would fail.
            this.parentVM = vm as FullViewModel;
            this.bgLayout = parent as Layout;
            if (this.parentVM == null || this.bgLayout == null)
            {
                FSLogger.Exception(new global::System.Exception("parentVM == null || bgLayout == null !!!!"));
                return;
            }

            // The layout fills its parent and honours right-to-left. It owns the key handler, so
            // keys reach this controller only while focus is inside the partial UI.
            this.partialUILayout = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "partialUILayout",
                UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT),
            };
            this.partialUILayout.LayoutParam.ItemGap = 0;
            this.partialUILayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.partialUILayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.partialUILayout.LayoutParam.EnableRTL = true;
            this.partialUILayout.KeyEvent += this.OnKeyEvent;

            // Registration here is undone in OnDestroy, both for the config listener and for the
            // view-model event.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PartialscreenAppId, this);
            this.parentVM.PartialUIChangedEventHandler += this.PartialUIChangedEventHandler;
            this.bgLayout.Add(this.partialUILayout);
            this.bgLayout.UpdateLayout();
        }

        /// <summary>
        /// Handles changed event when making changes such as preview insertion, title change, and deletion.
        /// </summary>
        /// <param name="sender">The changed event sender</param>
        /// <param name="e">The changed event args</param>
        private void PartialUIChangedEventHandler(object sender, FullViewModel.SpecialTVMChangedEventArgs e)
        {
            switch (e.EventType)
            {
                case FullViewModel.ChangedEventType.Added:
                    break;

                case FullViewModel.ChangedEventType.Changed:
                    this.page?.Update(this.parentVM.GetPartialUITVM()?.Tile);
                    break;

                // Tear down in the same order as OnDestroy: hide, stop, destroy, then drop the
                // reference so the next LoadPage builds a fresh page.
                case FullViewModel.ChangedEventType.Deleted:
                    if (this.page != null)
                    {
                        this.page.OnHide(false);
                        this.page.Stop(false);
                        this.page.DestroyView();
                        this.page = null;
                    }

                    break;
            }

            return;
        }

        /// <summary>
        /// Handles the key event.
        /// </summary>
        /// <param name="sender">The key event sender</param>
        /// <param name="e">The key event args</param>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Only key-down is handled. Key-up events always fall through and are reported as not
            // consumed.
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("OnKeyEvent.partialLauncherLayout Key : %s1", e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "XF86Home":
                    case "XF86Exit":
                        // Home and Exit are taken only while the partial UI is shown and holds
                        // partial focus. In bar mode the main view is shown on the selected page
                        // tile before the preview is hidden; in right-half mode only the preview
                        // is hidden.
                        if (CurrentState.Shown && CurrentState.IsFocused(FocusType.Partial))
                        {
                            if (CurrentState.CurrentMode == ShowMode.BAR)
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_MAIN, CurrentStateManager.SelectedPageTile?.ID);
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HIDE_PREVIEW_REQUIRE, true);
                                return true;
                            }
                            else if (CurrentState.CurrentMode == ShowMode.RIGHT_HALF)
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HIDE_PREVIEW_REQUIRE, false);
                                return true;
                            }
                        }

                        break;
                    case "XF86Back":
                        if (CurrentState.Shown && CurrentState.IsFocused(FocusType.Partial))
                        {
                            if (CurrentState.CurrentMode == ShowMode.RIGHT_HALF)
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HIDE_PREVIEW_REQUIRE, false);
                                return true;
                            }
                            else 
                            if (CurrentState.CurrentMode == ShowMode.BAR && AppControlConverter.CallerApplicationId == GUIDef.SIDEBAR_PROCESS)
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HIDE_EXTENDED_MENU_REQUIRE, false);
                                return true;
                            }
                        }
                        break;
                    // Arrow keys are always swallowed, so directional navigation never leaves the
                    // partial layout through this handler.
                    case "Right":
                    case "Left":
                    case "Up":
                    case "Down":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads a page.
        /// </summary>
        /// <param name="rootTile">The root.</param>
        internal void LoadPage(Tile rootTile)
        {
            if (rootTile == null)
            {
                FSLogger.ErrorC("PartialUI's root is null");
                return;
            }

            // The page is reused across shows. A failed CreateView resets it to null, so the next
            // LoadPage retries creation and the null-conditional calls below do nothing.
            if (this.page == null)
            {
                this.page = new PageView();
                if (!this.page.CreateView(this.partialUILayout, rootTile))
                {
                    FSLogger.ErrorC("Fail to create PartialUI page");
                    this.page = null;
                }
            }

            this.page?.Start();
            this.page?.OnShow(true);

            // Replays an angle change that arrived while no page existed.
            if (this.skipAngleChanged)
            {
                this.page?.OnAngleChanged(GUIDef.MENU_UNIT_SIZE);

                this.skipAngleChanged = false;
            }

            return;
        }
  
        /// <summary>
        /// Gets the default menu to be focused.
        /// </summary>
        /// <param name="tile">The parent menu</param>
        private Tile DefaultFocusTile(Tile tile)
        {
            // The default focus is the second child. With zero or one child the result is null.
            IReadOnlyList<Tile> page = NewPageModel.GetInstance().GetChildren(tile);
            if(page.Count > 1)
            {
                FSLogger.DebugC(page[1].ID);
                return page[1];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Focuses on the default menu
        /// </summary>
        /// <param name="defaultFocus">Whether to focus on the default setting</param>
        /// <param name="tile">Menu to be focused</param>
        internal bool FocusTo(bool defaultFocus, Tile tile)
        {
            // State is reset only when a specific tile is requested; focusing with a null tile
            // keeps the current state.
            if (tile != null)
            {
                this.InitState();
            }

            return this.page?.SetFocus(defaultFocus, tile, true) ?? false;
        }

        /// <summary>
        /// Checks if the partial UI has the system focus.
        /// </summary>
        /// <returns>Whether the partial UI has the system focus</returns>
        internal bool HasSystemPage() => this.isShown;

        /// <summary>
        /// Focuses automatically.
        /// </summary>
        internal override bool AutoFocus(Tile focusLayer = null, bool withAni = true)
        {
            // Autofocus is refused while hidden even if a page exists, so focus cannot move into
            // an invisible partial UI.
            if (this.page != null && this.isShown)
            {
                if (this.page.SetFocus(CurrentState.IsFocused(FocusType.Edge), focusLayer, false))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Initializes the value of the state class.
        /// </summary>
        internal void InitState() => this.page?.InitState();

        /// <summary>
        /// Handles the manipulation when the system focus shifts between the partial UI and the menu.
        /// </summary>
        /// <param name="oldFocus">Whether it had the focus before the transition</param>
        /// <param name="newFocus">Whether it has the focus after the transition</param>
        /// <param name="animate">Whether there will be animation when focusing</param>
        internal override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate) => this.page?.OnFocusTransition(oldFocus, newFocus, animate);

        /// <summary>
        /// Displays the target.
        /// </summary>
        /// <param name="withAni">Whether there will be animation when displaying</param>
        /// <param name="init">Whether it is initialization</param>
        internal override void OnShow(bool withAni = true, bool init = false)
        {
            FSLogger.InfoC("withAni:%s1, init:%s2", withAni ? "T" : "F", init ? "T" : "F");

            // A null partial view-model or tile makes LoadPage log and return, but the layout is
            // still raised and the flag still set. This method uses parentVM and bgLayout without
            // checks, so it must not run after a failed CreateController.
            this.LoadPage(this.parentVM.GetPartialUITVM()?.Tile);
            this.bgLayout.RaiseToTop();
            if(CurrentState.CurrentMode == ShowMode.RIGHT_HALF)
            {
                // In right-half mode the virtual remote app is paused while this panel is shown.
                AppManagerExtension.PauseApp(GUIDef.VIRTUAL_REMOTE_APPID);
            }

            // The handler is attached only on the hidden-to-shown transition, so repeated OnShow
            // calls do not stack subscriptions.
            if (!this.isShown)
            {
                AppManagerExtension.appStateChanged += this.OnAppStateChanged;
                this.isShown = true;
            }
        }

        /// <summary>
        /// Shows popup for preventing policy violation case.
        /// </summary>
        public bool HandlePopUpCase()
        {
            // The disclaimer appears only on MLED models while the FTE value is still 0. Choosing
            // Close sets it to 1, so the popup is shown once until a reset writes 0 again.
            if (!GUIDef.IsMLEDModel)
            {
                FSLogger.InfoC("Not MLED model");
                return false;
            }
            else if (!IsFTEStatus())
            {
                FSLogger.InfoC("Not FTE Status");
                return false;
            }
            else
            {
                FSLogger.InfoC("Show Toast popup.");
                MessageBox mb = new MessageBox(ResourceTts.Text(ResourceTts.TextType.Popup_disclaimer_psb_title), ResourceTts.Text(ResourceTts.TextType.Popup_disclaimer_psb_subtitle),
                    new List<MessageBox.Button>{
                        new MessageBox.Button(ResourceTts.Text(ResourceTts.TextType.Close_Btn), () =>
                        {
                            FSLogger.InfoC("Close is selected. Set FTE Status to 1");
                            Singleton.Resolve<WidgetManager>().HideWidget();
                            Tizen.TV.System.Vconf.SetInt(GUIDef.FTE_KEY, 1);
                        })
                    });
                    mb.SetImage(ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "popup_img.png"));
                    Singleton.Resolve<WidgetManager>().ShowMessageBox(mb);
                    return true;
            }
        }

        /// <summary>
        /// Gets Value of FTE_KEY.
        /// </summary>
        private bool IsFTEStatus()
        {
            int val;
            // The return status of GetInt is ignored, so val is whatever the call leaves in it.
            Tizen.TV.System.Vconf.GetInt(GUIDef.FTE_KEY, out val);
            
            return (val == 0);
        }

        /// <summary>
        /// Handles the app state change.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event args</param>
        private void OnAppStateChanged(object sender, AppStateChangeEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            else if(isShown == false)
            {
                return;
            }
            // Any exception from the app id lookup, for example a process that has already exited,
            // is swallowed and the event is ignored.
            try
            {
                if (Tizen.Applications.ApplicationManager.GetAppId(e.Pid) == GUIDef.VIRTUAL_REMOTE_APPID)
                {

                    FSLogger.InfoC("AppStateChanged %d1", e.State);
                    switch ((AppStateExtension)e.State)
                    {
                        // Only the background transition of the virtual remote app hides the
                        // panel. Other states and other apps are ignored.
                        case AppStateExtension.Background:
                            this.HidePartialUI();
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles the view state change.
        /// </summary>
        internal override void OnHide()
        {
            this.page?.OnHide(false);
            this.page?.OnPartialChanged(false);
            // The flag is cleared at once, but the unsubscribe is posted through FSEventManager
            // rather than done inline inside the event dispatch.
            if (this.isShown)
            {
                this.isShown = false;
                FSEventManager.Send(_ =>
                {
                    AppManagerExtension.appStateChanged -= this.OnAppStateChanged;
                });
            }
        }
        
        /// <summary>
        /// Handles high contrast changed event.
        /// </summary>
        internal override void OnHighContrastChanged()
        {
            if (this.isShown)
            {
                this.page?.OnHighContrastChanged();
            }
        }

        /// <summary>
        /// Handles enlarge changed event.
        /// </summary>
        internal override void OnEnlargeChanged()
        {
            if (this.isShown)
            {
                this.page?.OnEnlargeChanged();
            }
        }

        /// <summary>
        /// Handles angle changed event.
        /// </summary>
        internal override void OnAngleChanged()
        {
            // The unit size is always applied to the layout, even when no page exists yet. The
            // page itself is updated now or on the next LoadPage.
            this.partialUILayout.UnitSize = GUIDef.MENU_UNIT_SIZE;
            if (this.page != null)
            {
                this.page.OnAngleChanged(GUIDef.MENU_UNIT_SIZE);
            }
            else
            {
                this.skipAngleChanged = true;
            }

            return;
        }

        internal override void OnDestroy()
        {
            if (this.page != null)
            {
                this.page.OnHide(false);
                this.page.Stop(false);
                this.page.DestroyView();
                this.page = null;
            }

            // Clears partialUILayout by reference, so later angle changes on this instance would
            // dereference null.
            EraseUtil.DisposeAndEraseLayout(ref this.partialUILayout);
            if (this.parentVM != null)
            {
                this.parentVM.PartialUIChangedEventHandler -= this.PartialUIChangedEventHandler;
            }
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PartialscreenAppId, this);
        }

        /// <summary>
        /// Activates Low Memory mode
        /// </summary>
        /// <param name="lowMemory">Whether transition occurs</param>
        internal override void LowMemory(bool lowMemory)
        {
            this.page?.LowMemory(lowMemory);
        }

        /// <summary>
        /// Handles Move Mode changed event.
        /// </summary>
        /// <param name="start">Whether it starts</param>
        internal override void OnMoveModeChanged(bool start)
        {
            this.page?.OnMoveModeChanged(start);
        }

        /// <summary>
        /// Handles the move request.
        /// </summary>
        /// <param name="focusTile">Menu to be focused</param>
        /// <param name="timeout">Whether timed out</param>
        /// <returns>Whether the request was handled</returns>
        internal override bool RequestMove(Tile focusTile = null, bool timeout = false)
        {
            return this.page?.RequestMove(focusTile, timeout) ?? false;
        }

        /// <summary>
        /// Shows extended menu.
        /// </summary>
        /// <param name="tile">Autofocused menu on extended menu</param>
        internal override bool RequestMenu(Tile tile)
        {
            return this.page?.RequestMenu(tile) ?? false;
        }

        /// <summary>
        /// Cancel Move Mode
        /// </summary>
        /// <returns>Whether it was cancelled</returns>
        internal override bool CancelMoveMode()
        {
            return this.page?.CancelMoveMode() ?? false;
        }

        /// <summary>
        /// Activate the DIM state if there is something like a popup displayed.
        /// </summary>
        /// <param name="isDim">Enter the DIM state or not</param>
        internal override void OnDimStateChanged(bool isDim)
        {
            this.page?.OnDimStateChanged(isDim);
        }
        
        /// <summary>
        /// Handles the event when AppID of the dual display config value changes.
        /// </summary>
        /// <param name="key">Config key</param>
        /// <param name="changedValue">Changed value</param>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.PartialscreenAppId)
            {
                FSLogger.InfoC("PartialscreenAppId:%s1", changedValue);
                // Any non-blank app id for the partial screen hides this panel. An empty or
                // whitespace value leaves it as it is.
                if (!String.IsNullOrWhiteSpace(changedValue))
                {
                    this.HidePartialUI();
                }
            }
        }
        private void HidePartialUI()
        {
            // The hide event fires only when this controller is shown, the mode is right-half, and
            // the global state is shown. In bar mode this does nothing.
            if (this.isShown && CurrentState.CurrentMode == ShowMode.RIGHT_HALF
                && CurrentState.Shown)
            {
                this.HidePartialUIEvent?.Invoke();
            }
        }
    }
}
