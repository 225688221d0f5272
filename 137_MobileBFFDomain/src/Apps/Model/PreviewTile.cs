/*
 * One preview tile: its id, title, subtitle, icon type and icon path.
 */
namespace MobileBFF.Domain.Apps.Model
{
    public class PreviewTile
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string IconType { get; set; }
        public string IconPath { get; set; }
    }
}
