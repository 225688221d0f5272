namespace MimeVex.STComponent.DynamicList.Common
{
    /// <summary>
    /// Grid Size of the item card
    /// </summary>
    public struct ItemGridSize
    {
        /// <summary>
        /// Width in grid columns
        /// </summary>
        public int Width;

        /// <summary>
        /// Height in grid rows
        /// </summary>
        public int Height;

        /// <summary>
        /// Setting Constructor
        /// </summary>
        /// <param name="width">Width in grid columns</param>
        /// <param name="height">Height in grid rows</param>
        public ItemGridSize(int width, int height)
        {
            // Both values are counted in grid cells, not pixels; the table multiplies them by its
            // card height and uses them as column and row spans.
            Width = width;
            Height = height;
        }
    }
}
