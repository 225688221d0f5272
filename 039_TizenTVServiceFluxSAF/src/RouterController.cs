using System;
using System.Collections.Generic;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;

/**
 * @brief      the record being manage router in active.
 */
namespace Tizen.TV.Service.Flux.SAF
{
	/// <summary>
	/// Router controller
	/// Responsible for Navigate, Back, get back information, get current status RouterBase
	/// </summary>
	public class RouterController
	{
		/// <summary>
		/// Store the ViewInstence of each route
		/// </summary>
		Dictionary<string, Dictionary<string, IBaseView>> routerHdlViewInsCache = null;

		/// <summary>
		/// Store the history is view records
		/// </summary>
		Dictionary<RouterBase, RouteInfoStack> routerHisMap = null;

		/// <summary>
		/// Store the view structure based on RouterHandler
		/// </summary>
		List<RouterBase> routerHdlList = null;

		/// <summary>
		/// Save the active route
		/// </summary>
		RouterBase activeRouterHdl = null;

		/// <summary>
		/// Construction method
		/// </summary>
		RouterController()
		{
			Init();
		}

		/// <summary>
		/// The factory method to get the only instance of the route controller
		/// </summary>
		public static RouterController GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Complete initialization of private variables in the constructor
		/// </summary>
		private void Init()
		{
			SAFLogger.Log("init routerCtrl");
			routerHdlList = new List<RouterBase>();
			routerHdlViewInsCache = new Dictionary<string, Dictionary<string, IBaseView>>();
			routerHisMap = new Dictionary<RouterBase, RouteInfoStack>();
		}

		/// <summary>
		/// Set up the current route to work with the controller
		/// Typically the Router that first implements the setting is first entered, or the custom settings are cleared
		/// With a hash of routerID, you need to generate a ViewInstenceCache with routerID for each route
		/// </summary>
		/// <param name="obj">Route Controller</param>
		public void SetRouterInstance(RouterBase obj)
		{
			if (obj == null)
			{
				SAFLogger.Log("RouterBase obj is null, fatal error. plz check");
				return;
			}

			SAFLogger.Log("Set client router Hdl" + obj.ID + " to activeRouterHdl");
			// The newly registered router becomes active immediately, even when another router was
			// active before.
			activeRouterHdl = obj;

			// Every registered router is appended, so registering the same ID twice leaves two
			// list entries and getRouterHandler returns the first one.
			routerHdlList.Add(obj);

			// A cache already present for this ID is reused, so cached view instances survive
			// re-registration of a router with the same ID.
			if (!routerHdlViewInsCache.ContainsKey(obj.ID))
			{
				Dictionary<string, IBaseView> viewInsCache = new Dictionary<string, IBaseView>();
				routerHdlViewInsCache.Add(obj.ID, viewInsCache);
			}

			// Dictionary.Add throws if this same router object was registered before, since it is
			// already a key in the history map.
			routerHisMap.Add(obj, new RouteInfoStack());
		}

		/// <summary>
		/// Get the routing.ITenViewInstenceCache instance by routerID
		/// </summary>
		private Dictionary<string, IBaseView> getRouterInsCache(RouterBase router = null)
		{
			// With no argument the active router is used; if none is active, router.ID below
			// throws a NullReferenceException.
			if (router == null)
			{
				router = activeRouterHdl;
			}

			Dictionary<string, IBaseView> dictionaryViewInsCache = null;
			// The cache is looked up by router ID, not by router object, so two router objects
			// sharing an ID share one view cache.
			routerHdlViewInsCache.TryGetValue(router.ID, out dictionaryViewInsCache);
			return dictionaryViewInsCache;
		}

