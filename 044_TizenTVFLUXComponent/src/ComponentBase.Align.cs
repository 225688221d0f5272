namespace Tizen.TV.FLUX.Component
{
    /// <summary>How a view stands across its parent's line (its cross axis).</summary>
    public enum Align
    {
        Auto,
        Begin,
        Center,
        End,
        Stretch,
    }

    public partial class ComponentBase
    {
        /// <summary>Where the view stands across its parent's line (Auto: as the parent aligns).</summary>
        public Align AlignSelf { get; set; } = Align.Auto;
    }
}
