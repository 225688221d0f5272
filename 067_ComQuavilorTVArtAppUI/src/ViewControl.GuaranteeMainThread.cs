/*
 * Runs the main-thread halves of ViewControl's view operations, which the public wrappers in the
 * other partial either call directly or post to the main context. Creation and destruction keep
 * two lists in step: actualViewStack holds live ViewBase objects with the last one treated as top,
 * and logicalViewStack holds the ViewInfo of stackable views so a view below can be rebuilt when
 * the user goes back. Creation may instead be deferred into bookedView until a wallpaper is shown.
 * Once no view is visible, the destroy paths fall back to that booked view or to a ForceStop UI
 * status. Paths that change the stacks end with OnViewStatusChanged so listeners can re-read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System.PAM;
using ArtDataManagement = Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal partial class ViewControl
    {
        /// <summary>
        /// Builds a view, pushes it on the stacks and shows it, or books it for later when a
        /// wallpaper must appear first. isDelayedShown is true when CreateBookedView replays a
        /// booked view, which skips the wallpaper check so the same view is not booked again.
        /// </summary>
        private void CreateViewInMainThread(ViewInfo viewInfo, bool isDelayedShown)
        {
            // 메인스케일러 점유 여부 체크
            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetMainScalerReleasedFlag() == false)
            {
                // The main scaler is released here only for a popup, or for a loading view whose
                // UserData is a LoadingInfo of a non-booting type; other view types leave it held.
                if (viewInfo.Type == ViewTypes.Popup
                    || (viewInfo.Type == ViewTypes.Loading && viewInfo.UserData is LoadingInfo loadingInfo && loadingInfo.LoadingType != LoadingTypes.Booting))
                {
                    Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.ReleaseMainScaler();

                    // While a full-screen video is on top, the art picture setting is left alone;
                    // otherwise it is set for the Slideshow status after the scaler is released.
                    if (GetCurrentView()?.GetViewType() != ViewTypes.FullScreenVideo)
                    {
                        ArtLog.E.Invoke($"current view : {GetCurrentView()?.GetViewType()}");
                        Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.SetArtPictureSettting(Com.Quavilor.TV.ArtApp.DataManagement.AppUIStatus.Slideshow, true, false);
                    }
                }
            }
            try
            {
                // parsedData is read up front. A value of "frame" suppresses the wallpaper step
                // below, and so does a null value, because the ?. comparison then yields null
                // rather than false.
                Com.Quavilor.TV.ArtApp.DataManagement.VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out string parsedData);
                // The wallpaper check applies only to a first-time creation, only while the
                // background is in Normal state with no wallpaper path showing, and only for views
                // that need a background.
                if (isDelayedShown == false && BGControl.Instance.GetCurrentBGState() == DisplayState.Normal
                    && string.IsNullOrEmpty(BGControl.Instance.ShowingBgPath) && viewInfo.IsBgNeededView)
                {
                    ArtLog.E.Invoke($"Check that wallpaper should be shown before create the view");

                    var topView = GetCurrentView();

                    if (topView != null && topView.GetViewType() == ViewTypes.FullScreenVideo)
                    {
                        ArtLog.E.Invoke($" BG is not needed at fullscreenvideo view ");
                    }
                    else
                    {
                        // if this code run on lock screen normal mode, but showing picture is empty in cache file
                        // need to show properwallpaper before view creation. because of without bg artapp screen is shown.
                        if (parsedData?.Equals("frame") == false && Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetFullScreenInfo(out Com.Quavilor.TV.ArtApp.DataManagement.SaveFullScreen saveFullScreen)
                            && saveFullScreen.Content.IsAmbientContentType())
                        {
                            var contentType = saveFullScreen.Content.ContentType;
                            // && binds tighter than ||, so needBG is true for Normal content whose
                            // app is not in the foreground, or for MY or HotMY content when the
                            // view being created is a loading view; any other content type gives
                            // false.
                            var needBG = contentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.Normal &&
                                            UIUtil.IsForegroundState(saveFullScreen.Content.AppID) == false ||
                                            ((contentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.MY
                                                || contentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.HotMY)
                                            && viewInfo.Type == ViewTypes.Loading);

                            ArtLog.E.Invoke($"ContentType : {contentType}. Need to show BG before showing view? {needBG}");

                            // The view is parked in bookedView and creation stops here. It is
                            // built later by CreateBookedView, for example from the destroy paths
                            // once no view is visible.
                            if (needBG)
                            {
                                BGControl.Instance.ShowProperWallpaper(saveFullScreen.Content);
                                this.bookedView = viewInfo;
                                return;
                            }
                        }
                    }
                }

                // A non-stackable view replaces every existing view of its type, so repeated
                // requests do not pile up copies. This step can itself raise OnViewStatusChanged
                // or run CreateBookedView before the new view exists.
                if (!viewInfo.IsStackableView)
                {
                    DestroyViewByViewTypeInMainThread(viewInfo.Type);
                }

                // The top view is captured before the push because the stackable branch below
                // disposes it once the new view is in place.
                ViewBase currentView = null;
                if (this.actualViewStack.Count > 0)
                {
                    currentView = this.actualViewStack[this.actualViewStack.Count - 1];
                    ArtLog.I.Invoke($"top view = [{currentView.GetViewInfo().ViewID}] {currentView.GetViewType()}");
                }

                // Must run before the push. With logical stack [Grid], the new ViewInfo gets
                // PreviousPage "Grid"; with an empty stack it gets the caller app page name.
                SetPreviousPage(viewInfo);

                // IDs grow by one per attempt and are reset to 0 only by
                // DestroyAllViewInMainThread, so the first view after a reset gets ID 1. A failed
                // creation still consumes its ID.
                this.uniqueViewID++;
                viewInfo.ViewID = this.uniqueViewID;

                ViewBase viewBase = GetNewViewInMainThread(viewInfo);
                // A missing type mapping or a throwing constructor yields null. The stacks are
                // left unchanged, but listeners are still notified.
                if (viewBase == null)
                {
                    ArtLog.E.Invoke($" Failed to create view");
                    OnViewStatusChanged();
                    return;
                }

                this.actualViewStack.Add(viewBase);
                var viewID = viewBase.GetViewInfo().ViewID;
                ArtLog.I.Invoke($"[{viewID}] {viewBase.GetViewType()} is added. count = {actualViewStack.Count}");

                // Only stackable views enter logicalViewStack, which backs return navigation and
                // the KPI group tags refreshed by UpdatePreviousGroup.
                if (viewBase.GetViewInfo().IsStackableView)
                {
                    this.logicalViewStack.Add(viewInfo);
                    UpdatePreviousGroup();
                    ArtLog.I.Invoke($"[{viewID}]{viewBase.GetViewType()} is added to logicalViewStack. count = {logicalViewStack.Count}");

                    // The top view and the previous stackable view (often the same) are disposed,
                    // so only one stackable view stays alive; the one below is rebuilt from its
                    // ViewInfo when the user returns.
                    if (currentView != null)
                        DestroyViewFromActualViewStackInMainThread(currentView);
                    // Trace: with actual [A (stackable), P (popup)], creating stackable B first
                    // disposes currentView P, then FindLast finds A and disposes it, leaving [B].
                    var previousStackableView = this.actualViewStack.FindLast(x => x != viewBase && x.GetViewInfo().IsStackableView);
                    if (previousStackableView != null)
                        DestroyViewFromActualViewStackInMainThread(previousStackableView);
                }

                // Show runs only after the stacks are final. Clearing bookedView drops whatever
                // booking was pending, including this view if it was the booked one.
                viewBase.Show();
                this.bookedView = null;
                OnViewStatusChanged();
            }
            catch (Exception e)
            {
                // On an exception the error is logged, the booking is dropped and no status event
                // is raised.
                ArtLog.E.Invoke(e.ToString());
                this.bookedView = null;
            }
        }

        /// <summary>
        /// Routes by IsStackableView. Stackable views are removed by ViewID together with their
        /// logical entry; non-stackable ones are removed by type, which removes every view of that
        /// type.
        /// </summary>
        private void DestroyViewInMainThread(ViewInfo destroyViewInfo, bool needReturn, bool switchCase)
        {
            if (destroyViewInfo == null)
            {
                ArtLog.E.Invoke("destroyViewInfo is null!!");
                return;
            }

            ArtLog.I.Invoke($"Destroy view : [{destroyViewInfo.ViewID}] {destroyViewInfo.Type} needReturn = {needReturn} switch : {switchCase}");

            if (destroyViewInfo.IsStackableView)
            {
                DestroyStackableViewInMainThread(destroyViewInfo.ViewID, needReturn, switchCase);
            }
            else
            {
                DestroyViewByViewTypeInMainThread(destroyViewInfo.Type);
            }
        }

        /// <summary>
        /// Removes one stackable view by ID, first rebuilding the view below it so there is
        /// something to return to. Trace: with logical [A, B] and actual [B], destroying B's ID
        /// rebuilds A from its ViewInfo as a new hidden instance, giving actual [B, A']. It then
        /// removes B from both stacks and shows A' if needReturn is set.
        /// </summary>
        private void DestroyStackableViewInMainThread(int viewID, bool needReturn, bool switchCase)
        {
            try
            {
                ArtLog.E.Invoke($"Destroy viewID : {viewID} , needReturn :  {needReturn} , switchCase : {switchCase} , logicalViewStack count : {logicalViewStack.Count}");

                // When this is the last logical view, no full-screen content is set and this is
                // not a switch, the app is asked to exit toward the last focus and nothing is
                // removed here.
                if (logicalViewStack.Count == 1)
                {
                    if (ContentControl.Instance.GetFullScreenInfo()?.Content == null && !switchCase)
                    {
                        UIEventManager.Instance.SendEvent(new ExitEventArgs(Tizen.TV.System.Screen.ScreenManagerAmbientappTerminateReason.TERMINATE_BY_WINDOWMANAGER, ExitType.LastFocus), typeof(MainControl), true);
                        return;
                    }
                }

                ViewBase returnableView = null;
                // The second entry from the top is taken as the return target, which presumes the
                // view being destroyed is the top logical entry.
                if (logicalViewStack.Count >= 2)
                {
                    var viewInfo = logicalViewStack[logicalViewStack.Count - 2];
                    returnableView = GetNewViewInMainThread(viewInfo);
                    if (returnableView != null)
                    {
                        // The rebuilt view is hidden and appended above the view being destroyed.
                        // With needReturn false it stays hidden in the actual stack.
                        returnableView.Hide();
                        this.actualViewStack.Add(returnableView);
                        ArtLog.E.Invoke($"ReturnView [{returnableView.GetViewInfo().ViewID}] {returnableView.GetViewType()} is added to actual view stack. count = {actualViewStack.Count}");
                    }
                }

                var viewbase = actualViewStack.FindIndex(x => x.GetViewInfo().ViewID == viewID);
                // FindIndex returns -1 when no view has this ID. In that case the method returns
                // before touching either stack or notifying listeners, and any view rebuilt above
                // stays in the actual stack.
                if (viewbase < 0 || viewbase >= actualViewStack.Count)
                {
                    ArtLog.E.Invoke($"Failed to find view id : {viewID}");
                    return;
                }

                var removeView = actualViewStack[viewbase];

                DestroyViewFromActualViewStackInMainThread(removeView);
                DestroyViewFromLogicalViewStack(viewID);

                if (needReturn && returnableView != null)
                    returnableView.Show();

                // switchCase skips the fallback because SwitchView creates the replacement right
                // after. Otherwise an empty screen leads to the booked view or, without one, to
                // the ForceStop UI status.
                if (IsVisibleViewExist() == false && !switchCase)
                {
                    if (bookedView != null)
                    {
                        ArtLog.E.Invoke($"fullscreen");
                        CreateBookedView();
                    }
                    else
                    {
                        ArtLog.E.Invoke($"fullscreen");
                        //currently order bixby view destory after view. So need to check last updated UI status before setting display state.
                        //which in DataAPI.SetDisplayState
                        Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.SetUIStatus(Com.Quavilor.TV.ArtApp.DataManagement.AppUIStatus.ForceStop, false);
                    }
                }

                OnViewStatusChanged();
            }
            catch(Exception e)
            {
                ArtLog.Exception.Invoke(e);
            }
        }

        /// <summary>
        /// Removes every view of the given type from the actual stack and, for stackable ones,
        /// their logical entries. When no view of that type exists, it only logs and raises no
        /// event.
        /// </summary>
        private void DestroyViewByViewTypeInMainThread(ViewTypes viewType)
        {
            try
            {
                var viewBases = actualViewStack.FindAll(x => x.GetViewType() == viewType);
                if (viewBases.Count > 0)
                {
                    foreach (var view in viewBases)
                    {
                        if (view.GetViewInfo().IsStackableView)
                        {
                            DestroyViewFromLogicalViewStack(view.GetViewInfo().ViewID);
                        }
                        DestroyViewFromActualViewStackInMainThread(view);
                    }

                    // Once nothing is visible, the booked view takes over. Otherwise ForceStop is
                    // set only while the UI status is Fullscreen, and closing a quick-info or
                    // power-key guide also calls EnterTTS.
                    if (IsVisibleViewExist() == false)
                    {
                        if (bookedView != null)
                        {
                            ArtLog.E.Invoke($"fullscreen");
                            CreateBookedView();
                        }
                        else
                        {
                            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetUIStatus() == Com.Quavilor.TV.ArtApp.DataManagement.AppUIStatus.Fullscreen)
                            {
                                ArtLog.E.Invoke($"fullscreen");
                                //currently order bixby view destory after view. So need to check last updated UI status before setting display state.
                                //which in DataAPI.SetDisplayState
                                Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.SetUIStatus(Com.Quavilor.TV.ArtApp.DataManagement.AppUIStatus.ForceStop, false);
                            }

                            if (viewType == ViewTypes.QuickInfoGuide || viewType == ViewTypes.PowerKeyGuide)
                            {
                                ContentControl.Instance.EnterTTS();
                            }
                        }
                    }

                    OnViewStatusChanged();
                }
                else
                {
                    ArtLog.E.Invoke($"Not found view type : {viewType}");
                }
            }
            catch(Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }
        }

        /// <summary>
        /// Disposes every live view and resets all stack state. isViewStackCleared records whether
        /// there was anything to remove, so listeners are notified only when views actually went
        /// away. bgFrameView is not in the stacks and survives.
        /// </summary>
        private void DestroyAllViewInMainThread()
        {
            bool isViewStackCleared = this.actualViewStack.Any();
            for (int i = 0; i < actualViewStack.Count; ++i)
            {
                var viewBase = actualViewStack[i];
                if (viewBase != null)
                {
                    ArtLog.I.Invoke($"Remove view {viewBase.GetViewType()}");
                    viewBase.Hide();
                    viewBase.Dispose();
                    viewBase = null;
                }
            }
            actualViewStack.Clear();
            logicalViewStack.Clear();
            UpdatePreviousGroup();

            // Resetting the counter makes the next created view get ID 1 again; IDs stay unique
            // because both stacks were emptied above.
            uniqueViewID = 0;
            RequestedDestoryAllView = false;
            ResumeLoadingViewInfo = null;

            ArtLog.E.Invoke($"Is view stack actually cleared? {isViewStackCleared}");
            if (isViewStackCleared)
            {
                OnViewStatusChanged();
            }
        }

        /// <summary>
        /// Removes and disposes one live view. It never touches logicalViewStack, so callers drop
        /// the matching logical entry themselves when the view is stackable.
        /// </summary>
        private void DestroyViewFromActualViewStackInMainThread(ViewBase targetView)
        {
            if (targetView == null)
            {
                ArtLog.E.Invoke($"targetView is null");
                return;
            }

            try
            {
                actualViewStack.Remove(targetView);
                ArtLog.I.Invoke($"[{targetView.GetViewInfo().ViewID}] {targetView.GetViewType()} is Removed from actual view stack. current count = {actualViewStack.Count}");
                targetView.Hide();
                targetView.Dispose();
                targetView = null;
            }
            catch (Exception e)
            {
                ArtLog.Exception.Invoke(e);
            }
        }

        /// <summary>
        /// Instantiates the class mapped to viewInfo.Type by reflection, passing the ViewInfo and
        /// the sub window to its constructor. An unmapped type throws KeyNotFoundException, and a
        /// throwing constructor surfaces as an exception from Activator. Both are logged and give
        /// null.
        /// </summary>
        private ViewBase GetNewViewInMainThread(ViewInfo viewInfo)
        {
            ViewBase viewBase = null;

            try
            {
                viewBase = Activator.CreateInstance(viewDictionary[viewInfo.Type], viewInfo, WindowControl.Instance.GetSubWindow()) as ViewBase;
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }

            return viewBase;
        }

        /// <summary>
        /// Scans from the top down and lets the first view whose ShowIfReturnableView returns true
        /// reappear, then stops. With checkVisibility, views that are already visible or lack a
        /// root layout are skipped. After such a view reappears, a pending ResumeLoadingViewInfo is
        /// created on top through CreateViewInMainThread and then cleared.
        /// </summary>
        private void ShowReturnableViewInMainThread(bool checkVisibility)
        {
            if (!this.actualViewStack.Any())
            {
                ArtLog.E.Invoke($"ActualViewStack is empty");
                return;
            }

            PrintViewStack();

            for (int i = this.actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = this.actualViewStack[i];
                if (viewBase != null)
                {
                    if (checkVisibility == true)
                    {
                        var rootLayout = viewBase.GetRootLayout();
                        if (rootLayout == null || rootLayout.Visibility == true)
                        {
                            continue;
                        }
                    }
                    ArtLog.I.Invoke($"show if view is returnable : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    if (viewBase.ShowIfReturnableView())
                    {
                        ArtLog.E.Invoke($"[{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()} show called");

                        if (ResumeLoadingViewInfo != null)
                        {
                            ArtLog.E.Invoke($"Show resume loading view");
                            CreateViewInMainThread(ResumeLoadingViewInfo, false);
                            ResumeLoadingViewInfo = null;
                        }
                        break;
                    }
                }
            }
            OnViewStatusChanged();
        }

        /// <summary>
        /// Unlike the show path, this does not stop at the first hit: every visible view is asked
        /// to hide itself if it is returnable.
        /// </summary>
        private void HideReturnableViewInMainThread()
        {
            if (!this.actualViewStack.Any())
            {
                ArtLog.E.Invoke($"ActualViewStack is empty");
                return;
            }

            for (int i = this.actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = this.actualViewStack[i];
                if (viewBase != null)
                {
                    var rootLayout = viewBase.GetRootLayout();
                    if (rootLayout != null && rootLayout.Visibility == true)
                    {
                        ArtLog.I.Invoke($"hide if view is returnable : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                        viewBase.HideIfReturnableView();
                    }
                }
            }
            OnViewStatusChanged();
        }

        /// <summary>
        /// Passes data to every live view, bottom first, not only to the top one.
        /// </summary>
        private void UpdateCurrentViewInMainThread(object data)
        {
            for (int i = 0; i < this.actualViewStack.Count; ++i)
            {
                var viewBase = this.actualViewStack[i];
                if (viewBase != null)
                {
                    viewBase.Update(data);
                }
            }
        }

        /// <summary>
        /// The background frame is created lazily once and kept outside both stacks, so stack
        /// operations leave it alone; it is disposed only in DeInitialize. If creation fails, the
        /// field stays null and the next call tries again.
        /// </summary>
        private void ShowBgFrameViewInMainThread()
        {
            if (this.bgFrameView == null)
            {
                bgFrameView = GetNewViewInMainThread(new BgFrameViewInfo(ViewTypes.BgFrame, null, null, null));
            }
            this.bgFrameView?.Show();
        }

        private void HideBgFrameViewInMainThread()
        {
            this.bgFrameView?.Hide();
        }

        private void UpdateBgFrameViewInMainThread(string path)
        {
            this.bgFrameView?.Update(path);
        }
    }
}
