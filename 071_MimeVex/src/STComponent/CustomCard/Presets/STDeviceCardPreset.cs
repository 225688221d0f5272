/*
 * Builds a device card's element tree. A column 1-2 holds a header row 1-2-1 and a text row 1-2-2.
 * The header has a device icon area on the left and an action icon slot on the right, and three
 * single-line text boxes fill the text row. The constructor adds all layouts before any
 * components, so each container key exists before the keys that extend it. Every layout param
 * comes from MakeLayoutParam, with resize policies set afterwards, and the two static fields
 * decide whether debug tints and red borders show.
 */
using MimeVex.Style;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
    class STDeviceCardPreset : CardPresetBase
    {
        /// <summary>
        /// Alpha for the debug background colors below. At 0 every tint is fully transparent, and a
        /// positive value also turns on border.
        /// </summary>
        private static float developModeOnly = 0f;
        /// <summary>
        /// Traced from developModeOnly: 0f &gt; 0f is false, so border is 0, and any positive value
        /// gives 1. Static initializers run in textual order, so this field must stay below
        /// developModeOnly to see its value.
        /// </summary>
        private static uint border = (uint)(developModeOnly > 0f ? 1 : 0);

        public STDeviceCardPreset()
        {
            InitializeLayouts();
            InitializeComponents();
        }

        private void InitializeLayouts()
        {
            var layout_1_2 = new Layout();
            {
                // Vertical column that stacks the header row above the text row, with 2 units of
                // padding on every side.
                layout_1_2.LayoutParam = MakeLayoutParam(type: LayoutTypes.VerticalBox, align: Aligns.Center, padding: 2);

                this.AddToElementTree("1-2", layout_1_2);
            }
            {
                var layout = new Layout()
                {
                    UnitSize = Style.NormalCard.Layout_1_2_1_Size,
                    BackgroundColor = new Color(1f, 0, 0, developModeOnly),
                };
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.HorizontalBox, align: Aligns.VerticalCenter);
                // MakeLayoutParam takes no resize arguments, so Fill is set on the returned param
                // afterwards to stretch the header across the column.
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;

                this.AddToElementTree("1-2-1", layout);
            }
            {
                var layout = new Layout()
                {
                    UnitSize = Style.NormalCard.Layout_1_2_1_1_Size,
                    MinimumUnitSize = Style.NormalCard.Layout_1_2_1_1_Min_Size,
                    BackgroundColor = new Color(0f, 1f, 0f, developModeOnly),
                };
                // Device icon slot, kept no smaller than Layout_1_2_1_1_Min_Size, with Fill width
                // beside the fixed action slot.
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.HorizontalBox, align: Aligns.Left);
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;

                this.AddToElementTree("1-2-1-1", layout);
            }
            {
                var layout = new Layout()
                {
                    UnitSize = Style.Card.IconSize,
                    BackgroundColor = new Color(0f, 0f, 1f, developModeOnly),
                };
                // Fixed width holds the action slot at IconSize next to its Fill sibling 1-2-1-1,
                // and Right alignment places it at the row's end.
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.Unknown, align: Aligns.Right);
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;

                this.AddToElementTree("1-2-1-2", layout, "actionIconArea");
            }
            {
                var layout = new Layout()
                {
                    UnitSize = Style.NormalCard.Layout_1_2_1_Size,
                    BackgroundColor = new Color(0.5f, 0.5f, 1f, developModeOnly),
                };
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.HorizontalBox, align: Aligns.Left);
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                // Fill on both axes; as a HorizontalBox it lines up the text boxes 1-2-2-1 to
                // 1-2-2-3.
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;

                this.AddToElementTree("1-2-2", layout);
            }
        }

        private void InitializeComponents()
        {
            Icons();
            TextBoxs();
        }

        private void Icons()
        {
            {
                var layout = new Layout()
                {
                    UnitSize = Style.Card.IconSize
                };
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.Unknown, align: Aligns.Left);

                // Container in the device icon slot; its children 1-2-1-1-1-1 and 1-2-1-1-1-2 each
                // get the full IconSize, so icon and decoration share one footprint.
                this.AddToElementTree("1-2-1-1-1", layout);
            }
            {
                var layout = new Layout()
                {
                    UnitSize = Style.Card.IconSize
                };
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.HorizontalBox, align: Aligns.Left);

                this.AddToElementTree("1-2-1-1-1-1", layout, "deviceIconArea");
            }
            {
                var layout = new Layout()
                {
                    UnitSize = Style.Card.IconSize
                };
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.Unknown, align: Aligns.Left);

                this.AddToElementTree("1-2-1-1-1-2", layout, "deviceIconDecorationArea");
            }
            
            {
                var component = new ImageBox()
                {
                    Name = "actionIcon",
                    UnitSize = Style.Card.IconSize,
                    BorderColor = Color.Red,
                    BorderWidth = border,
                };

                this.AddToElementTree("1-2-1-2-1", component);
            }
        }

        private void TextBoxs()
        {
            // Shared settings for the three text boxes. It is static, so it captures nothing from
            // the instance and reads only the static border, and callers set Name and text color
            // after it.
            static void Configure(TextBox component)
            {
                component.UnitSize = Style.NormalCard.TextBox;
                component.TextWeight = FontWeightInfo.QuavilorOneUI600;
                component.PointSize = Constant.T24;
                component.OverflowOption = TextBox.TextOverflowOption.Ellipsis;
                component.HorizontalAlign = HorizontalAlignment.Begin;
                component.VerticalAlign = VerticalAlignment.Center;
                // Extents order is start, end, top, bottom, so this is 2 units of leading padding
                // only.
                component.UnitPadding = new Extents(2, 0, 0, 0);
                component.BorderColor = Color.Red;
                component.BorderWidth = border;
            };

            {
                var component = new TextBox("C_TextBoxSingleLine_01");
                Configure(component);
                component.Name = "roomName";
                // Room and device names use Info2100, while deviceState uses Info260.
                component.ThemeColor["TextColor"].ColorPreset = ColorPresetInfo.Info2100;

                this.AddToElementTree("1-2-2-1", component, "roomName");
            }

            {
                var component = new TextBox("C_TextBoxSingleLine_01");
                Configure(component);
                component.Name = "deviceName";
                component.ThemeColor["TextColor"].ColorPreset = ColorPresetInfo.Info2100;

                this.AddToElementTree("1-2-2-2", component, "deviceName");
            }

            {
                var component = new TextBox("C_TextBoxSingleLine_01");
                Configure(component);
                component.Name = "deviceState";
                component.ThemeColor["TextColor"].ColorPreset = ColorPresetInfo.Info260;

                this.AddToElementTree("1-2-2-3", component, "deviceState");
            }
        }

        /// <summary>
        /// Padding is set through a nested initializer, which writes into the Padding object
        /// FluxLayoutParam already holds rather than a new one. The same value goes on every side,
        /// so padding: 2 gives 2 on top, bottom, left and right, and gap defaults to 0.
        /// </summary>
        private FluxLayoutParam MakeLayoutParam(LayoutTypes type = LayoutTypes.HorizontalBox, int gap = 0, Aligns align = Aligns.VerticalCenter, int padding = 0)
        {
            return new FluxLayoutParam()
            {
                type = type,
                ItemGap = gap,
                Align = align,
                Padding =
                {
                    Top = padding,
                    Bottom = padding,
                    Left = padding,
                    Right = padding,
                },
            };
        }
    }
}
