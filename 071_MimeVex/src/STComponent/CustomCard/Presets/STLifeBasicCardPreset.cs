/*
 * Builds a service-style card. A fixed-size horizontal row 1-1 holds a padded column 1-2, which
 * stacks a title box, a body box and a horizontal row 1-2-3. The constructor adds all layouts
 * first, then the two text boxes, which come from one factory and differ only in point size, unit
 * size and end padding. Row 1-2-3 gets no components here.
 */
using MimeVex.Style;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
    class STLifeBasicCardPreset : CardPresetBase
    {
        public STLifeBasicCardPreset()
        {
            InitializeLayouts();
            InitializeComponents();
        }

        private void InitializeLayouts()
        {
            var layout_1_1 = new Layout(LayoutTypes.HorizontalBox)
            {
                UnitSize = Style.ServiceCard.Size,
                LayoutParam = new FluxLayoutParam
                {
                    Align = Aligns.VerticalCenter,
                    WidthResizePolicy = ResizePolicyTypes.Fixed,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                }
            };
            // Added before the braces and named with its own key, like every element in this
            // preset.
            AddToElementTree("1-1", layout_1_1, "1-1");
            {
                // Padding is 4 on the left and right, 3 on top and 2 at the bottom, with children
                // aligned top-center.
                var layout = new Layout(LayoutTypes.VerticalBox)
                {
                    UnitSize = Style.ServiceCard.Layout_1_2_Size,
                    LayoutParam = new FluxLayoutParam()
                    {
                        Align = Aligns.TopCenter,
                        Padding = new Padding
                        {
                            Left = 4,
                            Right = 4,
                            Top = 3,
                            Bottom = 2
                        }
                    }
                };

                this.AddToElementTree("1-2", layout, "1-2");
            }

            {
                var layout = new Layout(LayoutTypes.HorizontalBox) { UnitSize = Style.ServiceCard.Layout_1_2_3_Size };
                // One unit of gap between items, with width set to fill the parent column.
                layout.LayoutParam = new FluxLayoutParam()
                {
                    ItemGap = 1,
                    Align = Aligns.VerticalCenter,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                };

                this.AddToElementTree("1-2-3", layout, "1-2-3");
            }
        }

        /// <summary>
        /// Multi-line, top-left text that wraps with an ellipsis. Height is Fixed, so each box
        /// keeps the UnitSize its caller sets. The LayoutParam nested initializer writes into the
        /// object TextBox already holds.
        /// </summary>
        private TextBox CreateTextBox(int pointSize)
        {
            var comp = new TextBox("C_TextBoxMultiLine_01")
            {
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                OverflowOption = TextBox.TextOverflowOption.WrapEllipsis,
                PointSize = pointSize,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent, HeightResizePolicy = ResizePolicyTypes.Fixed },
                TextWeight = FontWeightInfo.QuavilorOneUI600
            };
            comp.ThemeColor[ComponentThemeColorKey.TextColor].ColorPreset = ColorPresetInfo.Info2100;

            return comp;
        }

        private void InitializeComponents()
        {
            {
                var component = CreateTextBox(Constant.T28);
                // Title box, 92 by 7 units at T28, with 1 unit of end padding.
                component.UnitSize = new UnitSize(92, 7);
                component.UnitPadding = new Tizen.NUI.Extents(0, 1, 0, 0);
                this.AddToElementTree("1-2-1", component, "1-2-1");
            }

            {
                var component = CreateTextBox(Constant.T24);
                // Body box, 92 by 12 units at the smaller T24, so it is taller for more wrapped
                // lines, with 2 units of end padding.
                component.UnitSize = new UnitSize(92, 12);
                component.UnitPadding = new Tizen.NUI.Extents(0, 2, 0, 0);
                this.AddToElementTree("1-2-2", component, "1-2-2");
            }
        }
    }
}