		/// <summary>
		/// Back to get the previous element;
		/// isShowTgtView:The means whether to display it, the default is to show true, if the view to be displayed multiple times, can set the false intermediate back does not show
		/// </summary>
		public bool Back(string routerID, bool isShowTgtView = true)
		{
			SAFLogger.Log("BackRouterID = " + routerID);

			// Back only acts on the active router; a back request for any other router ID is
			// refused and returns false.
			if (activeRouterHdl == null || activeRouterHdl.ID != routerID)
			{
				SAFLogger.Log("activeRouterHdl = null or not on activeRouterHdl, activeRouterHdl.ID = " + activeRouterHdl?.ID + ", backRouterID = " + routerID);
				return false;
			}

			RouteInfo curInfo = getCurRouteInfo();
			RouteInfo tgtRouteInfo = getBackTgtRouteInfo();

			// Both the top entry and the one below it must exist, so a stack holding one view or
			// none cannot go back.
			if (curInfo == null || tgtRouteInfo == null)
			{
				SAFLogger.Log("curRouteInfo or tgtRouteInfo is null, return directly");
				return false;
			}

			ViewInfo viewInfo = curInfo.viewInfo;

			// View instance of the record
			IBaseView viewIns = curInfo.viewInstance;

			// A destroyed view is removed from the cache, so a later Navigate to the same key
			// creates and renders a new instance.
			if (viewInfo.navigateViewInfo.IsDestroyView)/// Destroy view after hiding
			{
				viewIns.HideView(viewInfo);
				viewIns.DestroyView(viewInfo);

				string mapKey = "";
				mapKey = makeMapKey(curInfo.viewName, viewInfo);

				getRouterInsCache().Remove(mapKey);
			}
			else
			{
				viewIns.HideView(viewInfo);
			}

			RouteInfoStack stack = getViewStack(activeRouterHdl);

			/// Remove the current element first
			if (stack != null)
			{
				stack.Pop();
			}
			else
			{
				SAFLogger.Log("stack is null!!!!!!");
			}

			if (isShowTgtView)
			{
				SAFLogger.Log("viewName =" + tgtRouteInfo.viewName);

				IBaseView tgtViewInstance = tgtRouteInfo.viewInstance;

				// Closing a popup or subview only paused the view underneath, so it is resumed
				// rather than shown again.
				if (viewInfo.navigateViewInfo.ViewType == ViewType.SUBVIEW || viewInfo.navigateViewInfo.ViewType == ViewType.POPUPVIEW)
				{
					SAFLogger.Log("will resume view");
					tgtViewInstance.ResumeView(viewInfo);
				}
				else
				{
					// When the target is itself a subview, its parent two entries down is shown
					// instead. The current entry has already been popped, so Peek(2) lands on that
					// parent.
					if (tgtRouteInfo.viewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW)
					{
						SAFLogger.Log("tgt view of Back is subview, get the instance of subview's parent");

						/// viewIns of the Target View == the target will return to the upper level
						RouteInfo grandpaInfo = stack?.Peek(2);
						tgtViewInstance = grandpaInfo?.viewInstance;
					}

					// The closing view's ViewInfo is passed here, not the target's, so the target
					// sees what it is returning from.
					tgtViewInstance.ShowView(viewInfo);
				}

				// Focus is restored from the ViewInfo of the view being closed, not from the
				// target's.
				if (viewInfo.currentViewInfo.FocusWidget != null)
				{
					SAFLogger.Log("Set focus to Widget = " + viewInfo.currentViewInfo.FocusWidget);
					SAFFocusMgr.GetInstance().SetFocus(viewInfo.currentViewInfo.FocusWidget);
				}
			}
			return true;
		}

		/// <summary>
		/// The source page is back to depth, and the target page is displayed;
		/// depth=2, the source page -- current page -- tgt page, the last target page to display
		/// depth=3, the source page -- intermediate page -- current page -- tgt page, the target page to do
		/// </summary>
		/// <param name="routerID">Router handle ID</param>
		/// <param name="depth">just current, not needed to back</param>
		public void Back(string routerID, int depth)
		{
			// Every step except the last hides without showing, so only the final target is
			// displayed. Example: depth 3 gives Back(false), Back(false), Back(true). A depth of
			// zero or less does nothing.
			for (int i = 0; i < depth; i++)
			{
				if ((i < (depth - 1)))
				{
					SAFLogger.Log("not show tgt view, count = " + i);
					Back(routerID, false);
				}
				else
				{
					SAFLogger.Log("show tgt view, count = " + i);
					Back(routerID, true);
				}
			}
		}

