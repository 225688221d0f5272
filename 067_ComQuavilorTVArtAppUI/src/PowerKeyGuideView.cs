/*
 * Shows a bottom-centred guide strip with a power-key icon and a description string, taken from
 * the view's user data, that any other data type rejects. Layouts are built in the constructor;
 * Show starts a timeout, gives the root layout focus and speaks the description. The view asks to
 * be destroyed when the timeout fires or when Back or Return is pressed.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class PowerKeyGuideView : ViewBase
    {
        /// <summary>
        /// Shorter than the popup timeout; when it fires, OnTimeoutTimerTicked destroys the view.
        /// </summary>
        private const uint Timeout = 10000;

        private Layout layout1_1;
        private Layout layout1_1_1;
        private ImageBox backgroundImage;
        private ImageBox powerKeyImage;
        private TextBox powerKeyDescription;
        /// <summary>
        /// Turns off root touch registration for this view.
        /// </summary>
        protected override bool RegisterRootLayoutTouchEvent => false;

        private string powerKeyDescriptionContent;

        public PowerKeyGuideView(PowerKeyGuideViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            CreateLayout();
            CreateComponent();
            rootLayout.UpdateLayout();
        }

        public override void Dispose()
        {
            // Guards against a second Dispose; children are released before the layouts that hold
            // them.
            if (Disposed)
            {
                return;
            }

            ArtLog.I("Dispose");

            UIUtil.DisposeAndErase(ref powerKeyDescription);
            UIUtil.DisposeAndErase(ref powerKeyImage);
            UIUtil.DisposeAndErase(ref layout1_1_1);
            UIUtil.DisposeAndErase(ref backgroundImage);
            UIUtil.DisposeAndErase(ref layout1_1);
            base.Dispose();
        }

        public override void Hide()
        {
            base.Hide();
        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.LinearLayout)
            {
                Name = "PowerKeyQuide",
                Focusable = false
            };
            rootLayout.LayoutParam.Align = Aligns.BottomCenter;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // Keeps the guide 9 units above the bottom edge.
            rootLayout.LayoutParam.Padding.Bottom = 9;
            // Keys reach RootKeyEvent once Show has made the root layout the current focus view.
            rootLayout.KeyEvent += RootKeyEvent;
        }

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.KeyEvent -= RootKeyEvent;
            }
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            // Only a string is accepted; it becomes the description shown and spoken.
            string viewdata = viewInfo.UserData as string;
            if (viewdata != null)
            {
                powerKeyDescriptionContent = viewdata;
            }
            else
            {
                throw new ArgumentException("Invalid UserData");
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.Unknown;
            return false;
        }

        private void CreateLayout()
        {
            // The strip has a fixed height of 11 units and takes its width from its children, so
            // the background stretches with the text.
            layout1_1 = new Layout(LayoutTypes.AbsoluteLayout) { UnitSizeHeight = 11 };
            layout1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            rootLayout.Add(layout1_1);

            //Background image
            backgroundImage = new ImageBox("C_ImageBox_01") { ResourceUrl = UIUtil.GetArtResourcePath("lifestyle_img_power_keyguide_bg.9.webp") };
            backgroundImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            backgroundImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout1_1.Add(backgroundImage);

            // MiddleLayout is center aligned in background image
            layout1_1_1 = new Layout(LayoutTypes.FlexLayout);
            // The horizontal row sizes to its content: with the text at its 41-unit width the row
            // spans 3 + 10 + 2 + 41 + 3 = 59 units, from padding, icon, gap, text and padding.
            layout1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            layout1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout1_1_1.LayoutParam.ItemGap = 2; // distance between icon and text
            // left and right for background image padding
            layout1_1_1.LayoutParam.Padding.Left = 3;
            layout1_1_1.LayoutParam.Padding.Right = 3;
            layout1_1_1.LayoutParam.Rearrange = RearrangeRules.Horizontal;
            layout1_1_1.LayoutParam.Align = Aligns.Center;
            layout1_1.Add(layout1_1_1);
        }

        private void CreateComponent()
        {
            //Power image
            powerKeyImage = new ImageBox()
            {
                UnitSize = new UnitSize(10, 6)
            };
            string source = UIUtil.GetArtResourcePath("lifestyle_img_power_keyguide_btn.svg");
            ArtLog.E("Select button image : " + source);
            powerKeyImage.ResourceUrl = source;
            // The icon is scaled to fit its 10 by 6 unit box.
            powerKeyImage.ScaleType = ImageBox.ScaleTypes.ScaleToFit;
            layout1_1_1.Add(powerKeyImage);

            // Power description text
            powerKeyDescription = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(41, 6),
                MaximumUnitSize = new UnitSize(101, 6),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_600",
                VerticalAlign = VerticalAlignment.Center, 
                HorizontalAlign = HorizontalAlignment.Begin,
                OverflowOption = 3,
                Text = powerKeyDescriptionContent
            };
            // Text colour comes from a theme colour chip.
            powerKeyDescription.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            layout1_1_1.Add(powerKeyDescription);

        }

        public override void Show()
        {
            base.Show();
            SetTimeout(Timeout);
            
            ArtLog.I($"Show() viewInfo.Type: {viewInfo.Type}");
            // Takes focus so Back and Return reach RootKeyEvent, then reads the description aloud.
            FocusManager.Instance.SetCurrentFocusView(rootLayout);
            string contentDescription = powerKeyDescriptionContent;
            TTSControl.Instance.Play(contentDescription);
        }

        protected override bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            // Closes the guide when the timer fires, then returns the base handler's result.
            RequestDestroyView(false);
            return base.OnTimeoutTimerTicked(source, e);
        }

        private bool RootKeyEvent(object source, View.KeyEventArgs e)
        {
            // Key releases are passed through; only presses of Back or Return close the guide and
            // are consumed.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.I("Pressed Key: " + e.Key.KeyPressedName);

            if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
            {
                RequestDestroyView(false);
                return true;
            }

            return false;
        }
    }
}
