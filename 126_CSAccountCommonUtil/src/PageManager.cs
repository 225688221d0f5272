/*
 * Manages the stack of open pages for a Tizen NUI app, along with their transitions and lifecycle.
 * Launch looks up a page's PageInfo and builds a NavigateInfo. Navigate screens it against the
 * current top of the stack, and CreateView creates the view by class name, pushes it, and runs
 * hide and show animations on one shared layer. Back, GotoSpecialPage, RemoveSpecialPage and
 * ClearStack take entries off the same list. Window focus events pause or resume the top view, and
 * exit the app when the stack is empty. KPI page enter and exit calls are paired around
 * full-screen changes and skipped for Partial pages.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Accessibility;
using Tizen.NUI.BaseComponents;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Instance is built during type initialization, so its constructor has already subscribed to
    /// window focus events before any caller uses it.
    /// </summary>
    public class PageManager
    {
        public static PageManager Instance => instance;
        private static readonly PageManager instance = new PageManager();
        /// <summary>
        /// Used as a stack: the last element is the page on top, and index 0 is the root page.
        /// Every navigation, back and clear operation reads or changes this list.
        /// </summary>
        private readonly List<RouterStackInfo> routerStack = new List<RouterStackInfo>();

        #region Focus handler
        /// <summary>
        /// Starts as true, so OnResumeView resumes the top view even before any focus event has
        /// arrived.
        /// </summary>
        private bool isFocusIn = true;

        /// <summary>
        /// The single layer that every view renders into. It is either supplied through
        /// SetFullSreenLayer or created lazily by GetLayer, and DisposeFullScreenLayer sets it back
        /// to null.
        /// </summary>
        private Layer fullScreenLayer;
        /// <summary>
        /// Set by Init or SetInputValue. Launch attaches it to each NavigateInfo, and
        /// OnAppTermateByExitKey uses it to reply to the launch request.
        /// </summary>
        private AppControlReceivedEventArgs receivedEventArgs;

        public PageManager()
        {
            // Each PageManager built subscribes OnWindowFocusChange, so focus changes drive
            // pausing, resuming and exiting.
            EventMediator.On(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_CHANGE, new _EventHandler(OnWindowFocusChange));
        }

        public void Init(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            receivedEventArgs = e;
        }

        public void SetFullSreenLayer(Layer layer)
        {
            // A null argument is ignored, so any layer already set or created is kept.
            if (layer != null)
            {
                fullScreenLayer = layer;
            }
        }

        private Layer GetLayer()
        {
            SSOLogger.Start();

            // The layer is created and added to the window only once. Later calls reuse it until
            // DisposeFullScreenLayer clears the field.
            if (fullScreenLayer == null)
            {
                fullScreenLayer = new Layer { Name = "fullScreenLayer" };
                Window.Instance.AddLayer(fullScreenLayer);
            }

            return fullScreenLayer;
        }

        /// <summary>
        /// The event payload is unboxed to FocusStatus, so it must be a boxed FocusStatus value.
        /// Any other value makes the cast throw.
        /// </summary>
        private void OnWindowFocusChange(object obj)
        {
            SSOLogger.Start();

            // Window Focus Lost
            if ((FocusStatus)obj == FocusStatus.FocusOut)
            {
                SSOLogger.Info("Window Focus Lost");
                isFocusIn = false;
                // pause All pages and app
                GetCurrentView()?.PauseView();

                // The top view is paused first. Then, if no page is left on the stack, losing
                // focus ends the application.
                if (AllViewPageExit())
                {
                    SSOLogger.End("Program Exit");
                    SSOUtil.AppExit(false);
                }

                // Key focus is cleared before FOCUS_LOST is broadcast, so listeners of that event
                // see no focused control.
                FocusManager.Instance.ClearFocus();
                EventMediator.Trigger(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_LOST, null);
            }
            else
            {
                SSOLogger.Info("Window Focus Gained");
                isFocusIn = true;
                GetCurrentView()?.ResumeView();
            }
        }

        /// <summary>
        /// Resuming is skipped while the window lacks focus. The focus-gained branch of
        /// OnWindowFocusChange resumes the view later instead.
        /// </summary>
        public void OnResumeView()
        {
            if (isFocusIn)
            {
                SSOLogger.Info("Current Window Focused");
                // resume current page
                GetCurrentView()?.ResumeView();
            }
            else
            {
                SSOLogger.Info("Current Window is Not Focused, ignore");
            }
        }
        #endregion

        #region Navigate
        /// <summary>
        /// When a popup is on top and another popup arrives, the old popup is popped first. A
        /// non-popup target is simply pushed over the popup. With no popup on top, a target already
        /// on the stack at NormalLevel is ignored. For example, with [Home, Settings] both at
        /// NormalLevel, navigating to Home does nothing. The same ID at another level is still
        /// created.
        /// </summary>
        public void Navigate(NavigateInfo navigateInfo)
        {
            SSOLogger.Info($"Navigate info, StackLevel: {navigateInfo.StackLevel}, ClearLevel: {navigateInfo.ClearLevel}, " +
                $"FromViewID: {navigateInfo.FromViewID}, ToViewID: {navigateInfo.ToViewID}  {navigateInfo.PageParam}");

            if (routerStack.Count > 0)
            {
                if (routerStack[routerStack.Count - 1]?.navigateInfo?.ToViewID == ModulePages.ePopupView)
                {
                    SSOLogger.Info("TopView is popup");
                    if (navigateInfo.ToViewID == ModulePages.ePopupView)
                    {
                        SSOLogger.Info("New view is also popup");
                        // A non-null callback is passed, so Back does not exit the app when the
                        // popup was the only entry. It takes the callback branch instead.
                        Back((o, v) => SSOLogger.Info("Popup Back"));
                    }
                }
                // If the target page is in stack, ignore navigate request
                else
                {
                    foreach (RouterStackInfo routerStackInfo in routerStack)
                    {
                        if (routerStackInfo.viewID == navigateInfo.ToViewID &&
                            routerStackInfo.stackLevel == NavigateInfo.NormalLevel)
                        {
                            SSOLogger.Info($"{routerStackInfo.viewID} is in router stack, ignore");
                            return;
                        }
                    }
                }
            }

            CreateView(navigateInfo);
        }

        /// <summary>
        /// Every path calls EnterPage exactly once, and the early return differs only in its log
        /// line. When PageKpiMap is null, category stays KPI_PG_NULL. On a missing key, TryGetValue
        /// overwrites it with the enum's default value.
        /// </summary>
        private static void KPILogEnterPage(NavigateInfo navigateInfo)
        {
            SSOLogger.Info("KPILogEnterPage " + navigateInfo.ToViewID.ToString());
            KPIPageCategory category = KPIPageCategory.KPI_PG_NULL;
            if (SSOKPILog.PageKpiMap != null)
            {
                SSOKPILog.PageKpiMap.TryGetValue(navigateInfo.ToViewID, out category);
                if (category != KPIPageCategory.KPI_PG_NULL
                    && navigateInfo?.PageParam?.PageLayoutType != PageTemplateType.Partial)
                {
                    SSOLogger.Info($"Page Enter and add KPI to stack {navigateInfo?.ToViewID}");
                    SSOKPILog.Instance.EnterPage(category);
                    return;
                }
            }

            SSOKPILog.Instance.EnterPage(category);
        }

        /// <summary>
        /// A null navigateInfo yields a null layout type, which is not Partial, so OnExitPage is
        /// still called in that case.
        /// </summary>
        private static void KPILogExitPage(NavigateInfo navigateInfo)
        {
            SSOLogger.Info("KPILogExitPage");
            if (navigateInfo?.PageParam?.PageLayoutType != PageTemplateType.Partial)
            {
                SSOLogger.Info($"Page Exit and send KPI {navigateInfo?.ToViewID}");
                SSOKPILog.Instance.OnExitPage(false, null);
            }
        }

        /// <summary>
        /// Returns null when the class cannot be created. Otherwise it returns the view after
        /// pushing it. When the stack already has pages, the full-screen path delays rendering
        /// until the previous page's hide animation calls back. An exception is logged, and
        /// whatever targetView holds is returned, even if that view was already pushed.
        /// </summary>
        private IBaseView CreateView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            SSOLogger.Info("CreateView: " + navigateInfo.ToViewID.ToString());

            Layer paraLayer = GetLayer();

            IBaseView targetView = null;
            try
            {
                PageParams pageParams = navigateInfo.PageParam;
                // Info being null leaves the class name null, and that null name is what
                // GetInstance receives.
                string viewClassName = navigateInfo.Info?.ClassFullName;
                SSOLogger.Info(viewClassName ?? "");
                SSOLogger.Info("Create Instance with no parameter contructor");
                targetView = SSOUtil.GetInstance<IBaseView>(viewClassName);
                int stackLen = routerStack.Count;
                if (targetView != null)
                {
                    SSOLogger.Info("Router stack count: " + stackLen.ToString());
                    if (stackLen > 0)
                    {
                        RouterStackInfo stackInfo = routerStack[stackLen - 1];
                        IBaseView lastViewInstance = stackInfo.viewInstance;
                        // if current page is full screen page, leave last page
                        if (navigateInfo?.PageParam?.PageLayoutType != PageTemplateType.Partial)
                        {
                            SSOLogger.Info("Full view create, HideView lastview");
                            KPILogExitPage(stackInfo.navigateInfo);
                        }
                        else
                        {
                            SSOLogger.Info("Partial View create, donot hide lastview");
                        }
                        // push current page to stack
                        SSOLogger.Info("Show View : " + navigateInfo.ToViewID.ToString());
                        // canBePush is true here, since PushView only returns false for a null
                        // navigateInfo. A null navigateInfo would already have thrown at the
                        // CreateView log line.
                        bool canBePush = PushView(navigateInfo, targetView);
                        // A Partial page is rendered and shown right away, with no animations, and
                        // the previous page stays visible beneath it.
                        if (pageParams?.PageLayoutType == PageTemplateType.Partial)
                        {
                            targetView.RenderView(paraLayer, navigateInfo);
                            targetView.ShowView();
                        }
                        else
                        {
                            bool hideWithAnimation = false;
                            if (navigateInfo.Info != null)
                            {
                                hideWithAnimation = navigateInfo.Info.NeedHideAnimation;
                            }
                            // The new page's background layout is created before the previous page
                            // starts hiding. The hideWithAnimation value comes from the PageInfo.
                            targetView.CreateBackgroundLayout(paraLayer, hideWithAnimation);

                            // The steps run in this order: the previous page's hide animation, the
                            // KPI enter, render and show, the new page's show animation, then
                            // hiding the previous page and RenderFinish.
                            lastViewInstance?.StartHideAnimation(navigateInfo, () =>
                            {
                                SSOLogger.Info($"HideViewAnimation {stackInfo?.viewID} finished");
                                KPILogEnterPage(navigateInfo);
                                targetView.RenderView(paraLayer, navigateInfo);
                                SSOLogger.Info("Show View : " + navigateInfo.ToViewID.ToString());
                                targetView.ShowView();
                                targetView.StartShowAnimation(navigateInfo, () =>
                                {
                                    SSOLogger.Info($"ShowViewAnimation {navigateInfo.ToViewID} finished");
                                    if (canBePush)
                                    {
                                        //hide pre top view for resource saving
                                        lastViewInstance?.HideView();
                                    }
                                    targetView.RenderFinish();
                                });
                            });
                        }
                    }
                    else
                    {
                        SSOLogger.Info("Show View : " + navigateInfo.ToViewID.ToString());
                        // For the root page there is nothing to hide. A full-screen root gets its
                        // background and KPI enter at once, while a Partial root gets neither.
                        if (pageParams?.PageLayoutType != PageTemplateType.Partial)
                        {
                            bool hideWithAnimation = false;
                            if (navigateInfo.Info != null)
                            {
                                hideWithAnimation = navigateInfo.Info.NeedHideAnimation;
                            }

                            targetView.CreateBackgroundLayout(paraLayer, hideWithAnimation);
                            KPILogEnterPage(navigateInfo);
                        }

                        // push current page to stack
                        PushView(navigateInfo, targetView);
                        targetView.RenderView(paraLayer, navigateInfo);
                        SSOLogger.Info("Show View : " + navigateInfo.ToViewID.ToString());
                        targetView.ShowView();
                        targetView.StartShowAnimation(navigateInfo, () =>
                        {
                            SSOLogger.Info("ShowViewAnimation finished");
                            targetView.RenderFinish();
                        });
                    }
                }
                else
                {
                    SSOLogger.Err("CreateView failed: " + navigateInfo.ToViewID.ToString());
                    return null;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " " + e.StackTrace);
            }

            return targetView;
        }

        /// <summary>
        /// A lower StackLevel than the top entry is only logged, and the entry is still pushed. The
        /// method returns false only for a null navigateInfo.
        /// </summary>
        private bool PushView(NavigateInfo navigateInfo, IBaseView obj)
        {
            SSOLogger.Start();

            if (navigateInfo == null)
            {
                SSOLogger.Err("navigateInfo is null");
                return false;
            }

            SSOLogger.Info($"Push view into stack: {navigateInfo.ToViewID}");
            if (routerStack.Count > 0)
            {
                // check if top view level is larger than push view level
                RouterStackInfo topStackInfo = routerStack[routerStack.Count - 1];
                if (navigateInfo.StackLevel < topStackInfo.stackLevel)
                {
                    SSOLogger.Err($"Push stack level is less than latest stack level: " +
                        $"{topStackInfo.stackLevel}, {topStackInfo.viewID} ");
                }
            }

            // Add to stack
            RouterStackInfo stack = new RouterStackInfo(navigateInfo, obj)
            { viewID = navigateInfo.ToViewID, stackLevel = navigateInfo.StackLevel };
            // viewID and stackLevel are copied onto the entry, so Navigate, RemoveSpecialPage and
            // ClearStack can compare them without going through navigateInfo.
            routerStack.Add(stack);

            return true;
        }
        #endregion

        #region Destroy
        /// <summary>
        /// Callback that Back invokes with the exit type and result string when the popped page
        /// finishes.
        /// </summary>
        public delegate void PageExitCB(ExitType type, string res = "");

        /// <summary>
        /// Back to previous page
        /// destory current page, np need check if current page is in route stack, because current page isalwasy in top
        /// clear current page resource
        /// pop current page outof Page Route
        /// if the stack is empty and cb == null then exit app
        /// hide Current viewPage, init Leaving animation
        /// right after animation completed
        /// Get top page in stack and ShowView
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="type"></param>
        /// <param name="res"></param>
        public void Back(PageExitCB cb = null, ExitType type = ExitType.eExitCancel, string res = "")
        {
            // Calling Back on an empty stack makes RemoveAt throw. The catch below logs it, so
            // nothing else happens.
            try
            {
                SSOLogger.Info("Router Back ");
                RouterStackInfo curStack = null;
                if (routerStack.Count > 0)
                {
                    curStack = routerStack[routerStack.Count - 1];
                }

                NavigateInfo curNavigateInfo = curStack?.navigateInfo;
                IBaseView curViewInstance = curStack?.viewInstance;

                // The top entry is removed before any animation starts. Code inside the
                // hide-animation callback therefore reads the page beneath as the new top.
                SSOLogger.Err($"Remove {curStack?.viewID} from view stack");
                // clean top page stack
                routerStack.RemoveAt(routerStack.Count - 1);

                // get the level of previous page
                if (routerStack.Count == 0)
                {
                    // With nothing left on the stack and no callback, closing the last page ends
                    // the application.
                    if (cb == null)
                    {
                        SSOLogger.Info("router stack is empty and Cb is null, then exit app");
                        KPILogExitPage(curNavigateInfo);
                        SSOUtil.AppExit(false);
                    }
                    else
                    {
                        // A page that is Partial, or has no hide animation, is hidden and
                        // destroyed right away. Any other last page is left as it is before the
                        // callback runs.
                        if (curNavigateInfo?.Info != null)
                        {
                            if (curNavigateInfo?.Info.TemplateType == PageTemplateType.Partial
                                || !curNavigateInfo.Info.NeedHideAnimation)
                            {
                                SSOLogger.Info("Destroy PopupView");
                                //Hide Popup view
                                curViewInstance?.HideView();
                                curViewInstance.DestroyView();
                            }
                        }

                        SSOLogger.Info("need to do action when current page exit");
                        // The callback runs before the KPI exit, and the return skips the animated
                        // path below.
                        cb(type, res);
                        KPILogExitPage(curNavigateInfo);
                        return;
                    }
                }

                //hide current page
                curViewInstance?.StartHideAnimation(curNavigateInfo, () =>
                {
                    curViewInstance.HideView();
                    curViewInstance.DestroyView();
                    //Get Back and Show ViewPage
                    RouterStackInfo backStack = routerStack.Count > 0 ?
                        routerStack[routerStack.Count - 1] : null;
                    if (backStack != null)
                    {
                        NavigateInfo backNavigateInfo = backStack.navigateInfo;
                        IBaseView backViewInstance = backStack.viewInstance;

                        // A KPI enter is logged only when leaving a full-screen page. A Partial
                        // page never closed the previous page's KPI session, so no new enter is
                        // needed.
                        if (curNavigateInfo?.PageParam?.PageLayoutType != PageTemplateType.Partial)
                        {
                            SSOLogger.Info("Back viewID = " + backStack.viewID.ToString());
                            KPILogEnterPage(backNavigateInfo);
                        }
                        else
                        {
                            SSOLogger.Info("Back from partial view");
                        }

                        // eExitThenShowPrvPage falls through to show the previous page.
                        // eExitPopupCloseAndResume resumes it and returns. Any other type returns
                        // without showing it.
                        if (cb != null)
                        {
                            SSOLogger.Info("invoke specified page exit callback and return");
                            cb(type, res);
                            if (type != ExitType.eExitThenShowPrvPage)
                            {
                                // if need resume before page then resume view, else for case with closing active process(e.g. login popup closing)
                                if (type == ExitType.eExitPopupCloseAndResume)
                                {
                                    SSOLogger.Info("type is ExitType.eExitPopupCloseAndResume");
                                    backViewInstance.ResumeView();
                                }
                                else
                                {
                                    SSOLogger.Info("go exit after CB and donot need Resume before page");
                                }

                                return;
                            }
                        }

                        // Only a full-screen page had hidden the page beneath it, so only that
                        // case animates the page back in. A Partial page just calls RenderFinish.
                        backViewInstance.ShowView();

                        SSOLogger.Info($"{curNavigateInfo?.PageParam?.PageLayoutType}");
                        if (curNavigateInfo?.PageParam?.PageLayoutType != PageTemplateType.Partial)
                        {
                            backViewInstance.StartShowAnimation(backNavigateInfo, () =>
                            {
                                backViewInstance.RenderFinish();
                                SSOLogger.Info("ShowViewAnimation finished");
                            });
                        }
                        else
                        {
                            backViewInstance.RenderFinish();
                            SSOLogger.Info("Back from partial view, no need animation");
                        }
                    }
                });

                KPILogExitPage(curNavigateInfo);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }
        #endregion

        #region 
        /// <summary>
        /// Returns true if any entry, at any depth, has StackLevel NormalLevel. Entries whose
        /// navigateInfo is null are skipped.
        /// </summary>
        public bool HasFullScreenPage()
        {
            SSOLogger.Start();
            if (routerStack.Count > 0)
            {
                foreach (var item in routerStack)
                {
                    if (item.navigateInfo?.StackLevel == NavigateInfo.NormalLevel)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the top entry's view, or null with an error log when the stack is empty. The
        /// focus handlers rely on this null through their ?. calls.
        /// </summary>
        public IBaseView GetCurrentView()
        {
            int len = routerStack.Count;
            if (len > 0)
            {
                RouterStackInfo stackInfo = routerStack[len - 1];
                SSOLogger.Info($"Current viewID: {stackInfo.viewID}, stack count: {len} ");
                return stackInfo.viewInstance;
            }

            SSOLogger.Err("stack count is zero:" + routerStack.Count.ToString());
            return null;
        }

        /// <summary>
        /// Scans from the top down and checks Info.TemplateType, not PageParam. An entry whose Info
        /// is null counts as full-screen. For example, [Home full, Dialog Partial] returns Home.
        /// </summary>
        public IBaseView GetCurrentFullScreenView()
        {
            int len = routerStack.Count;
            if (len > 0)
            {
                for (int i = len - 1; i >= 0; i--)
                {
                    RouterStackInfo stackInfo = routerStack[i];
                    if (stackInfo != null)
                    {
                        if (stackInfo.navigateInfo?.Info?.TemplateType != PageTemplateType.Partial)
                        {
                            SSOLogger.Info($"Current viewID: {stackInfo.viewID}, stack count: {len} ");
                            return stackInfo.viewInstance;
                        }
                    }
                }
            }

            SSOLogger.Err("No FullScreen View");
            return null;
        }

        /// <summary>
        /// Matches the target ID against every entry at any level, not only the visible top.
        /// </summary>
        public bool IsSpecifiedPageShow(ModulePages page)
        {
            if (routerStack.Count > 0)
            {
                foreach (RouterStackInfo routerStackInfo in routerStack)
                {
                    if (routerStackInfo.navigateInfo?.ToViewID == page)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the lowest entry with the target ID, destroys every entry above it from the top
        /// down, then shows and animates it. For example, going to B in [A, B, C, D] destroys D and
        /// then C, and shows B. No KPI calls are made. It returns false if the page is not found or
        /// the stack is empty.
        /// </summary>
        public bool GotoSpecialPage(ModulePages page)
        {
            SSOLogger.Start($"go to {page}");
            if (routerStack.Count > 0)
            {
                int viewIndex = -1;
                for (int i = 0; i < routerStack.Count; i++)
                {
                    RouterStackInfo stackInfo = routerStack[i];
                    SSOLogger.Info($"current viewID: {stackInfo.viewID} ");
                    if (stackInfo.navigateInfo.ToViewID == page)
                    {
                        viewIndex = i;
                        break;
                    }
                }

                SSOLogger.Info($"find current page index {viewIndex}");
                if (viewIndex > -1)
                {
                    // The loop walks down from the top, so each RemoveAt(i) only drops the current
                    // last element, and viewIndex stays valid.
                    for (int i = routerStack.Count - 1; i > viewIndex; i--)
                    {
                        RouterStackInfo stackInfo = routerStack[i];
                        SSOLogger.Info($"Destroy viewID: {stackInfo.viewID} ");

                        NavigateInfo curNavigateInfo = stackInfo.navigateInfo;
                        IBaseView curViewInstance = stackInfo.viewInstance;
                        //hide current page
                        curViewInstance.HideView();
                        curViewInstance.DestroyView();
                        routerStack.RemoveAt(i);
                    }

                    //Get Back and Show ViewPage
                    RouterStackInfo backStack = routerStack[viewIndex];
                    NavigateInfo backNavigateInfo = backStack.navigateInfo;
                    IBaseView pageViewInstance = backStack.viewInstance;

                    pageViewInstance.ShowView();
                    pageViewInstance.StartShowAnimation(backNavigateInfo, () =>
                    {
                        pageViewInstance.RenderFinish();
                        SSOLogger.Info("ShowViewAnimation finished");
                    });

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes every entry with the given ID, not just the first one found. The loop walks
        /// backwards so that indices stay valid after each RemoveAt. No page beneath is shown or
        /// resumed.
        /// </summary>
        public void RemoveSpecialPage(ModulePages page)
        {
            SSOLogger.Start($"{page} {routerStack.Count}");
            for (int i = routerStack.Count; i > 0; i--)
            {
                RouterStackInfo stack = routerStack[i - 1];
                if (stack.viewID == page)
                {
                    SSOLogger.Info($"Destroy viewID: {stack.viewID} ");
                    NavigateInfo curNavigateInfo = stack.navigateInfo;
                    IBaseView curViewInstance = stack.viewInstance;
                    KPILogExitPage(curNavigateInfo);
                    curViewInstance.DisposeViewResource();
                    curViewInstance.HideView();
                    curViewInstance.DestroyView();
                    routerStack.RemoveAt(i - 1);
                }
            }
        }

        /// <summary>
        /// Removes entries from the top while their stackLevel equals clearLevel, and stops at the
        /// first that differs. PageStackClean and PageStackCleanWithRootTemplate remove every
        /// entry. For example, with levels [Normal, Normal, Partial], ClearStack(PartialLevel)
        /// removes only the last entry.
        /// </summary>
        public void ClearStack(int clearLevel)
        {
            SSOLogger.Start($"{clearLevel} {routerStack.Count}");
            for (int i = routerStack.Count; i > 0; i--)
            {
                RouterStackInfo stack = routerStack[i - 1];
                if (stack.stackLevel != clearLevel
                    && clearLevel != NavigateInfo.PageStackClean
                    && clearLevel != NavigateInfo.PageStackCleanWithRootTemplate)
                {
                    break;
                }

                SSOLogger.Info($"Destroy viewID: {stack.viewID} ");
                NavigateInfo curNavigateInfo = stack.navigateInfo;
                IBaseView curViewInstance = stack.viewInstance;
                KPILogExitPage(curNavigateInfo);
                curViewInstance.DisposeViewResource();
                curViewInstance.HideView();
                curViewInstance.DestroyView();
                routerStack.RemoveAt(i - 1);
            }

            // By this point the loop has already emptied the stack for this value. Only this value
            // also tears down the shared layer, and GetLayer will create a new one.
            if (clearLevel == NavigateInfo.PageStackCleanWithRootTemplate)
            {
                SSOLogger.Info("clear all view and rootbasetemplate");
                routerStack.Clear();
                DisposeFullScreenLayer();
            }

            SSOLogger.Info($"routerStack.Count : {routerStack.Count}");
        }

        /// <summary>
        /// An empty stack means every page has exited. OnWindowFocusChange uses this to decide
        /// whether to end the app.
        /// </summary>
        public bool AllViewPageExit()
        {
            return routerStack.Count == 0;
        }

        /// <summary>
        /// Returns false if the page is not registered or an exception is thrown. It returns true
        /// once Navigate is called, even if Navigate ignores the request or the view fails to be
        /// created.
        /// </summary>
        public bool Launch(ModulePages bootType, PageParams pageParams = null,
                           ModulePages fromView = ModulePages.eNone)
        {
            SSOLogger.Info($"boot type: {bootType}");
            try
            {
                //Get Route Page With ModuleType
                PageInfo pageInfo = null;
                Modules.GetModulePages()?.TryGetValue(bootType, out pageInfo);
                SSOLogger.Info($"ModuleInfo  {pageInfo} ");
                if (pageInfo == null) return false;

                // The layout type always comes from PageInfo. A PageParams object passed by the
                // caller is modified in place.
                if (pageParams == null)
                {
                    pageParams = new PageParams() { PageLayoutType = pageInfo.TemplateType };
                }
                else
                {
                    pageParams.PageLayoutType = pageInfo.TemplateType;
                }

                Navigate(new NavigateInfo()
                {
                    FromViewID = fromView,
                    ToViewID = bootType,
                    PageParam = pageParams,
                    Info = pageInfo,
                    StackLevel = pageInfo.TemplateType == PageTemplateType.Partial ?
                                    NavigateInfo.PartialLevel : NavigateInfo.NormalLevel,
                    AppReceivedArgs = receivedEventArgs
                });
                return true;
            }
            catch (Exception e)
            {
                SSOLogger.Err($"{e.GetType()} : {e.Message}");
            }

            return false;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The list is cleared without calling HideView or DestroyView on its views. Only the
        /// shared layer and its children are removed.
        /// </summary>
        public void Dispose()
        {
            SSOLogger.Start();
            routerStack.Clear();
            DisposeFullScreenLayer();
        }

        /// <summary>
        /// Children are removed from the highest index down, so each GetChildAt index stays valid.
        /// The window then drops the layer, and the field is set to null.
        /// </summary>
        private void DisposeFullScreenLayer()
        {
            SSOLogger.Start();
            if (fullScreenLayer != null)
            {
                uint tempChildCount = fullScreenLayer.ChildCount;
                while (tempChildCount > 0)
                {
                    tempChildCount--;
                    View tempView = fullScreenLayer.GetChildAt(tempChildCount);
                    if (tempView != null)
                    {
                        fullScreenLayer.Remove(tempView);
                        SSOLogger.Info(tempView.Name);
                    }
                }

                Window.Instance.RemoveLayer(fullScreenLayer);
                fullScreenLayer = null;
            }
        }
        #endregion

        /// <summary>
        /// Replies Succeeded to the stored launch request, with the exit key named in the extra
        /// data, and then exits. When no args were received, it only exits.
        /// </summary>
        public void OnAppTermateByExitKey()
        {
            SSOLogger.Start();

            AppControl appControl = new AppControl();

            appControl.ExtraData.Add(Common_Data.KEY_ACTION, Common_Data.NONE);
            appControl.ExtraData.Add(Common_Data.KEY_PRESSEDKEY, "XF86Exit");
            appControl.ExtraData.Add(Common_Data.RESULT, "XF86Exit");

            receivedEventArgs?.ReceivedAppControl?.ReplyToLaunchRequest(appControl, AppControlReplyResult.Succeeded);

            SSOLogger.Info("SSOUtil.AppExit()");
            SSOUtil.AppExit(false);

            SSOLogger.End();
        }

        /// <summary>
        /// Replaces the stored args without logging. Pages launched after this carry the new args,
        /// and the exit-key reply goes to the new request.
        /// </summary>
        public void SetInputValue(AppControlReceivedEventArgs e)
        {
            receivedEventArgs = e;
        }
    }
}
