/*
 * Page view that adds a focusable text button, in its own row inside layout2, to the common title,
 * description and picture page. CreateUI builds the button row, then lets the base build the
 * shared layout, which creates the button and the animations through the overrides here, and then
 * attaches the row. Destroy detaches the button's handlers and disposes the button and the row
 * before the base teardown. SetTTSString adds the button label to the spoken text.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.AmbientFTE.Data;
using Com.Quavilor.TV.AmbientFTE.Common;
using AmbientFTETextResources;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    internal class FTEPageViewButton : FTEPageViewCommon
    {
        private Layout layout2_2;

        private FTEPageDataButton buttonData;
        private ButtonBasicText closeButton;
        public FTEPageViewButton(FTEPageDataButton data) : base(data)
        {
            buttonData = data;
        }

        public override void SetInitialFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(closeButton);
        }

        public override void Destroy()
        {
            // Handlers are detached before disposal so the disposed button keeps no subscriptions
            // back to this page.
            closeButton.KeyEvent -= OnButtonPressed;
            closeButton.Execute -= OnButtonExecuteEvent;
            AmbientFTEUtil.DisposeAndErase(ref closeButton);

            AmbientFTEUtil.DisposeAndErase(ref layout2_2);

            base.Destroy();
        }

        public override void CreateUI(bool isNeedSlideshowStartTimer = false)
        {
            // The row is created before base.CreateUI because that call runs this class's
            // CreateComponents and CreateAnimations overrides, and CreateAnimations already
            // animates layout2_2.
            layout2_2 = new Layout
            {
                Name = "LAYOUT 2-2",
                UnitSizeHeight = 17
            };
            layout2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_CHILD;
            layout2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEPEND_ON_SELF;
            layout2_2.LayoutParam.Align = Aligns.BOTTOM;

            base.CreateUI(isNeedSlideshowStartTimer);

            layout2.Add(layout2_2);

            // closeButton was created by CreateComponents inside base.CreateUI; the row then
            // starts fully transparent for the appear animation to fade in.
            layout2_2.Add(closeButton);
            layout2_2.Opacity = 0;

            layout2.UpdateLayout();
        }

        protected override void CreateComponents()
        {
            base.CreateComponents();
            closeButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(57, 9),
                Text = buttonData.ButtonLabel,
                Focusable = true,
            };

            closeButton.KeyEvent += OnButtonPressed;
            closeButton.Execute += OnButtonExecuteEvent;
            closeButton.UpdateLayout();
        }

        protected override void CreateAnimations()
        {
            base.CreateAnimations();

            // The row first jumps 3 units right and is hidden, then fades in while moving 3 units
            // back, so its net X offset after appearing is zero.
            appearFromRightAnimation.AnimateBy(layout2_2, "UnitPositionX", 3, 0, 0);
            appearFromRightAnimation.AnimateTo(layout2_2, "Opacity", 0, 0, 0);
            appearFromRightAnimation.AnimateTo(layout2_2, "Opacity", 1, 250, 750);
            appearFromRightAnimation.AnimateBy(layout2_2, "UnitPositionX", -3, 250, 750);

            // The row fades out while moving 3 units right, then moves 3 units back, so it ends
            // hidden at its layout position, ready for the next appear.
            disappearToRightAnimation.AnimateTo(layout2_2, "Opacity", 0, 33, 533);
            disappearToRightAnimation.AnimateBy(layout2_2, "UnitPositionX", 3, 33, 533);
            disappearToRightAnimation.AnimateBy(layout2_2, "UnitPositionX", -3, 533, 533);
        }

        public override void SetTTSString(int currentPageIndex, int numberOfPages)
        {
            base.SetTTSString(currentPageIndex, numberOfPages);
            // Button label and the button resource text are appended after the title and
            // description text that the base added.
            ttsString += "," + closeButton.Text + Resources.TV_SID_BUTTON;
        }
    }
}
