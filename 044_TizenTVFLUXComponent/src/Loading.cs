namespace Tizen.TV.FLUX.Component
{
    /// <summary>The sizes of a loading indicator.</summary>
    public enum IndicatorSizeType
    {
        Small,
        Medium,
        Large,
        // names the art UI (067) uses
        Huge,
    }

    /// <summary>
    /// A FLUX loading indicator: a spinning mark of one of three sizes. It can take the focus so
    /// that keys stay with it while something loads; the spinning is not drawn.
    /// </summary>
    public partial class Loading : Component
    {
        public Loading() : this("C_Loading_01")
        {
        }

        public Loading(string preset) : base(preset)
        {
            Focusable = true;
        }

        public global::Tizen.TV.FLUX.Component.IndicatorSizeType IndicatorSize { get; set; } = global::Tizen.TV.FLUX.Component.IndicatorSizeType.Medium;
    }
}
