namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX list of items in a row (see <see cref="ListBase"/>).</summary>
    public partial class ListH : ListBase
    {
        public ListH() : this("P_ListH_01")
        {
        }

        public ListH(string preset) : base(preset, true)
        {
        }

        public ListH(bool isSelectable, string preset) : base(preset, true)
        {
            StateSelectEnabled = isSelectable;
        }
    }
}
