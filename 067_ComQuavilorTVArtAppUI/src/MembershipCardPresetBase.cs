/*
 * Defines the outer 69x59 vertical column at key "1-2", matching the card size MembershipCardBase
 * sets. Derived presets run this constructor first, then add sections under keys extending "1-2",
 * spaced by a gap of 2 below a top padding of 3.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Card 하나에 대한 프리셋
    /// </summary>
    internal class MembershipCardPresetBase : CardPresetBase
    {
        public MembershipCardPresetBase()
        {
            // 1column (0 row 0 col)
            // Card 크기 : 69 x 59
            var column = new Layout(LayoutTypes.Vertical) 
            {
                UnitSize = new UnitSize(69, 59),
                LayoutParam =
                {
                    Align = Aligns.Center,
                    ItemGap = 2,
                    Padding = { Top = 3 }
                }
            };
            AddToElementTree("1-2", column);          
        }
    }
}
