/*
 * Gives SubText11 layout weight 3 and SubText12 weight 7, skipping either text box if the base did
 * not create it.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileTripleLine01 : TextTileTripleLinePresetBase
    {
        public CTextTileTripleLine01()
            : base()
        {
            if (this.SubText11 != null)
            {
                this.SubText11.LayoutParam.Weight = 3;
            }

            if (this.SubText12 != null)
            {
                this.SubText12.LayoutParam.Weight = 7;
            }
        }
    }
}
