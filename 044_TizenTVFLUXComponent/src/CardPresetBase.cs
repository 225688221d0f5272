namespace Tizen.TV.FLUX.Component
{
    /// <summary>The base of a card's preset: the element tree a <see cref="Card"/> hangs under itself.</summary>
    public partial class CardPresetBase : PresetBase
    {
    }
}
