namespace Tizen.TV.FLUX.Component
{
    /// <summary>The base of list presets: the list's scroll bar.</summary>
    public partial class ListPresetBase : PresetBase
    {
        internal ScrollBar ScrollBar { get; set; }
    }
}
