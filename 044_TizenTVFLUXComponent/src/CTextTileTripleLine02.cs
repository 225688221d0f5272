/*
 * Aligns SubText12 to End at construction and flips it with the UI direction: End when original
 * settings are kept, Begin otherwise.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileTripleLine02 : TextTileTripleLinePresetBase
    {
        public CTextTileTripleLine02()
            : base()
        {
            if (this.SubText12 != null)
            {
                this.SubText12.HorizontalAlign = HorizontalAlignment.End;
            }
        }

        internal override void UpdateSubText12(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                this.SubText12.HorizontalAlign = HorizontalAlignment.End;
            }
            else
            {
                this.SubText12.HorizontalAlign = HorizontalAlignment.Begin;
            }
        }
    }
}
