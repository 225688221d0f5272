/*
 * Builds the non-member layout on the base preset: a 59x21 column with the title and a large
 * price, then a top-aligned benefits box and a smaller bottom-aligned disclaimer box. Each box
 * uses a name that NonMemberCard looks up.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Card 하나에 대한 프리셋
    /// </summary>
    internal class NonMemberCardPreset : MembershipCardPresetBase
    {
        public NonMemberCardPreset()
        {
            // 1column (0 row 0 col)

            // 1-2 (0 row 1 col) + 1-2 (0 row 2 col) 2줄
            // Card 크기 : 69 x 59
            var column = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = new UnitSize(59, 21),
                LayoutParam =
                {
                    Align = Aligns.Center,
                    ItemGap = 1
                }
            };
            // Title 5 + gap 1 + price 11 fill 17 of this column's 21 units.
            AddToElementTree("1-2-1", column);
            
            // CardTitle (title) 1줄 
            var title = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T24, "QuavilorOneUI_700");
            title.UnitSizeHeight = 5;
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitToSize;
            AddToElementTree("1-2-1-1", title, "ArtMembershipTitle");

            // DisplayPrice
            var price = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T64, "QuavilorOneUI_700");
            price.UnitSizeHeight = 11;
            price.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitToSize;
            AddToElementTree("1-2-1-2", price, "ArtMembershipDisplayPrice");

            // CardIntroText
            var intro = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic1100", Constant.T20, "QuavilorOneUI_400", VerticalAlignment.Top);
            intro.UnitSize = new UnitSize(59, 16);
            // Top alignment here and bottom alignment on the disclaimer push the two text blocks
            // toward opposite edges of their boxes.
            AddToElementTree("1-2-2", intro, "ArtMembershipText1");

            // CardDescription
            var description = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic170", Constant.T16, "QuavilorOneUI_400", VerticalAlignment.Bottom);
            description.UnitSize = new UnitSize(59, 12);
            // Inside the base column, top padding 3 + 21 + gap 2 + 16 + gap 2 + 12 = 56 of the
            // card's 59 units.
            AddToElementTree("1-2-3", description, "ArtMembershipText2");
        }
    }
}
