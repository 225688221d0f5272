/*
 * Ties the base model's RootTile to Root, which AddItem fills once from the tile returned by the
 * base class.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class PageModel
    {
        /// <summary>
        /// This returns null until a root tile has been added.
        /// </summary>
        protected override Tile RootTile => Root;

        /// <summary>The first root the core adds (s/firstscreen) becomes the page's Root.</summary>
        public override Tile AddItem(Entity parent, Entity entity, List<string> childList, bool force = false)
        {
            Tile tile = base.AddItem(parent, entity, childList, force);
            // Later tiles without a parent, and adds whose base call returns null, leave Root as
            // it is.
            if (parent == null && tile != null && Root == null)
            {
                Root = tile;
            }
            return tile;
        }
    }
}
