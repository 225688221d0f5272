/*
 * Provides the one router for the MyContents views: creating the static Instance registers it with
 * RouterController, after which it builds views by reflection from a class name in this namespace,
 * while stack depth, current view and history clearing are forwarded to RouterController.
 * PopupController uses GetInstance to navigate to popup views by class name.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using System.Reflection;

namespace Tizen.TV.Service.MyContents
{
    internal class MCRouter : RouterBase
    {
        string strNameSpace = "Tizen.TV.Service.MyContents";

        /// <summary>
        /// Built on first use of the type; the private constructor hands this object to
        /// RouterController, so registration happens once.
        /// </summary>
        static MCRouter Instance = new MCRouter();

        private MCRouter()
        : base("")
        {
            init();
        }

        private void init()
        {
            RouterController.GetInstance().SetRouterInstance(this);
        }

        public static MCRouter GetInstance()
        {
            return Instance;
        }

        public int GetViewStackDep()
        {
            return RouterController.GetInstance().GetListCount(null);
        }

        /// <summary>
        /// Resolves strNameSpace + "." + viewName with Type.GetType, so viewName must be a bare
        /// class name loadable without an assembly name. The argument constructor is used only when
        /// both arrays are given, non-empty, of equal length, and a constructor with exactly those
        /// types exists; otherwise the parameterless one is used. Returns null when the type is not
        /// found or the object is not an IBaseView.
        /// </summary>
        public override IBaseView createViewInstance(string viewName, Type[] typeArr = null, object[] objArr = null)
        {
            MCLogger.E("createView");

            // View's name
            string strClass = strNameSpace + "." + viewName;
            MCLogger.E(" strClass = [" + strClass + "]");

            bool isNoParams = true;

            // View's type
            Type type = Type.GetType(strClass);

            MCLogger.E(" type = [" + type + "]");

            if (type != null)
            {
                // Constructor include parameter
                if (typeArr != null && objArr != null && typeArr.Length != 0 && objArr.Length == typeArr.Length)
                {
                    isNoParams = false;
                    ConstructorInfo creater = type.GetConstructor(typeArr);
                    if (creater == null)
                    {
                        //Fall back to the non-parameter constructor
                        MCLogger.E(" Not find constructor includes specified parameter");
                        isNoParams = true;
                    }
                }

                //View with parameter
                if (!isNoParams)
                {
                    MCLogger.E("CreateInstance:" + strClass + " with parameter");
                    object obj = Activator.CreateInstance(type, objArr);
                    return obj as IBaseView;
                }

                //View with non-parameter
                MCLogger.E("CreateInstance:" + strClass + " with non-parameter");
                object objNocontructortor = Activator.CreateInstance(type);
                return objNocontructortor as IBaseView;
            }
            else
            {
                MCLogger.E("type is null");
                return null;
            }
        }

        public string GetCurViewName()
        {
            MCLogger.E("");
            string viewName = "";

            IBaseView currentView = RouterController.GetInstance().GetCurrentView();

            if(currentView != null)
            {
                MCLogger.E("curView.GetType:" + currentView.GetType());
                string s = currentView.GetType().ToString();
                // Keeps the text after the last dot, e.g.
                // "Tizen.TV.Service.MyContents.MCInfoPopupView" becomes "MCInfoPopupView"; with no
                // dot, -1 + 1 gives 0 and the whole name stays.
                viewName = s?.Substring(s.LastIndexOf('.') + 1);
            }

            MCLogger.E("curViewName = [" + viewName + "]");
            return viewName;
        }

        public IBaseView GetCurrentView()
        {
            MCLogger.E("");
            IBaseView currentView = RouterController.GetInstance().GetCurrentView();
            if(currentView != null)
            {
                return currentView;
            }
            return null;
        }

        public void ClearHistory(bool clearCache = false)
        {
            MCLogger.E("");
            RouterController.GetInstance().ClearHistory(null, clearCache);
        }
    }
}
