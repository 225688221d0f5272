using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal interface IVisibilityChecker
    {
        /// <summary>
        /// widthScaleValue multiplies the widths of clipRoot and items; ignoreHalfVisible asks for
        /// items fully inside, reverseCheckOrder searches from the last item.
        /// </summary>
        int FindVisibleItemIndex(List<NListItem> items, View clipRoot, float widthScaleValue, bool ignoreHalfVisible = false, bool reverseCheckOrder = false);
    }
}
