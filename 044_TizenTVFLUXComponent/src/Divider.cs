/*
 * Makes a one-unit-thick line that stretches along its parent.
 */
namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX divider line ("I_DividerH" across, "I_DividerV" down), one unit thick.</summary>
    public partial class Divider : Component
    {
        public Divider() : this("I_DividerH")
        {
        }

        public Divider(string preset) : base(preset)
        {
            // The direction comes from the preset name: a name ending in "V" is vertical, and
            // anything else, null included, is horizontal.
            Vertical = preset != null && preset.EndsWith("V");
            if (Vertical)
            {
                UnitSizeWidth = 1;
                LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            }
            else
            {
                UnitSizeHeight = 1;
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            }
        }

        /// <summary>
        /// Fixed at construction.
        /// </summary>
        public bool Vertical { get; }
    }
}
