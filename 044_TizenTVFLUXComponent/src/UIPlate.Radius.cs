namespace Tizen.TV.FLUX.Component
{
    public partial class UIPlate
    {
        /// <summary>The plate's corner radius in units (kept).</summary>
        public int UnitRadius { get; set; }
    }
}
