/*
 * Keeps one history entry per RouteInfo, holding its ViewInfo, view instance and name, and a
 * list-backed stack of them that RouterController keeps per router. The stack top is the last list
 * element, so Peek(1) is the current view and Peek(2) is the one Back returns to.
 */
using Tizen.TV.FLUX;
using Tizen.NUI;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.SAF
{
    public class RouteInfo
    {
        public ViewInfo viewInfo;
        public IBaseView viewInstance;
        public string viewName;

        public RouteInfo()
        {
            
        }
    }

    public class RouteInfoStack
    {
        private List<RouteInfo> infoStack;

        public RouteInfoStack()
        {
            infoStack = new List<RouteInfo>();
        }

        public int Count
        {
            get
            {
                return infoStack.Count;
            }
        }

        /// <summary>
        /// Count 3 and depth 2 give index 1. A depth above Count returns null.
        /// </summary>
        public RouteInfo Peek(int depth = 1)
        {
            RouteInfo tInfo = null;
            if(Count - depth >= 0)
            {
                tInfo = infoStack[Count - depth]; // top : index = size-1, again index = size-1-(depth-1)
            }
            return tInfo;
        }

        public RouteInfo Pop()
        {
            RouteInfo tInfo = null;

            // An empty stack returns null without throwing.
            if (Count > 0)
            {
                tInfo = Peek(1);
                infoStack.RemoveAt(infoStack.Count-1);
            }

            return tInfo;
        }

        public void Push(RouteInfo obj)
        {
            infoStack.Add(obj);
        }

        public void Clear()
        {
            infoStack.Clear();
        }

        public bool Contains(object obj)
        {
            bool b = false;
            return b;
        }
    }
}
