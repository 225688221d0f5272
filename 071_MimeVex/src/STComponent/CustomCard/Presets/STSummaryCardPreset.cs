/*
 * Builds the layout and component tree of a summary card. A right-aligned vertical root holds a
 * row with a device-icon slot and a main-value slot, room and device name text boxes, and a box
 * holding a status text and a provider icon. Layouts are registered first and components after,
 * each under a dash-separated key. Each component key extends a layout key registered earlier and
 * is passed a role name such as "Icon" or "Text1". Sizes mostly come from Style.NormalCard and
 * Style.Card, while paddings and the provider icon size come from Style.SummaryCard.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.CustomCard.Presets
{
    class STSummaryCardPreset : CardPresetBase
    {
        public STSummaryCardPreset()
        {
            // Layouts are added before components, whose keys extend the layout keys added here.
            InitializeLayouts();
            InitializeComponents();
        }

        private void InitializeLayouts()
        {
            // Root layout of this preset: stacks its children vertically, aligned to the center
            // right, with no gap.
            Layout layout_1_2 = new Layout(LayoutTypes.LinearVertical)
            {
                LayoutParam =
                {
                    Align = Aligns.CenterRight,
                    Padding = MimeVex.Style.SummaryCard.Layout_1_2_Padding,
                    ItemGap = 0,
                }
            };
            AddToElementTree("1-2", layout_1_2);

            // Horizontal row that holds the device-icon slot and the main-value slot side by side.
            Layout layout_1_2_1 = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = MimeVex.Style.NormalCard.Layout_1_2_1_Size,
                LayoutParam =
                {
                    Align = Aligns.CenterLeft,
                    Padding = MimeVex.Style.SummaryCard.Layout_1_2_1_Padding,
                    ItemGap = 0,
                } 
            };
            AddToElementTree("1-2-1", layout_1_2_1);

            // Device-icon slot: fills the row's width and aligns its content to the center right.
            Layout layout_1_2_1_1 = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = MimeVex.Style.NormalCard.Layout_1_2_1_1_Size,
                LayoutParam =
                {
                    Align = Aligns.CenterRight,
                    Padding = MimeVex.Style.SummaryCard.Layout_1_2_1_1_Padding,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    ItemGap = 0,
                }
            };
            AddToElementTree("1-2-1-1", layout_1_2_1_1);

            // Main-value slot gets the shared card icon size and puts its content at the bottom
            // right.
            Layout layout_1_2_1_2 = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = MimeVex.Style.Card.IconSize,
                LayoutParam =
                {
                    Align = Aligns.BottomRight,
                    Padding = MimeVex.Style.SummaryCard.Layout_1_2_1_2_Padding,
                    ItemGap = 0,
                }
            };
            AddToElementTree("1-2-1-2", layout_1_2_1_2);
            
            // Absolute layout sized as a normal text box, with a width relative to its parent; it
            // holds the status row "1-2-4-1" and the provider-icon slot "1-2-4-2".
            Layout layout_1_2_4 = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = MimeVex.Style.NormalCard.TextBox,
                LayoutParam =
                {
                    Padding = MimeVex.Style.SummaryCard.Layout_1_2_4_Padding,
                    WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent,
                    ItemGap = 0,
                }
            };
            AddToElementTree("1-2-4", layout_1_2_4);


            // Status row sets no unit width of its own, leaving its width to the FillToParent
            // policy; its height is relative to the parent.
            Layout layout_1_2_4_1 = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSizeWidth = 0,
                LayoutParam =
                {
                    Align = Aligns.CenterRight,
                    Padding = new Padding(),
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent,
                    ItemGap = 0,
                }
            };
            AddToElementTree("1-2-4-1", layout_1_2_4_1);

            // Provider-icon slot takes only its height from the provider icon size; its width fits
            // its child.
            Layout layout_1_2_4_2 = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSizeHeight = MimeVex.Style.SummaryCard.ProviderIconSize.Height,
                LayoutParam =
                {
                    Align = Aligns.BottomRight,
                    Padding = new Padding(),
                    WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                    ItemGap = 0,
                }
            };
            AddToElementTree("1-2-4-2", layout_1_2_4_2);
        }

        private void InitializeComponents()
        {
            InitializeIcons();
            InitializeTextBoxs();
        }

        private void InitializeIcons()
        {
            // Placed in the device-icon slot "1-2-1-1" under the role "Icon".
            ImageBox deviceIcon = new ImageBox()
            {
                Name = "deviceIcon",
                UnitSize = MimeVex.Style.Card.IconSize,
            };
            AddToElementTree("1-2-1-1-1", deviceIcon, "Icon");

            // Sized by the summary card's provider icon size and not by the shared card icon size.
            ImageBox providerIcon = new ImageBox()
            {
                Name = "providerIcon",
                UnitSize = MimeVex.Style.SummaryCard.ProviderIconSize
            };
            AddToElementTree("1-2-4-2-1", providerIcon, "ProviderIcon");
        }

        private void InitializeTextBoxs()
        {
            // Main value uses the larger T44 point size and end alignment, unlike the three T24
            // begin-aligned text boxes below; all four share the single-line style, the font
            // weight and the overflow option.
            TextBox mainValueBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "mainValue",
                UnitSize = MimeVex.Style.NormalCard.ValueTextBox,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T44,
                OverflowOption = 5,
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Center,
            };
            // Text color comes from a theme color preset; the room and device name boxes use this
            // same preset.
            mainValueBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            AddToElementTree("1-2-1-2-1", mainValueBox, "MainValue");

            // The name and status text boxes keep a start padding of 2 units.
            TextBox roomNameTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "roomName",
                UnitSize = MimeVex.Style.NormalCard.TextBox,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T24,
                OverflowOption = 5,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Tizen.NUI.Extents(2, 0, 0, 0),
            };
            roomNameTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            // Keys "1-2-2" and "1-2-3" extend the root key "1-2" directly; no layout is registered
            // under either.
            AddToElementTree("1-2-2", roomNameTextBox, "Text1");

            TextBox deviceNameTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "deviceName",
                UnitSize = MimeVex.Style.NormalCard.TextBox,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T24,
                OverflowOption = 5,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Tizen.NUI.Extents(2, 0, 0, 0),
            };
            deviceNameTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            AddToElementTree("1-2-3", deviceNameTextBox, "Text2");

            TextBox statusBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "deviceStatus",
                UnitSize = MimeVex.Style.NormalCard.TextBox,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T24,
                OverflowOption = 5,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Tizen.NUI.Extents(2, 0, 0, 0),
            };
            // Only the status text uses CP_Info160, unlike the CP_Info1100 preset of the other
            // three text boxes.
            statusBox.ThemeColor["TextColor"].ColorPreset = "CP_Info160";
            AddToElementTree("1-2-4-1-1", statusBox, "Text3");
        }
    }
}
