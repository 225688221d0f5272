using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// A tile as a list shows it: the model's tile, its type (the element's tile type unless set),
    /// where it stands in its list, and the view plug-in that draws it (ViewPlugObj).
    /// </summary>
    public class TileViewModel
    {
        private string type;

        public TileViewModel(Common.CoBA.Tile tile)
        {
            Tile = tile;
        }

        public Common.CoBA.Tile Tile { get; protected set; }

        public Common.CoBA.TileElement CurrentElement => Tile?.CurrentElement;

        public string Type
        {
            get => type ?? Tile?.CurrentElement?.Type;
            set => type = value;
        }

        public int GroupIndex { get; set; } = -1;

        public int ItemIndex { get; set; } = -1;

        /// <summary>The view plug-in that draws the tile (set by the tile's view).</summary>
        public object ViewPlugObj { get; set; }

        /// <summary>Whether the other model shows the same tile.</summary>
        public virtual bool SameTile(TileViewModel that)
        {
            return that != null && that.Tile == Tile;
        }

        /// <summary>Whether the other model shows the same tile with the same look.</summary>
        public virtual bool HasSameVersion(TileViewModel that)
        {
            return SameTile(that) && that.CurrentElement == CurrentElement;
        }

        /// <summary>Whether the tile's look has a menu (130's spoken texts mention it).</summary>
        public bool HasMenuItem()
        {
            return Tile?.HasMenuItem() ?? false;
        }

        public virtual List<Common.CoBA.Tile> GetTiles()
        {
            return new List<Common.CoBA.Tile> { Tile };
        }

        public override string ToString()
        {
            return Tile?.ID ?? "";
        }
    }
}
