/*
 * Extends FluxApplication to follow window focus. When the window loses focus, the view that has
 * focus is stored in SAFFocusMgr. When the window gets focus back, that view is refocused if no
 * other view has focus, and then the virtual OnWindowFocusIn or OnWindowFocusOut hook runs. The
 * isWinFocusGained flag drops repeated events of the same kind. The focus handler is subscribed in
 * OnCreate and removed in OnTerminate, both only when isHdlWindowEvt is true, so WINDOW_EVT must
 * be set through SetConfig before OnCreate and left unchanged afterwards. Resume calls DisableMenu
 * and pause calls EnableMenu.
 */
using System;
using Tizen.NUI;
using LitJson;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;

namespace Tizen.TV.Service.Flux.SAF
{
    public class SAFUIApplication: FluxApplication
    {
        private String PKGName;
        /// <summary>
        /// Starts true, so a focus-in that arrives before any focus-out is ignored, while the first
        /// focus-out is handled.
        /// </summary>
        private bool isWinFocusGained = true;
        private string[] menuItems = null;
        private bool isHdlWindowEvt = true;

        public SAFUIApplication(string appName,  WindowMode windowMode = WindowMode.Opaque) : base(windowMode)
        {
            SAFLogger.Log("SAFUIApplication init, appName = " + appName);
            SAFLogger.Log("SAF Version is:Y21-20210830.1");
            PKGName = appName;
        }

        protected override void OnPreCreate()
        {
            base.OnPreCreate();
           
        }

        /// <summary>
        /// A value of the wrong type is ignored and the previous setting stays; for example,
        /// DISABLE_MENU with a single string leaves menuItems unchanged. Other config types do
        /// nothing.
        /// </summary>
        public void SetConfig(AppConfigType type, object value)
        {
            SAFLogger.Log("type = " + type + ", value = " + value);
            switch(type)
            {
                case AppConfigType.DISABLE_MENU:
                    SAFLogger.Log("typeof(value) = " + value?.GetType());
                    if(value is string[])
                    {
                        menuItems = value as string[];
                    }
                    break;

                case AppConfigType.WINDOW_EVT:
                    if(value is bool)
                    {
                        isHdlWindowEvt = (bool)value;
                    }
                    break;
            }

        }

        protected override void OnCreate()
        {
            SAFLogger.Log("onCreate");
            base.OnCreate();
            // Reading Instance runs the scheduler service's static constructor if nothing has used
            // it earlier, so the thread running OnCreate becomes the recorded UI thread.
            UITaskSchedulerService.Instance.GetUITaskScheduler();

            if (isHdlWindowEvt)
                Window.Instance.FocusChanged += OnWinFocusChanged;
       }

        void OnWinFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            SAFLogger.Log("OnWinFocusChanged, e.FocusGained = " + e.FocusGained.ToString());
            if (e.FocusGained)
            {
                SAFLogger.Log("Window focus in");
                SAFWinFocusIn();
            }
            else
            {
                SAFLogger.Log("Window focus out");
                SAFWinFocusOut();
            }
        }

        private void SAFWinFocusIn()
        {
            SAFLogger.Log("Window focus in");
            if (isWinFocusGained)
            {
                SAFLogger.Log("Window is already focusIn, nothing");
                return;
            }

            DisableMenu();

            View focusedView = SAFFocusMgr.GetInstance().GetFocus();

            // The view stored by SAFWinFocusOut is refocused only when no view has focus; a view
            // focused in the meantime keeps focus.
            if(focusedView == null)
            {
                //get last focusView to set focus
                if(SAFFocusMgr.GetInstance().DeactiveFocusedView != null)
                {
                    SAFLogger.Log("lastFocuedView = " + SAFFocusMgr.GetInstance().DeactiveFocusedView);
                    SAFFocusMgr.GetInstance().SetFocus(SAFFocusMgr.GetInstance().DeactiveFocusedView);
                }
            }
            else
            {
                SAFLogger.Log("exist focused view when window focus in");
            }
            OnWindowFocusIn();
            isWinFocusGained = true;
        }

        private void SAFWinFocusOut()
        {
            SAFLogger.Log("Window focus out");
            if (!isWinFocusGained)
            {
                SAFLogger.Log("Window is already focusOut, nothing");
                return;
            }

            // Stores whatever has focus now, which may be null, before the subclass hook runs, so
            // the next focus-in can restore it.
            SAFFocusMgr.GetInstance().DeactiveFocusedView = SAFFocusMgr.GetInstance().GetFocus();
            OnWindowFocusOut();
            isWinFocusGained = false;
        }

        protected override void OnResume()
        {
            base.OnResume();

            //disable Menu
            DisableMenu();
        }

        protected override void OnPause()
        {
            base.OnPause();

            EnableMenu();
        }

        protected override void OnTerminate()
        {
            SAFLogger.Log("OnTerminate");
            base.OnTerminate();

            if (isHdlWindowEvt)
                Window.Instance.FocusChanged -= OnWinFocusChanged;
        }

        private void DisableMenu()
        {
            SAFLogger.Log("");
            // Acts only after SetConfig has supplied a string[] for DISABLE_MENU and the
            // constructor received a non-null app name.
            if (menuItems != null && PKGName != null)
            {
                SAFLogger.Log("will disable menu items[count: " + menuItems.Length + "] = " + menuItems.ToString());
            }
        }
        private void EnableMenu()
        {
            SAFLogger.Log("");
        }

        //called by SAFWinFocusIn
        public virtual void OnWindowFocusIn()
        {
            SAFLogger.Log("safBase windowFocusIn");
        }

        //called by SAFWinFocusOut
        public virtual void OnWindowFocusOut()
        {
            SAFLogger.Log("safBase windowFocusOut");
        }

     }

}
