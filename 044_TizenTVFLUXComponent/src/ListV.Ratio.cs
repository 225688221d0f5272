namespace Tizen.TV.FLUX.Component
{
    public partial class ListV
    {
        /// <summary>How much of the last item in view shows (0..1, 1: whole items only), hinting that the list goes on.</summary>
        public float LastItemVisibleRatio { get; set; } = 1;
    }
}
