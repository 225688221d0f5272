/*
 * Data record of an id, a title and extra data text.
 */
namespace MobileBFF.Domain.Multiview.Model
{
    public class MultiviewData
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Extra_Data { get; set; }
    }
}
