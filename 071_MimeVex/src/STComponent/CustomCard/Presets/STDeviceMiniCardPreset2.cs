/*
 * Builds a minimal card made of one small loading indicator inside a vertical column 1-2. The
 * constructor adds the column before the indicator whose key extends it.
 */
using MimeVex.Style;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
    class STDeviceMiniCardPreset2 : CardPresetBase
    {
        private static float developModeOnly = 0f;
        /// <summary>
        /// Evaluates to 0 while developModeOnly is 0, keeping the indicator's red outline
        /// invisible.
        /// </summary>
        private static uint border = (uint)(developModeOnly > 0f ? 1 : 0);

        public STDeviceMiniCardPreset2()
        {
            Layouts();
            Components();
        }

        private void Layouts()
        {
            var layout_1_2 = new Layout();
            {
                // Vertical column, centered vertically, with 1 unit of padding on every side.
                layout_1_2.LayoutParam = MakeLayoutParam(type: LayoutTypes.VerticalBox, align: Aligns.VerticalCenter, padding: 1);

                this.AddToElementTree("1-2", layout_1_2);
            }
        }

        private void Components()
        {
            Icons();
        }

        private void Icons()
        {
            {
                // Small loading indicator at IconSize. Its Name is actionIcon while it is added
                // under the name loading, so the two values differ.
                var component = new Loading("C_Loading_01")
                {
                    Name = "actionIcon",
                    UnitSize = Style.Card.IconSize,
                    IndicatorSize = Loading.IndicatorSizeType.Small,
                    BorderColor = Color.Red,
                    BorderWidth = border,
                };

                this.AddToElementTree("1-2-1", component, "loading");
            }
        }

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
