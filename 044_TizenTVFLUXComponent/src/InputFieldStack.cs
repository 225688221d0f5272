namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX text input field with its label stacked above it.</summary>
    public partial class InputFieldStack : InputFieldBase
    {
        public InputFieldStack(string preset) : base(preset)
        {
        }
    }
}
