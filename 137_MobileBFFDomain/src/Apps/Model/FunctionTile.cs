/*
 * One function tile: id, title, subtitle and icon data, plus a separate icon path for the
 * unfocused state and an inverse icon value.
 */
namespace MobileBFF.Domain.Apps.Model
{
    public class FunctionTile
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string IconType { get; set; }
        public string IconPath { get; set; }
        public string UnfocusedIconPath { get; set; }
        public string InverseIcon { get; set; }
    }
}
