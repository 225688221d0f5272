using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common.CoBA
{
    /// <summary>
    /// One look of a tile: the entity's element and what the home read from its UIJson (texts,
    /// local image paths, the tile type and its layout hints, the extension object).
    /// </summary>
    public class TileElement
    {
        public TileElement(Tile parent, Element element)
        {
            Parent = parent;
            Element = element;
        }

        public Tile Parent { get; }

        public Element Element { get; }

        public string UIJson => Element?.UIJson;

        public string Title { get; set; } = string.Empty;
        public string Subtitle { get; set; } = string.Empty;
        public string Subtitle2 { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        /// <summary>The tile type (UIJson "type"): the view plug-in class or the home's own tile kind.</summary>
        public string Type { get; set; }
        /// <summary>A view plug-in draws this type.</summary>
        public bool SupportVP { get; set; }
        public bool ItemSeparator { get; set; }
        public int GroupGap { get; set; } = -1;
        public bool KeepView { get; set; }
        public bool FixedPosition { get; set; }
        public bool TileFocusable { get; set; } = true;
        public bool DefaultFocus { get; set; }
        public string BgColor { get; set; }
        public string ExpireTime { get; set; }
        public bool HidesExpiredItem { get; set; }
        public bool Playable { get; set; }
        public string TitleIcon { get; set; } = string.Empty;
        public string UnfocusedIcon { get; set; } = string.Empty;
        public string FocusedIcon { get; set; } = string.Empty;
        public string UnfocusedBackground { get; set; } = string.Empty;
        public string FocusedBackground { get; set; } = string.Empty;
        /// <summary>The remote images not downloaded yet.</summary>
        public List<string> UnloadedUrls { get; set; } = new List<string>();
        public JObject UiExtension { get; set; }
        public JObject ContentDetail { get; set; }
        public int Priority { get; set; }
        public int OnSelectLoadingTime { get; set; }
        public bool OnSelectLoadingVisible { get; set; } = true;
        public string TooltipMsg { get; set; }
        /// <summary>The menu of the element (the entity's menu items as the home shows them).</summary>
        public List<MenuItemData> MenuData { get; set; }
        /// <summary>Its position among the elements of its tile (index, count), for the spoken description.</summary>
        public Tuple<int, int> IndexInAllElements { get; set; }
    }
}
