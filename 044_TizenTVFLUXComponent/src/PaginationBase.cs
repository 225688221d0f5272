namespace Tizen.TV.FLUX.Component
{
    /// <summary>The base of paginations: how many pages there are and which one shows.</summary>
    public partial class PaginationBase : Component
    {
        int selectedIndex;

        public PaginationBase(string preset) : base(preset)
        {
        }

        public int PageCount { get; set; }

        public int SelectedIndex
        {
            get => selectedIndex;
            set => selectedIndex = PageCount > 0 ? global::System.Math.Clamp(value, 0, PageCount - 1) : 0;
        }
    }
}
