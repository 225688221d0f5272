/*
 * Centers the single-line tile's main text and gives UpdateMainText an empty body, so no
 * direction-based realignment replaces that centering.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileSingleLine01 : TextTileSingleLinePresetBase
    {
        public CTextTileSingleLine01()
            : base()
        {
            if (this.MainText != null)
            {
                this.MainText.HorizontalAlign = HorizontalAlignment.Center;
            }
        }

        internal override void UpdateMainText(UIDirection UIDirection)
        {
        }
    }
}