		/// <summary>
		/// Get the element of the current top of the stack
		/// </summary>
		private RouteInfo getCurRouteInfo()
		{
			RouteInfo curRouteInfo = null;
			if (activeRouterHdl == null)
			{
				SAFLogger.Log("this.activeRouterHdl is null, Error!!!! return directly");
				return curRouteInfo;
			}

			// View Navigation History Stack
			RouteInfoStack curStack = getViewStack(activeRouterHdl);
			if (curStack != null && curStack.Count > 0)
			{
				// Peek(1) is the top entry and Peek(2) the one beneath it.
				curRouteInfo = curStack.Peek(1);
			}

			return curRouteInfo;
		}


		/// <summary>
		/// Get the top element of the stack to the target
		/// PS :to record back view information
		/// </summary>
		private RouteInfo getBackTgtRouteInfo()
		{
			RouteInfo curTargetRouteInfo = null;
			if (activeRouterHdl == null)
			{
				SAFLogger.Log("this.activeRouterHdl is null, Error!!!! return directly");
				return curTargetRouteInfo;
			}

			// View Navigation History Stack
			RouteInfoStack curStack = getViewStack(activeRouterHdl);
			if (curStack != null && curStack.Count > 0)
			{
				curTargetRouteInfo = curStack.Peek(2);
			}

			return curTargetRouteInfo;
		}

		/// <summary>
		/// Get the view of the navigated view stack
		/// </summary>
		public IBaseView GetCurrentView()
		{
			IBaseView viewInfo = null;
			RouteInfo tempInfo = getCurRouteInfo();
			if (tempInfo != null)
			{
				viewInfo = tempInfo.viewInstance;
			}
			return viewInfo;
		}

		/// <summary>
		/// Get the current jump was the top view name of the stack
		/// </summary>
		/// <returns></returns>
		public string getCurViewName()
		{
			string viewName = "";
			IBaseView viewInstance = GetCurrentView();
			// The name is taken from the current route entry once its instance is found in the
			// cache.
			foreach (var key in getRouterInsCache().Keys)
			{
				IBaseView valueIns;
				getRouterInsCache().TryGetValue(key, out valueIns);

				if (valueIns != null && viewInstance != null)
				{
					if (viewInstance == valueIns)
					{
						viewName = getCurRouteInfo().viewName;
						break;
					}
				}

			}
			return viewName;
		}

		/// <summary>
		/// To get to the parent of the current view;
		/// Currently using details view using the
		/// </summary>
		public FluxView GetCurrentViewParent()
		{
			FluxView parentView = null;
			RouteInfo tempInfo = getCurRouteInfo();
			if (tempInfo != null)
			{
				// If the top entry was pushed with a null ViewInfo, this line throws.
				parentView = tempInfo.viewInfo.navigateViewInfo.ParentView;
			}
			return parentView;
		}

		/// <summary>
		/// Empty the history
		/// routerID NULL means to empty the current route, or to empty the specified route
		/// clearCache YES is to empty the destination, no on the destination only empty historical
		/// </summary>
		public void ClearHistory(string routerID = null, bool clearCache = false)
		{
			RouterBase curRouterHandler = activeRouterHdl;

			if (routerID != null)
			{
				SAFLogger.Log("RouterId = " + routerID);
				curRouterHandler = getRouterHandler(routerID);
			}

			// An unknown router ID resolves to a null handler, which yields a null stack, and the
			// method returns without doing anything.
			RouteInfoStack curViewStack = getViewStack(curRouterHandler);
			if (curViewStack == null)
			{
				return;
			}
			curViewStack.Clear();

			// The cache cleared here always belongs to the active router, even when routerID named
			// a different one.
			if (clearCache && getRouterInsCache() != null)
			{
				SAFLogger.Log("Clear all of dicViewIntanceCache.count = " + getRouterInsCache().Count);
				getRouterInsCache().Clear();
			}
		}

		/// <summary>
		/// Get the current route information
		/// </summary>
		public RouterBase GetCurrentRouterHdl()
		{
			return activeRouterHdl;
		}

