/*
 * Builds an empty-state card. A centered column 1-2 stacks an image row, a text row and a button
 * row. The image fills the first row and the multi-line info text fills the second. A round-rect
 * plate and a label both fill the third to form the action button. Sizes and paddings come from
 * NoItemCard. The constructor adds layouts first, and each component's FillToParent policies rely
 * on its parent row already existing.
 */
using MimeVex.Style;
using MimeVex.Utility;
using Tizen.TV.FLUX.Component;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
    class STNoItemCardPreset : CardPresetBase
    {
        public STNoItemCardPreset()
        {
            InitializeLayouts();
            InitializeComponents();
        }

        private void InitializeLayouts()
        {
            // Column settings are set through a nested initializer into the LayoutParam the Layout
            // already holds; no UnitSize is set here.
            var layout_1_2 = new Layout(LayoutTypes.VerticalBox)
            {
                LayoutParam =
                {
                    ItemGap = 0,
                    Align = Aligns.Center,
                    Padding = NoItemCard.Layout_1_2_Padding,
                }
            };
            this.AddToElementTree("1-2", layout_1_2);
            {
                var layout = new Layout(LayoutTypes.HorizontalBox)
                {
                    UnitSize = NoItemCard.Layout_1_2_1_Size,
                    LayoutParam =
                    {
                        ItemGap = 0,
                        Align = Aligns.VerticalCenter,
                        Padding = NoItemCard.Layout_1_2_1_Padding,
                    },
                };
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                // The image row spans the column's width at a fixed height.
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                this.AddToElementTree("1-2-1", layout);
            }
            {
                var layout = new Layout(LayoutTypes.HorizontalBox)
                {
                    UnitSize = NoItemCard.Layout_1_2_2_Size,
                    LayoutParam =
                    {
                        ItemGap = 0,
                        Align = Aligns.VerticalCenter,
                        Padding = NoItemCard.Layout_1_2_2_Padding,
                    },
                };
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                // Fill on both axes lets the text row grow, unlike the two fixed-height rows
                // around it.
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                this.AddToElementTree("1-2-2", layout);
            }
            {
                // Unknown type rather than a box, so its plate and label are not lined up next to
                // each other; both fill the row.
                var layout = new Layout(LayoutTypes.Unknown)
                {
                    UnitSize = NoItemCard.Layout_1_2_3_Size,
                    LayoutParam =
                    {
                        ItemGap = 0,
                        Align = Aligns.VerticalCenter,
                        Padding = NoItemCard.Layout_1_2_3_Padding,
                    }
                };
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                this.AddToElementTree("1-2-3", layout);
            }
        }

        private void InitializeComponents()
        {
            {
                // Image stretched to fill its row on both axes.
                var component = new ImageBox("C_ImageBox_01")
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    },
                };

                this.AddToElementTree("1-2-1-1", component, "TopImage");
            }
            {
                // Wrapping info text at T20 in the dimmer Info260 preset, filling its row.
                var component = new TextBox("C_TextBoxMultiLine_01")
                {
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                    OverflowOption = TextBox.TextOverflowOption.WrapEllipsis,
                    PointSize = Constant.T20,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    },
                    TextWeight = FontWeightInfo.QuavilorOneUI600
                };
                component.ThemeColor[ComponentThemeColorKey.TextColor].ColorPreset = ColorPresetInfo.Info260;

                this.AddToElementTree("1-2-2-1", component, "InfoText");
            }

            // Resolved once before building the plate that uses it as its image.
            string roundImagePath = GlobalImageResourceManager.GetImageResourcePath("st_noitem_card_btn_bg.svg");
            {
                // Round-rect plate with both shadows off, drawn from the resolved SVG and filling
                // the button row.
                var component = new UIPlate()
                {
                    LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                },
                    Shadow1Enable = false,
                    Shadow2Enable = false,
                    PlateType = "RoundRect",
                    PlaneImageResourceURL = roundImagePath,
                };

                this.AddToElementTree("1-2-3-1", component);
            }
            {
                // Button label, centered on both axes at T28 and medium weight, added after the
                // plate in the same row.
                var component = new TextBox("C_TextBoxSingleLine_01")
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    },
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    OverflowOption = TextBox.TextOverflowOption.WrapEllipsis,
                    PointSize = Constant.T28,
                    TextWeight = FontWeightInfo.QuavilorOneUI500
                };
                // Uses a color chip rather than a color preset, unlike the other text boxes in
                // these presets.
                component.ThemeColor[ComponentThemeColorKey.TextColor].ColorChip = ColorChipInfo.Basic1100;

                this.AddToElementTree("1-2-3-2", component, "ActionButton");
            }
        }
    }
}
