/*
 * Builds the member card layout on the base preset: a 59x21 column with the title above a content
 * column, which stacks the large price and a small coloured state badge, followed by a multi-line
 * date box. MemberCard looks up the title, price, state and date boxes by the names given here, so
 * renaming one leaves that card field null.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Card 하나에 대한 프리셋
    /// </summary>
    internal class MemberCardPreset : MembershipCardPresetBase
    {
        public MemberCardPreset()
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
            // The content height is price 11 + badge 4 with no gap = 15 units.
            AddToElementTree("1-2-1-2", content);

            // DisplayPrice
            var price = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T64, "QuavilorOneUI_700");
            price.UnitSizeHeight = 11;
            price.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitToSize;
            AddToElementTree("1-2-1-2-1", price, "ArtMembershipDisplayPrice");

            // Subscribed / Unsubscribed
            var state = CreateTextBox("C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T20, "QuavilorOneUI_600", VerticalAlignment.Center, HorizontalAlignment.Center, 3);
            state.UnitSize = new UnitSize(4, 4);
            state.OverflowOption = 3;
            // Blue is only the starting badge colour; MemberCard sets it to grey or blue when data
            // is bound.
            state.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Blue";
            state.UnitPadding = new Extents(2, 2, 0, 0);
            AddToElementTree("1-2-1-2-2", state, "ArtMembershipState");

            // MemberShip Date
            var date = CreateTextBox("C_TextBoxMultiLine_01", "CC_Basic1100", Constant.T20, "QuavilorOneUI_400");
            date.UnitSize = new UnitSize(59, 16);
            // Inside the base column, top padding 3 + 21 + gap 2 + this 16 = 42 of the card's 59
            // units.
            AddToElementTree("1-2-2", date, "ArtMembershipDate");
        }
    }
}
