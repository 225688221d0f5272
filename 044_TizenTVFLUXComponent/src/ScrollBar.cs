namespace Tizen.TV.FLUX.Component
{
    /// <summary>A scroll bar: where the scrolled content is (CurrentValue between MinValue and MaxValue, or ScrollPosition 0..1) and how much of it shows.</summary>
    public partial class ScrollBar : Component
    {
        public ScrollBar() : this(null)
        {
        }

        public ScrollBar(string preset) : base(preset)
        {
        }

        public uint MinValue { get; set; }

        public uint MaxValue { get; set; } = 100;

        public uint CurrentValue { get; set; }

        public float ScrollPosition { get; set; }

        public float VisibleRatio { get; set; } = 1;
    }
}
