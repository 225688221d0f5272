namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX list of items in a column (see <see cref="ListBase"/>).</summary>
    public partial class ListV : ListBase
    {
        public ListV() : this("P_ListV_01")
        {
        }

        public ListV(string preset) : base(preset, false)
        {
        }
    }
}
