using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// A tile whose extension carries the dim, title-switch and extra-info-icon values.
    /// </summary>
    public class UIJsonContentApp : UIJsonTile
    {
        public UIJsonContentAppExtension extension { get; set; } = new UIJsonContentAppExtension();
    }

    public class UIJsonContentAppExtension
    {
        public bool dim { get; set; } = false;

        /// <summary>
        /// Defaults to "off"; Data always overwrites it with "on" or "off".
        /// </summary>
        public string titleswitch { get; set; } = "off";

        public string extra_info_icon { get; set; } = string.Empty;

    }

    public class ResourceContentApp
    {
        /// <summary>
        /// When titleOSDEnable is false and titleOnlyDescription is false, no title or subtitle
        /// text is set at all.
        /// </summary>
        public static UIJsonContentApp Data(string uiType, bool isTopRow, string title, string subtile, string icon, bool titleOSDEnable, bool titleOnlyDescription, string extraInfoIcon, bool dim = false)
        {
            UIJsonContentApp data = new UIJsonContentApp();
            data.type = uiType;
            data.is_top_row = isTopRow;
            data.lf_focused_icon = icon;
            data.extension.extra_info_icon = extraInfoIcon;
            data.extension.dim = dim;
            if (dim)
            {
                // Exception Handling : only 'Empty Album Tile' don't need a loading time.
                data.select_loading_time = 0;
            }

            if (titleOSDEnable)
            {
                // Null is turned into an empty string so the serialized title and subtitle are
                // never null.
                data.title = string.IsNullOrEmpty(title) ? string.Empty : title;
                data.subtitle = string.IsNullOrEmpty(subtile) ? string.Empty : subtile;
                // In this case, TextLine UI will not be drawn.
                data.extension.titleswitch = "on";
            }
            else
            {
                data.extension.titleswitch = "off";
                // It's needed to be drawn on the TextLine UI, not tile which have a icon when focused.
                if (titleOnlyDescription)
                {
                    // Title and subtitle go to content_detail here instead of the tile's own title
                    // fields.
                    data.content_detail.content_title = title;
                    data.content_detail.content_description = subtile;
                }
            }

            return data;
        }
    }
}
