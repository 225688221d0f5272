/*
 * Shows a full-screen marker image on a black, focusable root layer, picking one of three images
 * by the view type, and dismisses it on the Back key, a secondary mouse button press or a
 * display_rotated update. Every dismissal path ends in Cancel, which reports the event and then
 * either asks the app to exit or destroys this view and hands over to content playback, depending
 * on the current UI status. The constructor body adds to rootLayout and indexes the image map
 * without a check, so it depends on CreateRootLayout and ThrowIfViewInfoIsInvalid having already
 * run through the base class.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Screen;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BLMarkerView : ViewBase
    {
        Layout layout;

        ImageBox blMarkerView;

        /// <summary>
        /// A field initializer, so it is filled before the base constructor runs; its keys are the
        /// only view types ThrowIfViewInfoIsInvalid accepts.
        /// </summary>
        readonly Dictionary<ViewTypes, string> viewTypeToResourceNameMap = new Dictionary<ViewTypes, string>()
        {
            { ViewTypes.BLMarkerLeft, "ambient/lifestyle_bl_marker_tv_left.webp"},
            { ViewTypes.BLMarkerRight, "ambient/lifestyle_bl_marker_tv_right.webp"},
            { ViewTypes.BLMarkerUp, "ambient/lifestyle_bl_marker_tv_up.webp"},
        };

        public BLMarkerView(BLMarkerViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            // Inner frame layout stretched to the root with no gap between items; the marker image
            // goes inside it.
            layout = new Layout(LayoutTypes.FrameLayout);
            layout.LayoutParam.ExpandWidthToUIArea = true;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.ItemGap = 0;
            this.rootLayout.Add(layout);

            // Indexed directly: a type missing from the map would throw KeyNotFoundException here,
            // while ThrowIfViewInfoIsInvalid rejects such types with an ArgumentException naming
            // the type.
            string imageUrl = UIUtil.GetResourcePath(viewTypeToResourceNameMap[info.Type]);

            blMarkerView = new ImageBox(imageUrl);
            blMarkerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            blMarkerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout.Add(blMarkerView);

            // Lays out the inner layout and image, which were added after the root was built.
            rootLayout.UpdateLayout();
        }

        public override void Dispose()
        {
            // The image is released before the layout that holds it, and both before base.Dispose
            // handles the root.
            UIUtil.DisposeAndErase(ref blMarkerView);
            UIUtil.DisposeAndErase(ref layout);
            base.Dispose();
        }

        public override void Show()
        {
            base.Show();
            ArtLog.E("show image : " + blMarkerView.ResourceUrl);
            rootLayout.Show();

            // Focus goes to the root so its KeyEvent handler receives the Back key.
            FocusControl.Instance.SetCurrentFocusView(rootLayout);
        }

        public override void Hide()
        {
            base.Hide();
            rootLayout.Hide();
        }

        public override void Update(object data)
        {
            base.Update(data);
            string strData = data as string;
            // A rotation notice closes the marker the same way as Back does.
            if (strData != null && "display_rotated".Equals(strData) == true)
            {
                Cancel();
            }
        }

        protected override void CreateRootLayout(Window window)
        {
            // The black background covers whatever lies on the layer behind the marker; Focusable
            // is needed for the root to take focus in Show.
            rootLayout = new RootLayout(window.GetDefaultLayer(),LayoutTypes.FrameLayout)
            {
                Name = "BlMarkerRootLayout",
                BackgroundColor = Tizen.NUI.Color.Black,
                Focusable = true
            };

            ArtLog.E(String.Format("window size : {0}, {1} ", window.WindowSize.Width, window.WindowSize.Height));

            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.ItemGap = 0;

            rootLayout.KeyEvent += RootLayoutKeyEventHandler;

            // Touch is hooked only when mouse input is supported; DisposeRootLayout repeats the
            // same check when unhooking.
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

            string resourcePath;
            if (viewTypeToResourceNameMap.TryGetValue(viewInfo.Type, out resourcePath) == false)
            {
                throw new ArgumentException(String.Format("Invalid ViewTypes : {0}", viewInfo.Type));
            }
        }

        /// <summary>
        /// Returns false with INVALID, so this view supplies no UI status to set when it appears.
        /// </summary>
        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.INVALID;
            return false;
        }

        bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            ArtLog.E(String.Format("View_TouchEvent : {0} , state : {1}", e.Touch.GetMouseButton(0), e.Touch.GetState(0)));
            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary &&
                e.Touch.GetState(0) == PointStateType.Down)
            {
                Cancel();
            }
            // Every touch is consumed whatever its button or state, so none is passed on.
            return true;
        }

        bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ArtLog.E(String.Format("Key State : {0}, Name : {1}", e.Key.State, e.Key.KeyPressedName));

            // Only key presses act; releases and other states return false and stay unhandled.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            if ("XF86Back".Equals(e.Key.KeyPressedName))
            {
                Cancel();
                return true;
            }

            // Keys other than Back are left unhandled.
            return false;
        }

        /// <summary>
        /// Common exit for Back, secondary click and rotation: first reports a bl_marker end_cancel
        /// event to the IoT server, then chooses where to go.
        /// </summary>
        void Cancel()
        {
            JObject log = new JObject();
            log.Add("event", "bl_marker");
            log.Add("key", "end_cancel");
            log.Add("stat", "ok");
            DataAPI.SendIoTServerMessage(log.ToString());

            AppUIStatus uiStatus = DataAPI.GetUIStatus();
            // Outside GALLERY and FRONT the app is asked to exit with UsageActive and default
            // focus; in those two states only this view is destroyed and ContentControl is told to
            // launch content.
            if (uiStatus != AppUIStatus.GALLERY && uiStatus != AppUIStatus.FRONT)
            {
                UIEventManager.Instance.SendEvent(new ExitEventArgs(ScreenManagerAmbientappTerminateReason.UsageActive, UI.ExitType.DefaultFocus), typeof(MainControl),
                    true);
            }
            else
            {
                RequestDestroyView(true);
                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent), typeof(ContentControl), false);
            }
        }
    }
}
