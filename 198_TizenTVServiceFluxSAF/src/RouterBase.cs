using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// RouteInfo class
    /// </summary>
    public class RouteInfo
    {

        public ViewInfo viewInfo;

        public IBaseView viewInstance;

        public string viewName;
    }


    /// <summary>
    /// RouteInfoStack Class
    /// </summary>
    public class RouteInfoStack
    {
        public int Count
        {
            get
            {
                return infoStack.Count;
            }
        }
        public RouteInfo Peek( int depth = 1)
        {
            RouteInfo ret = null;
            // depth counts from the top: 1 is the last pushed item, 2 the one below; an
            // out-of-range depth gives null, e.g. Count 3 and depth 4.
            if ((Count - depth)>=0)
            {
                ret = infoStack[Count - depth];
            }
            return ret;
        }
        /// <summary>
        /// Returns null on an empty stack instead of throwing.
        /// </summary>
        public RouteInfo Pop()
        {
            RouteInfo ret = null;
            if (Count > 0)
            {
                ret = Peek();
                infoStack.RemoveAt(infoStack.Count-1);
            }
            return ret;
        }
        public void Push(RouteInfo obj)
        {
            infoStack.Add(obj);
        }
        public void Clear()
        {
            infoStack.Clear();
        }
        public Boolean Contains(object obj)
        {
            // Always returns false whatever is passed.
            Boolean value = false;
            return value;
        }

        private List<RouteInfo> infoStack = new List<RouteInfo>();
    }


    /// <summary>
    /// RouterBase class
    /// </summary>
    public class RouterBase
    {
        private string UId = "";

        /// <summary>
        /// create RouterBase's instance with a id
        /// </summary>
        /// <param name="id">router id</param>
        public RouterBase(string id = "")
        {
            // An empty id is stored as "default", so both share one history list in
            // RouterController.
            if (id == "") {
                UId = "default";
            } else {
                UId = id;
            }
            
        }

        /// <summary>
        /// get router id
        /// </summary>
        public string ID{ get{ return UId; } }

        /// <summary>
        /// Create instance with the target view
        /// </summary>
        /// <param name="viewName">view name</param>
        /// <param name="typeArr">parameter type array</param>
        /// <param name="objArr">parameter values array</param>
        /// <returns>iBaseView instance</returns>
        public virtual IBaseView createViewInstance(string viewName,  Type[] typeArr = null, object[] objArr = null)
        {
            return null;
        }

        /// <summary>
        /// Navigate to target view by the view name
        /// </summary>
        /// <param name="routerClassName">target route class name</param>
        /// <param name="viewInfo">change view infomation</param>
        /// <param name="typeArr">parameter types</param>
        /// <param name="objArr">parameter values</param>
        /// <returns>corresponding view instance</returns>
        public virtual IBaseView Navigate(string routerClassName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null)
        {
            // Assumes currentViewInfo is set whenever viewInfo is non-null.
            SAFLogger.Log((null != viewInfo && null != viewInfo.currentViewInfo.FocusWidget) ? "focus = " + viewInfo.currentViewInfo.FocusWidget : "");
            SAFLogger.Log("Navigate this.ID= " + ID);

            IBaseView instance = RouterController.GetInstance().Navigate(ID, routerClassName, viewInfo, typeArr, objArr);
            return instance;
        }

        /// <summary>
        /// Back to last level specified view
        /// </summary>
        public virtual void Back()
        {
            SAFLogger.Log("Navigate Back, this.ID= " + ID);
            RouterController.GetInstance().Back(ID, true);
        }

        /// <summary>
        /// Back to specified view
        /// Relative to current level,
        /// for example :1 means the last level ,2 means between the last and last level
        /// </summary>
        /// <param name="depth">levels , depth of till</param>
        public virtual void Back(int depth)
        {
            SAFLogger.Log("depth = " + depth);

            // Zero or negative depth is ignored.
            if (depth <= 0)
            {
                return;
            }
            int count = RouterController.GetInstance().GetListCount(ID);
            SAFLogger.Log(ID + " history page count = " + count);
            // With a single page there is nothing to go back to.
            if (count == 1)
            {
                SAFLogger.Log("only one history view, can't back. return");
                return;
            }

            // Depth is clamped to count - 1, e.g. 5 pages and depth 8 goes back 4 levels to the
            // first page.
            if (depth >= count)
            {
                SAFLogger.Log(depth + " is greater than history page count, back to the 1rt page ");
                RouterController.GetInstance().Back(ID, count - 1);
            }
            else
            {
                RouterController.GetInstance().Back(ID, depth);
            }
        }

    }

}
