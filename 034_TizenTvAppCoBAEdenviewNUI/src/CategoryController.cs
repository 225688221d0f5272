/*
 * Drives the content area beside the sidebar: it builds a nested layout tree under the given
 * background layout, then swaps category pages in it as the selected tile changes. LoadPage keeps
 * the outgoing page in swapPage while a PageView for the new tile is built. In the animated path,
 * a 100 ms timer polls until the page-loading-completed event clears unLoadedCurrentPage, then
 * reveals the new page and asks for focus; after a tick limit it falls back to the old page
 * instead. Once a swap finishes, needToDestroy makes the next focus change destroy the old page,
 * at once if the menu has focus or after a 2 s one-shot timer otherwise. Most lifecycle and focus
 * overrides forward to the current page, and focus or page changes also send boost requests.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Boost;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Holds at most two PageViews at a time: currentPage, which is shown or loading, and swapPage,
    /// the previous page kept until it is destroyed.
    /// </summary>
    class CategoryController : PageControllerBase
    {
        /// <summary>
        /// Gives LoadPage the current tile and receives Switch and SwitchFocus; it is set from the
        /// vm argument of CreateController.
        /// </summary>
        private FullViewModel parentVM = null;
        private PageView currentPage = null;
        /// <summary>
        /// Previous page, kept alive during a swap so that a load timeout can restore it;
        /// DestroySwapPage releases it.
        /// </summary>
        private PageView swapPage = null;
        private Layout bgLayout = null;
        private PageLoadingView loadingView = null;

        private Layout pageBGFlexH = null;
        private Layout touchBgLayout = null;
        private Layout touchLayout = null;

        private Layout pageSidebarDummyLayout = null;
        private Layout pageLayout = null;

        /// <summary>
        /// Polls page loading every 100 ms while an animated LoadPage is pending; its Tick handler
        /// is attached in CreateController.
        /// </summary>
        private Timer pageLoadingTimer = new Timer(100);
        /// <summary>
        /// One-shot 2 s timer that destroys the swap page when focus moves somewhere other than the
        /// menu.
        /// </summary>
        private Timer destroySwapPageTimer = null;
        /// <summary>
        /// True from InitFlag until the page-loading-completed event fires; OnLoadCurrentPage waits
        /// while it is set.
        /// </summary>
        private bool unLoadedCurrentPage = false;
        /// <summary>
        /// Set once a swap has been shown; tells FocusChanged that a swap page is waiting to be
        /// destroyed.
        /// </summary>
        private bool needToDestroy = false;
        /// <summary>
        /// Ticks counted since the animated load started; InitFlag and ShowCurrentPage reset it.
        /// </summary>
        private int tickCount = 0;

        /// <summary>
        /// Created by the first boost request and reused afterwards.
        /// </summary>
        private Boost boost = null;

        public CategoryController()
        {
            if (destroySwapPageTimer == null)
            {
                destroySwapPageTimer = new Timer(2000);
                // Returning false from the handler stops the timer after one tick, so each Start
                // fires DestroySwapPage once.
                destroySwapPageTimer.Tick += (object source, Timer.TickEventArgs e) =>
                {
                    DestroySwapPage();
                    return false;
                };
            }
        }

        internal override void CreateController(ListViewModel vm, object parent, object secendParent)
        {
            // Subscribed before the null check, so the completion handler is attached even when no
            // layouts get built.
            CurrentState.pageLoadingCompleted += PageLoadingCompleted;

            parentVM = vm as FullViewModel;
            bgLayout = parent as Layout;

            // If either argument is null or of another type, the exception is only logged and no
            // layout is built.
            if (parentVM == null || bgLayout == null)
            {
                FSLogger.Exception(new Exception("parentVM == null || bgLayout == null !!!!"));
            }
            else
            {
                // Builds bgLayout > pageBGFlexH (horizontal) > [fixed-width spacer, vertical
                // pageLayout]; pages, the loading view and the touch layouts all go into
                // pageLayout.
                pageBGFlexH = new Layout(LayoutTypes.FLEX_H)
                {
                    Name = "pagebgFlexH"
                };
                pageBGFlexH.LayoutParam.Rearrange = RearrangeRules.HIDE;
                pageBGFlexH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                pageBGFlexH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                pageBGFlexH.LayoutParam.ItemGap = 0;
                bgLayout.Add(pageBGFlexH);

                pageSidebarDummyLayout = new Layout(LayoutTypes.FLEX_H)
                {
                    Name = "mainPageDummyLayout",
                };
                pageSidebarDummyLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
                pageSidebarDummyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                // The spacer is as wide as the folded sidebar, which pushes pageLayout over by
                // that width.
                pageSidebarDummyLayout.UnitSizeWidth = GUIDef.SIDEBAR_FOLDED_WIDTH;

                pageBGFlexH.Add(pageSidebarDummyLayout);

                pageLayout = new Layout(LayoutTypes.FLEX_V)
                {
                    Name = "contentLayout",
                    UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE
                };
                pageLayout.LayoutParam.ItemGap = 0;

                pageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_WIDTH;
                pageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                pageLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;

                // OnKeyEvent handles keys on pageLayout and returns true for the keys it consumes.
                pageLayout.KeyEvent += OnKeyEvent;
                pageBGFlexH.Add(pageLayout);

                // OnLoadCurrentPage runs on every pageLoadingTimer tick; only an animated LoadPage
                // starts the timer.
                pageLoadingTimer.Tick += OnLoadCurrentPage;
                loadingView = new PageLoadingView(pageLayout);

                // FocusChanged sends a boost on tile focus and also drives the deferred
                // destruction of the swap page.
                CurrentState.FocusChanged += FocusChanged;

                // touchBgLayout and its child touchLayout fill the content area; OnFocusTransition
                // shows and raises them only while the menu has focus.
                touchBgLayout = new Layout(LayoutTypes.FREE)
                {
                    Name = "touchBgLayout",
                    UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE
                };
                touchBgLayout.LayoutParam.ItemGap = 0;
                touchBgLayout.DispatchTouchEvents = false;
                touchBgLayout.DispatchGestureEvents = false;
                touchBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                touchBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                touchBgLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
                touchBgLayout.UpdateLayout();
                pageLayout.Add(touchBgLayout);

                touchLayout = new Layout(LayoutTypes.FREE)
                {
                    Name = "touchLayout",
                    UnitSize = GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE
                };
                touchLayout.LayoutParam.ItemGap = 0;
                touchLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                touchLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                touchLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
                touchLayout.TouchEvent += TouchLayoutTouchEvent;
                touchLayout.UpdateLayout();
                touchBgLayout.Add(touchLayout);
            }
        }

        /// <summary>
        /// Consumes only a primary-button press (first touch point, Down state) made while the menu
        /// has focus, and sends FocusRequest with no payload; every other touch returns false.
        /// </summary>
        private bool TouchLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    if (CurrentState.IsFocused(FocusType.MENU))
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusRequest, null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each focus change with a focused tile sends a key-press boost. When a swap page waits
        /// for destruction, menu focus destroys it now, and any other focus restarts the 2 s timer.
        /// Repeated focus changes therefore keep pushing the destruction back until 2 s pass with
        /// no change.
        /// </summary>
        private void FocusChanged()
        {
            if(CurrentState.FocusedTile != null)
            {
                BoostRequestByKey();
            }

            if(needToDestroy == true)
            {
                FSLogger.DebugC($"Destroy SwapPage");
                if (CurrentState.IsFocused(FocusType.MENU))
                {
                    DestroySwapPage();
                }
                else
                {
                    destroySwapPageTimer.Stop();
                    destroySwapPageTimer.Start();
                }
            }
        }

        /// <summary>
        /// Only key-down is handled. Home sends FocusRequest with true, the Android menu key moves
        /// focus to the setting tile, and Left and Right go to FocustoSideBar. Up and Down are
        /// consumed with no action; every other key returns false.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC($"OnKeyEvent.ContentView Key : {e.Key.KeyPressedName}");
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Home":
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusRequest, true);
                        return true;

                    case "XF86AndroidMenu":
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeRequest, GUIDef.SETTING_TILE_ID);
                        return true;

                    case "Right":
                    case "Left":
                        return FocustoSideBar(e.Key.KeyPressedName);

                    case "Up":
                    case "Down":
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This always consumes Left and Right. Only the key that points toward the sidebar for the
        /// current UI direction moves focus: Left in LTR, Right in RTL.
        /// </summary>
        private bool FocustoSideBar(string key)
        {
            if ((SystemProperty.Instance.UIDirection == UIDirection.LTR && key == "Left") || (SystemProperty.Instance.UIDirection == UIDirection.RTL && key == "Right"))
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeRequest, null);
            }
            return true;
        }

        /// <summary>
        /// Clearing the flag lets the next pageLoadingTimer tick reveal the new page; the same-tile
        /// branch of LoadPage also raises this event.
        /// </summary>
        private void PageLoadingCompleted()
        {
            FSLogger.DebugC("PageLoadingCompleted");
            if (unLoadedCurrentPage)
            {
                unLoadedCurrentPage = false;
            }
        }

        /// <summary>
        /// Updates the shown page only when updateTile equals the page's parent tile by ==;
        /// otherwise the update is ignored.
        /// </summary>
        public void UpdateCategory(Tile updateTile)
        {
            if (currentPage != null && currentPage.GetParentTile() == updateTile)
            {
                currentPage.Update(updateTile);
            }
        }

        /// <summary>
        /// Returning true keeps the 100 ms timer running, and both exit branches return false to
        /// stop it. On success, once loading completes, the old page is hidden, the new one is
        /// revealed and FocusRequest is sent. On timeout, when tickCount exceeds
        /// LAUNCH_TIMEOUT_TICK (that is, on tick LAUNCH_TIMEOUT_TICK + 1), the previous page
        /// becomes current again.
        /// </summary>
        private bool OnLoadCurrentPage(object o, Timer.TickEventArgs args)
        {
            tickCount++;
            FSLogger.DebugC($"OnLoadCurrentPage tickCount : {tickCount}");

            if (!unLoadedCurrentPage)
            {
                //Page loading
                FSLogger.InfoC("Success OnLoadCurrentPage. Show next page.");

                swapPage?.OnHide(true);
                ShowCurrentPage();

                // needTransform stays true unless the stored last-focus info is a JSON object with
                // an appId key. For example, {"appId":"x"} gives false, while a missing value or
                // an object without appId gives true.
                string lastInfo = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.LAST_FOCUS_INFO);
                bool needTransform = true;
                if (lastInfo != null)
                {
                    Dictionary<string, string> bg = JsonConvert.DeserializeObject<Dictionary<string, string>>(lastInfo);
                    if (bg != null && bg.ContainsKey("appId"))
                    {
                        needTransform = false;
                    }
                }
                FSLogger.InfoC($"default focus: {(needTransform ? "T" : "F")}");
                // Marks the old page for destruction on a later focus change instead of destroying
                // it here.
                needToDestroy = true;
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusRequest, needTransform);
                return false;
            }
            else if (tickCount > GUIDef.LAUNCH_TIMEOUT_TICK)
            {
                //Page loading Timeout
                FSLogger.ErrorC($"Fail OnLoadCurrentPage.");

                // The old page becomes current again and swapPage is cleared, so DestroySwapPage
                // has nothing left to release.
                unLoadedCurrentPage = false;
                currentPage = swapPage;
                swapPage = null;
                ShowCurrentPage();

                currentPage?.Start();

                // If the restored page has a tile ID, that tile is reselected and focused. Without
                // one, including when no previous page existed, focus is handed off with
                // FocusChangeRequest.
                if (currentPage?.GetParentTile()?.ID != null)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SelectRequest, currentPage?.GetParentTile()?.ID);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusRequest, true);
                }
                else
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeRequest, null);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Destroys the previous page's view and then the presentation data for its tile; the tile
        /// is read first because swapPage is cleared before that call. needToDestroy is cleared
        /// even when there was no swap page.
        /// </summary>
        public void DestroySwapPage()
        {
            if (swapPage != null)
            {
                Tile tile = swapPage.GetParentTile();
                swapPage.DestroyView();
                swapPage = null;

                Singleton<PresentationData>.GetInstance().DestroyPreCateogryItems(tile);
            }

            needToDestroy = false;
        }

        /// <summary>
        /// Reveals currentPage by setting its layout opacity to 1, which undoes the 0 set by an
        /// animated LoadPage, and records the full show state. ShownWithRecentApp is reset for
        /// every tile except the media tile, and tickCount is reset even when there is no page.
        /// </summary>
        private void ShowCurrentPage()
        {
            if (currentPage != null)
            {
                FSLogger.DebugC($"Page: {currentPage.GetParentTile()?.ID ?? "null"}, ShownWithRecentApp: {FSLogger.GetEnumName(CurrentState.ShownWithRecentApp)}");

                CurrentState.CurrentShowState = "full";
                if (currentPage.GetParentTile()?.ID != GUIDef.MEDIA_TILE_ID)
                {
                    CurrentState.ShownWithRecentApp = RecentAppSupportType.NONE;
                }

                if(currentPage.GetPageLayout() != null)
                {
                    currentPage.GetPageLayout().Opacity = 1f;
                }
            }
            FSLogger.InfoC("ShowCurrentPage");

            tickCount = 0;
        }

        internal void LoadPage(bool withAni = true, bool withoutfocus = false)
        {
            // Stopped first so a pending 2 s destruction cannot fire while this call is swapping
            // pages.
            destroySwapPageTimer.Stop();

            Tile parentTile = parentVM.GetCurrentTile();
            if (parentTile == null)
            {
                FSLogger.DebugC("ViewModel is null");
                return;
            }
            FSLogger.DebugC($"LoadPage withAni = {(withAni ? "T" : "F")}, parentTile = {parentTile.ID}");

            // When the same tile is already shown, the page is updated in place and the completion
            // event is raised directly. Focus is requested unless withAni is false and
            // withoutfocus is true.
            if (currentPage != null && currentPage.GetParentTile()?.ID == parentTile.ID)
            {
                FSLogger.DebugC($"Already {parentTile.ID} page was loaded. Update");
                currentPage.Update(parentTile);

                CurrentState.PageLoadingCompletedInvoke();
                if (withAni || !withoutfocus)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusRequest, null);
                }
            }
            else
            {
                Singleton<PresentationData>.GetInstance().WaitLoadViewPlugin();

                if (parentTile.CurrentElement == null)
                {
                    FSLogger.DebugC($"Switch to {parentTile.CurrentElement?.Title} id = {parentTile.ID}, keep_view = null");
                }
                else
                {
                    FSLogger.DebugC($"Switch to {parentTile.CurrentElement?.Title} id = {parentTile.ID}, keep_view ={(parentTile.CurrentElement.KeepView ? "T" : "F")}");
                }
                // With no page shown yet, the animated path is skipped.
                if (currentPage == null)
                {
                    withAni = false;
                }

                // Any older swap page is destroyed first, otherwise the assignment below would
                // drop it without DestroyView.
                if (swapPage != null)
                {
                    DestroySwapPage();
                }
                swapPage = currentPage;

                currentPage = null;
                // Resets any pending load from an earlier call so its timer ticks cannot reveal
                // the page being replaced.
                unLoadedCurrentPage = false;
                pageLoadingTimer.Stop();

                string appId = Singleton<PresentationData>.GetInstance().GetAppID(parentTile);
                string path = Singleton<PresentationData>.GetInstance().CheckDBPath(appId);
                // The boost request and the DB switch happen before the page is built, using the
                // app ID resolved from the tile.
                BoostRequestByAppId(appId);
                Singleton<PresentationData>.GetInstance().DBChanged(appId, Singleton<PresentationData>.GetInstance().GetRootID(parentTile));

                if (!string.IsNullOrWhiteSpace(swapPage?.GetParentTile()?.ID) && swapPage?.GetParentTile()?.ID == parentTile.ID)
                {
                    currentPage = swapPage;
                    currentPage.Update(parentTile);
                }
                else
                {
                    currentPage = new PageView();
                    currentPage.CreateView(pageLayout, parentTile);
                }

                // In the animated path the new page starts at opacity 0 behind the loading view,
                // and InitFlag arms the wait. pageLoadingTimer then reveals the page when loading
                // completes, or restores swapPage on timeout. DUMMY_FOCUS forces the immediate
                // path.
                if (withAni && !GUIDef.DUMMY_FOCUS)
                {
                    loadingView.Show(parentTile);
                    InitFlag();
                    swapPage?.Stop(false);
                    if(currentPage != null)
                    {
                        if(currentPage.GetPageLayout() == null)
                        {
                            FSLogger.ErrorC($"currentPage.GetPageLayout() is null");
                        }
                        else
                        {
                            currentPage.GetPageLayout().Opacity = 0f;
                        }
                        currentPage.Start();
                        currentPage.OnShow(true);
                    }
                    pageLoadingTimer.Start();
                }
                else
                {
                    // In the immediate path the old page is hidden and stopped now and the new
                    // page is shown at once; the old page waits for the next focus change to be
                    // destroyed.
                    swapPage?.OnHide(true);
                    swapPage?.Stop(false);
                    needToDestroy = true;
                    if(currentPage != null)
                    {
                        currentPage.Start();
                        currentPage.OnShow(true);
                        ShowCurrentPage();

                        if (!withoutfocus)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusRequest, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends an app-icon-select boost for appId on behalf of this process. Any failure,
        /// including constructing Boost, is logged and swallowed so page loading continues.
        /// </summary>
        private void BoostRequestByAppId(string appId)
        {
            try
            {
                FSLogger.InfoC($"BoostRequestByAppId: {appId}");

                if(boost == null)
                {
                    boost = new Boost();
                }

                // The Process object is disposed right after its ID is read.
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    int selfPid = currentProcess.Id;
                    BoostCsfsInfo info = new BoostCsfsInfo
                    {
                        parent = new BoostInfo
                        {
                            frameworkType = BoostTypeFramework.CSFS
                        },
                        csfsEvent = BoostCsfsEvent.APP_ICON_SELECT,
                        boostingTimeMs = 0
                    };
                    boost.BoostRequestByAppId(appId, selfPid, out info);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Works like BoostRequestByAppId, but requests by process ID with a key-press event;
        /// FocusChanged calls it whenever a tile is focused.
        /// </summary>
        public void BoostRequestByKey()
        {
            try
            {
                if(boost == null)
                {
                    boost = new Boost();
                }

                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    int selfPid = currentProcess.Id;
                    FSLogger.InfoC($"Request boosting for Pid({selfPid})");
                    BoostCsfsInfo info = new BoostCsfsInfo
                    {
                        parent = new BoostInfo
                        {
                            frameworkType = BoostTypeFramework.CSFS
                        },
                        csfsEvent = BoostCsfsEvent.KEY_PRESS_EVENT,
                        boostingTimeMs = 0
                    };
                    boost.BoostRequestByPid(selfPid, out info);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// A null tile is logged as an exception and ignored; nothing is thrown.
        /// </summary>
        internal void Switch(Tile selected)
        {
            if (selected == null)
            {
                FSLogger.Exception(new Exception("Can't switch accelerator to null parent"));
                return;
            }
            FSLogger.DebugC($"Select Tile = {selected.ID}");

            parentVM.SetCurrentTile(selected);
        }
        internal void SwitchFocus(Tile focused)
        {
            if (focused == null)
            {
                FSLogger.Exception(new Exception("Can't switch accelerator to null parent"));
                return;
            }
            FSLogger.DebugC($"Focused Tile = {focused.ID}");

            parentVM.SetFocusedTile(focused);
        }

        private void InitFlag()
        {
            unLoadedCurrentPage = true;
            tickCount = 0;
        }

        /// <summary>
        /// Fails when there is no current page or when SetFocus returns false, and both cases send
        /// FocusChangeRequest with no payload. A null focusLayer passes true as the first SetFocus
        /// argument.
        /// </summary>
        internal override bool AutoFocus(Tile focusLayer = null, bool withAni = true)
        {
            if (currentPage?.SetFocus(focusLayer == null, focusLayer, withAni) != true)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeRequest, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs the selected page tile's category children, then delegates; returns false when
        /// there is no current page.
        /// </summary>
        internal override bool RequestMove(Tile tile, bool timeout = false)
        {
            if(CurrentStateManager.SelectedPageTile != null)
            {
                Singleton<PresentationData>.GetInstance().PrintCategoryChildren(CurrentStateManager.SelectedPageTile.ID);
            }
            return currentPage?.RequestMove(tile, timeout) ?? false;
        }

        internal override bool RequestMenu(Tile tile)
        {
            return currentPage?.RequestMenu(tile) ?? false;
        }

        internal override bool CancelMoveMode()
        {
            return currentPage?.CancelMoveMode() ?? false;
        }

        /// <summary>
        /// touchBgLayout is raised above the page while the menu has focus, so
        /// TouchLayoutTouchEvent receives taps there; otherwise it is hidden.
        /// </summary>
        internal override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            currentPage?.OnFocusTransition(oldFocus, newFocus, animate);

            if (newFocus.Type == FocusType.MENU)
            {
                touchBgLayout.Show();
                touchBgLayout.UpdateLayout();
                touchBgLayout.RaiseToTop();
            }
            else
            {
                touchBgLayout.Hide();
            }
        }

        /// <summary>
        /// Initialises the IPC proxy for the selected page tile's app before showing; nothing
        /// happens while no page exists.
        /// </summary>
        internal override void OnShow(bool withAni = true, bool init = false)
        {
            FSLogger.DebugC($"withAni:{(withAni ? "T" : "F")}, init:{(init ? "T" : "F")}");
            if (currentPage != null)
            {
                Singleton<Tizen.TV.Service.ViewPlugin.Common.IPCManager>.GetInstance().ProxyInit(Singleton<PresentationData>.GetInstance().GetAppID(CurrentStateManager.SelectedPageTile));
                currentPage.OnShow(withAni);
            }
        }

        internal override void LowMemory(bool lowMemory)
        {
            FSLogger.InfoC($"LowMemory !!! = {(lowMemory ? "T" : "F")}");
            currentPage?.LowMemory(lowMemory);
        }

        internal override void OnHide()
        {
            currentPage?.OnHide(false);
        }

        internal override void OnHighContrastChanged()
        {
            currentPage?.OnHighContrastChanged();
        }

        internal override void OnEnlargeChanged()
        {
            currentPage?.OnEnlargeChanged();
        }

        internal override void OnAngleChanged()
        {
            currentPage?.OnAngleChanged(GUIDef.DEFAULT_CONTENT_VIEW_UNITSIZE);
        }

        internal override void OnMoveModeChanged(bool start)
        {
            currentPage?.OnMoveModeChanged(start);
        }

        internal override void OnDimStateChanged(bool isDim)
        {
            currentPage?.OnDimStateChanged(isDim);
        }

        /// <summary>
        /// Unsubscribes every handler CreateController attached, destroys both pages, and disposes
        /// the timers and touch layouts; the Tick handler is detached before its timer is disposed.
        /// </summary>
        internal override void OnDestroy()
        {
            pageLayout.KeyEvent -= OnKeyEvent;
            CurrentState.FocusChanged -= FocusChanged;
            CurrentState.pageLoadingCompleted -= PageLoadingCompleted;

            currentPage?.DestroyView();
            swapPage?.DestroyView();
            if (pageLoadingTimer != null)
            {
                pageLoadingTimer.Tick -= OnLoadCurrentPage;
                EraseUtil.DisposeAndEraseTimer(ref pageLoadingTimer);
            }
            EraseUtil.DisposeAndEraseTimer(ref destroySwapPageTimer);

            EraseUtil.DisposeAndErase(ref touchBgLayout);

            touchLayout.TouchEvent -= TouchLayoutTouchEvent;
            EraseUtil.DisposeAndErase(ref touchLayout);

            loadingView?.DestroyItems();
            loadingView = null;
        }

        /// <summary>
        /// Both loading helpers do nothing once OnDestroy has cleared loadingView.
        /// </summary>
        internal void HideLoading()
        {
            FSLogger.InfoC("");
            loadingView?.Hide();
        }

        internal void ShowLoading(Tile tile)
        {
            FSLogger.InfoC("");
            loadingView?.Show(tile);
        }

        internal void InitState()
        {
            FSLogger.InfoC("");
            currentPage?.InitState();
        }
    }
}
