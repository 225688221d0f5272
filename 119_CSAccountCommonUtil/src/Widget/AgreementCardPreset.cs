/*
 * Builds the element tree for AgreementCard: a transparent box layout that holds a 5×5 check icon
 * and a multi-line text box, centred vertically.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    public class AgreementCardPreset : CardPresetBase
    {
        public AgreementCardPreset()
        {
            SSOLogger.Start();
            var layout = new SSOLayout(LayoutTypes.BoxLayout)
            {
                Name = "Card_Layout",
                MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(153, 11),
                MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(79, 11),
                BackgroundColor = Color.Transparent
            };
            // Widths add up exactly. Padding 3+3, icon 5, gap 2 and a text box of 66 to 140 give
            // 79 to 153, the layout's own minimum and maximum width.
            layout.LayoutParam.ItemGap = 2;
            layout.LayoutParam.Align = Aligns.VerticalCenter;
            layout.LayoutParam.Padding.Left = 3;
            layout.LayoutParam.Padding.Right = 3;
            this.AddToElementTree("1-2", layout);

            var checkIcon = new SSOCheckIcon("C_CheckBox_01")
            {
                Name = "Card_CheckBox",
                UnitSize = new UnitSize(5, 5),
            };
            this.AddToElementTree("1-2-1", checkIcon, "Card_CheckBox");

            // The text box is 10 units high inside the 11-unit layout, with overflow option
            // OverFlow3 and point size T24.
            var textBox = new SSOTextBox("C_TextBoxMultiLine_01")
            {
                Name = "Card_TextBox",
                MaximumUnitSize = new UnitSize(140, 10),
                MinimumUnitSize = new UnitSize(66, 10),
                OverflowOption = SSOTextOverflow.OverFlow3,
                PointSize = Constant.T24,
            };
            // The name "Card_TextBox" must match the GetElement lookups in AgreementCard.
            this.AddToElementTree("1-2-2", textBox, "Card_TextBox");
            SSOLogger.End();
        }
    }
}
