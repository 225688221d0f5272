/*
 * Builds a full-screen popup on the window's default layer. A transparent root layout holds a
 * half-transparent black dim layer, and the dim layer holds a bottom popup whose style is chosen
 * by PopupType. CreatePopupEx builds them in the order root, dim layer, popup, custom area,
 * because each piece is added to the one built before it. Subclasses supply content and react to
 * buttons and keys through the virtual hooks. An optional timer tears the whole tree down through
 * Destory when it fires, and Destory also stops the timer.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using ContentsBrowser.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public class PopupEx : ExternalWidget
    {
        public enum PopupType
        {
            BottomNormalType = 0,
            BottomLargeType
        }

        protected Layout rootLayout = null;
        protected Layout dimView = null;
        protected PopupBase popup = null;
        protected Timer timer = null;

        public PopupEx()
        {
        }

        /// <summary>
        /// Each step is skipped if its view already exists, so a second call reuses the views and
        /// ignores Type for an existing popup. Any exception is logged and leaves whatever was
        /// already built in place.
        /// </summary>
        public void CreatePopupEx(PopupType Type = PopupType.BottomNormalType)
        {
            try
            {
                CreateRootLayout();
                CreateDimView();
                CreatePopup(Type);
                CreateCustomArea();
                rootLayout.UpdateLayout();
                rootLayout.RaiseToTop();
            }
            catch (Exception ex)
            {
                FSLogger.InfoC("[CBHome] error is: %s1", ex.Message);
            }
        }

        private void CreateRootLayout()
        {
            if (rootLayout == null)
            {
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.NullLayout);
                rootLayout.BackgroundColor = Color.Transparent;
                rootLayout.Name = "PopupRoot";
                rootLayout.LayoutParam.Align = Aligns.Default;
                rootLayout.Focusable = true;
            }
        }

        private void CreateDimView()
        {
            if (dimView == null)
            {
                dimView = new Layout(LayoutTypes.NullLayout);
                dimView.LayoutParam.ExpandWidthToUIArea = true;
                dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                // Black at alpha 0.5, so the screen behind the popup shows through at half
                // brightness.
                dimView.BackgroundColor = new Color(0f, 0f, 0f, 0.5f);
                dimView.LayoutParam.Align = Aligns.Default;
                rootLayout.Add(dimView);
                rootLayout.RaiseToTop();
            }
        }

        private void CreatePopup(PopupType Type)
        {
            if (popup == null)
            {
                if (Type == PopupType.BottomNormalType)
                {
                    popup = new PopupBottom("P_PopupBasicBottom_01");
                }
                else
                {
                    popup = new PopupBottom("P_PopupLargeBottom_01");
                }
                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;
                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
                // The null-conditional add leaves the popup unattached if the dim layer does not
                // exist.
                dimView?.Add(popup);
            }
        }

        /// <summary>
        /// Hook for subclasses. It runs after the popup exists and before the root is laid out and
        /// raised, so views added here are included in that layout pass.
        /// </summary>
        protected virtual void CreateCustomArea()
        {

        }

        protected virtual void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
        }

        protected virtual bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Removes the handlers, then releases the views child first: popup, then dim layer, then
        /// root. It then stops the timer. After this, CreatePopupEx builds a new tree from scratch.
        /// </summary>
        protected virtual void Destory()
        {
            if (popup != null)
            {
                popup.ButtonEvent -= PopupButtonEventHandler;
                popup.KeyEvent -= PopupKeyEventHandler;
                ComponentDispose(popup);
                popup = null;
            }
            ComponentDispose(dimView);
            dimView = null;
            ComponentDispose(rootLayout);
            rootLayout = null;
            StopTimer();
        }

        ////////////////Public method
        public static void ComponentDispose(object obj)
        {
            // Detaches a View from its parent, then looks up a public method named Dispose by
            // reflection and invokes it with no arguments. Null input does nothing.
            if (obj != null)
            {
                View newObj = obj as View;
                if (null != newObj && null != newObj.GetParent())
                {
                    newObj.GetParent().Remove(newObj);
                }

                global::System.Reflection.MethodInfo method = obj.GetType().GetMethod("Dispose");
                if (null != method)
                {
                    method.Invoke(obj, null);
                }
            }
        }

        /// <summary>
        /// Any running timer is disposed first, so each call starts a fresh timer with the given
        /// interval. The default of 60000 ms is one minute.
        /// </summary>
        protected void StartTimer(uint millisecond = 60000)
        {
            FSLogger.InfoC("[CBHome] StartTime !!!");
            StopTimer();
            if (timer == null)
            {
                timer = new Timer(millisecond);
                timer.Tick += TimerTick;
            }
            timer.Start();
        }

        protected void StopTimer()
        {
            FSLogger.InfoC("[CBHome] StopTimer !!!");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Destroys the popup on the first tick; returning false tells the NUI timer not to repeat.
        /// </summary>
        protected bool TimerTick(object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome] TimerTick !!!");
            Destory();
            return false;
        }

        public void OnShow()
        {
        }

        /// <summary>
        /// OnShow does nothing; OnHide only forwards to the virtual Hide.
        /// </summary>
        public void OnHide()
        {
            Hide();
        }

        protected virtual void Hide()
        {

        }
    }
}
