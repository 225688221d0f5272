/*
 * Shows a timed overlay at the bottom of the window, with a remote-control key image beside a text
 * description that is read aloud when shown. The text comes from the view info's string user data,
 * captured during validation. The constructor builds nested layouts, then adds the image and text
 * components to them. Showing starts the timeout, takes focus so the root key handler gets input,
 * and starts speech. The timeout, Back or Return each request destruction; the key image depends
 * on a device configuration value, the platform version and the locale.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.NUI.Binding;
using Tizen.TV.Application;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using static Tizen.TV.UIFW.UIConfig.ResourceUtility;

using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class QuickInfoGuideView : ViewBase
    {
        /// <summary>
        /// Hides the base Timeout member with this view's own value, which Show passes to
        /// SetTimeout.
        /// </summary>
        private new const uint Timeout = 10000;

        /// <summary>
        /// Names follow nesting depth: layout1_1 is the outer box, layout1_1_1 the row inside it,
        /// and layout1_1_1_1 and layout1_1_1_2 the two cells of that row.
        /// </summary>
        private Layout layout1_1;
        private Layout layout1_1_1;
        private Layout layout1_1_1_1;
        private Layout layout1_1_1_2;

        private ImageBox backgroundImage;
        private ImageBox selectButtonImage;
        private TextBox selectButtonDescription;

        /// <summary>
        /// Set from UserData during view-info validation and read by CreateComponent and Show, so
        /// it must be assigned before either runs.
        /// </summary>
        private string selectButtonDescriptionContent;

        protected override bool RegisterRootLayoutTouchEvent => false;

        public QuickInfoGuideView(QuickInfoGuideViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            // The order matters: CreateComponent adds its components into the cell layouts that
            // CreateLayout creates.
            this.CreateLayout();
            this.CreateComponent();
            this.rootLayout.UpdateLayout();
        }

        public override void Dispose()
        {
            // Makes a repeated Dispose call do nothing.
            if (this.Disposed)
            {
                return;
            }
            ArtLog.I("Dispose");

            // Components are released before the layouts that hold them, innermost first, and the
            // base class is disposed last.
            UIUtil.DisposeAndErase(ref this.selectButtonDescription);
            UIUtil.DisposeAndErase(ref this.selectButtonImage);
            UIUtil.DisposeAndErase(ref this.layout1_1_1_2);
            UIUtil.DisposeAndErase(ref this.layout1_1_1_1);
            UIUtil.DisposeAndErase(ref this.layout1_1_1);
            UIUtil.DisposeAndErase(ref this.backgroundImage);
            UIUtil.DisposeAndErase(ref this.layout1_1);

            base.Dispose();
        }

        public override void Hide()
        {
            base.Hide();
        }

        protected override void CreateRootLayout(Window window)
        {
            // The root is a relative layout on the window's default layer; it fills the parent and
            // is aligned to the bottom with a bottom padding of 4.
            this.rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.RelativeLayout);
            this.rootLayout.Name = "QuickInfoQuide";
            this.rootLayout.Focusable = false;

            this.rootLayout.LayoutParam.Align = Aligns.Bottom;
            this.rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.rootLayout.LayoutParam.Padding.Bottom = 4;

            // DisposeRootLayout removes this handler before it disposes the root.
            this.rootLayout.KeyEvent += this.RootKeyEvent;
        }

        protected override void DisposeRootLayout()
        {
            if (this.rootLayout != null)
            {
                this.rootLayout.KeyEvent -= this.RootKeyEvent;
            }
            UIUtil.DisposeAndErase(ref this.rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);
            // Any user data that is not a string, including null, is rejected with an
            // ArgumentException.
            string userData = viewInfo.UserData as string;
            if (userData != null)
            {
                this.selectButtonDescriptionContent = userData;
            }
            else
            {
                throw new ArgumentException("Invalid UserData");
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Reports that no app UI status is to be set when this view appears.
            appUIStatus = AppUIStatus.NONE;
            return false;
        }

        private void CreateLayout()
        {
            this.layout1_1 = new Layout(LayoutTypes.VerticalBox);
            // The outer box is 86 by 21 units; the row's two cells are 18 and 68 wide, which add
            // up to 86, so they fill it exactly.
            this.layout1_1.UnitSize = new UnitSize(86, 21);
            this.rootLayout.Add(this.layout1_1);

            {
                //Background
                this.backgroundImage = new ImageBox("C_ImageBox_01") { ResourceUrl = UIUtil.GetResourcePath("lifestyle_keyguide_bg.svg") };
                this.backgroundImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                this.backgroundImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                this.backgroundImage.ScaleType = ImageBox.ScaleTypes.Fit;

                this.layout1_1.Add(this.backgroundImage);
            }

            this.layout1_1_1 = new Layout(LayoutTypes.HorizontalBox);
            this.layout1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.layout1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.layout1_1_1.LayoutParam.ItemGap = 0;
            this.layout1_1_1.LayoutParam.Rearrange = RearrangeRules.LeftToRight;
            this.layout1_1.Add(this.layout1_1_1);

            {
                //Select Button Layout
                this.layout1_1_1_1 = new Layout(LayoutTypes.HorizontalBox);
                this.layout1_1_1_1.UnitSize = new UnitSize(18, 21);
                this.layout1_1_1_1.LayoutParam.Align = Aligns.HorizontalCenter;

                //Select Desription Layout
                this.layout1_1_1_2 = new Layout(LayoutTypes.HorizontalBox);
                this.layout1_1_1_2.UnitSize = new UnitSize(68, 21);
                // A left padding of 2 separates the text cell from the button cell; the 64-wide
                // text box sits inside this 68-wide cell.
                this.layout1_1_1_2.LayoutParam.Padding.Left = 2;
                this.layout1_1_1_2.LayoutParam.Align = Aligns.VerticalCenter;

                this.layout1_1_1.Add(this.layout1_1_1_1);
                this.layout1_1_1.Add(this.layout1_1_1_2);
            }
        }

        private void CreateComponent()
        {
            // The image is 15 units wide inside the 18-unit button cell and takes the full 21-unit
            // height.
            this.selectButtonImage = new ImageBox() { UnitSize = new UnitSize(15, 21) };
            var resource = this.GetRemoteResourceUrl();
            ArtLog.E("Select button image : " + resource);
            this.selectButtonImage.ResourceUrl = resource;
            this.selectButtonImage.ScaleType = ImageBox.ScaleTypes.Fit;
            this.layout1_1_1_1.Add(this.selectButtonImage);

            this.selectButtonDescription = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(64, 15),
                PointSize = Constant.T24,
                TextWeight = StyleName.Weight.QuavilorOneUI_400,
                VerticalAlign = VerticalAlignment.Center, //VerticalAlignment.Center
                HorizontalAlign = HorizontalAlignment.Begin, //HorizontalAlignment.Begin
                Text = this.selectButtonDescriptionContent
            };
            this.selectButtonDescription.ThemeColor[TextBox.Property.TextColor].ColorPreset = "CP_Info1100";
            this.layout1_1_1_2.Add(this.selectButtonDescription);
        }

        public override void Show()
        {
            base.Show();
            // The timer starts on each Show; OnTimeoutTimerTicked then requests destruction.
            this.SetTimeout(Timeout);
            ArtLog.I($"Show() viewInfo.Type: {this.viewInfo.Type}");
            // Putting focus on the root layout lets RootKeyEvent receive key presses.
            FocusManager.Instance.SetCurrentFocusView(this.rootLayout);

            var text = this.selectButtonDescriptionContent;
            // Speaks the same text that the description box shows.
            TTSControl.Instance.Play(text);
        }

        protected override bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            // Destruction is requested before the base handler runs, and the base handler's return
            // value is passed through.
            RequestDestroyView();
            return base.OnTimeoutTimerTicked(source, e);
        }

        private bool RootKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled; other key states return false, unhandled.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            ArtLog.I($"Pressed Key: {e.Key.KeyPressedName}");
            // Back and Return close the view and consume the key; every other key returns false.
            if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
            {
                this.RequestDestroyView();
                return true;
            }

            return false;
        }

        private string GetRemoteResourceUrl()
        {
            int value = 0;
            // This value drives both the platform-specific check and the switch below.
            SystemInfoUtil.GetCustomInt("com.quavilor/featureconf/sc_type", out value);
            ArtLog.I($"remote control type: {value}");
            // On platform 7 or later with lsAndroidOnTizenSupport, values 10 and 14 give the
            // _black_cn image and 13 and 15 the _white_cn image, so 10 and 13 never reach their
            // switch cases there.
            if (SystemInfoUtil.IsPlatformVersionEqualOrGreater(7f) && SystemInfoUtil.lsAndroidOnTizenSupport)
            {
                if (value == 10 || value == 14)
                {
                        return UIUtil.GetArtResourcePath("lifestyle_img_keyguide_23_black_cn.webp");
                }
                if (value == 13 || value == 15)
                {
                        return UIUtil.GetArtResourcePath("lifestyle_img_keyguide_23_white_cn.webp");
                }
            }
            // Otherwise, value 13 on an earlier platform gives the common w_middle_enter resource,
            // while 14 or 15 fall to the default.
            switch (value)
            {
                case 8:
                    // For values 8 and 1, and for the default, "_CN" is added before ".svg" only
                    // when the current locale set equals the zh_CN enum; for example, value 8 with
                    // zh_CN gives lifestyle_img_keyguide_bu8000_CN.svg.
                    return UIUtil.GetResourcePath($"lifestyle_img_keyguide_bu8000{(SystemInfoUtil.GetLocalSet() == SystemInfoUtil.GetCurrentLocaletEnum("zh_CN") ? "_CN.svg" : ".svg")}");
                case 1:
                    return UIUtil.GetResourcePath($"lifestyle_img_keyguide_tm2280{(SystemInfoUtil.GetLocalSet() == SystemInfoUtil.GetCurrentLocaletEnum("zh_CN") ? "_CN.svg" : ".svg")}");
                case 6:
                    return UIUtil.GetResourcePath("lifestyle_img_keyguide_tm2281_sero.svg");
                case 9:
                    return UIUtil.GetResourcePath("lifestyle_img_keyguide_tm2261.svg");
                case 10:
                    return UIUtil.GetCommonResourcePath("remote_keyguide/b_middle_enter", ResourceSizes.Micro);
                case 13:
                    return UIUtil.GetCommonResourcePath("remote_keyguide/w_middle_enter", ResourceSizes.Micro);
                default:
                    return UIUtil.GetResourcePath($"lifestyle_img_keyguide{(SystemInfoUtil.GetLocalSet() == SystemInfoUtil.GetCurrentLocaletEnum("zh_CN") ? "_CN.svg" : ".svg")}");
            }
        }
    }
}
