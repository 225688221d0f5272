/*
 * Builds the element tree for the "C_SettingsListCard_02" preset. It is the same padded horizontal
 * row as preset 01, but without an icon area. The main text sits at "1-2-1" and the component area
 * at "1-2-2".
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Scene3DMap;
using MimeVex.Settings.Utility;
using MimeVex.Settings.Style;

namespace MimeVex.Settings.SettingsComponent.CustomCard.Preset
{
    internal class SettingsListCardPreset02 : CardPresetBase
    {
        public SettingsListCardPreset02()
        {
            InitializeLayouts();
            InitializeComponents();
        }

        private void InitializeLayouts()
        {
            Layout mainLayout = new Layout();
            // Gap of 2, centered, with left and right padding of 3.
            mainLayout.LayoutParam = MakeLayoutParam(LayoutTypes.Hbox, 2, Aligns.Center, 3);

            AddToElementTree("1-2", mainLayout);
        }

        private void InitializeComponents()
        {
            InitializeIcons();
            InitializeTextBoxs();
        }

        /// <summary>
        /// Despite the name, this adds only the component area; no "mainIconArea" element exists in
        /// this preset.
        /// </summary>
        private void InitializeIcons()
        {
            Layout componentArea = new Layout()
            {
                UnitSize = SettingsCard.ComponentAreaSize,
                BackgroundColor = SettingsCard.BackgroundColor,
            };
            componentArea.LayoutParam = MakeLayoutParam(LayoutTypes.Hbox, 0, Aligns.Fill, 0);

            AddToElementTree("1-2-2", componentArea, "componentArea");
        }

        private void InitializeTextBoxs()
        {
            // With no icon area, the text starts at 37 units and may grow to 87, against 26 and 76
            // in preset 01.
            var textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "mainText",
                MinimumUnitSize = new UnitSize(37, 6),
                UnitSize = new UnitSize(37, 6),
                MaximumUnitSize = new UnitSize(87, 6),
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T28,
                OverflowOption = 1,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };

            textBox.ThemeColor["TextColor"].ColorPreset = "CP_Info180";
            textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Inherit;

            AddToElementTree("1-2-1", textBox, "mainText");
        }

        /// <summary>
        /// Left and right padding share one value, as do top and bottom.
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
