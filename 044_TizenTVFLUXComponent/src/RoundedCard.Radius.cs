namespace Tizen.TV.FLUX.Component
{
    public partial class RoundedCard
    {
        /// <summary>A rounded card of the preset with square corners until UnitRadius sets them.</summary>
        public RoundedCard(string preset) : this(preset, 0)
        {
        }

        /// <summary>The corners' radius in units (the name the lifestyle plug-in, 113, uses).</summary>
        public int UnitRadius
        {
            get => CornerRadiusUnit;
            set => CornerRadiusUnit = value;
        }
    }
}
