namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// How a list's tile views look (the page layers give one to their bridge): the scale of a
    /// focused and of a selected tile, and the tiles' content height in units.
    /// </summary>
    public partial class TileViewAttribute
    {
        public TileViewAttribute(float focusedScale, float selectedScale, int viewHeight)
        {
            FocusedScale = focusedScale;
            SelectedScale = selectedScale;
            ViewHeight = viewHeight;
        }

        public float FocusedScale { get; set; }

        public float SelectedScale { get; set; }

        public int ViewHeight { get; set; }
    }
}
