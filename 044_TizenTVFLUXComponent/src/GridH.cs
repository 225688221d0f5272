using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX horizontal grid: the item views of its bridge (see <see cref="ListBase"/>) one after
    /// the other in a row, group after group, scrolling sideways to keep the focused item inside.
    /// Left and Right move the focus along the items, Return raises ItemClickEvent.
    /// </summary>
    public partial class GridH : ListBase
    {
        public GridH() : this("P_GridH_01")
        {
        }

        public GridH(string preset) : base(preset, true)
        {
        }

        /// <summary>The item's top-left corner on the screen, in whole pixels.</summary>
        public Vector2 GetItemScreenPosition2D(int groupIndex, int itemIndex)
        {
            var position = GetItemScreenPosition(groupIndex, itemIndex);
            return new Vector2((int)position.X, (int)position.Y);
        }
    }
}
