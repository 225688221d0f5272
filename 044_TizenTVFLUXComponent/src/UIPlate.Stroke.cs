namespace Tizen.TV.FLUX.Component
{
    public partial class UIPlate
    {
        /// <summary>The colour chip of the plate's outline (kept, not drawn).</summary>
        public string ThemeBackgroundStrokeColorChip { get; set; }
    }
}
