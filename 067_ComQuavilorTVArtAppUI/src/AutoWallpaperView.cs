/*
 * Plays a one-time transition over the current wallpaper and then hands off to content launch and
 * destroys itself. The constructor builds a fixed layout tree, puts the wallpaper's full-size
 * thumbnail in its innermost cell and covers that image with a grid of 5×5 tiles. Each cell holds
 * a black tile and a mask tile, tracked in two parallel lists. Show runs the mask animation, which
 * sweeps the tiles away row by row. When it finishes, a LaunchContent event goes to ContentControl
 * while a second animation fades the wallpaper and root layout out. When that ends, the view
 * requests its own destruction.
 */
using System;
using System.Collections.Generic;
using View = Tizen.NUI.BaseComponents.View;
using FLUX = Tizen.TV.FLUX;
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Path = System.IO.Path;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// AutoWallpaperView Class
    /// </summary>
    class AutoWallpaperView : ViewBase
    {
        #region Field Declarations

        //AutoWallpaperView
        private Layout layout_1_1;
        /// <summary>
        /// layout_1_1_1 is a vertical layout holding layout_1_1_1_1, which hosts the wallpaper
        /// image, and layout_1_1_1_2; layout_1_1_2 is its sibling under layout_1_1.
        /// </summary>
        private Layout layout_1_1_1;
        private Layout layout_1_1_2;
        private Layout layout_1_1_1_1;
        private Layout layout_1_1_1_2;

        //animation
        private FluxAnimation maskAnimation;
        private FluxAnimation endAnimation;

        //previous wallpaper image and mask
        private ImageBox bgView;
        /// <summary>
        /// The two lists run in parallel and row-major: entry row * numOfMaskPerLine + col of each
        /// list is the mask tile and the black tile sharing one 5×5 cell of bgView.
        /// </summary>
        private List<ImageBox> maskViewList;
        private List<ImageBox> blackViewList;
        /// <summary>
        /// numOfLine is one less than the row count, because rows run from 0 through numOfLine
        /// inclusive. Both counts are set in CreateMaskImage, and StartMaskAnimation indexes the
        /// lists with them.
        /// </summary>
        private int numOfLine;
        private int numOfMaskPerLine;

        #endregion //Field Declarations

        #region Constructors
        /// <summary>
        /// AutoWallpaperView constructor
        /// </summary>
        public AutoWallpaperView(AutoWallpaperViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            ArtLog.E(" Create Auto Wallpaper VIEW");
            // The order matters because each creator adds its layout to a parent made earlier:
            // layout_1_1 comes before its two children, and layout_1_1_1 before its two.
            CreateLayout_1_1();
            CreateLayout_1_1_1();
            CreateLayout_1_1_2();
            CreateLayout_1_1_1_1();
            CreateLayout_1_1_1_2();

            //Create wallpaper and mask image
            CreateBgImage();
            // CreateMaskImage derives the tile grid from bgView's unit width and height, so the
            // layout is updated first to give bgView its resolved size.
            rootLayout.UpdateLayout();
            CreateMaskImage();
        }
        #endregion //Constructors

        #region Override Function
        public override void Dispose()
        {
            // The animations are released before the tiles and bgView that they animate.
            UIUtil.DisposeAndEraseAni(ref maskAnimation, OnMaskAnimationFinished);
            UIUtil.DisposeAndEraseAni(ref endAnimation, OnEndAnimationFinished);

            //dispose imageView
            if (blackViewList != null)
            {
                for (int i = 0; i < blackViewList.Count; i++)
                {
                    var view = blackViewList[i];
                    UIUtil.DisposeAndErase(ref view);
                }
                blackViewList.Clear();
                blackViewList = null;
            }

            if (maskViewList != null)
            {
                for (int i = 0; i < maskViewList.Count; i++)
                {
                    var view = maskViewList[i];
                    UIUtil.DisposeAndErase(ref view);
                }
                maskViewList.Clear();
                maskViewList = null;
            }

            // bgView is the parent of every tile and is disposed after them. The layouts follow,
            // child before parent, ending with layout_1_1.
            UIUtil.DisposeAndErase(ref bgView);

            //dispose layout
            UIUtil.DisposeAndErase(ref layout_1_1_1_2);
            UIUtil.DisposeAndErase(ref layout_1_1_1_1);
            UIUtil.DisposeAndErase(ref layout_1_1_2);
            UIUtil.DisposeAndErase(ref layout_1_1_1);
            UIUtil.DisposeAndErase(ref layout_1_1);

            base.Dispose();
        }

        public override void Show()
        {
            base.Show();
            ArtLog.E($"show Auto Wallpaper VIEW");
            rootLayout.Show();
            FocusControl.Instance.SetCurrentFocusView(rootLayout);
            // Each Show builds and plays a new mask animation over the tile grid made in the
            // constructor. Its Finished handler drives the rest of the exit sequence.
            StartMaskAnimation();
        }

        public override void Hide()
        {
            base.Hide();
            rootLayout.Hide();
        }


        protected override void CreateRootLayout(Tizen.NUI.Window window)
        {
            // The root is an opaque black full-screen layout, so nothing behind it shows while the
            // tiles sweep the wallpaper away.
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.EmptyLayout);
            rootLayout.Name = "AutoWallPaperRootLayout";
            rootLayout.BackgroundColor = Color.Black;

            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.MarginAreaPolicy = MarginAreaPolicy.ForceUsePadding;
        }

        protected override void DisposeRootLayout()
        {
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Reports None and false, so this view asks for no app UI status when it appears.
            appUIStatus = AppUIStatus.None;
            return false;
        }
        #endregion //Override Function

        #region Internal Function

        /// <summary>
        /// This method will create default layout.
        /// </summary>
        private void CreateLayout_1_1()
        {
            layout_1_1 = new Layout(LayoutTypes.EmptyLayout);
            layout_1_1.Name = "1-1";
            layout_1_1.BackgroundColor = Color.Transparent;

            layout_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1.LayoutParam.Padding.Top = 8;
            layout_1_1.LayoutParam.Align = Aligns.Center;
            layout_1_1.LayoutParam.ItemGap = 0;

            rootLayout.Add(layout_1_1);
        }

        /// <summary>
        /// This method will create layout 1-1-1.
        /// </summary>
        private void CreateLayout_1_1_1()
        {
            layout_1_1_1 = new Layout(LayoutTypes.VerticalLayout);
            layout_1_1_1.Name = "1-1-1";
            layout_1_1_1.UnitSize = new UnitSize(219, 34);
            layout_1_1_1.MaximumUnitSize = new UnitSize(219, 60);
            layout_1_1_1.MinimumUnitSize = new UnitSize(119, 34);

            layout_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout_1_1_1.LayoutParam.Align = Aligns.Center;
            layout_1_1_1.LayoutParam.ItemGap = 0;

            layout_1_1.Add(layout_1_1_1);
        }

        /// <summary>
        /// This method will create layout 1-1-2.
        /// </summary>
        private void CreateLayout_1_1_2()
        {
            layout_1_1_2 = new Layout(LayoutTypes.EmptyLayout);
            layout_1_1_2.Name = "1-1-2";
            layout_1_1_2.UnitSize = new UnitSize(219, 93);
            layout_1_1_2.MaximumUnitSize = new UnitSize(219, 172);
            layout_1_1_2.MinimumUnitSize = new UnitSize(119, 93);

            layout_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1_2.LayoutParam.Align = Aligns.Center;

            layout_1_1.Add(layout_1_1_2);
        }

        /// <summary>
        /// This method will create Image layout description.
        /// </summary>
        private void CreateLayout_1_1_1_1()
        {
            layout_1_1_1_1 = new Layout(LayoutTypes.EmptyLayout);
            layout_1_1_1_1.Name = "1-1-1-1";
            layout_1_1_1_1.BackgroundColor = Color.Transparent;
            layout_1_1_1_1.UnitSize = new UnitSize(60, 34);
            layout_1_1_1_1.MaximumUnitSize = new UnitSize(60, 60);
            layout_1_1_1_1.MinimumUnitSize = new UnitSize(34, 34);

            layout_1_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            layout_1_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1_1_1.LayoutParam.Align = Aligns.Center;

            layout_1_1_1.Add(layout_1_1_1_1);
        }

        /// <summary>
        /// This method will create layout 1-1-1-2.
        /// </summary>
        private void CreateLayout_1_1_1_2()
        {
            layout_1_1_1_2 = new Layout(LayoutTypes.EmptyLayout);
            layout_1_1_1_2.Name = "1-1-1-2";
            layout_1_1_1_2.UnitSize = new UnitSize(159, 34);
            layout_1_1_1_2.MaximumUnitSize = new UnitSize(159, 60);
            layout_1_1_1_2.MinimumUnitSize = new UnitSize(85, 34);

            layout_1_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1_1_2.LayoutParam.Align = Aligns.Center;

            layout_1_1_1.Add(layout_1_1_1_2);
        }

        /// <summary>
        /// This method will create wallpaper image.
        /// </summary>
        private void CreateBgImage()
        {
            ArtLog.E($" dataControl.BGImagePath : {DataAPI.GetCurrentWallpaper().FullSizeThumbnail}");
            bgView = new ImageBox(DataAPI.GetCurrentWallpaper().FullSizeThumbnail)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                },
                BackgroundColor = Color.Transparent,
                Opacity = 1f,
                Scale = new Vector3(1, 1, 1)
            };
            layout_1_1_1_1.Add(bgView);
        }

        /// <summary>
        /// This method will create mask layer.
        /// </summary>
        private void CreateMaskImage()
        {
            maskViewList = new List<ImageBox>();
            blackViewList = new List<ImageBox>();

            // Example: a 60×34 bgView gives numOfLine = 34 / 5 = 6, so 7 rows at offsets 0 to 30.
            // It gives numOfMaskPerLine = 61 / 5 = 12 columns. Integer division drops any
            // remainder.
            numOfLine = bgView.UnitSizeHeight / 5;
            numOfMaskPerLine = (bgView.UnitSizeWidth + 1) / 5;

            var offset = 0;
            for (var i = 0; i <= numOfLine; i++)
            {
                for (var col = 0; col < numOfMaskPerLine; col++)
                {
                    // x is measured from bgView's top-right corner, because origin and pivot are
                    // both TopRight. With width 60, col 0 gives x = -55, which is the left edge,
                    // and col 11 gives x = 0, flush right.
                    var x = 5 * (col + 1) - bgView.UnitSizeWidth;

                    // The black tile starts at full scale, so it hides its 5×5 patch of the
                    // wallpaper until the animation shrinks it.
                    var imageBlack = new ImageBox()
                    {
                        UnitSize = new UnitSize(5, 5),
                        UnitPosition = new UnitPosition(x, offset),
                        ParentOrigin = ParentOrigin.TopRight,
                        PivotPoint = PivotPoint.TopRight,
                        PositionUsesPivotPoint = true,
                        BackgroundColor = Color.Black,
                        Scale = new Vector3(1, 1, 1),
                        Opacity = 1,
                    };
                    blackViewList.Add(imageBlack);
                    bgView.Add(imageBlack);

                    // The mask tile sits on the same cell and starts with an X scale of 0, so it
                    // is invisible until the animation widens it.
                    var imageMask = new ImageBox(UIUtil.GetResourcePath("ambient/lifestyle_bl_wallpaper_tile_mask.webp"))
                    {
                        UnitSize = new UnitSize(5, 5),
                        UnitPosition = new UnitPosition(x, offset),
                        ParentOrigin = ParentOrigin.TopRight,
                        PivotPoint = PivotPoint.TopRight,
                        PositionUsesPivotPoint = true,
                        Scale = new Vector3(0, 1, 1),
                        Opacity = 1
                    };
                    maskViewList.Add(imageMask);
                    bgView.Add(imageMask);
                }
                offset += 5;
            }
        }

        /// <summary>
        /// Exit timer tick handler.
        /// </summary>
        private bool OnExitTimerTick(object source, Timer.TickEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// This method will prepare and start mask animation.
        /// </summary>
        private void StartMaskAnimation()
        {
            ArtLog.E($" StartMaskAnimation");
            // For the 7×12 grid of the example, 3163 ms is exactly when the last tile's fade ends:
            // 6*300+500 = 2300, plus 11*33 = 2663, plus 250 + 250.
            maskAnimation = new FluxAnimation(3163);
            maskAnimation.Clear();
            maskAnimation.DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionAiry;

            for (var row = 0; row <= numOfLine; row++)
            {
                // Each row starts 300 ms after the previous one, after an initial 500 ms. Within a
                // row the tiles are staggered by 33 ms. Example: row 1, col 2 starts at 866,
                // scales until 1116 and fades until 1366.
                var startDelay = row * 300 + 500;
                for (var col = 0; col < numOfMaskPerLine; col++)
                {
                    var imageIndex = row * numOfMaskPerLine + col;

                    var startTime = startDelay + col * 33;
                    var endTime = startTime + 250;

                    // Both tiles pivot on their top-right corner. The mask grows leftward from the
                    // right edge while the black tile shrinks toward it, and both fade to 0 in the
                    // following 250 ms.
                    maskAnimation.AnimateTo(maskViewList[imageIndex], "Scale", new Vector3(1, 1, 1), startTime, endTime);
                    maskAnimation.AnimateTo(maskViewList[imageIndex], "Opacity", 0f, endTime, endTime + 250);

                    maskAnimation.AnimateTo(blackViewList[imageIndex], "Scale", new Vector3(0,1,1),
                        startTime, endTime);
                    maskAnimation.AnimateTo(blackViewList[imageIndex], "Opacity", 0f, endTime,
                        endTime + 250);
                }
            }

            maskAnimation.Finished += OnMaskAnimationFinished;
            maskAnimation.Play();
        }

        /// <summary>
        /// This method will start End Animation when mask animation is finished.
        /// </summary>
        private void OnMaskAnimationFinished(object sender, EventArgs e)
        {
            // Detaching the handler and dropping the reference lets Dispose skip this animation. A
            // later Show creates a new one.
            if (maskAnimation != null)
            {
                maskAnimation.Clear();
                maskAnimation.Finished -= OnMaskAnimationFinished;
                maskAnimation = null;
            }

            ArtLog.E($" StartEndAnimation");
            StartEndAnimation();

            // The content launch request goes out with a null payload while the end animation is
            // still playing.
            UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, null),
                typeof(ContentControl));
        }

        /// <summary>
        /// This method will create and start end animation of this view.
        /// </summary>
        private void StartEndAnimation() {
            // In the 2050 ms timeline, bgView fades out and shrinks to 98% between 500 and 1000
            // ms. The root layout then fades from 1334 ms to the end, with the airy curve
            // replacing the default basic one.
            endAnimation = new FluxAnimation(2050);
            endAnimation.Clear();
            endAnimation.DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionBasic;

            endAnimation.AnimateTo(bgView, "Opacity", 0f,
                500, 1000);

            endAnimation.AnimateTo(bgView, "Scale", new Vector3(0.98f, 0.98f, 1),
                500, 1000);

            endAnimation.AnimateTo(rootLayout, "Opacity", 0f,
                1334,
                2050,
                GUIDefines.Animation.AlphaFunctionAiry);

            endAnimation.AnimateTo(rootLayout, "Scale", new Vector3(1, 1, 1),
                1167,
                2050,
                GUIDefines.Animation.AlphaFunctionAiry);

            endAnimation.Finished += OnEndAnimationFinished;
            endAnimation.Play();
        }

        private void OnEndAnimationFinished(object sender, EventArgs e)
        {
            // Destruction is requested first. Clearing, detaching and nulling then make Dispose
            // skip this already-finished animation.
            RequestDestroyView(true);
            ArtLog.E($" OnEndAnimationFinished");
            if (endAnimation != null)
            {
                endAnimation.Clear();
                endAnimation.Finished -= OnEndAnimationFinished;
                endAnimation = null;
            }
        }
        #endregion //Internal Function
    }
}
