using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    /// <summary>
    /// An entity as the view DB hands it to the presentation: its row with the rows of its elements
    /// (each with its menu items), in order.
    /// </summary>
    [Serializable]
    public class EntityData
    {
        public TableEntity entityData;

        public List<ElementData> elementDataList;
    }

    /// <summary>An element's row with the rows of its menu items.</summary>
    [Serializable]
    public class ElementData
    {
        public TableElement elementData;

        public List<TableMenuItem> menuItemDataList;
    }
}
