/*
 * Builds the element tree for the "C_SettingsListCard_01" preset. A padded horizontal row at "1-2"
 * holds an icon area, a single-line main text and a component area. Their element names are the
 * ones SettingsListCard looks up through GetElement.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Settings.Style;

namespace MimeVex.Settings.SettingsComponent.CustomCard.Preset
{
    internal class SettingsListCardPreset01 : CardPresetBase
    {
        public SettingsListCardPreset01()
        {
            InitializeLayouts();
            InitializeComponents();
        }

        private void InitializeLayouts()
        {
            Layout mainLayout = new Layout();
            // Row with an item gap of 2, centered children, left and right padding of 3, and no
            // top or bottom padding.
            mainLayout.LayoutParam = MakeLayoutParam(LayoutTypes.Hbox, 2, Aligns.Center, 3);

            AddToElementTree("1-2", mainLayout);
        }

        private void InitializeComponents()
        {
            InitializeIcons();
            InitializeTextBoxs();
        }

        /// <summary>
        /// Adds both the icon area and the component area. Their names, "mainIconArea" and
        /// "componentArea", are what the card's MainIconArea and ComponentArea accessors look up.
        /// </summary>
        private void InitializeIcons()
        {
            Layout mainIconArea = new Layout()
            {
                UnitSize = SettingsCard.IconSize,
                BackgroundColor = SettingsCard.BackgroundColor,
            };
            mainIconArea.LayoutParam = MakeLayoutParam(LayoutTypes.Hbox, 0, Aligns.Fill, 0);

            AddToElementTree("1-2-1", mainIconArea, "mainIconArea");

            Layout componentArea = new Layout()
            {
                UnitSize = SettingsCard.ComponentAreaSize,
                BackgroundColor = SettingsCard.BackgroundColor,
            };
            componentArea.LayoutParam = MakeLayoutParam(LayoutTypes.Hbox, 0, Aligns.Fill, 0);

            AddToElementTree("1-2-3", componentArea, "componentArea");
        }

        private void InitializeTextBoxs()
        {
            // The text starts 26 units wide and may grow to 76, at a fixed height of 6. It is
            // named "mainText" so the card's MainText and SetOverFlowOption can find it.
            var textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "mainText",
                MinimumUnitSize = new UnitSize(26, 6),
                UnitSize = new UnitSize(26, 6),
                MaximumUnitSize = new UnitSize(76, 6),
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T28,
                OverflowOption = 1,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };

            textBox.ThemeColor["TextColor"].ColorPreset = "CP_Info180";
            textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Inherit;

            AddToElementTree("1-2-2", textBox, "mainText");
        }

        /// <summary>
        /// One value pads both left and right, another pads top and bottom; every parameter has a
        /// default, so callers pass only what differs.
        /// </summary>
        private FluxLayoutParam MakeLayoutParam(LayoutTypes type = LayoutTypes.Hbox, int gap = 0,
           Aligns align = Aligns.Center, int leftRightPadding = 0, int topBottomPadding = 0)
        {
            return new FluxLayoutParam
            {
                type = type,
                ItemGap = gap,
                Align = align,
                Padding =
                {
                    Top = topBottomPadding,
                    Bottom = topBottomPadding,
                    Left = leftRightPadding,
                    Right = leftRightPadding
                }
            };
        }
    }
}
