// Stand-in for the TV's theme helper (Tizen.TV.UIFW.UIConfig.ThemeHelper): a view's property is
// mapped to a colour chip so that a theme change recolours it. The map is kept; nothing is drawn
// and no theme ever changes.
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.UIFW.UIConfig
{
    public class ThemeHelper
    {
        public static ThemeHelper Instance { get; } = new ThemeHelper();

        readonly Dictionary<(View, string), string> map = new Dictionary<(View, string), string>();

        public void MapColorChip(View view, string propertyName, string colorChip)
        {
            map[(view, propertyName)] = colorChip;
        }

        public void UnMapColorChip(View view, string propertyName)
        {
            map.Remove((view, propertyName));
        }
    }
}
