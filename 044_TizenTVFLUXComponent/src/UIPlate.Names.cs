namespace Tizen.TV.FLUX.Component
{
    public partial class UIPlate
    {
        /// <summary>The values of <see cref="PlateType"/>.</summary>
        public const string Rect = "Rect";
        public const string Round = "Round";
        public const string RoundRect = "RoundRect";

        /// <summary>The same as <see cref="Shadow1Visible"/>.</summary>
        public bool Shadow1Enable { get => Shadow1Visible; set => Shadow1Visible = value; }

        /// <summary>The same as <see cref="Shadow2Visible"/>.</summary>
        public bool Shadow2Enable { get => Shadow2Visible; set => Shadow2Visible = value; }

        /// <summary>Whether the plate's outline shows (kept, not drawn).</summary>
        public bool BackgroundStrokeColorVisible { get; set; } = true;

        /// <summary>An image the plate is drawn with (kept, not drawn).</summary>
        public string PlaneImageResourceURL { get; set; }
    }
}
