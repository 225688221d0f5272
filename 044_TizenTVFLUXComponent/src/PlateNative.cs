namespace Tizen.TV.FLUX.Component
{
    /// <summary>A plate drawn by the toolkit (a rectangle, or rounded corners by the toolkit).</summary>
    internal partial class PlateNative : PlateShape
    {
        internal PlateNative(string plateType) : base(plateType)
        {
        }

        internal override bool IsNative => true;
    }
}
