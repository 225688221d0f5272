using System;

namespace Tizen.TV.Service.Flux.SAF
{
    public class RouterBase
    {
        private string UId = "";

        /// <summary>
        /// An empty id is mapped to "default", so routers created without an id share that history
        /// key with any router named "default".
        /// </summary>
        public RouterBase(string id="")
        {
            if(id == "") // set default id
            {
                UId = "default";
            }
            else
            {
                UId = id;
            }
        }

        public string ID
        {
            get
            {
                return UId;
            }
        }

        /// <summary>
        /// There is no route info data class in C#.
        /// So user demand to create view instance, and add route data.
        /// Developer can implement this method in order to return instance.
        /// </summary>
        /// <returns>IBaseView instance</returns>
        public virtual IBaseView createViewInstance(string viewName, Type[] typeArr = null, object[] objArr = null)
        {
            return null;
        }

        /// <summary>
        /// Navigate to the view.
        /// </summary>
        /// <param name="viewInfo">See <see cref="ViewInfo"/>In case of go back, this is useful</param>
        /// <returns>Current view instance</returns>
        public virtual IBaseView Navigate(string routerClassName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null)
        {
            // Logs an empty line when no focus widget is given.
            SAFLogger.Log((viewInfo?.currentViewInfo.FocusWidget) != null ? "focus = " + viewInfo.currentViewInfo.FocusWidget: "");
            SAFLogger.Log("Navigate this.ID= "+ID);
            IBaseView view = RouterController.GetInstance().Navigate(ID, routerClassName, viewInfo, typeArr, objArr);
            return view;
        }

        /// <summary>
        /// Back to the prev view.
        /// </summary>
        public virtual void Back()
        {
            SAFLogger.Log("Navigate Back, this.ID= " + ID);
            RouterController.GetInstance().Back(ID,true);
        }

        /// <summary>
        /// Clamps the requested depth so the first page in the history is never popped. For
        /// example, with 4 pages and depth 10 it goes back 3 steps. Depth 0 or below does nothing.
        /// </summary>
        public virtual void Back(int depth)
        {
            SAFLogger.Log("depth = " + depth);

            if (depth <= 0) return;

            int size = RouterController.GetInstance().GetListCount(ID);
            SAFLogger.Log(ID + " history page count = " + size);
             
            // A size of 0 is not caught here, and depth >= 0 then passes -1 to the controller.
            if(size == 1) // only 1 history = current view
            {
                SAFLogger.Log("only one history view, can't back. return");
                return;
            }

            // Back always leaves one page, so the deepest reachable step is size - 1.
            if(depth >= size) // back to the 1rt page 
            {
                SAFLogger.Log(depth + " is greater than history page count, back to the 1rt page ");
                RouterController.GetInstance().Back(ID,size -1);
            }
            else
            {
                RouterController.GetInstance().Back(ID, depth);
            }
        }
    }
}
