namespace Tizen.TV.FLUX.Component
{
    /// <summary>The shape of a UI plate ("Rect", "Round", "RoundRect").</summary>
    internal abstract partial class PlateShape
    {
        protected PlateShape(string plateType)
        {
            PlateType = plateType;
        }

        internal string PlateType { get; }

        /// <summary>Whether the shape is drawn by the toolkit itself rather than as a vector image.</summary>
        internal abstract bool IsNative { get; }
    }
}
