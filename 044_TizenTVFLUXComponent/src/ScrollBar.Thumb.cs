using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollBar
    {
        /// <summary>The colour of the thumb (kept, not drawn).</summary>
        public Color ScrollColor { get; set; }
    }
}
