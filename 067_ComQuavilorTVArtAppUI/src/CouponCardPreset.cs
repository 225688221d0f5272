/*
 * Builds the coupon card layout on top of the base membership preset: a 59x27 column holding a
 * single-line title and a multi-line intro, followed by a top-aligned multi-line description box.
 * Each text box is registered under a dash-separated key and a name, and a card control can fetch
 * it by that name.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Card 하나에 대한 프리셋
    /// </summary>
    internal class CouponCardPreset : MembershipCardPresetBase
    {
        public CouponCardPreset()
        {
            // 1column (0 row 0 col)

            // 1-2 (0 row 1 col) + 1-2 (0 row 2 col) 2줄
            // Card 크기 : 69 x 59
            var column = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = new UnitSize(59, 27),
                LayoutParam =
                {
                    Align = Aligns.Center,
                    ItemGap = 1
                }
            };
            // The column height is title 5 + gap 1 + intro 21 = 27 units.
            AddToElementTree("1-2-1", column);
            
            // CardTitle (title) 1줄 
            var title = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info1100", Constant.T24, "QuavilorOneUI_700");
            title.UnitSizeHeight = 5;
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitToSize;
            AddToElementTree("1-2-1-1", title, "ArtCouponTitle");

            // CardIntroText (content)
            var intro = CreateTextBox("C_TextBoxMultiLine_01", "CP_Info1100", Constant.T40, "QuavilorOneUI_700");
            intro.UnitSizeHeight = 21;
            intro.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitToSize;
            AddToElementTree("1-2-1-2", intro, "ArtCouponSubTitle");
                        
            // CardDescription (description)
            var description = CreateTextBox("C_TextBoxMultiLine_01", "CP_Info1100", Constant.T24, "QuavilorOneUI_400", VerticalAlignment.Top);
            // Inside the base "1-2" column, top padding 3 + column 27 + gap 2 + this 25 fill 57 of
            // the card's 59 units.
            description.UnitSize = new UnitSize(59, 25);
            AddToElementTree("1-2-2", description, "ArtCouponDescription");           
        }
    }
}
