using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>The main side's record of one item of the list: its unique id and bound view.</summary>
    internal class NListItem
    {
        public int uid;
        public Component comp;
        /// <summary>View type the bridge gave for the item (recycler key).</summary>
        public string type;
        /// <summary>The view must take the focus once it is bound.</summary>
        public bool needFocus;
        public bool completeBind;
    }

    /// <summary>The main side's record of one group: its title and divider views.</summary>
    internal class NListGroupItem
    {
        public Component groupTitle;
        public Divider divider;
    }

    /// <summary>What the list's main side keeps: items in linear order, groups by index.</summary>
    internal class MainThreadItems
    {
        public readonly List<NListItem> NItems = new List<NListItem>();
        public readonly Dictionary<int, NListGroupItem> GroupItems = new Dictionary<int, NListGroupItem>();
        /// <summary>Changes with every bridge (un)bind; events of an older binding are dropped.</summary>
        public int renderUID;
    }

    /// <summary>What the scrollable view's render side keeps: items in linear order, groups by index.</summary>
    internal class RenderThreadItems
    {
        public readonly List<ScrollableItem> Items = new List<ScrollableItem>();
        public readonly Dictionary<int, ScrollableItem> GroupItems = new Dictionary<int, ScrollableItem>();
        public int renderUID;
    }
}
