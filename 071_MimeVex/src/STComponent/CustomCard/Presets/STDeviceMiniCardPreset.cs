/*
 * Builds a smaller device card: a left-aligned column 1-2 holding an icon slot 1-2-1 and two
 * single-line text boxes for the device name and state. The icon slot holds a still image and a
 * frame image box at the same IconSize. The constructor adds the layouts first, then icons, then
 * text. Each text box is configured inline rather than through a shared helper, and the static
 * debug fields work as in the full device card.
 */
using MimeVex.Style;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
    class STDeviceMiniCardPreset : CardPresetBase
    {
        private static float developModeOnly = 0f;
        /// <summary>
        /// With developModeOnly at 0 this is 0, so the red outlines on every component here stay
        /// invisible.
        /// </summary>
        private static uint border = (uint)(developModeOnly > 0f ? 1 : 0);

        public STDeviceMiniCardPreset()
        {
            InitializeLayouts();
            InitializeComponents();
        }

        private void InitializeLayouts()
        {
            var layout_1_2 = new Layout();
            {
                // Vertical column, left-aligned, with 1 unit of padding on every side; it stacks
                // 1-2-1, 1-2-2 and 1-2-3 in key order.
                layout_1_2.LayoutParam = MakeLayoutParam(type: LayoutTypes.VerticalBox, align: Aligns.Left, padding: 1);

                this.AddToElementTree("1-2", layout_1_2);
            }
            {
                var layout = new Layout();
                layout.UnitSize = Style.Card.IconSize;
                // Unknown type rather than a box, sized to IconSize so both icon components below
                // fit it exactly.
                layout.LayoutParam = MakeLayoutParam(type: LayoutTypes.Unknown, align: Aligns.VerticalCenter);

                this.AddToElementTree("1-2-1", layout);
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
                var component = new ImageBox()
                {
                    UnitSize = Style.Card.IconSize,
                    BorderColor = Color.Red,
                    BorderWidth = border,
                };

                this.AddToElementTree("1-2-1-1", component, "deviceIcon");
            }
            {
                var component = new FrameImageBox()
                {
                    UnitSize = Style.Card.IconSize,
                    BorderColor = Color.Red,
                    BorderWidth = border,
                };

                // Frame image box for the device animation, sharing the slot and size of the still
                // icon at 1-2-1-1.
                this.AddToElementTree("1-2-1-2", component, "deviceAni");
            }
        }

        private void TextBoxs()
        {
            {
                var component = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "deviceName",
                    UnitSize = Style.NormalCard.TextBox,
                    TextWeight = FontWeightInfo.QuavilorOneUI600,
                    PointSize = Constant.T20,
                    OverflowOption = TextBox.TextOverflowOption.Ellipsis,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    UnitPadding = new Extents(2, 0, 0, 0),
                    BorderColor = Color.Red,
                    BorderWidth = border,
                };
                component.ThemeColor["TextColor"].ColorPreset = ColorPresetInfo.Info2100;
                // The width policy is set on the view itself, not on LayoutParam, so the name
                // spans its parent's width.
                component.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;

                this.AddToElementTree("1-2-2", component, "deviceName");
            }

            {
                var component = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "deviceState",
                    UnitSize = Style.NormalCard.TextBox,
                    TextWeight = FontWeightInfo.QuavilorOneUI600,
                    PointSize = Constant.T16,
                    OverflowOption = TextBox.TextOverflowOption.Ellipsis,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    UnitPadding = new Extents(2, 0, 0, 0),
                    BorderColor = Color.Red,
                    BorderWidth = border,
                };
                // The state line is smaller, at T16 against the name's T20, and uses the dimmer
                // Info260 preset.
                component.ThemeColor["TextColor"].ColorPreset = ColorPresetInfo.Info260;
                component.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
                // The element's Name is deviceState while the name passed here is description; the
                // two are separate values.
                this.AddToElementTree("1-2-3", component, "description");
            }
        }

        /// <summary>
        /// Same helper as in the full device card: one padding value applied to all four sides
        /// through a nested initializer into the existing Padding object.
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
