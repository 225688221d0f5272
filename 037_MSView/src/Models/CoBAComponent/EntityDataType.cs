/*
 * Entity kinds: Invalid, Root, then left and right pairs of root, tab, layer and tile.
 */
namespace MSView.Models.CoBAComponent
{
    public enum EntityDataType
    {
        Invalid,
        Root,
        LeftRoot,
        RightRoot,
        LeftTab,
        RightTab,
        LeftLayer,
        RightLayer,
        LeftTile,
        RightTile
    }
}
