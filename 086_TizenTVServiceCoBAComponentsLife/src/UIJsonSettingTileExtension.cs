/*
 * Animation settings for setting-tile icons. By default animation is on and runs 60 frames, from
 * index 1 to 60. All fields are non-nullable and always serialized.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonSettingTileExtension
    {
        public bool dim { get; set; }
        public bool animation_support { get; set; } = true;
        public int unfocused_icon_index { get; set; }
        public int focused_icon_animation_count { get; set; } = 60;
        public int focused_icon_animation_start_index { get; set; } = 1;
        public int focused_icon_animation_end_index { get; set; } = 60;
    }
}
