namespace Tizen.TV.FLUX.Component
{
    public partial class RoundedCard
    {
        /// <summary>The form the Edenview plug-in (116) uses: with or without a UI plate under the card
        /// (a plate is not drawn either way).</summary>
        public RoundedCard(string preset, bool enableUIPlate, int cornerRadius) : this(preset, cornerRadius)
        {
        }
    }
}
