/*
 * Identifies a resource to fetch by its id, title, icon type and icon path.
 */
namespace MobileBFF.Domain.Apps.Model
{
    public class Resource
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string IconType { get; set; }
        public string IconPath { get; set; }
    }
}
