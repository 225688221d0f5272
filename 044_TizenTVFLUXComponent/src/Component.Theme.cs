namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>A component in a preset, with a theme id (kept; null: the preset's own theme).</summary>
        public Component(string presetName, string themeId) : this(presetName)
        {
            ThemeId = themeId;
        }

        public string ThemeId { get; set; }
    }
}
