namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract partial class CardGridVBase
    {
        /// <summary>A card grid of the given grid preset (the subclasses name theirs).</summary>
        protected CardGridVBase(string preset) : base(preset)
        {
        }
    }
}
