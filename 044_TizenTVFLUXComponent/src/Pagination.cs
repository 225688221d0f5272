namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX pagination: a dot a page (DotSize units), the selected page's dot marked.</summary>
    public partial class Pagination : PaginationBase
    {
        public Pagination(string preset) : base(preset)
        {
        }

        public UnitSize DotSize { get; set; } = new UnitSize(2, 2);
    }
}
