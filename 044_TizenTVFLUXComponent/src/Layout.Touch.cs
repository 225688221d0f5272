using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>How far the area that takes pointer touches reaches past the layout's edges (kept; the host has no pointer).</summary>
        public Offset TouchAreaOffset { get; set; } = new Offset(0, 0, 0, 0);
    }
}
