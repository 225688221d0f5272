namespace Tizen.TV.FLUX.Component
{
    public partial class InputFieldWide
    {
        /// <summary>Whether the field shows its state label (kept; the wide field draws none).</summary>
        public bool StateLabelEnabled { get; set; }
    }
}
