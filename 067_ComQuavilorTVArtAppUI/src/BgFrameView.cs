/*
 * A full-screen image layer shows the current shadow's full-size thumbnail as a background frame
 * behind other views. It fades in and out with one 500 ms animation. The root starts transparent,
 * hidden and lowered to the bottom of the default layer. Show and Hide reuse the same animation,
 * tagged with "show" or "hide", and the Finished handler hides the root only after a hide.
 */
using System;
using System.Linq;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using View = Tizen.NUI.BaseComponents.View;
using FLUX = Tizen.TV.FLUX;
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Path = System.IO.Path;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BgFrameView : ViewBase
    {
        #region Field Declarations

        private ImageBox bgFrameView;
        /// <summary>
        /// One animation is reused for both directions. Its AnimationParam holds the showAnimParam
        /// or hideAnimParam tag, which AnimationFinished checks.
        /// </summary>
        private Animation animation;

        #endregion //Field Declarations

        #region Constructors
        /// <summary>
        /// BGFrameView constructor
        /// </summary>
        public BgFrameView(BgFrameViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            ArtLog.E($" Create BG FRAME VIEW");
            CreateBGFrameView();
            CreateAnimation();
            // The view starts hidden as well as at opacity 0, so the first Show fades it in from
            // fully transparent.
            rootLayout.Hide();
            rootLayout.UpdateLayout();
        }
        #endregion

        #region Override Function
        /// <summary>
        /// Returns false, so the root layout registers no touch event.
        /// </summary>
        protected override bool RegisterRootLayoutTouchEvent
        {
            get { return false; }
        }

        protected override void CreateRootLayout(Tizen.NUI.Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.EmptyLayout);
            rootLayout.Name = "BgFrameView";
            rootLayout.BackgroundColor = Color.Transparent;
            window.GetDefaultLayer().Add(rootLayout);

            //Set Layout Param
            rootLayout.LayoutParam.Align = Aligns.Middle;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.Opacity = 0;
            // Lowered to the bottom of the default layer so that the frame sits beneath other
            // views placed there.
            rootLayout.LowerToBottom();
        }

        protected override void DisposeRootLayout()
        {
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Appearing sets the app UI status to BGFrame.
            appUIStatus = AppUIStatus.BGFrame;
            return true;
        }

        public override void Dispose()
        {
            UIUtil.DisposeAndEraseAni(ref animation, AnimationFinished);
            UIUtil.DisposeAndErase(ref bgFrameView);
            base.Dispose();
        }

        public override void Show()
        {
            ArtLog.E($"show BG Frame View ");
            base.Show();
            rootLayout.Show();
            // Clearing drops any half-run fade before the animation is retargeted. The AnimateTo
            // call without times spans the full 500 ms.
            animation.Clear();
            animation.AnimationParam = showAnimParam;
            animation.AnimateTo(rootLayout, "Opacity", 1f);
            animation.Play();
        }

        public override void Hide()
        {
            base.Hide();
            animation.Clear();
            animation.AnimationParam = hideAnimParam;
            animation.AnimateTo(rootLayout, "Opacity", 0f);
            animation.Play();
        }

        /// <summary>
        /// this method is called from UI core to update the background frame image.
        /// </summary>
        public override void Update(object data)
        {
            base.Update(data);
            string newImagePath = data as string;
            // Anything other than a path to an existing file is ignored, and the current image
            // stays.
            if (newImagePath != null && File.Exists(newImagePath))
            {
                bgFrameView.ResourceUrl = newImagePath;    //set the new image path as bg frame image
            }
        }
        #endregion

        #region Internal Function
        private string BackgroundFrameImage
        {
            get
            {
                var bgFramePath =DataAPI.GetCurrentShadow().FullSizeThumbnail; 
                // A missing thumbnail file falls back to an empty string, so the image box gets an
                // empty resource.
                if (!File.Exists(bgFramePath))
                {
                    FSLogger.Error("Frame image does't exist. Set bgFramePath to empty string");
                    bgFramePath = "";
                }
                FSLogger.Info("Frame image path : " + bgFramePath);
                return bgFramePath;
            }
        }
        
        //Animation completed callback
        private void AnimationFinished(object sender, EventArgs e)
        {

            // Only a finished hide hides the root. If Show interrupts a hide, the tag becomes
            // "show" and the layout stays visible.
            if (animation?.AnimationParam == hideAnimParam)
            {
                rootLayout.Hide();
            }
        }


        //bgFrameView (ImageBox)
        private void CreateBGFrameView()
        {
            //Create ImageBox
            bgFrameView = new ImageBox();
            bgFrameView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgFrameView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgFrameView.ResourceUrl = BackgroundFrameImage;
            bgFrameView.LayoutParam.ExpandWidthToUIArea = true;

            rootLayout.Add(bgFrameView);
        }

        private const string showAnimParam = "show";
        private const string hideAnimParam = "hide";

        private void CreateAnimation()
        {
            animation = new Animation(500);
            animation.DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionAiry;
            // StopFinal means that a stopped fade leaves the opacity at its target value.
            animation.EndAction = Animation.EndActions.StopFinal;
            animation.Finished += AnimationFinished;
        }
        #endregion

    }

}
