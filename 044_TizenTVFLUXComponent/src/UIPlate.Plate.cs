namespace Tizen.TV.FLUX.Component
{
    public partial class UIPlate
    {
        /// <summary>The plate's shape: "Rect", "Round" or "RoundRect" (kept, not drawn).</summary>
        public string PlateType { get; set; } = "Rect";

        /// <summary>Whether the plate's first (near) shadow shows (kept, not drawn).</summary>
        public bool Shadow1Visible { get; set; }

        /// <summary>Whether the plate's second (far) shadow shows (kept, not drawn).</summary>
        public bool Shadow2Visible { get; set; }
    }
}
