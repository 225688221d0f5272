/*
 * Builds the shared layout of a page: a text column with title and description next to a picture
 * column with a progress bar, all inside layout2. CreateUI builds the layout tree, calls the
 * virtual CreateComponents to create the text boxes, picture image boxes and progress bar images,
 * attaches them, and calls CreateAnimations last, so subclasses overriding these hooks can add
 * their own views and animations. Destroy unsubscribes the picture handlers and disposes the text
 * boxes, pictures, picture layout and progress bar before the base teardown. SetTTSString appends
 * the step number, title and description to ttsString.
 */
using AmbientFTETextResources;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Data;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using EventArgs = System.EventArgs;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    internal class FTEPageViewCommon : FTEPageView
    {
        /// <summary>
        /// Page content read by CreateComponents, CreatePictureImageBoxes and SetTTSString;
        /// subclasses may keep their own typed reference as well.
        /// </summary>
        protected FTEPageDataCommon data;

        protected TextBox descriptionTextBox;

        /// <summary>
        /// Collage layout that stacks every picture image box in the same 124x70 unit area.
        /// </summary>
        protected Layout layout2_1_1_2_1;
        protected Layout layoutWrapperProgressBar;

        /// <summary>
        /// Both bar images use a TopRight pivot, so any scaling keeps their right edge fixed; the
        /// slideshow animation is built on the background image.
        /// </summary>
        protected ImageBox progressBarBackground;
        protected ImageBox progressBarCurrent;

        public FTEPageViewCommon(FTEPageDataCommon data)
        {
            this.data = data;
        }

        public override void Destroy()
        {
            AmbientFTEUtil.DisposeAndErase(ref titleTextBox);
            AmbientFTEUtil.DisposeAndErase(ref descriptionTextBox);

            // Mirrors the subscriptions in CreatePictureImageBoxes: the count handler is always
            // attached, the timer handler only when IsNeedSlideshowStartTimer holds, so the same
            // condition is checked before detaching it.
            for (int index = 0; index < pictureImageBoxes.Length; ++index)
            {
                pictureImageBoxes[index].ResourceReady -= OnResourceLoadedAddCount;
                if (IsNeedSlideshowStartTimer)
                {
                    pictureImageBoxes[index].ResourceReady -= OnResourceLoadedAddTimer;
                }
                AmbientFTEUtil.DisposeAndErase(ref pictureImageBoxes[index]);
            }

            AmbientFTEUtil.DisposeAndErase(ref layout2_1_1_2_1);

            AmbientFTEUtil.DisposeAndErase(ref progressBarBackground);
            AmbientFTEUtil.DisposeAndErase(ref progressBarCurrent);
            AmbientFTEUtil.DisposeAndErase(ref layoutWrapperProgressBar);

            base.Destroy();
        }

        public override void CreateUI(bool isNeedSlideshowStartTimer = false)
        {
            // layout2 is not assigned in this class, so the base call runs first and must leave it
            // ready for the layouts added below.
            base.CreateUI(isNeedSlideshowStartTimer);
            layout2_1 = new Layout(LayoutTypes.FIT_CHILD_VERTICAL)
            {
                Name = "LAYOUT 2-1",
            };
            layout2_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SAME_AS_OPPOSIDE;
            layout2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEPEND_ON_SELF;
            layout2_1.LayoutParam.Align = Aligns.BOTTOM;
            layout2_1.LayoutParam.Rearrange = RearrangeRules.SAME_WITH_ITEM;

            layout2.Add(layout2_1);

            // Container for the text and picture columns; its minimum width of 115 units matches
            // the minimum width of the pictures and progress bar.
            layout2_1_1 = new Layout(LayoutTypes.FIT_CHILD_VERTICAL)
            {
                Name = "LAYOUT 2-1-1",
                UnitSize = new UnitSize(205, 101),
                MaximumUnitSize = new UnitSize(205, 208),
                MinimumUnitSize = new UnitSize(115, 101),
            };
            layout2_1_1.LayoutParam.Rearrange = RearrangeRules.SAME_WITH_LARGEST;
            layout2_1_1.LayoutParam.ItemGap = 0;
            layout2_1_1.LayoutParam.Align = Aligns.CENTER;
            layout2_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SAME_AS_OPPOSIDE;
            layout2_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.DEPEND_ON_SELF;

            layout2_1.Add(layout2_1_1);

            // Text column: 75 to 115 units wide at a fixed 90 high, with 3 units of left and 2 of
            // bottom padding and a 4 unit gap between title and description.
            layout2_1_1_1 = new Layout(LayoutTypes.FIT_CHILD_HORIZONTAL)
            {
                Name = "LAYOUT 2-1-1-1",
                UnitSize = new UnitSize(75, 90),
                MaximumUnitSize = new UnitSize(115, 90),
                MinimumUnitSize = new UnitSize(75, 90),
            };
            layout2_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SAME_AS_OPPOSIDE;
            layout2_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_CHILD;
            layout2_1_1_1.LayoutParam.Align = Aligns.CENTER;
            layout2_1_1_1.LayoutParam.Padding.Left = 3;
            layout2_1_1_1.LayoutParam.Padding.Bottom = 2;
            layout2_1_1_1.LayoutParam.ItemGap = 4;

            // Picture column: the pictures' collage and then the progress bar wrapper are added to
            // it, both at most 124 units wide.
            layout2_1_1_2 = new Layout(LayoutTypes.FIT_CHILD_HORIZONTAL)
            {
                Name = "LAYOUT 2-1-1-2",
                UnitSize = new UnitSize(130, 101),
                MinimumUnitSize = new UnitSize(115, 101),
                MaximumUnitSize = new UnitSize(130, 118),
            };

            layout2_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SAME_AS_OPPOSIDE;
            layout2_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SAME_AS_OPPOSIDE;
            layout2_1_1_2.LayoutParam.Align = Aligns.BOTTOM;
            layout2_1_1_2.LayoutParam.Padding.Top = 2;

            layout2_1_1.Add(layout2_1_1_1);
            layout2_1_1.Add(layout2_1_1_2);

            // The components must exist before the lines below attach them; a subclass override
            // also runs here, which lets FTEPageViewButton create its button before it adds it.
            CreateComponents();

            layout2_1_1_1.Add(titleTextBox);
            layout2_1_1_1.Add(descriptionTextBox);

            // Relies on pictureImageBoxes being filled by CreatePictureImageBoxes during
            // CreateComponents; with zero pictures the collage is added empty.
            CreateLayoutsForPictures();

            layoutWrapperProgressBar = new Layout(LayoutTypes.COLLAGE_RELATIVE)
            {
                Name = "LAYOUT_WRAPPER_PROGRESSBAR",
                UnitSize = new UnitSize(124, 1),
                MinimumUnitSize = new UnitSize(115, 1),
                MaximumUnitSize = new UnitSize(124, 1),
            };

            // Both bar images share the wrapper's 124x1 unit area; the current bar is added first,
            // then the background.
            layoutWrapperProgressBar.Add(progressBarCurrent);
            layoutWrapperProgressBar.Add(progressBarBackground);

            layout2_1_1_2.Add(layoutWrapperProgressBar);

            // The whole section starts fully transparent.
            layout2.Opacity = 0;
            layout2.UpdateLayout();

            // Animations are created last because overrides target views created above, such as
            // progressBarBackground here and layout2_2 in the button page.
            CreateAnimations();
        }

        protected virtual void CreateLayoutsForPictures()
        {
            layout2_1_1_2_1 = new Layout(LayoutTypes.COLLAGE_RELATIVE)
            {
                Name = "LAYOUT 2-1-1-2-1",
                UnitSize = new UnitSize(124, 70),
                MinimumUnitSize = new UnitSize(115, 70),
                MaximumUnitSize = new UnitSize(124, 70),
            };

            // Pictures are added in array order; index 0 is the only one that starts at full
            // opacity.
            for (int index = 0; index < pictureImageBoxes.Length; ++index)
            {
                layout2_1_1_2_1.Add(pictureImageBoxes[index]);
            }

            layout2_1_1_2.Add(layout2_1_1_2_1);
        }

        protected virtual void CreateComponents()
        {
            // Title and description keep fixed heights of 36 and 48 units, while both can widen
            // from 70 to 109 units.
            titleTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(70, 36),
                MaximumUnitSize = new UnitSize(109, 36),
                MinimumUnitSize = new UnitSize(70, 36),
                Text = data.Title,
                MultiLine = true,
                PointSize = Constant.T56,
                TextWeight = ElementAttributes.Font.Common.TITLE_FONT,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                OverflowOption = 2,
                ThemeTextColorChip = "CC_Basic1100",
            };

            descriptionTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(70, 48),
                MaximumUnitSize = new UnitSize(109, 48),
                MinimumUnitSize = new UnitSize(70, 48),
                Text = data.Description,
                MultiLine = true,
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = ElementAttributes.Font.Common.DESCRIPTION_FONT,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                LineGap = 0,
            };

            CreatePictureImageBoxes();

            progressBarBackground = new ImageBox
            {
                UnitSize = new UnitSize(124, 1),
                ResourceUrl = AmbientFTEUtil.GetResourcePath("res/images/", "lifestyle_fte_progressbar_bg.svg"),
                PivotPoint = PivotPoint.TopRight,
                Opacity = 1,
            };

            progressBarCurrent = new ImageBox
            {
                UnitSize = new UnitSize(124, 1),
                ResourceUrl = AmbientFTEUtil.GetResourcePath("res/images/", "lifestyle_fte_progressbar_current.svg"),
                PivotPoint = PivotPoint.TopRight,
                Opacity = 1,
            };
        }

        protected virtual void CreatePictureImageBoxes()
        {
            // One image box per URL; an empty list gives an empty array, so the loops over it in
            // this class do nothing.
            pictureImageBoxes = new ImageBox[data.PicturesURL.Count];

            for (int pictureImageBoxIndex = 0; pictureImageBoxIndex < pictureImageBoxes.Length; ++pictureImageBoxIndex)
            {
                pictureImageBoxes[pictureImageBoxIndex] = new ImageBox
                {
                    ResourceUrl = data.PicturesURL[pictureImageBoxIndex]
                };

                pictureImageBoxes[pictureImageBoxIndex].UnitSize = new UnitSize(124, 70);
                pictureImageBoxes[pictureImageBoxIndex].MinimumUnitSize = new UnitSize(115, 70);
                pictureImageBoxes[pictureImageBoxIndex].MaximumUnitSize = new UnitSize(124, 70);
                pictureImageBoxes[pictureImageBoxIndex].LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEPEND_ON_SELF;
                pictureImageBoxes[pictureImageBoxIndex].LayoutParam.HeightResizePolicy = ResizePolicyTypes.DEPEND_ON_SELF;

                // Only the first picture starts visible; the others stay transparent until
                // something raises their opacity.
                if (0 == pictureImageBoxIndex)
                {
                    pictureImageBoxes[pictureImageBoxIndex].Opacity = 1;
                }
                else
                {
                    pictureImageBoxes[pictureImageBoxIndex].Opacity = 0;
                }

                // The timer handler is attached only if IsNeedSlideshowStartTimer holds at this
                // point, the same condition Destroy checks when detaching.
                pictureImageBoxes[pictureImageBoxIndex].ResourceReady += OnResourceLoadedAddCount;
                if (IsNeedSlideshowStartTimer)
                {
                    pictureImageBoxes[pictureImageBoxIndex].ResourceReady += OnResourceLoadedAddTimer;
                }
            }
        }

        protected override void CreateAnimations()
        {
            base.CreateAnimations();

            // progressBarBackground already exists here because CreateUI calls CreateComponents
            // before CreateAnimations.
            CreateSlideshowAnimation(progressBarBackground);
        }

        protected override void OnDisappearAnimationFinished(object sender, EventArgs e)
        {
            base.OnDisappearAnimationFinished(sender, e);

            // Starts at index 1, so after a disappear the pictures return to their initial state
            // with only the first one visible.
            for (int index = 1; index < pictureImageBoxes.Length; ++index)
            {
                pictureImageBoxes[index].Opacity = 0;
            }

            // The null check skips the reset when no bar exists; a ScaleX of 1 restores the
            // background to its full width.
            if (progressBarBackground != null)
            {
                progressBarBackground.ScaleX = 1f;
            }
        }

        protected override void RecreateSlideshowAnimation()
        {
            base.RecreateSlideshowAnimation();

            // The progress bar background is given to the slideshow animation again each time it
            // is recreated, as in CreateAnimations.
            CreateSlideshowAnimation(progressBarBackground);
        }

        public override void SetTTSString(int currentPageIndex, int numberOfPages)
        {
            // Example: currentPageIndex 0 with numberOfPages 3 formats the step as 1 and 3, then a
            // comma and the title; text is appended without clearing ttsString.
            if (!string.IsNullOrEmpty(data.Title))
            {
                ttsString += string.Format(Resources.TV_SID_MIX_STEP_OF_KR_BLANK, currentPageIndex + 1, numberOfPages) + "," + data.Title;
            }

            // The description is appended even when the title was empty, then following a comma
            // with no step text before it.
            if (!string.IsNullOrEmpty(data.Description))
            {
                ttsString += "," + data.Description;
            }

        }
    }
}
