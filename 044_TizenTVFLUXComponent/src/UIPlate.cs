using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The plate under a tile: the colour of its plane, set per state (kept, not drawn).</summary>
    public partial class UIPlate : Component
    {
        public Color BackgroundPlaneColor { get; set; }
    }
}
