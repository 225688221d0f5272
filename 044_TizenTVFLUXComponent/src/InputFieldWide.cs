namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX one-line text input field, as wide as its area.</summary>
    public partial class InputFieldWide : InputFieldBase
    {
        public InputFieldWide(string preset) : base(preset)
        {
        }
    }
}
