/*
 * Lists the tile components of one third-party layer. After the base cache succeeds, each child
 * whose LifestyleHomeDataManager data is a HomeUITile becomes a tile component ID. The tiles are
 * ordered with SortNode.Ascending on their position before the IDs are returned.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyle3rdPartyLayerCache : CompLifestyleBaseCache
    {
        public CompLifestyle3rdPartyLayerCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.ErrorC("CompLifestyle3rdPartyLayerCache  : %s1", m_component.InstanceID);
            // A failed base lookup is passed straight back, and items stays as the base call set
            // it.
            if (!base.GetItems(out items))
            {
                FSLogger.ErrorC("CompLifestyle3rdPartyLayerCache [%s1] data was missing!", m_component.InstanceID);
                return false;
            }

            List<SortNode> tiles = new List<SortNode>();
            string[] childIds = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID);

            foreach (string childId in childIds)
            {
                HomeUITile tile = Singleton<LifestyleHomeDataManager>.GetInstance().Data(childId)?.Data as HomeUITile;

                // Children whose data is missing or is not a tile are skipped, so the result can
                // be shorter than childIds.
                if (tile != null)
                {
                    FSLogger.ErrorC("CompLifestyle3rdPartyLayerCache [%s1] was Added!", childId);
                    tiles.Add(new SortNode(tile.position, Component.ComponentID(CompLifestyle3rdPartyTile.CLASS_ID, childId)));
                }
            }

            // List.Sort is not stable, so tiles that share a position can come out in either order
            // relative to each other.
            tiles.Sort(SortNode.Ascending);

            List<string> items1 = new List<string>();
            for (int i = 0; i < tiles.Count; i++)
            {
                items1.Add(tiles[i].Value as string);
            }
            items = items1.ToArray();

            return true;
        }
    }
}
