namespace Tizen.TV.FLUX.Component
{
    public partial class RoundedCard
    {
        /// <summary>Corner radii (units) by card group.</summary>
        public static class RoundedGroup
        {
            /// <summary>Service cards (cameras and the like).</summary>
            public const int SvcCard = 2;
        }
    }
}
