/*
 * Builds the shared step indicator layout: a centered horizontal row holding a left arrow, left
 * text, a middle area, right text and a right arrow at indexes 1-1 to 1-5. The middle area is a
 * nested layout at 1-3. Subclasses fill it by overriding CreateComponentAreaChild, which
 * Initialize calls last from the constructor. Destroy clears every element reference before the
 * base teardown.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class StepIndicatorPresetBase : PresetBase
    {
        /// <summary>
        /// Left null by this class, though a subclass's CreateComponentAreaChild may set it. Field
        /// initializers run before the constructor body, so a value set during construction is not
        /// overwritten.
        /// </summary>
        internal PaginationBase pagination = null;

        internal Layout RootLayout = null;
        internal FrameImageBox ArrowL = null;
        internal FrameImageBox ArrowR = null;
        internal TextBox TextL = null;
        internal TextBox TextR = null;

        public StepIndicatorPresetBase()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before the derived constructor's
        /// body and cannot rely on anything that body sets.
        /// </summary>
        internal virtual void CreateComponentAreaChild()
        {
        }

        internal override void Destroy()
        {
            this.RootLayout = null;
            this.ArrowL = null;
            this.ArrowR = null;
            this.TextL = null;
            this.TextR = null;
            this.pagination = null;

            base.Destroy();
        }

        private void Initialize()
        {
            this.RootLayout = new Layout(LayoutTypes.FlexH)
            {
                LayoutParam =
                {
                    ItemGap = 1,
                    Align = Aligns.Center,
                    Rearrange = RearrangeRules.Off,
                },
            };
            AddToElementTree("1", this.RootLayout, "RootLayout");

            this.ArrowL = new FrameImageBox()
            {
                UnitSizeWidth = 4,
                UnitSizeHeight = 4,
                ThemeOverlayColorChip = "CC_Basic150",
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_m"),
                PressedStateEnabled = true,
            };
            this.ArrowL.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Internal_TransparentPressedBG";
            // Playing and then stopping at once with StopFinal leaves the frame sequence stopped
            // from construction on.
            this.ArrowL.Play();
            this.ArrowL.Stop(FrameImageBox.EndActions.StopFinal);
            AddToElementTree("1-1", ArrowL, "ArrowL");

            this.TextL = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic160", Constant.T24, HorizontalAlignment.Begin);
            this.TextL.MinimumUnitSize = new UnitSize(13, 0);
            this.TextL.UnitSizeWidth = 38;
            this.TextL.UnitSizeHeight = 5;
            this.TextL.TextWeight = "QuavilorOneUI_400";
            AddToElementTree("1-2", TextL, "TextL");

            // This is the only child of the row given a weight; the arrows and texts have fixed
            // unit sizes.
            var layoutInLayout = new Layout(LayoutTypes.FlexH)
            {
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.MatchParent,
                    WidthResizePolicy = ResizePolicyTypes.Shared,
                    Weight = 1,
                    ItemGap = 1,
                    Align = Aligns.Center,
                },
            };
            // Registered under the name 1-3 itself; subclasses add children below it, as at 1-3-1.
            AddToElementTree("1-3", layoutInLayout, "1-3");

            this.TextR = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic160", Constant.T24, HorizontalAlignment.End);
            this.TextR.MinimumUnitSize = new UnitSize(13, 0);
            this.TextR.UnitSizeWidth = 38;
            this.TextR.UnitSizeHeight = 5;
            this.TextR.TextWeight = "QuavilorOneUI_400";
            AddToElementTree("1-4", TextR, "TextR");


            this.ArrowR = new FrameImageBox()
            {
                UnitSizeWidth = 4,
                UnitSizeHeight = 4,
                ThemeOverlayColorChip = "CC_Basic150",
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_m"),
                Orientation = new Rotation(new Radian(new Degree(180.0f)), Vector3.ZAxis),
                PressedStateEnabled = true,
            };
            this.ArrowR.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Internal_TransparentPressedBG";
            this.ArrowR.Play();
            this.ArrowR.Stop(FrameImageBox.EndActions.StopFinal);
            AddToElementTree("1-5", ArrowR, "ArrowR");

            CreateComponentAreaChild();
        }
    }
}
