/*
 * Identifies one app tile and holds its title, icon type and icon path.
 */
namespace MobileBFF.Domain.Apps.Model
{
    public class AppTile
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string IconType { get; set; }
        public string IconPath { get; set; }
    }
}
