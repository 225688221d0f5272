namespace Tizen.TV.FLUX.Component
{
    public partial class Card
    {
        /// <summary>A card that shares its UI plate with its neighbours (the flag is kept; no plate is drawn here).</summary>
        public Card(string preset, bool isUIPlateSharing) : this(preset)
        {
            IsUIPlateSharing = isUIPlateSharing;
        }

        public bool IsUIPlateSharing { get; }
    }
}
