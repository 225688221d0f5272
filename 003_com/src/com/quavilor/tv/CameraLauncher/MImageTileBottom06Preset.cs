/*
 * Builds one fixed tile layout in the FLUX toolkit: a flex root holding an icon-sized component,
 * two nested layouts around a rounded-card image, and a two-line text block placed under the
 * image. Each private helper creates one element, stores it in the shared elements dictionary
 * under a dash-separated name such as "1-1-1-1-2", and returns it so the constructor can size and
 * position it. The constructor also maps each public key constant to that name in ElementName, so
 * other code can reach a part by key rather than by its generated name.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CameraLauncher
{
    public class MImageTileBottom06Preset : PresetBase
    {
        /// <summary>
        /// These constants are keys into ElementName, whose values are the generated element names
        /// assigned in the constructor.
        /// </summary>
        public static readonly string ROOT_LAYOUT = "RootLayout";
        public static readonly string UP_LAYOUT = "UpLayout";
        public static readonly string TEXT_LAYOUT = "TextLayout";
        public static readonly string UIPLATE_LAYOUT = "UIPlateLayout";
        public static readonly string UIPLATE = "UIPlate";
        public static readonly string IMAGE_LAYOUT = "ImageLayout";
        public static readonly string MAIN_IMAGE = "MainImage";
        public static readonly string MAIN_TEXT = "MainText";
        public static readonly string SUB_TEXT = "SubText";

        private Layout mRootLayout = null;
        private Component mUpComponent = null;
        private ComponentBase mTextLayout = null;
        private Layout mUIPlateLayout = null;
        private Layout mImageLayout = null;
        private UIPlate mImagePlate = null;
        private RoundedCard mMainImage = null;
        private TextBox mTitleText = null;
        private TextBox mSubTitleText = null;

        /// <summary>
        /// One shared unit size for the icon component, the plate layout, the image layout and the
        /// card, so the four stack at the same 19 by 19 footprint.
        /// </summary>
        private static readonly int ICON_SIZE = 19;

        public MImageTileBottom06Preset()
        {
            Tizen.Log.Info("CameraLauncher", "MImageTileBottom06Preset");

            ElementName[ROOT_LAYOUT] = "1";
            mRootLayout = CreateRootLayout("1", LayoutTypes.Flex);

            ElementName[UP_LAYOUT] = "1-1";
            // No helper builds a plain Component, so it is set up and registered by hand. With a
            // Relative corner-radius policy, the radius is a fraction of the element's size rather
            // than an absolute unit.
            mUpComponent = new Component()
            {
                Name = "1-1",
                UnitSize = new UnitSize(ICON_SIZE, ICON_SIZE),
                UnitPosition = new UnitPosition(5, 0),
                BackgroundColor = Tizen.NUI.Color.Transparent,
                CornerRadius = new Tizen.NUI.Vector4(0.045454547f, 0.045454547f, 0.045454547f, 0.045454547f),
                CornerRadiusPolicy = Tizen.NUI.VisualTransformPolicyType.Relative
            };
            elements["1-1"] = mUpComponent;

            ElementName[UIPLATE_LAYOUT] = "1-1-1";
            // A Fixed layout centred inside the icon component, wrapping the flex image layout
            // below it.
            mUIPlateLayout = CreateLayout("1-1-1", LayoutTypes.Fixed);
            mUIPlateLayout.UnitSize = new UnitSize(ICON_SIZE, ICON_SIZE);
            mUIPlateLayout.LayoutParam.Align = Aligns.Center;

            ElementName[IMAGE_LAYOUT] = "1-1-1-1";
            mImageLayout = CreateLayout("1-1-1-1", LayoutTypes.Flex);
            mImageLayout.UnitSize = new UnitSize(ICON_SIZE, ICON_SIZE);
            mImageLayout.LayoutParam.Align = Aligns.Center;

            ElementName[MAIN_IMAGE] = "1-1-1-1-1";
            mMainImage = CreateRoundedCard("1-1-1-1-1");
            mMainImage.UnitSize = new UnitSize(ICON_SIZE, ICON_SIZE);

            ////////////////////////////////////////////////////////////////////////////
            // Text Vertical Layout
            ElementName[TEXT_LAYOUT] = "1-1-1-1-2";
            mTextLayout = CreateComponentBase("1-1-1-1-2");
            // Because the parent origin is BottomLeft and the pivot is TopLeft, the block's
            // top-left corner sits at the parent's bottom-left corner. The -6 offset then shifts
            // it 6 units left, so the text hangs below the image instead of covering it.
            mTextLayout.UnitPosition = new UnitPosition(-6, 0);
            mTextLayout.UnitSize = new UnitSize(63, 19);
            mTextLayout.PositionUsesPivotPoint = true;
            mTextLayout.ParentOrigin = Tizen.NUI.ParentOrigin.BottomLeft;
            mTextLayout.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
            // Turning off scale inheritance keeps the text at its own size when a parent is
            // scaled.
            mTextLayout.InheritScale = false;

            ElementName[MAIN_TEXT] = "1-1-1-1-2-1";
            mTitleText = CreateTextBox("1-1-1-1-2-1", "C_TextBoxSingleLine_01");
            // The title is 7 units high and the subtitle below it 12, which adds up to the text
            // layout's height of 19. The subtitle's y offset of 7 starts it right where the title
            // ends.
            mTitleText.UnitSize = new UnitSize(63, 7);
            mTitleText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            mTitleText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            mTitleText.PointSize = Constant.T36;
            mTitleText.ThemeTextColorChip = "CC_Basic1100";
            mTitleText.TextWeight = Constants.TEXT_FONTFAMILY_ONE600;
            mTitleText.OverflowOption = 5;
            mTitleText.MultiLine = false;
            mTitleText.UnitPosition = new UnitPosition(0, 0);
            mTitleText.InheritScale = false;
            // Both text boxes start hidden, so only the image shows until something calls Show on
            // them.
            mTitleText.Hide();

            ElementName[SUB_TEXT] = "1-1-1-1-2-2";
            mSubTitleText = CreateTextBox("1-1-1-1-2-2", "C_TextBoxMultiLine_01");
            mSubTitleText.UnitSize = new UnitSize(63, 12);            
            mSubTitleText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            mSubTitleText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            mSubTitleText.PointSize = Constant.T20;
            mSubTitleText.OverflowOption = 3;
            mSubTitleText.ThemeTextColorChip = "CC_Basic170";
            mSubTitleText.TextWeight = Constants.TEXT_FONTFAMILY_ONE400;
            mSubTitleText.UnitPosition = new UnitPosition(0, 7);
            mSubTitleText.Hide();

            mTitleText.InheritScale = false;
        }

        /// <summary>
        /// The root fills its parent both ways, keeps children top-centred with a 7-unit gap, and
        /// uses the same relative corner radius as the icon component.
        /// </summary>
        private Layout CreateRootLayout(string name, LayoutTypes type = LayoutTypes.Flex)
        {
            Layout layout = new Layout(type)
            { CornerRadius = new Tizen.NUI.Vector4(0.045454547f, 0.045454547f, 0.045454547f, 0.045454547f), CornerRadiusPolicy = Tizen.NUI.VisualTransformPolicyType.Relative, Name = name };
            layout.LayoutParam.Align = Aligns.TopCenter;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            layout.LayoutParam.ItemGap = 7;
            elements[name] = layout;

            return layout;
        }

        /// <summary>
        /// Inner layouts are transparent with zero gap, so their children pack together with no
        /// spacing.
        /// </summary>
        private Layout CreateLayout(string name, LayoutTypes type = LayoutTypes.Flex)
        {
            Layout layout = new Layout(type)
            { Name = name, BackgroundColor = Tizen.NUI.Color.Transparent };
            layout.LayoutParam.ItemGap = 0;
            elements[name] = layout; 

            return layout;
        }

        private ComponentBase CreateComponentBase(string name)
        {
            ComponentBase compBase = new ComponentBase()
            { Name = name };
            elements[name] = compBase;

            return compBase;
        }

        /// <summary>
        /// Builds a rounded-rectangle plate themed with a background chip and a radius of 1 unit.
        /// </summary>
        private UIPlate CreateUIPlate(string name)
        {
            UIPlate uiPlate = new UIPlate()
            { Name = name, PlateType = "RoundRect", ThemeBackgroundColorChip = "CC_BG200", UnitRadius = 1 };

            elements[name] = uiPlate;

            return uiPlate;
        }

        /// <summary>
        /// Gives the card a default 19 by 19 size, which the constructor sets again through
        /// ICON_SIZE. Touch and tap input are switched off so the image does not react to pointer
        /// input.
        /// </summary>
        private RoundedCard CreateRoundedCard(string name)
        {
            RoundedCard rCard = new RoundedCard("C_Card01", 2)
            { UnitSize = new UnitSize(19, 19) };

            rCard.InputEnabler["Touch"] = false;
            rCard.InputEnabler["Tap"] = false;
            elements[name] = rCard;

            return rCard;
        }

        /// <summary>
        /// The type string selects the text box style, single-line by default. Boxes are
        /// transparent and never take focus, so focus stays on other elements.
        /// </summary>
        private TextBox CreateTextBox(string name, string type = "C_TextBoxSingleLine_01")
        {
            TextBox tBox = new TextBox(type)
            { Name = name, BackgroundColor = Tizen.NUI.Color.Transparent, Focusable = false };
            elements[name] = tBox;

            return tBox;
        }
    }
}