		/// <summary>
		/// Get the size of the specified route element
		/// </summary>
		public int GetListCount(string routerID = null)
		{
			RouterBase curRouterHandler = activeRouterHdl;
			if (routerID != null)
			{
				SAFLogger.Log("RouterId = " + routerID);
				curRouterHandler = getRouterHandler(routerID);
			}

			RouteInfoStack curViewStack = getViewStack(curRouterHandler);
			if (curViewStack == null)
			{
				// -1 means no stack was found, which is different from 0, an empty history.
				return -1;
			}
			return curViewStack.Count;
		}

		/// <summary>
		/// This interface is used to insert view information into the route.
		/// Instance the ViewInfo of target view and insert it into dictionaryViewIntanceCache
		/// </summary>
		public IBaseView Navigate(string routerID, string viewName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null)
		{
			IBaseView resultIns = null;
			if (viewInfo == null)
			{
				return resultIns;
			}

			/// Create a branch here and update the corresponding ITenBaseView and Queue based on the current RouterID
			UpdateRouterHdl(routerID);

			bool isCacheView = false;

			/// Create the target viewInstence
			resultIns = create(routerID, viewName, viewInfo, typeArr, objArr, out isCacheView);
			SAFLogger.Log(resultIns == null ? "tgtViewIns = null " : "");
			if (resultIns == null)
			{
				SAFLogger.Log("create target view instance failed, can't navigate");
				return resultIns;
			}
			navigate(viewName, resultIns, viewInfo, isCacheView);
			return resultIns;
		}

		/// <summary>
		/// Create some of the jump task to deal with the content
		/// Whether the target view is create  by viewInfo.navigateViewInfo.IsReplaceHistory , isCache
		/// changed
		/// </summary>
		private IBaseView create(string routerID, string viewName,
			ViewInfo viewInfo, Type[] typeArr, object[] objArr, out bool isCache)
		{
			IBaseView resultIns = null;
			SAFLogger.Log("Create view instant " + viewName);

			/// create map-key name
			string mapKey = "";
			mapKey = makeMapKey(viewName, viewInfo);

			/// To see if there is this view .. instance
			if (getRouterInsCache().ContainsKey(mapKey)
				 && !viewInfo.navigateViewInfo.IsReplaceHistory)
			{
				SAFLogger.Log(" Will getCacheView ");
				isCache = true;
				/// Use the existing VIEWS
				resultIns = getCacheView(viewName, viewInfo);
			}
			else
			{
				isCache = false;
				resultIns = createView(viewName, viewInfo, typeArr, objArr);   /// If it does not exist, create a new one
			}
			return resultIns;
		}

