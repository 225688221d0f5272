using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class ComponentBase
    {
        /// <summary>The colour of the line drawn along the view's edge (kept).</summary>
        public Color BorderColor { get; set; } = new Color(0, 0, 0, 0);

        /// <summary>The width of that line in pixels (0: none; kept).</summary>
        public uint BorderWidth { get; set; }
    }
}
