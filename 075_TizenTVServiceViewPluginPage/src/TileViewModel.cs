/*
 * Wraps tiles in view models for the page. There is a multi-tile model holding several raw tiles,
 * an empty placeholder, and a composite model that groups child view models under one focus.
 * Extension methods render tile lists as log text. Each subclass hands the base an empty Tile and
 * sets its own Type string, so callers tell the subclasses apart by Type and by the SameTile,
 * HasSameVersion and GetTiles overrides. The composite model also tracks which child holds focus
 * and notifies subscribers when that index is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public static class TileUtils
    {
        /// <summary>
        /// Joins each row's bracketed text with "/", so two rows [A|B] and [C] become "[A|B]/[C]".
        /// </summary>
        public static string Describe(this IReadOnlyList<IReadOnlyList<TileViewModel>> list)
        {
            return string.Join("/", list.Select(sublist => Describe(sublist)));
        }

        /// <summary>
        /// GetRange throws when from or count fall outside the list; the "..." marks show the text
        /// is a slice.
        /// </summary>
        public static string Describe(this List<TileViewModel> list, int from, int count)
        {
            // Null entries come out as empty text between the bars.
            return ("... |" + String.Join("|", list.GetRange(from, count).Select(t => t?.ToString())) + "| ...");
        }

        public static string Describe(this IReadOnlyList<TileViewModel> list)
        {
            return ("[" + string.Join("|", list.Select(t => t?.ToString())) + "]");
        }

        public static string Describe(this IReadOnlyList<Common.CoBA.Tile> list)
        {
            // Shows tile IDs rather than view models; a null tile gives an empty slot.
            return ("[" + string.Join("|", list.Select(t => t?.ID)) + "]");
        }
    }

    public class MultiTileViewModel : TileViewModel
    {
        public const string MultiTileType = "MultiTileView";

        /// <summary>
        /// A private copy of the list passed in, so later changes to the caller's list don't alter
        /// it.
        /// </summary>
        public List<Common.CoBA.Tile> Tiles { get; private set; }

        public MultiTileViewModel(List<Common.CoBA.Tile> tiles) : base(new Common.CoBA.Tile())
        {
            Tiles = new List<Common.CoBA.Tile>(tiles);
            this.Type = MultiTileType;
        }

        public override string ToString()
        {
            return "<" + string.Join("|", Tiles.Select(t => t?.ID ?? "null")) + ">";
        }
        /// <summary>
        /// Any other multi-tile model counts as the same tile regardless of contents; otherwise the
        /// first held tile is compared with the other model's Tile, so Tiles must not be empty on
        /// that path.
        /// </summary>
        public override bool SameTile(TileViewModel that)
        {
            MultiTileViewModel multiTileViewModel = that as MultiTileViewModel;
            if (multiTileViewModel != null)
            {
                return true;
            }
            return Tiles[0] == that.Tile;
        }
        /// <summary>
        /// Always false, so a multi-tile model is never treated as having an unchanged version.
        /// </summary>
        public override bool HasSameVersion(TileViewModel that)
        {
            return (false);
        }
        /// <summary>
        /// Returns a new list, so callers may change it without touching Tiles.
        /// </summary>
        public override List<Common.CoBA.Tile> GetTiles()
        {
            return (Tiles.ToList());
        }
    }

    internal class EmptyTileViewModel : TileViewModel
    {
        /// <summary>
        /// This Type marks a placeholder slot whose Tile is a freshly made empty Tile.
        /// </summary>
        public const string EmptyTileType = "Replace";
        
        public EmptyTileViewModel() : base(new Common.CoBA.Tile())
        {
            this.Type = EmptyTileType;
        }
    }

    // Used to indicate that supports multiple tiles with one focus.
    internal class CompositeTileViewModel : TileViewModel
    {
        /// <summary>
        /// Counter shared by all instances; each constructor takes its value as the instance tag
        /// used in log lines, e.g. the third one created gets tag 2.
        /// </summary>
        private static int staticTag = 0;
        private int tag = -1;

        internal const string CompositeTileType = "CompositeTileView";

        internal List<TileViewModel> Tiles { get; private set; }
        internal TileViewModel FocusedTile { get; set; }
        private int focusedIndex = -1;
        internal int FocusedIndex {
            get
            {
                return focusedIndex;
            }
            // Stores the value first, then raises the event only for a real index; setting -1
            // clears focus without notifying.
            set
            {
                FSLogger.DebugC("[%d1]registered : %s1, cur=%d2, new=%d3", tag, focusedIndex, value, 9999999L, 9999999L, registerFocusChanged ? "TRUE" : "FALSE");
                focusedIndex = value;
                if(focusedIndex!=-1)
                focuseChanged?.Invoke(focusedIndex);
            }
        }
        /// <summary>
        /// Set true by any add and false by any remove, so it reflects the last accessor call
        /// rather than how many handlers remain.
        /// </summary>
        internal bool registerFocusChanged { get; private set; } = false;
        private event Action<int> focuseChanged;
        public event Action<int> FocusChanged
        {
            add {
                FSLogger.DebugC("[%d1] call back is registered", tag);
                focuseChanged += value;
                registerFocusChanged = true;
            }
            remove
            {
                FSLogger.DebugC("[%d1] call back is released", tag);
                focuseChanged -= value;
                registerFocusChanged = false;
            }
        }
        internal CompositeTileViewModel(List<TileViewModel> tiles) : base(new Common.CoBA.Tile())
        {
            tag = staticTag;
            staticTag++;
            FSLogger.DebugC("CompositeTileViewModel created[%d1]", tag);

            this.Type = CompositeTileType;
            Tiles = new List<TileViewModel>(tiles);
        }

        /// <summary>
        /// Matches only another composite whose children pair up in order: &lt;A|B&gt; against
        /// &lt;A|B&gt; is checked child by child, while &lt;A|B&gt; against &lt;A&gt; fails on
        /// count.
        /// </summary>
        public override bool SameTile(TileViewModel that)
        {
            // The cast is still checked after the Type test, so a model of another class carrying
            // this Type string returns false.
            if (that.Type != CompositeTileType) return (false);
            CompositeTileViewModel compositeTileViewModel = that as CompositeTileViewModel;
            if (compositeTileViewModel == null) return (false);
            if (Tiles.Count != compositeTileViewModel.Tiles.Count) return (false);
            for (int i = 0; i < Tiles.Count; i++)
            {
                if (Tiles[i].SameTile(compositeTileViewModel.Tiles[i]) == false)
                {
                    return (false);
                }
            }
            return (true);
        }
        /// <summary>
        /// Shows each child's tile ID, with "null" for a missing child or tile.
        /// </summary>
        public override string ToString()
        {
            return "<" + string.Join("|", Tiles.Select(t => t?.Tile?.ID ?? "null")) + ">";
        }

        /// <summary>
        /// Same pairwise walk as SameTile, but each child must report the same version.
        /// </summary>
        public override bool HasSameVersion(TileViewModel that)
        {
            if (that.Type != CompositeTileType) return (false);
            CompositeTileViewModel compositeTileViewModel = that as CompositeTileViewModel;
            if (compositeTileViewModel == null) return (false);
            if (Tiles.Count != compositeTileViewModel.Tiles.Count) return (false);
            for (int i = 0; i < Tiles.Count; i++)
            {
                if (Tiles[i].HasSameVersion(compositeTileViewModel.Tiles[i]) == false)
                {
                    return (false);
                }
            }
            return (true);
        }

        public override List<Common.CoBA.Tile> GetTiles()
        {
            // Flattens to each child's underlying Tile, in child order.
            return (Tiles.Select(tvm => tvm.Tile).ToList());
        }
    }

}
