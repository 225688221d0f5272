/*
 * Keeps a history stack and a view-instance cache for each registered router, and drives view
 * lifecycle calls as views are opened and closed. SetRouterInstance registers a router, makes it
 * active and gives it an empty stack and cache. Navigate switches the active router by ID and then
 * either reuses a cached view or asks the router to create one. It hides or pauses the current
 * view, pushes the new entry, then renders and shows the new view. Back pops the top entry, hiding
 * it and optionally destroying it, then shows or resumes the view beneath. All of this state lives
 * in one shared singleton, and most private helpers act on whichever router is active when they
 * are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF {
    public class RouterController {

        /// The dictionary store the view instance, map: <viewName, ViewInstance>
        /// Only in different router, the view instance are different
        private Dictionary<string, Dictionary<string, IBaseView>> routerHdlViewInsCache = null;
        /// The list store each router's view, in stack order (pop first or push last), map: <RouterHdl, <indexId, viewInfo> >.
        private Dictionary<RouterBase, RouteInfoStack> routerHisMap = null;
        /// the routerHdl list
        private List<RouterBase> routerHdlList = null;
        /// The current active RouterHandler.
        private RouterBase activeRouterHdl = null;

        /// <summary>
        /// The instance is created eagerly, and the private constructor makes GetInstance the only
        /// way to reach it.
        /// </summary>
        private static RouterController Instance = new RouterController();

        private RouterController()
        {
            Init();
        }

        public static RouterController GetInstance() {
            return Instance;
        }

        /// Init some vairable

        private void Init() {
            SAFLogger.Log("init routerCtrl");

            routerHdlList = new List<RouterBase>();
            routerHdlViewInsCache = new Dictionary<string, Dictionary<string, IBaseView>>();
            routerHisMap = new Dictionary<RouterBase, RouteInfoStack>();

        }

        /// Set the active router instance
        public void SetRouterInstance(RouterBase obj) {
            // A null argument is logged and ignored.
            if (obj == null) {
                SAFLogger.Log("RouterBase obj is null, fatal error. plz check");
                return;
            }

            // Registering also makes the router active. Adding the same RouterBase object twice
            // throws from Dictionary.Add on routerHisMap after the object has already been listed
            // and made active. A different object with an existing ID reuses that ID's cache but
            // gets its own stack.
            SAFLogger.Log("Set client router Hdl" + obj.ID + " to activeRouterHdl");

            activeRouterHdl = obj;
            routerHdlList.Add(obj);
            if (routerHdlViewInsCache.ContainsKey(obj.ID) == false) {
                Dictionary<string, IBaseView> cache = new Dictionary<string, IBaseView>();
                routerHdlViewInsCache.Add(obj.ID, cache);
            }
            routerHisMap.Add(obj, new RouteInfoStack());

        }

        /// <summary>
        /// When no router is given, the active router is used.
        /// </summary>
        private Dictionary<string, IBaseView> getRouterInsCache(RouterBase router = null) {
            if (router == null) {
                router = activeRouterHdl;
            }
            Dictionary<string, IBaseView> cache = null;
            routerHdlViewInsCache.TryGetValue(router.ID, out cache);
            return cache;
        }

        /// back

        /// <returns>false:the view can't back, tgt view will destroy    true: back successfully</returns>
        public bool Back(string routerID, bool isShowTgtView = true) {
            SAFLogger.Log("BackRouterID = " + routerID);

            if (activeRouterHdl == null || activeRouterHdl.ID != routerID) {
                SAFLogger.Log("activeRouterHdl = null or not on activeRouterHdl, activeRouterHdl.ID = " + activeRouterHdl?.ID + ", backRouterID = " + routerID);
                return false;
            }
            RouteInfo curRouteInfo = getCurRouteInfo();
            RouteInfo tgtRouteInfo = getBackTgtRouteInfo();

            if (curRouteInfo == null || tgtRouteInfo == null) {
                SAFLogger.Log("curRouteInfo or tgtRouteInfo is null, return directly");
                return false;
            }

            ViewInfo curViewInfo = curRouteInfo.viewInfo;
            IBaseView curViewInstance = curRouteInfo.viewInstance;
            if (curViewInfo.navigateViewInfo.IsDestroyView) {
                curViewInstance.HideView(curViewInfo);
                curViewInstance.DestroyView(curViewInfo);

                string key = "";
                key = makeMapKey(curRouteInfo.viewName, curViewInfo);
                this.getRouterInsCache().Remove(key);
            }
            else {
                curViewInstance.HideView(curViewInfo);
            }

            // The entry is popped only after HideView and DestroyView return, so it is still in
            // the stack during those calls.
            RouteInfoStack stack = getViewStack(activeRouterHdl);
            if (stack != null) {
                stack.Pop();
            }
            else {
                SAFLogger.Log("stack is null!!!!!!");
            }

            if (isShowTgtView == true) {
                SAFLogger.Log("viewName =" + tgtRouteInfo.viewName);

                IBaseView tgtViewInstance = tgtRouteInfo.viewInstance;
                // Closing a subview or popup resumes the target, which matches navigate pausing
                // rather than hiding when it opens those types. Closing a default view calls
                // ShowView instead. Both calls receive the leaving view's ViewInfo.
                if (curViewInfo.navigateViewInfo.ViewType == ViewType.SUBVIEW ||
                    curViewInfo.navigateViewInfo.ViewType == ViewType.POPUPVIEW) {
                    SAFLogger.Log("will resume view");
                    tgtViewInstance.ResumeView(curViewInfo);
                }
                else {
                    // After the pop, Peek(2) is taken as the subview's parent, and that parent is
                    // shown instead. This mirrors navigate, which hides the parent when leaving a
                    // subview.
                    if (tgtRouteInfo.viewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW) {
                        SAFLogger.Log("tgt view of Back is subview, get the instance of subview's parent");
                        RouteInfo routeInfo = stack?.Peek(2);
                        tgtViewInstance = routeInfo?.viewInstance;
                    }
                    tgtViewInstance.ShowView(curViewInfo);
                }
                // Focus is set from the leaving entry's currentViewInfo.FocusWidget.
                if (curRouteInfo.viewInfo.currentViewInfo.FocusWidget != null) {
                    SAFLogger.Log("Set focus to Widget = " + curRouteInfo.viewInfo.currentViewInfo.FocusWidget);
                    SAFFocusMgr.GetInstance().SetFocus(curRouteInfo.viewInfo.currentViewInfo.FocusWidget);
                }
            }
            return true;
        }

        /// multi back

        /// <param name="depth">back depth,</param>
        public void Back(string routerID, int depth) {
            for (int i = 0; i < depth; ++i) {
                if (i < (depth - 1)) {
                    SAFLogger.Log("not show tgt view, count = " + i);
                    this.Back(routerID, false);
                }
                else {
                    SAFLogger.Log("show tgt view, count = " + i);
                    this.Back(routerID);
                }
            }
        }

        /// Get the current view info

        private RouteInfo getCurRouteInfo() {
            RouteInfo curRouteInfo = null;
            if (this.activeRouterHdl == null)
            {
                SAFLogger.Log("this.activeRouterHdl is null, Error!!!! return directly");
                return curRouteInfo;
            }

            RouteInfoStack stack = this.getViewStack(activeRouterHdl);
            if (stack != null & stack.Count > 0)
            {
                curRouteInfo = stack.Peek(1);
            }

            return curRouteInfo;
        }

        /// Get the back target view info

        private RouteInfo getBackTgtRouteInfo() {
            RouteInfo tgtRouteInfo = null;
            if (this.activeRouterHdl == null)
            {
                SAFLogger.Log("this.activeRouterHdl is null, Error!!!! return directly");
                return tgtRouteInfo;
            }

            RouteInfoStack stack = this.getViewStack(activeRouterHdl);
            if (stack != null & stack.Count > 0)
            {
                tgtRouteInfo = stack.Peek(2);
            }

            return tgtRouteInfo;
        }

        /// Get the current view instation
        public IBaseView GetCurrentView() {
            IBaseView obj = null;
            RouteInfo info = getCurRouteInfo();
            if (info != null) {
                obj = info.viewInstance;
            }
            return obj;
        }

        /// Get the current view name
        public string getCurViewName() {
            // The result stays empty when there is no current view, or when its instance is no
            // longer in the active router's cache, for example after the cache was cleared while
            // the history still held it.
            string name = "";
            IBaseView obj = GetCurrentView();
            // The name is taken from the current route entry once its instance is found in the
            // cache.
            foreach (string key in this.getRouterInsCache().Keys) {
                IBaseView view;
                this.getRouterInsCache().TryGetValue(key, out view);
                if (view != null) {
                    if (obj != null && obj == view) {
                        name = getCurRouteInfo().viewName;
                        return name;
                    }
                }
            }
            return name;
        }

        /// Get the current view's parent
        public FluxView GetCurrentViewParent() {
            FluxView obj = null;
            RouteInfo info = getCurRouteInfo();
            if (info != null) {
                obj = info.viewInfo.navigateViewInfo.ParentView;
            }
            return obj;
        }

        /// Clear the hostory
        public void ClearHistory(string routerID = null, bool clearCache = false) {
            RouterBase routerHdl = activeRouterHdl;
            if (routerID != null) {
                SAFLogger.Log("RouterId = " + routerID);
                RouterBase tempRouterHdl = getRouterHandler(routerID);
                routerHdl = tempRouterHdl;
            }

            RouteInfoStack routeStack = this.getViewStack(routerHdl);
            if (routeStack == null)
            {
                return;
            }

            routeStack.Clear();
            if (clearCache == true && this.getRouterInsCache() != null) {
                SAFLogger.Log("Clear all of dicViewIntanceCache.count = " + this.getRouterInsCache().Count);
                this.getRouterInsCache().Clear();
            }
        }

        /// Get the current router handler
        public RouterBase GetCurrentRouterHdl() {
            return activeRouterHdl;
        }

        /// Get the count of the target router's view hostory
        public int GetListCount(string routerID = null) {
            RouterBase routerHdl = activeRouterHdl;
            if (routerID != null) {
                SAFLogger.Log("RouterId = " + routerID);
                RouterBase tempRouterHdl = this.getRouterHandler(routerID);
                routerHdl = tempRouterHdl;
            }

            RouteInfoStack routeStack = this.getViewStack(routerHdl);
            if (routeStack == null) {
                return -1;
            }
            return routeStack.Count;
        }

        /// Navigate function
        public IBaseView Navigate(string routerID, string viewName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null) {
            IBaseView tgtViewIns = null;

            if (viewInfo == null) {
                return tgtViewIns;
            }

            UpdateRouterHdl(routerID);
            bool isCache = false;
            tgtViewIns = this.create(routerID, viewName, viewInfo, typeArr, objArr, out isCache);
            SAFLogger.Log(tgtViewIns == null ? "tgtViewIns = null " : "");

            if (tgtViewIns == null) {
                SAFLogger.Log("create target view instance failed, can't navigate");
                return tgtViewIns;
            }
            this.navigate(viewName, tgtViewIns, viewInfo, isCache);

            return tgtViewIns;
        }

        /// Create tgt view instance
        private IBaseView create(string routerID, string viewName, ViewInfo viewInfo, Type[] typeArr, object[] objArr, out bool isCache) {
            IBaseView tgtViewIns = null;

            SAFLogger.Log("Create view instant " + viewName);
            String key = "";
            key = this.makeMapKey(viewName, viewInfo);
            if (this.getRouterInsCache().ContainsKey(key) && viewInfo.navigateViewInfo.IsReplaceHistory == false) {
                SAFLogger.Log(" Will getCacheView ");
                isCache = true;
                tgtViewIns = this.getCacheView(viewName, viewInfo);
            }
            else {
                isCache = false;
                tgtViewIns = this.createView(viewName, viewInfo, typeArr, objArr);
            }
            return tgtViewIns;
        }

        /// navigate

        private bool navigate(string viewName, IBaseView tgtViewInstance, ViewInfo viewInfo, bool isCacheView) {
            SAFLogger.Log("tgt ViewName: " + viewName + ", tgtViewInstance = " + tgtViewInstance.GetType());
            bool rtv = false;

            /// Pop or push view to Stack
            RouteInfoStack stack = this.getViewStack(activeRouterHdl);
            if (stack == null) {
                return rtv;
            }

            /// Get the current view instance and the current view info
            RouteInfo curRouteInfo = getCurRouteInfo();
            IBaseView curViewInstance = curRouteInfo != null ? curRouteInfo.viewInstance : null;
            ViewInfo curViewInfo = curRouteInfo != null ? curRouteInfo.viewInfo : null;

            SAFLogger.Log("isReplaceHistory = " + (viewInfo?.navigateViewInfo.IsReplaceHistory));

            /// If need replace view
            if (viewInfo?.navigateViewInfo.IsReplaceHistory == true)
            {
                SAFLogger.Log("Will destroyCurrentView");
                // Replacing destroys and pops the current entry, then reloads the current entry,
                // so the pause or hide below acts on the entry that was underneath.
                this.destroyView(curRouteInfo, curViewInfo);
                stack.Pop();

                curRouteInfo = getCurRouteInfo();
                curViewInstance = curRouteInfo != null ? curRouteInfo.viewInstance : null;
                curViewInfo = curRouteInfo != null ? curRouteInfo.viewInfo : null;
            }

            /// The view need to hide when new a view,
            ///    if popup tgt view, need pause view
            ///    else (defualt tgt view)
            ///         if curr view is popupview, need hideview
            ///         if curr view is subview, need hideview of current view's parent(do not hide popup view)
            ///         if curr view is defaultView,need hide view
            if (viewInfo?.navigateViewInfo.ViewType == ViewType.POPUPVIEW || viewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW)
            {
                SAFLogger.Log("tgtViewType is popup or subview, PauseView srcview");
                curViewInstance?.PauseView(curViewInfo);
            }
            else
            {
                SAFLogger.Log("tgtViewType is default, HideView lastview");
                // Leaving a subview for a default view hides the entry at Peek(2), taken as the
                // subview's parent; the subview itself gets no HideView call here.
                if (curViewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW)
                {
                    SAFLogger.Log("srcview is subview , will hide the parent of the subview");
                    RouteInfo routeInfo = stack.Peek(2);
                    IBaseView tempViewInstance = routeInfo != null ? routeInfo.viewInstance : null;
                    ViewInfo tempViewInfo = routeInfo != null ? routeInfo.viewInfo : null;
                    tempViewInstance?.HideView(tempViewInfo);
                }
                else
                {
                    SAFLogger.Log("srcview is default view , will hide srcview");
                    curViewInstance?.HideView(curViewInfo);
                }
            }

            /// push tgt view ins to stack
            SAFLogger.Log("pushView");
            this.pushView(tgtViewInstance, viewName, viewInfo);

            /// if tgt view is cached, no need to renderview
            if (isCacheView == false || viewInfo?.navigateViewInfo.IsReplaceHistory == true) {
                SAFLogger.Log("if isCache = false or IsReplaceHistory = true, need renderView again");
                tgtViewInstance.RenderView(viewInfo);
            }

            /// show and set the tgt view window visiable
            SAFLogger.Log("ShowView");
            tgtViewInstance.ShowView(viewInfo);

            /// update the cache
            string key = this.makeMapKey(viewName, viewInfo);
            if (isCacheView == false) {
                // Only new instances are stored; one that is already present under the key, for
                // example when the same name and ViewID are navigated twice with a replace, is
                // replaced.
                this.getRouterInsCache()[key] = tgtViewInstance;
            }

            return rtv;
        }

        /// Update router handler
        public void UpdateRouterHdl(string routerID, bool needClearCache = true) {
            SAFLogger.Log("RouterID = " + routerID + ", needClearCache = " + needClearCache);

            if (this.activeRouterHdl != null)
            {
                SAFLogger.Log("this.activeRouterHdl.ID = " + this.activeRouterHdl.ID + ", routerID = " + routerID);
                if (!this.activeRouterHdl.ID.Equals(routerID))
                {
                    SAFLogger.Log("A new router handler is enter");
                    // If this is a new router handler, clear the last cache
                    if (needClearCache == true && this.getRouterInsCache() != null)
                    {
                        SAFLogger.Log("needClearCache = true");
                        this.getRouterInsCache().Clear();
                    }

                    SAFLogger.Log("Test log: Get the new handler with routerID = " + routerID);
                    RouterBase srouterHdl = getRouterHandler(routerID);

                    SAFLogger.Log("Test log: Set new RouterHandler to activeRouterHdl");
                    activeRouterHdl = srouterHdl;
                }
            }
            else
            {
                SAFLogger.Log("ActiveRouterHdl is null, set with routerID");
                activeRouterHdl = getRouterHandler(routerID);
            }
        }

        /// GetView stack
        private RouteInfoStack getViewStack(RouterBase routerHdl) {
            RouteInfoStack viewStack = null;

            if (routerHdl == null) {
                SAFLogger.Log("routerHdl is null");
                return viewStack;
            }

            SAFLogger.Log(routerHisMap.TryGetValue(routerHdl, out viewStack)
                ? "Get the ViewHistory List of routerHdl successfully"
                : "Get the ViewHistory List failed");

            if (viewStack == null)
            {
                SAFLogger.Log("Not find the view history List of routerHdl = " + routerHdl.ID);
            }
            return viewStack;
        }

        /// Create view instance
        private IBaseView createView(string viewName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null) {
            IBaseView viewInstance = null;

            if (viewInfo == null) {
                SAFLogger.Log("Error, viewInfo is null");
                return viewInstance;
            }

            /// if instance can not find, new a instande by the active router handler
            viewInstance = activeRouterHdl?.createViewInstance(viewName, typeArr, objArr);
            SAFLogger.Log(viewInstance == null ? "createViewInstance return null" : "");
            return viewInstance;
        }

        /// Destroy view
        private bool destroyView(RouteInfo routeInfo, ViewInfo viewInfo = null) {
            SAFLogger.Log("destroyCurrentView");
            if (routeInfo == null) {
                return false;
            }

            IBaseView curViewInstance = routeInfo.viewInstance;
            SAFLogger.Log("destroyCurrentView viewInstance");
            if (curViewInstance != null)
            {
                SAFLogger.Log("destroyCurrentView viewInstance is not empty");
                curViewInstance.HideView(viewInfo);
                curViewInstance.DestroyView(viewInfo);

                string key = "";
                key = this.makeMapKey(routeInfo.viewName, viewInfo);
                this.getRouterInsCache().Remove(key);
            }
            return true;
        }

        /// Get the view instace from the cache instance
        private IBaseView getCacheView(string viewName, ViewInfo viewInfo) {
            IBaseView obj = null;
            string key = makeMapKey(viewName, viewInfo);
            obj = this.getRouterInsCache()[key];

            return obj;
        }

        /// Push view

        private void pushView(IBaseView obj, string viewName, ViewInfo viewInfo = null) {
            RouteInfoStack stack = this.getViewStack(activeRouterHdl);
            if (stack == null) {
                SAFLogger.Log("getViewStack(this.activeRouterHdl) return null, Error!!!! return  directly");
                return;
            }

            RouteInfo routeInfo = new RouteInfo();
            routeInfo.viewInfo = viewInfo;
            routeInfo.viewInstance = obj;
            routeInfo.viewName = viewName;

            SAFLogger.Log("push view into stack[" + activeRouterHdl.ID + "], view name = " + viewName);
            stack.Push(routeInfo);
        }

        /// make a map key
        private string makeMapKey(string viewName, ViewInfo viewInfo) {
            SAFLogger.Log("viewInfo.navigateViewInfo.ViewID = " + viewInfo?.navigateViewInfo?.ViewID);
            string key = "";
            if (viewInfo != null && viewInfo.navigateViewInfo?.ViewID != null && !string.IsNullOrEmpty(viewInfo?.navigateViewInfo?.ViewID)) {
                SAFLogger.Log("navigateview.ViewID = " + viewInfo?.navigateViewInfo?.ViewID);
                key = viewName + "_" + viewInfo?.navigateViewInfo?.ViewID;
            }
            else {
                SAFLogger.Log("");
                key = viewName;
            }
            SAFLogger.Log("makeMapKey key = " + key);
            return key;
        }

        /// getRouterHandler
        private RouterBase getRouterHandler(string routerID) {
            RouterBase routerHandler = null;
            foreach (RouterBase hdl in routerHdlList) {
                if (hdl.ID.Equals(routerID)) {
                    routerHandler = hdl;
                    break;
                }
            }

            if (routerHandler == null) {
                SAFLogger.Log("Do not find the routerHandler, Plz check!!");
            }

            return routerHandler;
        }
    }
}
