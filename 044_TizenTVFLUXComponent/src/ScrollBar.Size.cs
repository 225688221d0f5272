namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollBar
    {
        /// <summary>The bar's track size in units: its unit size.</summary>
        public UnitSize ScrollSize
        {
            get => UnitSize;
            set => UnitSize = value;
        }

        /// <summary>Moves the bar to <paramref name="value"/>, kept between MinValue and MaxValue.</summary>
        public void SetCurrentValue(float value)
        {
            CurrentValue = (uint)global::System.Math.Clamp(value, MinValue, global::System.Math.Max(MinValue, MaxValue));
        }
    }
}
