using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The home's model of its page: the tree of tiles the presentation builds from the entities it
    /// is given (Root), and the lookup of a tile by its id that the page's views use to move the
    /// focus to a tile (e.g. "d/pconscreen.layer.tile@windows"). One model under two names: the
    /// PC-on-screen presentation (045) and its plug-ins (130, 210) call it PageModel, the Edenview
    /// pages (034, 036, 138) NewPageModel, and the PC-on-screen's work-mode category (a
    /// MultiMediaLayer) is drawn by 036's page from the tiles 045 adds: GetInstance gives the one
    /// NewPageModel.
    /// </summary>
    public partial class PageModel : PageModelBase
    {
        protected PageModel()
        {
        }

        public static PageModel GetInstance()
        {
            return NewPageModel.GetInstance();
        }

        /// <summary>The page's root tile (set by the presentation).</summary>
        public Tile Root { get; set; }

        /// <summary>The tile of that id in the page's tree; null when there is none.</summary>
        public Tile GetTile(string id)
        {
            return Find(Root, id);
        }

        protected static Tile Find(Tile tile, string id)
        {
            if (tile == null || string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (tile.ID == id)
            {
                return tile;
            }
            foreach (Tile child in tile.Children)
            {
                Tile found = Find(child, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
