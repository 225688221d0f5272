namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// The render side's record of one item of the list (or, in RenderThreadItems.GroupItems, of
    /// one group: its span, title and divider).
    /// </summary>
    internal class ScrollableItem
    {
        public int UID;
        public int GroupIndex;
        public int ItemIndex;
        public int LinearIndex;

        public readonly NListItemRect ItemRect = new NListItemRect();

        /// <summary>Scale motion of the item (focus up/down).</summary>
        public SRatio FocusMotion;

        /// <summary>Motion of the group's title (up when its group takes the focus).</summary>
        public SRatio GroupNameMotion;

        /// <summary>View bound to the item; 0 when it has none.</summary>
        public uint ComponentID;

        /// <summary>A bind was asked of the main side and has not completed yet.</summary>
        public bool requestBindComponent;

        public bool ongoingMorphing;

        // group records
        public uint GroupNameComponentID;
        public int groupTitleWidth;
        public int groupTitleHeight;
        public uint groupDividerID;
        public int groupDividerWidth;
        public int groupDividerHeight;
    }
}
