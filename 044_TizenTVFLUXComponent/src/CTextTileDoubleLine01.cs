/*
 * Centers the main text and the first sub text, and overrides their direction updates with empty
 * bodies, so a UI direction change leaves the centered alignment in place.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileDoubleLine01 : TextTileDoubleLinePresetBase
    {
        public CTextTileDoubleLine01()
            : base()
        {
            if (this.MainText != null)
            {
                this.MainText.HorizontalAlign = HorizontalAlignment.Center;
            }

            if (SubText1 != null)
            {
                SubText1.HorizontalAlign = HorizontalAlignment.Center;
            }
        }

        internal override void UpdateMainText(UIDirection UIDirection)
        {
        }

        internal override void UpdateSubText1(UIDirection UIDirection)
        {
        }
    }
}
