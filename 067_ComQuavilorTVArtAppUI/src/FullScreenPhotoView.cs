/*
 * Shows one image full screen and closes itself when the Back or Exit key is pressed, or when the
 * secondary mouse button is pressed. The image path arrives as a string in the view info's user
 * data. Both the constructor and ThrowIfViewInfoIsInvalid read it into imagePath, but only the
 * constructor goes on to build the image box and focus the root layout. CreateRootLayout attaches
 * the key and touch handlers and DisposeRootLayout detaches them under the same mouse-support
 * check, while Dispose releases the image before handing over to the base disposal.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.ArtApp.DataManagement;


namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FullScreenPhotoView : ViewBase
    {
        ImageBox photo;
        string imagePath;

        public FullScreenPhotoView(FullScreenPhotoViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            // With no user data the view logs and returns before Initialize, so no image box is
            // created.
            if (info.UserData == null)
            {
                ArtLog.Exception(new Exception("Userdata is null"));
                return;
            }
            // Any user data that is not a string gives null here and falls through to the "Invalid
            // param" log, again without building the image.
            string viewInfo = info.UserData as string;
            if (viewInfo != null)
            {
                ArtLog.I("imagepath = " + viewInfo);
                imagePath = viewInfo;
                // Initialize reads imagePath through CreateImageBox, so the field has to be
                // assigned first.
                Initialize(uiWindow);
                return;
            }
            ArtLog.Exception(new Exception("Invalid param"));
        }

        public override void Show()
        {
            base.Show();
            rootLayout.Show();
        }

        public override void Hide()
        {
            base.Hide();
            rootLayout.Hide();
        }

        public override void Dispose()
        {
            if (Disposed == true)
            {
                ArtLog.E("Already disposed");
                return;
            }

            // The field is passed by reference so the helper can reset it; the photo is released
            // before base.Dispose runs.
            UIUtil.DisposeAndErase(ref photo);

            base.Dispose();
        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Absolute);
            rootLayout.Name = "FullScreenPhotoLayout";
            rootLayout.Focusable = true;

            rootLayout.LayoutParam.Align = Aligns.CenterStart;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchToParentSize;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchToParentSize;

            rootLayout.KeyEvent += RootLayoutKeyEventHandler;
            // The touch handler is only attached when mouse input is supported, and
            // DisposeRootLayout repeats this check so the same handlers are removed.
            if (UIUtil.IsMouseSupportable() == true)
            {
                rootLayout.TouchEvent += OnTouchEvent;
            }
        }

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.KeyEvent -= RootLayoutKeyEventHandler;
                if (UIUtil.IsMouseSupportable() == true)
                {
                    rootLayout.TouchEvent -= OnTouchEvent;
                }
            }
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            string imagePath = viewInfo.UserData as string;
            if (imagePath != null)
            {
                ArtLog.I("imagepath = " + imagePath);
                this.imagePath = imagePath;
            }
            else
            {
                throw new ArgumentException("Invalid param(UserData)");
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Returns true with Unshowable, whereas the video finish view returns false.
            appUIStatus = AppUIStatus.Unshowable;
            return true;
        }

        private void Initialize(Window uiWindow)
        {
            CreateImageBox();

            rootLayout.UpdateLayout();
            // Focusing the root layout lets RootLayoutKeyEventHandler receive the Back and Exit
            // keys.
            FocusControl.Instance.SetCurrentFocusView(rootLayout);
        }

        private void CreateImageBox()
        {
            photo = new ImageBox();
            photo.Name = "Photo";
            photo.ResourceUrl = imagePath;
            photo.ScaleType = ImageBox.ScaleTypes.FitXY;

            photo.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG2100";
            photo.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchToParentSize;
            photo.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchToParentSize;
            photo.LayoutParam.ExpandWidthToUIArea = true;

            rootLayout.Add(photo);
        }

        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            ArtLog.E(string.Format("View_TouchEvent : {0} , state : {1}", e.Touch.GetMouseButton(0), e.Touch.GetState(0)));
            // Only a press of the secondary button on the first touch point closes the view; every
            // touch, matched or not, is consumed by returning true.
            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary &&
                e.Touch.GetState(0) == PointStateType.Down)
            {
                this.RequestDestroyView(true);
            }

            return true;
        }

        private bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ArtLog.E(string.Format("Key State : {0}, Name : {1}", e.Key.State, e.Key.KeyPressedName));
            // Key-up and other states return false so they are not consumed.
            if (e.Key.State != Key.StateType.Down)
                return false;
            var keyName = e.Key.KeyPressedName;
            switch (keyName)
            {
                // Back and Exit both destroy the view; any other key returns false and passes on.
                case "XF86Back":
                case "XF86Exit":
                    this.RequestDestroyView(true);
                    return true;
            }

            return false;
        }
    }
}
