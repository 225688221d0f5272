/*
 * Lets callers write Loading.IndicatorSizeType.Small and the like while getting the values of the
 * top-level IndicatorSizeType enum.
 */
namespace Tizen.TV.FLUX.Component
{
    public partial class Loading
    {
        /// <summary>The sizes under the name the IoT dashboard (071) uses (Loading.IndicatorSizeType).</summary>
        public static class IndicatorSizeType
        {
            /// <summary>
            /// These are constants equal to the enum values, so they compare and switch exactly
            /// like the enum itself.
            /// </summary>
            public const global::Tizen.TV.FLUX.Component.IndicatorSizeType Small = global::Tizen.TV.FLUX.Component.IndicatorSizeType.Small;
            public const global::Tizen.TV.FLUX.Component.IndicatorSizeType Medium = global::Tizen.TV.FLUX.Component.IndicatorSizeType.Medium;
            public const global::Tizen.TV.FLUX.Component.IndicatorSizeType Large = global::Tizen.TV.FLUX.Component.IndicatorSizeType.Large;
            public const global::Tizen.TV.FLUX.Component.IndicatorSizeType Huge = global::Tizen.TV.FLUX.Component.IndicatorSizeType.Huge;
        }
    }
}
