/*
 * Keeps two lazily created root layouts on the window's default layer: the main one, which handles
 * key and rotation events, and a transparent popup root raised above it. The main layout's unit
 * size is copied into MCOSDDefines as the screen width and height. A rotation updates those
 * dimensions again and broadcasts the new angle through EventMediator. Key-down events go to
 * MCQuickKeyController. Both getters create their layout on the first call, so later calls return
 * the same instance.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public static class MCLayoutControl
    {
        /// <summary>
        /// Stays null until the first CreateRootLayout call, and after that is never replaced.
        /// </summary>
        static RootLayout mainLayout = null;
        public static RootLayout GetRootParent()
        {
            if (null == mainLayout)
            {
                CreateRootLayout();
            }
            return mainLayout;
        }

        private static RootLayout popupRootLayout;
        public static Layout GetPopupParent() {
            if (null == popupRootLayout) {
                CreatePopupRootLaylout();
            }
            return popupRootLayout;
        }

        public static void CreateRootLayout()
        {
            MCLogger.E("begin create root layout");
            if (mainLayout != null)
            {
                return;
            }

            mainLayout = new RootLayout(Window.Instance.GetDefaultLayer(),LayoutTypes.AverageMargin, true) {Name = "rootLayout"};
            // Screen width and height come from the new layout's unit size, so MCOSDDefines
            // matches it before any rotation event arrives.
            MCOSDDefines.Multi_SCREEN_W = mainLayout.UnitSize.Width;
            MCOSDDefines.Multi_SCREEN_H = mainLayout.UnitSize.Height;
            mainLayout.AngleChangeEventHandler += RootLayoutAngleChange;
            mainLayout.KeyEvent += OnRootKeyEventHandler;
            MCLogger.E("end");
        }

        static void RootLayoutAngleChange(object sender, RootLayout.AngleChangeEventArgs data)
        {
            MCLogger.E($" data.Angle = [{data.Angle}]");
            MCLogger.E($" data.RotatedUnitSize.Width = [{data.RotatedUnitSize.Width}]");
            MCLogger.E($" data.RotatedUnitSize.Height = [{data.RotatedUnitSize.Height}]");
            
            // The rotated size replaces the stored dimensions before the event fires, so
            // RotationChanged listeners already see the new size.
            MCOSDDefines.Multi_SCREEN_W = data.RotatedUnitSize.Width;
            MCOSDDefines.Multi_SCREEN_H = data.RotatedUnitSize.Height;
            EventMediator.Trigger("RotationChanged" , data.Angle);
        }

        public static bool OnRootKeyEventHandler(object source, View.KeyEventArgs e)
        {
            MCLogger.E($"KeyPressedName : [{ e.Key.KeyPressedName}] ,KeyState : [{e.Key.State}], KeyTime : [{ e.Key.Time}]");
            // Only key-down is forwarded; up and other states return false, which leaves the event
            // unconsumed.
            if (e.Key.State == Key.StateType.Down)
            {
                var ret = MCQuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                return ret;
            }
            return false;
        }
        //=======================================================================================================
        //          PopupRootLayout
        //=======================================================================================================
        public static void CreatePopupRootLaylout(Layout parentLayout = null) {
            // The guard makes repeated calls return without building a second popup root.
            if (popupRootLayout == null) {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(),LayoutTypes.AverageMargin);
                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name = "popupRoot";
                // It is raised within the layer when it is created, so it sits above layouts that
                // already exist there.
                popupRootLayout.RaiseToTop();
                popupRootLayout.Focusable = true;
            }
        }
    }
}
