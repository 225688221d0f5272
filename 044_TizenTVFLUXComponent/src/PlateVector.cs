namespace Tizen.TV.FLUX.Component
{
    /// <summary>A plate drawn as a vector image (round shapes).</summary>
    internal partial class PlateVector : PlateShape
    {
        internal PlateVector(string plateType) : base(plateType)
        {
        }

        internal override bool IsNative => false;
    }
}
