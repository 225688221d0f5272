namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX card: a focusable, selectable panel whose look a <see cref="CardPresetBase"/>
    /// preset gives.
    /// </summary>
    public partial class Card : Component
    {
        public Card(string preset) : base(preset)
        {
            Focusable = true;
        }
    }
}
