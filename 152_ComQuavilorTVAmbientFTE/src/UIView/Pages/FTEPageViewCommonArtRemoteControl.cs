/*
 * Builds a page whose pictures come in triples: one background with two remote-control overlays,
 * grouped into slideshow steps. The constructor tags each picture index with a type and a step,
 * and CreatePictureImageBoxes then sizes and styles each box by that tag. CreateLayoutsForPictures
 * stacks every box in one box layout so they overlap. CreateSlideshowAnimation fades the hidden
 * pictures in, step by step, over a timeline built from the same tags.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Control;
using Com.Quavilor.TV.AmbientFTE.Data;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    class FTEPageViewCommonArtRemoteControl : FTEPageViewCommon
    {
        /// <summary>
        /// One wrapper layout per picture, kept at the same index as imageInfos.
        /// </summary>
        protected Layout[] layout2_1_1_2_1_children;
        /// <summary>
        /// Type, slideshow step and image box for each picture, indexed like data.PicturesURL.
        /// </summary>
        protected ImageInfo[] imageInfos;

        public FTEPageViewCommonArtRemoteControl(FTEPageDataCommon data) : base(data)
        {
            // Index i maps to type and step by i % 3 and i / 3. For six pictures: 0 is Background
            // on step 0, 1 is RemoteControl on step 0, 2 is RemoteControl on step 1, 3 is
            // Background on step 2, 4 is RemoteControl on step 2, and 5 is RemoteControl on step
            // 3.
            imageInfos = new ImageInfo[data.PicturesURL.Count];

            for (int i = 0; i < imageInfos.Length; ++i)
            {
                imageInfos[i] = new ImageInfo();
                if ((i % 3) == 0)
                {
                    imageInfos[i].ImageType = ImageType.Background;
                    imageInfos[i].IndexSlideshowPage = i / 3 * 2;
                }
                else if ((i % 3) == 1)
                {
                    imageInfos[i].ImageType = ImageType.RemoteControl;
                    imageInfos[i].IndexSlideshowPage = i / 3 * 2;
                }
                else
                {
                    imageInfos[i].ImageType = ImageType.RemoteControl;
                    imageInfos[i].IndexSlideshowPage = (i / 3 * 2) + 1;
                }
            }
        }

        protected override void CreatePictureImageBoxes()
        {
            // Reads imageInfos by the same index, so the constructor must already have filled one
            // entry per URL.
            pictureImageBoxes = new ImageBox[data.PicturesURL.Count];

            for (uint i = 0; i < pictureImageBoxes.Length; ++i)
            {
                pictureImageBoxes[i] = new ImageBox()
                {
                    ResourceUrl = data.PicturesURL[(int)i]
                };
                imageInfos[i].ImageBox = pictureImageBoxes[i];

                // A background fills the 124x70 picture area with Cover scaling. A remote control
                // is a 26x32 cell held at the top centre with AutoCenter scaling.
                if (imageInfos[i].ImageType == ImageType.Background)
                {
                    imageInfos[i].ImageBox.UnitSize = new Tizen.TV.FLUX.UnitSize(124, 70);
                    imageInfos[i].ImageBox.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(115, 70);
                    imageInfos[i].ImageBox.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(124, 70);
                    imageInfos[i].ImageBox.ScaleType = ImageBox.ScaleTypes.Cover;
                }
                else if (imageInfos[i].ImageType == ImageType.RemoteControl)
                {
                    imageInfos[i].ImageBox.UnitSize = new Tizen.TV.FLUX.UnitSize(26, 32);
                    imageInfos[i].ImageBox.ScaleType = ImageBox.ScaleTypes.AutoCenter;
                    imageInfos[i].ImageBox.CellHorizontalAlignment = HorizontalAlignmentType.Center;
                    imageInfos[i].ImageBox.CellVerticalAlignment = VerticalAlignmentType.Top;
                }

                // Only the first background and first remote control start visible. All later
                // pictures start transparent and are faded in by the slideshow animation.
                if (i == 0 || i == 1)
                {
                    imageInfos[i].ImageBox.Opacity = 1.0f;
                }
                else
                {
                    imageInfos[i].ImageBox.Opacity = 0.0f;
                }

                // Each box counts toward the loaded-resource total. It also feeds the start timer
                // only when the page was created with that timer enabled.
                imageInfos[i].ImageBox.ResourceReady += OnResourceLoadedAddCount;
                if (IsNeedSlideshowStartTimer)
                {
                    imageInfos[i].ImageBox.ResourceReady += OnResourceLoadedAddTimer;
                }
            }
        }

        protected override void CreateLayoutsForPictures()
        {
            // A BOX layout, so every child occupies the same 124x70 area and later children draw
            // over earlier ones.
            layout2_1_1_2_1 = new Layout(LayoutTypes.BOX)
            {
                Name = "LAYOUT 2-1-1-2-1",
                UnitSize = new Tizen.TV.FLUX.UnitSize(124, 70),
                MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(115, 70),
                MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(124, 70)
            };
            layout2_1_1_2.Add(layout2_1_1_2_1);

            layout2_1_1_2_1_children = new Layout[imageInfos.Length];
            for (int i = 0; i < imageInfos.Length; ++i)
            {
                if (imageInfos[i].ImageType == ImageType.Background)
                {
                    layout2_1_1_2_1_children[i] = new Layout(LayoutTypes.VERTICAL)
                    {
                        UnitSize = new Tizen.TV.FLUX.UnitSize(124, 70),
                        MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(115, 70),
                        MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(124, 70)
                    };
                    layout2_1_1_2_1_children[i].LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.TOP;
                    layout2_1_1_2_1_children[i].Add(imageInfos[i].ImageBox);
                }
                else if (imageInfos[i].ImageType == ImageType.RemoteControl)
                {
                    layout2_1_1_2_1_children[i] = new Layout(LayoutTypes.VERTICAL)
                    {
                        UnitSize = new Tizen.TV.FLUX.UnitSize(124, 70),
                        MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(115, 70),
                        MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(124, 70)
                    };
                    // A remote control is pinned to the top-right corner, 16 units from the right
                    // edge, over its background.
                    layout2_1_1_2_1_children[i].LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.TOP | Tizen.TV.FLUX.Component.Aligns.RIGHT;
                    layout2_1_1_2_1_children[i].LayoutParam.Padding.Right = 16;
                    layout2_1_1_2_1_children[i].Add(imageInfos[i].ImageBox);
                }
            }
            // Children are added only after all are built, in index order, so each background sits
            // beneath the remote controls that follow it.
            for (int i = 0; i < imageInfos.Length; ++i)
            {
                layout2_1_1_2_1.Add(layout2_1_1_2_1_children[i]);
            }
        }

        protected override void CreateSlideshowAnimation(Tizen.TV.FLUX.Component.ImageBox progressBarBackground)
        {
            AlphaFunction animation = Common.ElementAttributes.Animation.AIRY;
            // With TTS on, the start time and the 1500 ms stay per step are tripled, which slows
            // the whole slideshow.
            var slideshowSpeedRatio = 1;
            if (VconfInfo.Instance.IsTTS())
            {
                slideshowSpeedRatio = 3;
            }
            var modifiedSlideShowStartTime = SlideshowStartTime * slideshowSpeedRatio;
            var modifiedStayingSlideshow = 1500 * slideshowSpeedRatio;
            var syncNum = imageInfos.Length;

            // syncPage is derived from the last picture index. It is raised by one when below 3,
            // and syncStart adds 1500 ms only when it is still below 3 after that. Trace with
            // start S and no TTS: two pictures give syncPage 1, then 2, and a total of S + (1500 +
            // S + 1500) × 1. Three pictures give syncPage 2, then 3, and a total of S + (1500 + S)
            // × 2.
            var syncPage = ((syncNum - 1) / 3 * 2) + ((syncNum - 1) % 3);
            syncPage = (syncPage < 3) ? syncPage + 1 : syncPage;
            var syncStart = (syncPage < 3) ? modifiedSlideShowStartTime + 1500 : modifiedSlideShowStartTime;
            var syncTotalTime = modifiedSlideShowStartTime + (modifiedStayingSlideshow + syncStart) * (syncPage - 1);
            FSLogger.Error("TOTAL_TIME: " + syncTotalTime);

            slideShowAnimation = new FluxAnimation(syncTotalTime);
            // Starts at index 2 because the first two pictures are already visible. Picture i
            // fades in over 1500 (× ratio) ms, starting at S + (stay + syncStart) × (step − 1).
            // For index 2 (step 1) that is from S to S + 1500.
            for (int i = 2; i < syncNum; ++i)
            {
                var currentAnimationDelay = modifiedSlideShowStartTime + (modifiedStayingSlideshow + syncStart) * (imageInfos[i].IndexSlideshowPage - 1);
                slideShowAnimation.AnimateTo(imageInfos[i].ImageBox, "Opacity", 1, currentAnimationDelay,
                    currentAnimationDelay + modifiedStayingSlideshow, animation);
            }

            if (progressBarBackground != null)
            {
                // The progress bar shrinks its X scale from its current value to 0 across the
                // whole slideshow.
                slideShowAnimation.AnimateTo(progressBarBackground, "Scale", new Vector3(0.0f, 1.0f, 1.0f), 0, syncTotalTime);
            }

            slideShowAnimation.Finished += OnSlideShowAnimationFinished;
        }

        protected override void OnDisappearAnimationFinished(object sender, EventArgs e)
        {
            base.OnDisappearAnimationFinished(sender, e);

            // Makes the first remote control visible again after the page disappears. The guard
            // skips this when there are fewer than two pictures.
            if (imageInfos.Length >= 2)
            {
                imageInfos[1].ImageBox.Opacity = 1.0f;
            }
        }
    }
}
