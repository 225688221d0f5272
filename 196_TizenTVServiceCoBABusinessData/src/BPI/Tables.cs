using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// An entity as the view DB stores it (table TableEntity of the category's sqlite.db). Its
    /// first element lives in the entity row (element uid 0); further elements are TableElement
    /// rows. The child lists hold uids in order, comma separated.
    /// </summary>
    [Serializable]
    public class TableEntity : TableBase
    {
        public string componentID { get; set; }

        public int parentUID { get; set; }

        public bool visible { get; set; }

        public string childEntityList { get; set; }

        public string childElementList { get; set; }

        public int elementCount { get; set; }

        public int elementIndex { get; set; }

        public string elementID { get; set; }

        public string UIJson { get; set; }

        public bool elementFocusable { get; set; }

        public int menuItemCount { get; set; }

        public string childMenuItemList { get; set; }
    }

    /// <summary>An element of an entity beyond its first (see TableEntity).</summary>
    [Serializable]
    public class TableElement : TableBase
    {
        public int entityUID { get; set; }

        public string elementID { get; set; }

        public string UIJson { get; set; }

        public bool elementFocusable { get; set; }

        public int menuItemCount { get; set; }

        public string childMenuItemList { get; set; }
    }

    /// <summary>A menu item of an element (elementUID 0: of the entity's first element).</summary>
    [Serializable]
    public class TableMenuItem : TableBase
    {
        public int entityUID { get; set; }

        public int elementUID { get; set; }

        public string menuItemID { get; set; }

        public MenuTitleType TitleType { get; set; }

        public string Title { get; set; }

        public string TitleImage { get; set; }

        public bool enable { get; set; }

        public bool visible { get; set; }

        public MenuItem.VoiceMenuType VoiceType { get; set; }
    }
}
