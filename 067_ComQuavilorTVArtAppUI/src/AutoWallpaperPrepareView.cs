/*
 * Shows a full-screen transparent overlay with an auto-detect image above a centered guide text,
 * and fades it in and out with a single 500 ms opacity animation. The constructor builds the image
 * and text containers and their children, then the animation, and leaves the root layout hidden
 * until Show. Show and Hide reuse that one Animation and tag it with a parameter string, so
 * AnimationFinished knows whether to hide the root once the fade ends. A back key press, a
 * secondary mouse button press or a "display_rotated" update all lead to Cancel, which reports the
 * cancel to the IoT server and then either launches content or requests an exit.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AutoWallpaperPrepareView : ViewBase
    {
        private Layout imageLayout;
        private Layout guideTextLayout;
        private ImageBox autoSetupView;
        private TextBox guideText;
        private Animation animation;

        /// <summary>
        /// These values go into AnimationParam; AnimationFinished compares against hideAnimParam to
        /// decide whether the root should be hidden after the fade.
        /// </summary>
        private const string showAnimParam = "show";
        private const string hideAnimParam = "hide";

        private readonly string autoSetupImage = UIUtil.GetResourcePath("ambient/lifestyle_bl_auto_detect.webp");

        public AutoWallpaperPrepareView(AutoWallpaperPrepareViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            ArtLog.E(" Create Auto Wallpaper Prepare View ");

            // The two Create*Layout calls add to rootLayout, so it must already be set here, and
            // both containers must exist before CreateAutoSetupView and CreateGuideText add into
            // them.
            CreateImageLayout();
            CreateGuideTextLayout();
            CreateAutoSetupView();
            CreateGuideText();
            CreateAnimation();

            rootLayout.Hide();
            rootLayout.UpdateLayout();
        }

        public override void Dispose()
        {
            // The animation is released together with its Finished handler before the child views,
            // and base.Dispose runs last.
            UIUtil.DisposeAndEraseAni(ref animation, AnimationFinished);
            UIUtil.DisposeAndErase(ref guideText);
            UIUtil.DisposeAndErase(ref autoSetupView);
            UIUtil.DisposeAndErase(ref imageLayout);
            UIUtil.DisposeAndErase(ref guideTextLayout);

            base.Dispose();
        }

        public override void Show()
        {
            ArtLog.E("show Auto Wallpaper Prepare View");
            base.Show();
            rootLayout.Show();

            // Clear drops any fade still queued, and the parameter is set before Play so that
            // AnimationFinished sees "show" and leaves the root visible.
            animation.Clear();
            animation.AnimationParam = showAnimParam;
            animation.AnimateTo(rootLayout, "Opacity", 1.0f);
            animation.Play();

            // Focus goes to the root so that RootLayoutKeyEventHandler receives the back key.
            FocusControl.Instance.SetCurrentFocusView(rootLayout);
        }

        public override void Hide()
        {
            base.Hide();

            // The root stays shown during the fade to 0 opacity and is hidden only in
            // AnimationFinished.
            animation.Clear();
            animation.AnimationParam = hideAnimParam;
            animation.AnimateTo(rootLayout, "Opacity", 0.0f);
            animation.Play();
        }

        public override void Update(object data)
        {
            base.Update(data);

            if (data is string event_name)
            {
                // Rotating the display cancels the view the same way a back press does.
                if (event_name == "display_rotated")
                {
                    Cancel();
                }
            }
        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Round)
            {
                Name = "AutoWallpaperPrepareView",
                BackgroundColor = Color.Transparent,
                Focusable = true,
            };
            window.GetDefaultLayer().Add(rootLayout);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            // Starting at 0 opacity lets the first Show fade in from invisible.
            rootLayout.Opacity = 0.0f;
            rootLayout.KeyEvent += RootLayoutKeyEventHandler;
            rootLayout.LowerToBottom();

            // Touch is subscribed only when a mouse is supported, and DisposeRootLayout checks the
            // same condition before unsubscribing.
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

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Returning false reports that no status should be set when the view appears; Ambient
            // is assigned only because an out parameter needs a value.
            appUIStatus = AppUIStatus.Ambient;
            return false;
        }

        private void Cancel()
        {
            // Reports to the IoT server that the auto wall pattern flow ended by cancel.
            JObject iot_json_data = new JObject();
            iot_json_data.Add("event", "bl_auto_wall_pattern");
            iot_json_data.Add("key", "end_cancel");
            iot_json_data.Add("stat", "ok");

            DataAPI.SendIoTServerMessage(iot_json_data.ToString());

            AppUIStatus appUIStatus = DataAPI.GetUIStatus();
            // In InstantInfo or Content status this view asks to be destroyed and ContentControl
            // is told to launch content; in any other status MainControl receives an exit event
            // with the user-exit reason.
            if (appUIStatus is AppUIStatus.InstantInfo or AppUIStatus.Content)
            {
                RequestDestroyView(true);
                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent), typeof(ContentControl));
            }
            else
            {
                UIEventManager.Instance.SendEvent(new ExitEventArgs(Tizen.TV.System.Screen.ScreenManagerAmbientappTerminateReason.SCREEN_MANAGER_AMBIENTAPP_TERMINATE_REASON_USER_EXIT, ExitType.DefaultFocus), typeof(MainControl), true);
            }
        }

        private void AnimationFinished(object sender, EventArgs e)
        {
            // The null-conditional check makes a late Finished event do nothing once the animation
            // is erased, and only a finished hide fade hides the root.
            if (animation?.AnimationParam == hideAnimParam)
            {
                rootLayout.Hide();
            }
        }

        private void CreateImageLayout()
        {
            imageLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "ImageLayout",
                BackgroundColor = Color.Transparent
            };
            imageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            imageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            imageLayout.LayoutParam.Align = Aligns.CenterVertical;
            imageLayout.LayoutParam.ExpandWidthToUIArea = true;
            rootLayout.Add(imageLayout);
        }

        private void CreateGuideTextLayout()
        {
            guideTextLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "GuideTextLayout",
                BackgroundColor = Color.Transparent
            };
            guideTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            guideTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            guideTextLayout.LayoutParam.Align = Aligns.CenterVertical;
            rootLayout.Add(guideTextLayout);
        }

        private void CreateAutoSetupView()
        {
            autoSetupView = new ImageBox(autoSetupImage);
            autoSetupView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            autoSetupView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            autoSetupView.LayoutParam.ExpandWidthToUIArea = true;
            imageLayout.Add(autoSetupView);
        }

        private void CreateAnimation()
        {
            // The duration is 500 ms, and StopFinal leaves opacity at the target value (1.0 or
            // 0.0) when the animation stops.
            animation = new Animation(500)
            {
                DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionAiry,
                EndAction = Animation.EndActions.StopFinal
            };
            animation.Finished += AnimationFinished;
        }

        private void CreateGuideText()
        {
            guideText = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(195, 21),
                MaximumUnitSize = new UnitSize(195, 21),
                MinimumUnitSize = new UnitSize(114, 21),
                Text = TextResourceHelper.GetText(TextTypes.BluelineCreateOwnBackground),
                PointSize = Constant.T36,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_400",

                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            guideTextLayout.Add(guideText);
        }

        bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            ArtLog.E($"View_TouchEvent : {e.Touch.GetMouseButton(0)} , state : {e.Touch.GetState(0)}");
            // Only a secondary button in the Down state cancels; the handler returns true for
            // every touch, so all touches are consumed here.
            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary && e.Touch.GetState(0) == PointStateType.Down)
            {
                Cancel();
            }
            return true;
        }

        private bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ArtLog.E($"Key State : {e.Key.State}, Name : {e.Key.KeyPressedName}");
            // Non-Down key states are ignored so that one back press cancels only once, and every
            // key except XF86Back is left unhandled.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            if (e.Key.KeyPressedName == "XF86Back")
            {
                Cancel();
                return true;
            }
            return false;
        }
    }
}
