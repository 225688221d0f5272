/*
 * Shows a full-window text label that toggles an on/off mode stored under the vconf key
 * db/art-app/color_sensor, then closes itself two seconds later. The constructor reads the key.
 * Initialize builds the label and timer and flips the mode once, and each Color or More key press
 * flips it again. SetDemoMode shows the matching label, starts the timer and writes the key back
 * only when SetLimitBrightMode accepts the value. The Back key, a secondary-button press or the
 * timer tick ends the view through RequestDestroyView.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DemoScreenView : ViewBase
    {
        private TextBox demoText;
        private Timer timeoutTimer;
        private bool demoMode;
        
        public DemoScreenView(DemoScreenViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            int colorSensorValue;
            DataManagement.VconfKeyUtil.GetVconfInt("db/art-app/color_sensor", out colorSensorValue);
            ArtLog.I($"colorSensorValue = {colorSensorValue}");
            // A stored value of 1 means on and any other value means off; Initialize then flips
            // this before anything is shown.
            demoMode = colorSensorValue == 1;
            Initialize(info, uiWindow);
        }

        public override void Show()
        {
            base.Show();

            // Focusing the root layout, which is created Focusable, lets RootLayoutKeyEventHandler
            // receive the remote's key presses.
            FocusControl.Instance.SetCurrentFocusView(rootLayout);
        }

        public override void Dispose()
        {
            // A second Dispose call only logs and returns, so the label and timer are not released
            // twice.
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }

            if (demoText != null)
            {
                UIUtil.DisposeAndErase(ref demoText);
            }
            if (timeoutTimer != null)
            {
                UIUtil.DisposeAndEraseTimer(ref timeoutTimer);
            }

            base.Dispose();
        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer())
            {
                Name = "ArtDemoScreenView",
                Focusable = true,
            };
            rootLayout.LayoutParam.Align = Aligns.TopLeft;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.KeyEvent += RootLayoutKeyEventHandler;

            // Touch is hooked up only when mouse input is supported, and DisposeRootLayout repeats
            // the same check to unhook it.
            if (UIUtil.IsMouseSupportable())
            {
                rootLayout.TouchEvent += OnTouchEvent;
            }
        }

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.KeyEvent -= RootLayoutKeyEventHandler;
                if (UIUtil.IsMouseSupportable())
                {
                    rootLayout.TouchEvent -= OnTouchEvent;
                }
            }

            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out DataManagement.AppUIStatus appUIStatus)
        {
            appUIStatus = DataManagement.AppUIStatus.Art;
            // The out value is set only to meet the out-parameter contract; returning false
            // reports that no status is to be set.
            return false;
        }

        private void Initialize(ViewInfo info, Window uiWindow)
        {
            CreateDemoText();
            rootLayout.UpdateLayout();

            // Opening the view flips the stored mode rather than reapplying it, so each visit
            // toggles it. The field is updated to the mode now shown.
            demoMode = !demoMode;
            SetDemoMode(demoMode);
        }

        private void CreateDemoText()
        {
            demoText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(GUIDefines.WINDOW_WIDTH, GUIDefines.WINDOW_HEIGHT),
                PointSize = 70,
                TextWeight = "QuavilorOneUI_600",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            demoText.ThemeColor["TextColor"].ColorChip = "CC_Point6100";
            rootLayout.Add(demoText);
            
            // The timer is started in SetDemoMode, and its tick closes the view 2000 ms later.
            timeoutTimer = new Timer(2000);
            timeoutTimer.Tick += OnTimeout;
        }

        public void ProcessNumKeyPress()
        {
            ArtLog.E($"ProcessNumKeyPress current mode : {demoMode}");
            demoMode = !demoMode;
            SetDemoMode(demoMode);
        }

        private void SetDemoMode(bool value)
        {
            ArtLog.E($"set demo mode : {value}");
            // true shows DEMO_1 and false shows DEMO_2; every call shows the label again and
            // starts the close timer.
            demoText.Text = value ? "DEMO_1" : "DEMO_2";
            demoText.Show();
            timeoutTimer.Start();

            int demoIv = value ? 1 : 0;
            
            // The key is written only when SetLimitBrightMode returns true, so a refused change
            // leaves the stored value as it was while the label still shows the new mode.
            if (DataManagement.DataAPI.SetLimitBrightMode(demoIv))
            {
                DataManagement.VconfKeyUtil.SetVconfInt("db/art-app/color_sensor", demoIv);
            }
        }

        private bool OnTimeout(object source, Timer.TickEventArgs e)
        {
            ArtLog.E("DemoScreenView Timeout");
            RequestDestroyView(false);
            // Returning false stops the timer from ticking again, so the close request is sent
            // once.
            return false;
        }

        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            ArtLog.E($"View_TouchEvent : {e.Touch.GetMouseButton(0)} , state : {e.Touch.GetState(0)}");

            // Only a secondary-button press-down closes the view, passing true; every touch is
            // reported as handled.
            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary && e.Touch.GetState(0) == PointStateType.Down)
            {
                RequestDestroyView(true);
            }

            return true;
        }

        private bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs args)
        {
            // Key releases are ignored and left unhandled, so each press acts only once.
            if (args.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.E(args.Key.KeyPressedName == null ? "" : args.Key.KeyPressedName);

            // Either the Color or the More key toggles the mode through ProcessNumKeyPress.
            if (args.Key.KeyPressedName == "XF86Color" || args.Key.KeyPressedName == "XF86More")
            {
                ProcessNumKeyPress();
                return true;
            }

            if (args.Key.KeyPressedName == "XF86Back")
            {
                RequestDestroyView(false);
                return true;
            }

            return false;
        }
    }
}
