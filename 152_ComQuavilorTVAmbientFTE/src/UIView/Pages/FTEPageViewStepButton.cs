/*
 * Builds a step-by-step page. A title sits above a row of columns, each holding a picture with its
 * description, and a close button sits below the row. The constructor only stores the data.
 * CreateUI builds the layouts, creates the components, wires the button and animations, and leaves
 * the content transparent for the appear animation. Destroy undoes this and expects CreateUI to
 * have run, because it reads the arrays and button without null checks. SetTTSString builds the
 * spoken text from the same data.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.AmbientFTE.Common;
using static Com.Quavilor.TV.AmbientFTE.Common.ElementAttributes;
using Com.Quavilor.TV.AmbientFTE.Data;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using TextBox = Tizen.TV.FLUX.Component.TextBox;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    class FTEPageViewStepButton: FTEPageView
    {
        /// <summary>
        /// Row that holds one column per picture.
        /// </summary>
        Layout layout2_1_2;
        /// <summary>
        /// Area below the content that holds the close button.
        /// </summary>
        Layout layout2_2;
        /// <summary>
        /// One column per picture, each holding the picture and the description at the same index.
        /// </summary>
        Layout[] layouts2_1_2_children;
        
        FTEPageDataStepButton data;
        TextBox[] descriptionTextBoxes;

        ButtonBasicText closeButton;

        /// <summary>
        /// Only stores the data; no views exist until CreateUI.
        /// </summary>
        public FTEPageViewStepButton(FTEPageDataStepButton data)
        {
            this.data = data;
        }

        public override void SetInitialFocus()
        {
            // The close button is the only focusable component this page creates.
            FocusManager.Instance.SetCurrentFocusView(closeButton);
        }

        public override void Destroy()
        {
            // Title text box.
            AmbientFTEUtil.DisposeAndErase(ref titleTextBox);

            // Picture image boxes
            for (int i = 0; i < pictureImageBoxes.Length; ++i)
            {
                // Handlers are detached before each box is disposed, and the timer handler only if
                // it was attached in CreateComponents.
                pictureImageBoxes[i].ResourceReady -= OnResourceLoadedAddCount;
                if (IsNeedSlideshowStartTimer)
                {
                    pictureImageBoxes[i].ResourceReady -= OnResourceLoadedAddTimer;
                }
                AmbientFTEUtil.DisposeAndErase(ref pictureImageBoxes[i]);
            }


            for (int i = 0; i < descriptionTextBoxes.Length; ++i)
            {
                AmbientFTEUtil.DisposeAndErase(ref descriptionTextBoxes[i]);
            }

            // Button events are removed before disposal, mirroring the subscriptions in
            // CreateComponents.
            closeButton.KeyEvent -= OnButtonPressed;
            closeButton.Execute -= OnButtonExecuteEvent;
            AmbientFTEUtil.DisposeAndErase(ref closeButton);

            // Child columns go before their parent row, and base.Destroy runs last so the layouts
            // it owns outlive these children.
            for (int i = 0; i < layouts2_1_2_children.Length; ++i)
            {
                AmbientFTEUtil.DisposeAndErase(ref layouts2_1_2_children[i]);
            }
            AmbientFTEUtil.DisposeAndErase(ref layout2_1_2);

            AmbientFTEUtil.DisposeAndErase(ref layout2_2);

            base.Destroy();
        }

        public override void CreateUI(bool isNeedSlideshowStartTimer = false)
        {
            // ###################### Basic Views ######################

            base.CreateUI(isNeedSlideshowStartTimer);

            // Layouts
            layout2_1 = new Layout(LayoutTypes.VERTICAL)
            {
                Name = "LAYOUT 2-1",
            };
            // The content column fills the parent's height but takes its natural width.
            layout2_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            layout2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            layout2_1.LayoutParam.Align = Aligns.CENTER;
            layout2_1.LayoutParam.Padding.Left = 7;

            // A fixed 17-unit-high strip for the close button.
            layout2_2 = new Layout()
            {
                Name = "LAYOUT 2-2",
                UnitSizeHeight = 17,
            };
            layout2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_UNIT_SIZE;
            layout2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            layout2_2.LayoutParam.Align = Aligns.CENTER;

            layout2.Add(layout2_1);
            layout2.Add(layout2_2);


            // ###################### Main Layouts ######################

            // Layout 2-1-1
            layout2_1_1 = new Layout(LayoutTypes.VERTICAL)
            {
                Name = "LAYOUT 2-1-1",
                UnitSize = new Tizen.TV.FLUX.UnitSize(205, 26),
                MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(115, 26),
                MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(205, 42),
            };
            layout2_1_1.LayoutParam.Align = Aligns.TOP;
            layout2_1_1.LayoutParam.Padding.Left = 3;

            // Layout 2-1-2
            layout2_1_2 = new Layout(LayoutTypes.HORIZONTAL)
            {
                Name = "LAYOUT 2-1-2",
                UnitSize = new Tizen.TV.FLUX.UnitSize(205, 58),
                MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(115, 58),
                MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(205, 147),
            };
            layout2_1_2.LayoutParam.Align = Aligns.CENTER;
            layout2_1_2.LayoutParam.ItemGap = 5;
            // With rearranging turned off, the picture columns stay in one row in index order.
            layout2_1_2.LayoutParam.Rearrange = RearrangeRules.None;

            layout2_1.Add(layout2_1_1);
            layout2_1.Add(layout2_1_2);


            // ###################### Text Box/Picture Image Box ###################### 

            CreateComponents();


            // ###################### Layout 2-1, 2-2, 2-3 ###################### 

            layout2_1_1.Add(titleTextBox);

            // One column per picture, each also taking descriptionTextBoxes[i], so Descriptions
            // needs at least as many entries as PicturesURL.
            layouts2_1_2_children = new Layout[pictureImageBoxes.Length];
            for (int i = 0; i < layouts2_1_2_children.Length; ++i)
            {
                layouts2_1_2_children[i] = new Layout(LayoutTypes.VERTICAL)
                {

                    UnitSize = new Tizen.TV.FLUX.UnitSize(46, 58),
                };
                layouts2_1_2_children[i].LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_UNIT_SIZE;
                layouts2_1_2_children[i].LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_UNIT_SIZE;
                layouts2_1_2_children[i].LayoutParam.Align = Aligns.CENTER;
                layouts2_1_2_children[i].LayoutParam.ItemGap = 2;
                layouts2_1_2_children[i].Add(pictureImageBoxes[i]);
                layouts2_1_2_children[i].Add(descriptionTextBoxes[i]);

                layout2_1_2.Add(layouts2_1_2_children[i]);
            }
            layout2_2.Add(closeButton);

            // Both the content and the button start transparent. The appear animation fades them
            // in.
            layout2_2.Opacity = 0.0f;
            layout2.Opacity = 0.0f;
            layout2.UpdateLayout();
        }

        private void CreateComponents()
        {
            titleTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new Tizen.TV.FLUX.UnitSize(199, 24),
                MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(109, 24),
                Text = data.Title,
                MultiLine = true,
                PointSize = Constant.T68,
                TextWeight = Font.Common.TITLE_FONT,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Begin,
                OverflowOption = 2,
                ThemeTextColorChip = "CC_Basic1100"
            };
            
            // Pictures are fixed 32x28 boxes that report loading in the same way as the base
            // page's pictures.
            pictureImageBoxes = new ImageBox[data.PicturesURL.Count];
            for (int i = 0; i < pictureImageBoxes.Length; ++i)
            {
                pictureImageBoxes[i] = new ImageBox()
                {
                    UnitSize = new Tizen.TV.FLUX.UnitSize(32, 28),
                    ResourceUrl = data.PicturesURL[i]
                };
                pictureImageBoxes[i].ResourceReady += OnResourceLoadedAddCount;
                if (IsNeedSlideshowStartTimer)
                {
                    pictureImageBoxes[i].ResourceReady += OnResourceLoadedAddTimer;
                }
            }

            descriptionTextBoxes = new TextBox[data.Descriptions.Count];
            for (int i = 0; i < descriptionTextBoxes.Length; ++i)
            {
                descriptionTextBoxes[i] = new TextBox("C_TextBoxMultiLine_01")

                {
                    UnitSize = new Tizen.TV.FLUX.UnitSize(46, 24),
                    Text = data.Descriptions[i],
                    MultiLine = true,
                    PointSize = Constant.T24,
                    VerticalAlign = VerticalAlignment.Top,
                    HorizontalAlign = HorizontalAlignment.Center,
                    TextWeight = Font.EndingPage.DESCRIPTION_FONT,
                    ThemeTextColorChip = "CC_Basic180"
                };
            }

            closeButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new Tizen.TV.FLUX.UnitSize(57, 9),
                Text = data.ButtonLabel,
                Focusable = true
            };

            closeButton.KeyEvent += OnButtonPressed;
            closeButton.Execute += OnButtonExecuteEvent;

            closeButton.UpdateLayout();

            CreateAnimations();
        }

        /// <summary>
        /// Supplies the title area and the picture row for the base class's shared animations.
        /// </summary>
        protected override (Layout, Layout) GetLayoutsForAnimation()
        {
            return (layout2_1_1, layout2_1_2);
        }

        protected override void CreateAnimations()
        {
            base.CreateAnimations();
            // On appear, the button strip is moved 3 units right and hidden at time 0, then fades
            // in while sliding back from 250 to 750 ms.
            appearFromRightAnimation.AnimateBy(layout2_2, "UnitPositionX", 3, 0, 0);
            appearFromRightAnimation.AnimateTo(layout2_2, "Opacity", 0, 0, 0);
            appearFromRightAnimation.AnimateTo(layout2_2, "Opacity", 1, 250, 750);
            appearFromRightAnimation.AnimateBy(layout2_2, "UnitPositionX", -3, 250, 750);

            // On disappear, it fades out while sliding 3 units right from 33 to 533 ms. It then
            // jumps back 3 units at 533 ms, so the next appear starts from its resting position.
            disappearToRightAnimation.AnimateTo(layout2_2, "Opacity", 0, 33, 533);
            disappearToRightAnimation.AnimateBy(layout2_2, "UnitPositionX", 3, 33, 533);
            disappearToRightAnimation.AnimateBy(layout2_2, "UnitPositionX", -3, 533, 533);
        }

        /// <summary>
        /// Left empty, so a TTS change does nothing on this page.
        /// </summary>
        public override void TTSChanged(int value)
        {
            return;
        }

        /// <summary>
        /// Left empty, so this page never rebuilds a slideshow animation.
        /// </summary>
        protected override void RecreateSlideshowAnimation()
        {
            return;
        }


        public override void SetTTSString(int currentPageIndex, int numberOfPages)
        {
            // The step number is shown one-based: page index 0 of 3 is formatted with 1 and 3, and
            // the title follows. Nothing about the step is added when the title is empty.
            if (!string.IsNullOrEmpty(data.Title))
            {
                ttsString += string.Format(AmbientFTETextResources.Resources.TV_SID_MIX_STEP_OF_KR_BLANK, (currentPageIndex + 1), numberOfPages) + "," + data.Title;
            }
            // Empty descriptions are skipped. Each remaining description is appended after a
            // comma.
            for (int i = 0; i < data.Descriptions.Count; ++i)
            {
                if (!string.IsNullOrEmpty(data.Descriptions[i]))
                {
                    ttsString += "," + data.Descriptions[i];
                }
            }
            // The button's text and the button suffix are always appended. This reads closeButton,
            // so CreateUI must have run first.
            ttsString = ttsString + "," + closeButton.Text + AmbientFTETextResources.Resources.TV_SID_BUTTON;
        }
    }
}
