using MimeVex.STComponent.DynamicList.ViewModel;

namespace MimeVex.STComponent.DynamicList.Common
{
    /// <summary>
    /// The structure has group index and item index.
    /// </summary>
    public struct CardIndex
    {
        /// <summary>
        /// Invalid group index and item index
        /// </summary>
        public static readonly CardIndex INVALID_INDEX = new CardIndex(-1, -1);

        /// <summary>
        /// Group Index
        /// </summary>
        public int GroupIndex;

        /// <summary>
        /// Item Index
        /// </summary>
        public int ItemIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        public CardIndex(int groupIndex, int itemIndex)
        {
            // Both values are stored as given, with no range check; (-1, -1) is the reserved
            // invalid marker.
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
        }

        /// <summary>
        /// Check if it is invalid index.
        /// </summary>
        /// <returns>If it is invalid, return false</returns>
        public bool Valid()
        {
            // Uses default struct equality, so only the exact pair (-1, -1) counts as invalid;
            // other negative values still pass as valid.
            return !this.Equals(INVALID_INDEX);
        }
    }
}
