namespace Tizen.TV.FLUX.Component
{
    public partial class Bridge
    {
        /// <summary>All items changed; <paramref name="keepFocus"/>: the list keeps the focused position (it always does).</summary>
        public void NotifyDataReset(bool keepFocus) => NotifyDataReset();
    }
}
