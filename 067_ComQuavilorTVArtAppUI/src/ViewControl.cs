/*
 * Keeps a single ViewControl that owns every app view and routes view requests to the main thread.
 * Each public operation compares the current managed thread ID with MainThreadUtil.MainThreadId,
 * then either runs its InMainThread counterpart at once or posts it to MainThreadUtil.MainContext.
 * An off-thread caller therefore returns before the work happens. Initialize must run first
 * because it creates actualViewStack and logicalViewStack and subscribes to UI events, window
 * resizes and display rotation; DeInitialize undoes these and nulls the lists. Query methods read
 * the stacks from the top down, and changes to logicalViewStack refresh the KPI previous and last
 * group tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.PAM;
using ArtDataManagement = Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal partial class ViewControl
    {
        /// <summary>
        /// Eagerly created singleton. The private constructor does no work, so the instance has no
        /// stacks until Initialize runs.
        /// </summary>
        public static ViewControl Instance { get; } = new ViewControl();

        /// <summary>
        /// Maps each view type to the class GetNewViewInMainThread constructs. Several types share
        /// a class (the HowTo, BLMarker and settings types), and any type missing here makes
        /// creation return null.
        /// </summary>
        private static readonly Dictionary<ViewTypes, Type> viewDictionary = new Dictionary<ViewTypes, Type>()
        {
            { ViewTypes.ContentDetail, typeof(ContentDetailView) },
            { ViewTypes.PartnerDetail, typeof(PartnerDetailView) },
            { ViewTypes.LimitedExhibitionDetail, typeof(LimitedExhibitionDetailView) },
            { ViewTypes.HowToBackground, typeof(HowToView) },
            { ViewTypes.HowToShadow, typeof(HowToView) },
            { ViewTypes.HowToPhoto, typeof(HowToView) },
            { ViewTypes.HowToRoutine, typeof(HowToView) },
            { ViewTypes.Membership, typeof(MembershipView) },
            { ViewTypes.ManageMembership, typeof(ManageMembershipView)},
            { ViewTypes.FreeTrialMembership, typeof(FreeTrialMembershipView) },
            { ViewTypes.Survey, typeof(SurveyView) },
            { ViewTypes.Folder, typeof(FolderView) },
            { ViewTypes.Grid, typeof(GridView) },
            { ViewTypes.BlurImage, typeof(BlurImageView) },
            { ViewTypes.BgFrame, typeof(BgFrameView) },
            { ViewTypes.BLMarkerLeft, typeof(BLMarkerView) },
            { ViewTypes.BLMarkerRight, typeof(BLMarkerView) },
            { ViewTypes.BLMarkerUp, typeof(BLMarkerView) },
            { ViewTypes.AutoWallpaper, typeof(AutoWallpaperView) },
            { ViewTypes.AutoWallpaperPrepare, typeof(AutoWallpaperPrepareView) },
            { ViewTypes.Progress, typeof(ProgressBarView) },
            { ViewTypes.Loading, typeof(LoadingView) },
            { ViewTypes.FullScreenPhoto, typeof(FullScreenPhotoView) },
            { ViewTypes.FullScreenVideo, typeof(FullScreenVideoView) },
            { ViewTypes.FullScreenVideoFinish, typeof(FullScreenVideoFinishView) },
            { ViewTypes.AmbientContentDetail, typeof(AmbientContentDetailView) },
            { ViewTypes.PowerKeyGuide, typeof(PowerKeyGuideView) },
            { ViewTypes.QuickInfoGuide, typeof(QuickInfoGuideView) },
            { ViewTypes.QuickInfo, typeof(QuickInfoView) },
            { ViewTypes.DemoScreen, typeof(DemoScreenView) },
            { ViewTypes.Popup,typeof(PopupView) },
            { ViewTypes.ToastPopup,typeof(ToastPopupView) },
            { ViewTypes.StyleAndSettings, typeof(SettingView) },
            { ViewTypes.ScreenSettings, typeof(SettingView) },
            { ViewTypes.SlideshowOptions, typeof(SettingView) },
            { ViewTypes.MattePhotoFilter, typeof(MatAndFilterSettingView) },
        };


        /// <summary>
        /// Public flag that this code only resets, in DestroyAllViewInMainThread.
        /// </summary>
        public bool RequestedDestoryAllView;
        /// <summary>
        /// Lazily built background frame view, held apart from both stacks.
        /// </summary>
        private ViewBase bgFrameView;

        /// <summary>
        /// ViewInfo of stackable views in navigation order, with the last entry on top. Entries
        /// outlive their disposed views, so a view below can be rebuilt on return.
        /// </summary>
        private List<ViewInfo> logicalViewStack;
        /// <summary>
        /// Live views in push order; the last element is what GetCurrentView reports as top.
        /// </summary>
        private List<ViewBase> actualViewStack;
        /// <summary>
        /// Single slot for a deferred view. BookNextView and the wallpaper check overwrite it, and
        /// CreateViewInMainThread clears it.
        /// </summary>
        private ViewInfo bookedView;
        /// <summary>
        /// Last issued ViewID. It is incremented per creation attempt and reset to 0 along with the
        /// stacks.
        /// </summary>
        private int uniqueViewID;
        /// <summary>
        /// Loading view to recreate after a returnable view is shown again. It is cleared when data
        /// updates end the loading or when all views are destroyed.
        /// </summary>
        public LoadingViewInfo ResumeLoadingViewInfo { get; set; }

        private event EventHandler viewStatusChanged;

        private ViewControl()
        {
        }

        /// <summary>
        /// Creates empty stacks and hooks the event sources. It also clears viewStatusChanged, so
        /// handlers registered before this call are dropped.
        /// </summary>
        public void Initialize()
        {
            logicalViewStack = new List<ViewInfo>();
            actualViewStack = new List<ViewBase>();
            viewStatusChanged = null;
            UIEventManager.Instance.RegisterUIEvent(GetType(), OnViewControlEvent);
            WindowControl.Instance.WindowResized += this.OnWindowResized;
            DisplayRotatorControl.Instance.DisplayRotated += this.OnDisplayRotated;
        }

        /// <summary>
        /// Tears down in order: disposes the background frame, unhooks the event sources, destroys
        /// all views, then drops the lists. Initialize must run again before any other call.
        /// </summary>
        public void DeInitialize()
        {
            if(bgFrameView != null)
            {
                bgFrameView.Hide();
                bgFrameView.Dispose();
                bgFrameView = null;
            }

            WindowControl.Instance.WindowResized -= this.OnWindowResized;
            DisplayRotatorControl.Instance.DisplayRotated -= this.OnDisplayRotated;
            UIEventManager.Instance.UnRegisterUIEvent(GetType(), OnViewControlEvent);

            DestroyAllView();
            logicalViewStack = null;
            actualViewStack = null;
            viewStatusChanged = null;
        }

        public void RegisterViewStatusChangedHandler(EventHandler handler)
        {
            viewStatusChanged += handler;
        }

        public void UnregisterViewStatusChangedHandler(EventHandler handler)
        {
            viewStatusChanged -= handler;
        }

        /// <summary>
        /// Creates the view on the main thread. From another thread the creation is posted, so it
        /// runs after this call returns and callers cannot rely on the view existing yet.
        /// </summary>
        internal void CreateView(ViewInfo viewInfo, bool isDelayedShown = false)
        {
            ArtLog.E.Invoke($"Create View type : {viewInfo.Type}");

            // Runs inline when already on the main thread, so main-thread callers see the view
            // built before this returns.
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                CreateViewInMainThread(viewInfo, isDelayedShown);
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    CreateViewInMainThread(viewInfo, isDelayedShown);
                }, null);
            }
        }

        /// <summary>
        /// Books a view without creating it. It is built when CreateBookedView runs, for example
        /// after the last visible view goes away.
        /// </summary>
        internal void BookNextView(ViewInfo viewInfo)
        {
            bookedView = viewInfo;
        }

        /// <summary>
        /// Replays the booked view with isDelayedShown true, which skips the wallpaper check in
        /// CreateViewInMainThread. bookedView itself is cleared only when that creation reaches
        /// Show or throws.
        /// </summary>
        internal void CreateBookedView()
        {
            if (bookedView != null)
            {
                ArtLog.E.Invoke($"Create View type : {bookedView.Type}");
                CreateView(bookedView, true);
            }
        }

        /// <summary>
        /// switchCase defaults to false. Only SwitchView passes true, which suppresses the exit and
        /// fallback steps of stackable destruction.
        /// </summary>
        internal void DestroyView(ViewInfo destroyViewInfo, bool needReturn, bool switchCase = false)
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                DestroyViewInMainThread(destroyViewInfo, needReturn, switchCase);
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    DestroyViewInMainThread(destroyViewInfo, needReturn, switchCase);
                }, null);
            }
        }

        internal void DestroyViewByViewType(ViewTypes viewType)
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                DestroyViewByViewTypeInMainThread(viewType);
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    DestroyViewByViewTypeInMainThread(viewType);
                }, null);
            }
        }

        /// <summary>
        /// Removes each popup-like type independently. A type with no live view only logs, and each
        /// call goes through the main-thread check separately.
        /// </summary>
        internal void DestroyPopupStyleView()
        {
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.ToastPopup);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.QuickInfoGuide);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.PowerKeyGuide);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Progress);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.FullScreenVideoFinish);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Loading);
        }

        internal void DestroyAllView()
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                DestroyAllViewInMainThread();

            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    DestroyAllViewInMainThread();
                }, null);
            }
        }

        /// <summary>
        /// Clears every view, then creates the requested one. Both calls go through the same
        /// main-thread check, so from another thread both are posted in this order.
        /// </summary>
        internal void SwitchViewByBixbyDeepLink(ViewInfo viewInfo)
        {
            ArtLog.E.Invoke("SwitchViewByBixbyDeepLink");

            DestroyAllView();
            CreateView(viewInfo);
        }

        /// <summary>
        /// Drops the logical entry for viewID and refreshes the KPI group tags; an ID already gone
        /// only logs.
        /// </summary>
        private void DestroyViewFromLogicalViewStack(int viewID)
        {
            try
            {
                var viewInfo = this.logicalViewStack.Find(x => x.ViewID == viewID);
                if (viewInfo == null)
                {
                    ArtLog.E.Invoke($"viewID [{viewID}] is already removed");
                    return;
                }

                this.logicalViewStack.Remove(viewInfo);
                UpdatePreviousGroup();
                ArtLog.I.Invoke($"[{viewInfo.ViewID}] {viewInfo.Type} is Removed from logical view stack. current count = {this.logicalViewStack.Count}");
            }
            catch (Exception e)
            {
                ArtLog.Exception.Invoke(e);
            }
        }

        /// <summary>
        /// Destroys with needReturn false and switchCase true, so no exit event or fallback runs
        /// and the rebuilt view below stays hidden. Trace with stackable views: for logical [A, B],
        /// switching B to C rebuilds A' hidden and removes B. Creating C then disposes the top A',
        /// leaving logical [A, C] and actual [C].
        /// </summary>
        internal void SwitchView(ViewInfo createViewInfo, ViewInfo destroyViewInfo)
        {
            ArtLog.E.Invoke($"Switch View. create : {createViewInfo.Type}, destroy : {destroyViewInfo.Type}");

            DestroyView(destroyViewInfo, false, true);
            CreateView(createViewInfo);
        }

        internal void ShowReturnableView(bool checkVisibility = false)
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                ShowReturnableViewInMainThread(checkVisibility);
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    ShowReturnableViewInMainThread(checkVisibility);
                }, null);
            }
        }

        internal void HideReturnableView()
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                HideReturnableViewInMainThread();
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    HideReturnableViewInMainThread();
                }, null);
            }
        }

        /// <summary>
        /// Collects the types first because each destroy mutates actualViewStack. A null entry
        /// counts as stackable via ?? true and is skipped. A type seen twice is listed twice, and
        /// the repeat call only logs once the first has removed all views of that type.
        /// </summary>
        internal void DestroyAllNonStackableView()
        {
            ArtLog.I.Invoke("DestroyAllNonStackableView");

            List<ViewTypes> viewTypeForDestroy = new List<ViewTypes>();

            for (int i = 0; i < this.actualViewStack.Count; i++)
            {
                var view = this.actualViewStack[i];
                if (!(view?.GetViewInfo().IsStackableView ?? true))
                {
                    viewTypeForDestroy.Add(view.GetViewType());
                }
            }
            for (int i = 0; i < viewTypeForDestroy.Count; i++)
            {
                this.DestroyViewByViewType(viewTypeForDestroy[i]);
            }
        }

        /// <summary>
        /// Reads the "mode" item of the data message. Coupon redemption, subscription change and
        /// auto free-trial start always close the loading view. Server sync closes it only when the
        /// top view is a ContentSync loading view, and only that case reports loadingStatus "true".
        /// The status is added to the message before the same args are passed to every live view.
        /// </summary>
        internal void OnDataUpdated(Com.Quavilor.TV.ArtApp.DataManagement.DataEventArgs args)
        {
            var message = args.GetMessage()?.GetItem("mode")?.ToString();
            string isLoadingDestroyed = "false";

            if (message == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.DoneRedeemCoupon
                || message == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.ChangedSubscriptionStatus
                || message == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.DoneAutoFreeTrialStart)
            {
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.Loading);
                ViewControl.Instance.ResumeLoadingViewInfo = null;
            }
            else if (message == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.DoneServerSync &&
                        ViewControl.Instance.GetLoadingInfo(out LoadingInfo loadingData) &&
                        loadingData.LoadingType == LoadingTypes.ContentSync)
            {
                isLoadingDestroyed = "true";
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.Loading);
                ViewControl.Instance.ResumeLoadingViewInfo = null;
            }

            args.GetMessage()?.AddItem("loadingStatus", isLoadingDestroyed);
            ViewControl.Instance.UpdateCurrentView(args);
        }

        internal void UpdateCurrentView(object data)
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                UpdateCurrentViewInMainThread(data);
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    UpdateCurrentViewInMainThread(data);
                }, null);
            }
        }

        /// <summary>
        /// Returns the last element of actualViewStack, or null when the stack is empty; it does
        /// not check visibility.
        /// </summary>
        internal ViewBase GetCurrentView()
        {
            if (this.actualViewStack.Count <= 0)
            {
                ArtLog.E.Invoke($"ActualViewStack is empty");
                return null;
            }

            ViewBase viewBase = this.actualViewStack[this.actualViewStack.Count - 1];
            ArtLog.E.Invoke($"Current View : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");

            return viewBase;
        }

        /// <summary>
        /// Toast popups and the quick-info and power-key guides are skipped, so on their own they
        /// never count as a visible focused view.
        /// </summary>
        internal bool IsVisibleFocusedViewExist()
        {
            ArtLog.I.Invoke($"actualViewStack count = {actualViewStack.Count}");
            for (int i = actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = actualViewStack[i];
                if (viewBase.GetViewType() == ViewTypes.ToastPopup ||
                    viewBase.GetViewType() == ViewTypes.QuickInfoGuide ||
                    viewBase.GetViewType() == ViewTypes.PowerKeyGuide)
                {
                    continue;
                }
                var rootLayout = viewBase.GetRootLayout();
                if (rootLayout!=null && rootLayout.Visibility == true)
                {
                    ArtLog.I.Invoke($"Visible view exist : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Views that need a background are skipped; only a visible view without that flag counts
        /// as a full view.
        /// </summary>
        internal bool IsVisibleFullViewExist()
        {
            ArtLog.I.Invoke($"actualViewStack count = {actualViewStack.Count}");
            for (int i = actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = actualViewStack[i];
                if (viewBase.GetViewInfo().IsBgNeededView)
                {
                    continue;
                }
                var rootLayout = viewBase.GetRootLayout();
                if (rootLayout != null && rootLayout.Visibility == true)
                {
                    ArtLog.I.Invoke($"Visible full view exist : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    return true;
                }
            }
            return false;
        }

        internal bool IsStackableViewExist()
        {
            ArtLog.I.Invoke($"actualViewStack count = {actualViewStack.Count}");
            for (int i = actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = actualViewStack[i];
                if (viewBase.GetViewInfo().IsStackableView)
                {
                    ArtLog.I.Invoke($"stackable view exist : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    return true;
                }
            }
            return false;
        }

        internal bool IsReturnableViewExist()
        {
            ArtLog.I.Invoke($"actualViewStack count = {actualViewStack.Count}");
            for (int i = actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = actualViewStack[i];
                if (viewBase.IsReturnableView())
                {
                    ArtLog.I.Invoke($"returnable view exist : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the top view is inspected. A loading view lower in the stack, or one whose UserData
        /// is not a LoadingInfo, gives false with loadingInfo null.
        /// </summary>
        internal bool GetLoadingInfo(out LoadingInfo loadingInfo)
        {
            loadingInfo = null;
            var currentView = GetCurrentView();
            if (currentView != null && currentView.GetViewType() == ViewTypes.Loading)
            {
                var loadingViewInfo = currentView.GetViewInfo().UserData as LoadingInfo;
                if (loadingViewInfo != null)
                {
                    loadingInfo = loadingViewInfo;
                    ArtLog.E.Invoke($"loadingType = {loadingInfo.LoadingType}");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the highest view whose root layout is visible; hidden or layout-less views above
        /// it are passed over.
        /// </summary>
        internal ViewBase GetTopVisibleViewBase()
        {
            PrintViewStack();

            for (int i = actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = actualViewStack[i];
                var rootLayout = viewBase.GetRootLayout();
                if (rootLayout != null && rootLayout.Visibility == true)
                {
                    ArtLog.I.Invoke($"topview : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    return viewBase;
                }
            }
            ArtLog.I.Invoke("There is no visible view");
            return null;
        }

        /// <summary>
        /// Returns the root layout, not the ViewBase, of the highest view that is both visible and
        /// focusable.
        /// </summary>
        internal View GetTopFocusableView()
        {
            PrintViewStack();

            for (int i = this.actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = this.actualViewStack[i];
                var rootLayout = viewBase.GetRootLayout();
                if (rootLayout != null && rootLayout.Visibility == true && rootLayout.Focusable == true)
                {
                    ArtLog.I.Invoke($"top focusable view : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    return rootLayout;
                }
            }

            ArtLog.I.Invoke("There is no focusable view");
            return null;
        }

        /// <summary>
        /// Top of logicalViewStack, or null when it is empty; unlike GetCurrentView, it never
        /// returns a non-stackable view.
        /// </summary>
        internal ViewInfo GetTopLogicalViewInfo()
        {
            if (logicalViewStack.Count < 1)
            {
                ArtLog.I.Invoke("There is no logical view");
                return null;
            }
            return logicalViewStack[logicalViewStack.Count - 1];
        }

        /// <summary>
        /// Background frame calls use the same main-thread dispatch as view creation.
        /// </summary>
        internal void ShowBgFrameView()
        {
            ArtLog.E.Invoke($"Show BG Frame");

            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                ShowBgFrameViewInMainThread();
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    ShowBgFrameViewInMainThread();
                }, null);
            }
        }

        internal void HideBgFrameView()
        {
            ArtLog.E.Invoke($"Hide BG Frame");

            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                HideBgFrameViewInMainThread();
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    HideBgFrameViewInMainThread();
                }, null);
            }
        }

        internal void UpdateBgFrameView(string path)
        {
            ArtLog.E.Invoke($"Update BG Frame : " + path);

            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                UpdateBgFrameViewInMainThread(path);
            }
            else
            {
                MainThreadUtil.MainContext.Post((obj) =>
                {
                    UpdateBgFrameViewInMainThread(path);
                }, null);
            }
        }

        /// <summary>
        /// True when any live view has a visible root layout. The destroy paths use it to decide
        /// whether to fall back to the booked view or ForceStop.
        /// </summary>
        private bool IsVisibleViewExist()
        {
            ArtLog.I.Invoke($"actualViewStack count = {actualViewStack.Count}");
            for (int i = actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = actualViewStack[i];
                var rootLayout = viewBase.GetRootLayout();
                if (rootLayout != null && rootLayout.Visibility == true)
                {
                    ArtLog.I.Invoke($"Visible view exist : [{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
                    return true;
                }
            }
            return false;
        }

        private void PrintViewStack()
        {
            ArtLog.I.Invoke($"actualViewStack count = {actualViewStack.Count}");
            for (int i = actualViewStack.Count - 1; i >= 0; --i)
            {
                var viewBase = actualViewStack[i];
                ArtLog.E.Invoke($"[{viewBase.GetViewInfo().ViewID}] {viewBase.GetViewType()}");
            }
        }

        /// <summary>
        /// Dispatches the UI events registered in Initialize. Each case checks the runtime argument
        /// type and silently ignores a mismatch, and event-driven destroys always pass switchCase
        /// false.
        /// </summary>
        private void OnViewControlEvent(object sender, UIEventArgs arg)
        {
            ArtLog.E.Invoke($"OnArtViewControlEvent type : " + arg.EventType);

            switch (arg.EventType)
            {
                case UIEventType.CreateView:
                {
                    if (arg is CreateViewEventArgs e)
                    {
                        CreateView(e.CreateViewInfo);
                    }

                    break;
                }
                case UIEventType.SwitchView:
                {
                    if (arg is SwitchViewEventArgs e)
                    {
                        SwitchView(e.CreateViewInfo, e.DestroyViewInfo);
                    }

                    break;
                }
                case UIEventType.DestroyView:
                {
                    if (arg is DestroyViewEventArgs e)
                    {
                        DestroyView(e.DestroyViewInfo, e.NeedToReturn, false);
                    }

                    break;
                }
                case UIEventType.UpdatedViewInfo:
                {
                    if (arg is UpdatedViewInfoEventArgs e)
                    {
                        UpdateViewInfo(e.ViewInfo, e.Type);
                    }

                    break;
                }
                case UIEventType.UpdateView:
                {
                    if (arg is UpdateViewEventArgs e)
                    {
                        UpdateCurrentView(e.Data);
                    }
                    break;
                }
                default:
                {
                    ArtLog.I.Invoke("default case");
                    break;
                }
            }
        }

        /// <summary>
        /// Refreshes the KPI group tags only when the ViewID still has a logical entry; type is
        /// used only in the log.
        /// </summary>
        private void UpdateViewInfo(ViewInfo viewInfo, UpdatedViewInfoEventArgs.UpdatedValueType type)
        {
            ArtLog.E.Invoke($"Update viewinfo type [{type}] [{viewInfo.ViewID}] {viewInfo.Type}");

            try
            {
                int originalViewInfoIndex = logicalViewStack.FindIndex(x => x.ViewID == viewInfo.ViewID);
                if (originalViewInfoIndex >= 0 && originalViewInfoIndex < logicalViewStack.Count)
                {
                    UpdatePreviousGroup();
                }
            }
            catch (Exception e)
            {
                ArtLog.Exception.Invoke(e);
            }
        }

        /// <summary>
        /// Raises viewStatusChanged synchronously on the calling thread, which is the main thread
        /// for every caller in this class.
        /// </summary>
        private void OnViewStatusChanged()
        {
            ArtLog.D.Invoke("View status changed.");
            viewStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Must be called before a new ViewInfo is pushed, or it would name itself. An empty stack
        /// gives the caller app page name; otherwise PreviousPage is the type name of the current
        /// top entry. A null top entry leaves PreviousPage unchanged.
        /// </summary>
        private void SetPreviousPage(ViewInfo viewInfo)
        {
            if (this.logicalViewStack.Count < 1)
            {
                viewInfo.PreviousPage = Com.Quavilor.TV.ArtApp.DataManagement.KPILogUtil.GetCallerAppPageName();
                return;
            }

            var lastViewInfo = this.logicalViewStack[this.logicalViewStack.Count - 1];
            if (lastViewInfo != null)
            {
                viewInfo.PreviousPage = lastViewInfo.Type.ToString();
            }
        }

        /// <summary>
        /// Rebuilds the KPI tags from logicalViewStack. The top entry becomes the last group tag,
        /// and the entries below are joined with "|" into the previous group tag, each contributing
        /// its GroupTag or else its category English name. Trace: [A tag "x", B category "Y", C tag
        /// "z"] gives previous "x|Y" and last "z"; no separator follows the entry just below the
        /// top.
        /// </summary>
        private void UpdatePreviousGroup()
        {
            string groupTag = string.Empty;
            // Caps the scan at 30 entries. With more entries the top is never reached, and the
            // last tag stays as reset on the next line.
            int maxCount = 30;
            // Reset first so an empty stack leaves the last tag empty.
            Com.Quavilor.TV.ArtApp.DataManagement.KPILogUtil.SetLastGroupTag(string.Empty);
            for (int i = 0; i < this.logicalViewStack.Count && i < maxCount; i++)
            {
                var viewInfo = this.logicalViewStack[i];
                if (i == this.logicalViewStack.Count - 1)
                {
                    UpdateLastGroupTag(viewInfo);
                    continue;
                }

                // An entry with neither a group tag nor a category adds nothing, but its separator
                // is still appended, giving for example "x||z".
                if (!string.IsNullOrEmpty(viewInfo.GroupTag))
                {
                    groupTag += viewInfo.GroupTag;
                }
                else if (viewInfo.CategoryInfo is Com.Quavilor.TV.ArtApp.DataManagement.Category category)
                {
                    groupTag += category.EnglishName;
                }

                if (i < this.logicalViewStack.Count - 2 && i < maxCount - 1)
                {
                    groupTag += "|";
                }
            }
            Com.Quavilor.TV.ArtApp.DataManagement.KPILogUtil.SetPreviousGroupTag(groupTag);
        }

        /// <summary>
        /// GroupTag wins over the category English name; with neither, the last tag is set to
        /// empty.
        /// </summary>
        private void UpdateLastGroupTag(ViewInfo viewInfo)
        {
            string groupTag = string.Empty;

            if (!string.IsNullOrEmpty(viewInfo.GroupTag))
            {
                groupTag = viewInfo.GroupTag;
            }
            else if(viewInfo.CategoryInfo is Com.Quavilor.TV.ArtApp.DataManagement.Category category)
            {
                groupTag = category.EnglishName;
            }
            Com.Quavilor.TV.ArtApp.DataManagement.KPILogUtil.SetLastGroupTag(groupTag);
        }

        /// <summary>
        /// Only the top visible view is told about the new orientation; views under it are not
        /// updated.
        /// </summary>
        private void OnWindowResized(Window.WindowOrientation orientation)
        {
            var viewBase = GetTopVisibleViewBase();
            if(viewBase != null)
            {
                viewBase.Update(orientation);
            }
        }

        /// <summary>
        /// The top visible view receives the string "display_rotated" through the same Update entry
        /// point used for data.
        /// </summary>
        private void OnDisplayRotated(float angle)
        {
            var viewBase = GetTopVisibleViewBase();
            if (viewBase != null)
            {
                viewBase.Update("display_rotated");
            }
        }
    }
}