		/// <summary>
		/// navigate
		/// </summary>
		private bool navigate(string viewName,
			IBaseView tgtViewInstance, ViewInfo viewInfo, bool isCacheView)
		{
			SAFLogger.Log("tgt ViewName: " + viewName + ", tgtViewInstance = " + tgtViewInstance.GetType());
			bool retValue = false;

			/// Historic and stack
			RouteInfoStack curViewStack = getViewStack(activeRouterHdl);
			if (curViewStack == null)
			{
				return retValue;
			}
			RouteInfo curRouteInfo = getCurRouteInfo();
			IBaseView currView = curRouteInfo?.viewInstance;
			ViewInfo srcViewInfo = curRouteInfo?.viewInfo;

			/// Determines whether to replace, i.e. to empty the path
			SAFLogger.Log("isReplaceHistory = " + viewInfo?.navigateViewInfo.IsReplaceHistory);

			// Replacing destroys and pops the current top, so the new view takes its place and the
			// entry below becomes the source view.
			if (viewInfo != null && viewInfo.navigateViewInfo.IsReplaceHistory)
			{
				SAFLogger.Log("Will destroyCurrentView");
				destroyView(curRouteInfo, srcViewInfo);
				curViewStack.Pop();
				curRouteInfo = getCurRouteInfo();
				currView = curRouteInfo?.viewInstance;
				srcViewInfo = curRouteInfo?.viewInfo;
			}

			/// To hide the target view, do not hide view, instead call the PauseView function
			if (viewInfo != null && viewInfo.navigateViewInfo.ViewType == ViewType.POPUPVIEW
				|| viewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW)
			{
				SAFLogger.Log("tgtViewType is popup or subview, PauseView srcview");
				if (currView != null)
					currView.PauseView(srcViewInfo);
			}
			else
			{
				SAFLogger.Log("tgtViewType is default, HideView lastview");
				if (srcViewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW)
				{
					SAFLogger.Log("srcview is subview , will hide the parent of the subview");
					// Nothing has been pushed yet at this point, so Peek(2) is the subview's
					// parent.
					RouteInfo grandpaInfo = curViewStack.Peek(2);
					IBaseView grandpaInstance = grandpaInfo?.viewInstance;
					ViewInfo grandpaViewInfo = grandpaInfo?.viewInfo; ;

					if (grandpaInstance != null)
						grandpaInstance.HideView(grandpaViewInfo);
				}
				else
				{
					SAFLogger.Log("srcview is default view , will hide srcview");
					if (currView != null)
						currView.HideView(srcViewInfo);
				}
			}

			SAFLogger.Log("pushView");

			pushView(tgtViewInstance, viewName, viewInfo);

			// A cached instance is rendered again only when history is replaced. Since create
			// never returns a cached instance for a replace, in practice this means new instances.
			if (!isCacheView || viewInfo?.navigateViewInfo.IsReplaceHistory == true)
			{
				SAFLogger.Log("if isCache = false or IsReplaceHistory = true, need renderView again");
				tgtViewInstance.RenderView(viewInfo);
			}

			SAFLogger.Log("ShowView");
			/// Show view
			tgtViewInstance.ShowView(viewInfo);


			/// 4.Add the element to the HashMap collection
			string mapKey = "";
			mapKey = makeMapKey(viewName, viewInfo);

			/// Note: There is an update problem here, or a severe condition occurs
			if (!isCacheView)
			{
				/// Insert a new view-back to the view-cache
				getRouterInsCache()[mapKey] = tgtViewInstance;
			}
			// This always returns false, even when navigation succeeds.
			return retValue;
		}

		/// <summary>
		/// Update routing handle
		/// </summary>
		public void UpdateRouterHdl(string routerID, bool needClearCache = true)
		{
			SAFLogger.Log("RouterID = " + routerID + ", needClearCache = " + needClearCache);

			/// Part of the update
			if (activeRouterHdl != null)
			{
				SAFLogger.Log("this.activeRouterHdl.ID = " + activeRouterHdl.ID + ", routerID = " + routerID);

				// When the ID changes, the old active router's cache is cleared. The switch
				// happens only after the clear, so the correct cache is targeted.
				if (!activeRouterHdl.ID.Equals(routerID))
				{
					SAFLogger.Log("A new router handler is enter");

					/// Update Router Handler(RouterHdl)
					if (needClearCache && getRouterInsCache() != null)
					{
						SAFLogger.Log("needClearCache = true");
						getRouterInsCache().Clear();
					}

					SAFLogger.Log("Test log: Get the new handler with routerID = " + routerID);
					// An unregistered ID sets the active router to null, and the cache calls that
					// follow will then throw.
					RouterBase newCurRouterHandler = getRouterHandler(routerID);

					SAFLogger.Log("Test log: Set new RouterHandler to activeRouterHdl");
					activeRouterHdl = newCurRouterHandler;
				}
			}
			else
			{
				SAFLogger.Log("ActiveRouterHdl is null, set with routerID");
				activeRouterHdl = getRouterHandler(routerID);
			}
		}

		/// <summary>
		/// Returns you the stack object in the according router handler
		/// </summary>
		private RouteInfoStack getViewStack(RouterBase routerHdl)
		{
			RouteInfoStack stack = null;
			if (routerHdl == null)
			{
				SAFLogger.Log("routerHdl is null");
				return stack;
			}

			SAFLogger.Log(routerHisMap.TryGetValue(routerHdl, out stack) ? "Get the ViewHistory List of routerHdl successfully" : "Get the ViewHistory List failed");
			if (stack == null)
			{
				SAFLogger.Log("Not find the view history List of routerHdl = " + routerHdl.ID);
			}
			return stack;
		}

