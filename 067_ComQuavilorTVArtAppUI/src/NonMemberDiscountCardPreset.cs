/*
 * Builds the discounted non-member layout on the base preset. A 59x21 column holds the title above
 * a content column that stacks the large price and a red original-price badge. Below it come
 * top-aligned benefits and bottom-aligned disclaimer boxes. The upper part mirrors
 * MemberCardPreset with the badge in red, and the lower part mirrors NonMemberCardPreset.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Card 하나에 대한 프리셋
    /// </summary>
    internal class NonMemberDiscountCardPreset : MembershipCardPresetBase
    {
        public NonMemberDiscountCardPreset()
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
            // The column height is title 5 + gap 1 + content 15 = 21 units.
            AddToElementTree("1-2-1", column);
            
            // CardTitle (title) 1줄 
            var title = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T24, "QuavilorOneUI_700");
            title.UnitSizeHeight = 5;
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitToSize;
            AddToElementTree("1-2-1-1", title, "ArtMembershipTitle");

            // CardContent 구성
            var content = new Layout(LayoutTypes.Vertical)
            {
                UnitSizeHeight = 15,
                LayoutParam =
                {
                    Align = Aligns.Center,
                    WidthResizePolicy = ResizePolicyTypes.UnitToSize,
                    ItemGap = 0
                }
            };
            // The content stacks price 11 and badge 4 with no gap, giving its height of 15.
            AddToElementTree("1-2-1-2", content);

            // DisplayPrice
            var price = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T64, "QuavilorOneUI_700");
            price.UnitSizeHeight = 11;
            price.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitToSize;
            AddToElementTree("1-2-1-2-1", price, "ArtMembershipDisplayPrice");

            // OriginalPrice
            var originalPrice = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T20, "QuavilorOneUI_600", VerticalAlignment.Center, HorizontalAlignment.Center, 3);
            originalPrice.UnitSize = new UnitSize(4, 4);
            originalPrice.OverflowOption = 3;
            // Red marks the original-price badge, unlike the blue or grey state badge in the
            // member layout.
            originalPrice.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Red";
            originalPrice.UnitPadding = new Extents(2, 2, 0, 0);
            AddToElementTree("1-2-1-2-2", originalPrice, "ArtMembershipOriginalPrice");

            // CardIntroText
            var intro = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic1100", Constant.T20, "QuavilorOneUI_400", VerticalAlignment.Top);
            intro.UnitSize = new UnitSize(59, 16);
            // The benefits box follows the upper column and is top aligned, so short text starts
            // at its top edge.
            AddToElementTree("1-2-2", intro, "ArtMembershipText1");

            // CardDescription
            var description = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic170", Constant.T16, "QuavilorOneUI_400", VerticalAlignment.Bottom);
            description.UnitSize = new UnitSize(59, 12);
            // Inside the base column, padding 3 + 21 + gap 2 + 16 + gap 2 + 12 = 56 of the card's
            // 59 units. The disclaimer uses a smaller font constant and its own colour chip.
            AddToElementTree("1-2-3", description, "ArtMembershipText2");
        }
    }
}