		/// <summary>
		/// Create a new instance of the target view through the active router handler
		/// </summary>
		private IBaseView createView(string viewName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null)
		{
			IBaseView retViewInstance = null;

			if (viewInfo == null)
			{
				SAFLogger.Log("Error, viewInfo is null");
				return retViewInstance;
			}

			// Instance tgt view instance.
			retViewInstance = activeRouterHdl?.createViewInstance(viewName, typeArr, objArr);
			SAFLogger.Log(retViewInstance == null ? "createViewInstance return null" : "");

			return retViewInstance;
		}

		/// <summary>
		/// destroyView
		/// </summary>
		private bool destroyView(RouteInfo routeInfo, ViewInfo viewInfo = null)
		{
			SAFLogger.Log("destroyCurrentView");
			if (routeInfo == null)
			{
				return false;
			}

			/// Current view instance
			IBaseView currView = routeInfo.viewInstance;
			SAFLogger.Log("destroyCurrentView viewInstance");

			if (currView != null)
			{
				SAFLogger.Log("destroyCurrentView viewInstance is not empty");

				currView.HideView(viewInfo);
				currView.DestroyView(viewInfo);

				string mapKey = "";
				mapKey = makeMapKey(routeInfo.viewName, viewInfo);

				getRouterInsCache().Remove(mapKey);
			}
			return true;
		}

		/// <summary>
		/// getCacheView 
		/// </summary>
		private IBaseView getCacheView(String viewName, ViewInfo viewInfo)
		{
			IBaseView viewInstance = null;
			string mapKey = makeMapKey(viewName, viewInfo);

			// The indexer throws KeyNotFoundException if the key is missing; callers check
			// ContainsKey first.
			viewInstance = getRouterInsCache()[mapKey];
			return viewInstance;
		}

		/// <summary>
		/// Push the target view into the stack
		/// </summary>
		private void pushView(IBaseView obj, string viewName, ViewInfo viewInfo = null)
		{
			RouteInfoStack curViewStack = getViewStack(activeRouterHdl);
			if (curViewStack == null)
			{
				SAFLogger.Log("getViewStack(this.activeRouterHdl) return null, Error!!!! return  directly");
				return;
			}

			RouteInfo targetViewInfo = new RouteInfo();
			targetViewInfo.viewInfo = viewInfo;
			targetViewInfo.viewInstance = obj;
			targetViewInfo.viewName = viewName;

			SAFLogger.Log("push view into stack[" + activeRouterHdl.ID + "], view name = " + viewName);
			curViewStack.Push(targetViewInfo);
		}

		/// <summary>
		/// Build the ViewInstenceCache key from the view name and, if set, the ViewID
		/// </summary>
		private string makeMapKey(string viewName, ViewInfo viewInfo)
		{
			SAFLogger.Log("viewInfo.navigateViewInfo.ViewID = " + viewInfo?.navigateViewInfo?.ViewID);
			string retKey = "";
			// A null or empty ViewID falls back to the bare view name. Example: "Detail" with
			// ViewID "7" gives the key "Detail_7", and without a ViewID the key is "Detail".
			if (viewInfo?.navigateViewInfo?.ViewID != null && !string.IsNullOrEmpty(viewInfo?.navigateViewInfo?.ViewID))
			{
				SAFLogger.Log("navigateview.ViewID = " + viewInfo?.navigateViewInfo?.ViewID);
				retKey = viewName + "_" + viewInfo?.navigateViewInfo?.ViewID;
			}
			else
			{
				SAFLogger.Log("");
				retKey = viewName;
			}
			SAFLogger.Log("makeMapKey key = " + retKey);
			return retKey;
		}

		/// <summary>
		/// Gets the router handle instance
		/// </summary>
		private RouterBase getRouterHandler(string routerID)
		{
			RouterBase destRouterHdl = null;
			foreach (var router in routerHdlList)
			{
				// This compares by ID and returns the first match in registration order. A null
				// routerID never matches.
				if (router.ID.Equals(routerID))
				{
					destRouterHdl = router;
					break;
				}
			}
			if (destRouterHdl == null)
			{
				SAFLogger.Log("Do not find the routerHandler, Plz check!!");
			}
			return destRouterHdl;
		}

		/// <summary>
		/// This field is created eagerly during static initialization, and the constructor is
		/// private, so it is the only instance.
		/// </summary>
		private static RouterController Instance = new RouterController();
	}
}
