namespace Tizen.TV.FLUX.Component
{
    public partial class StepIndicator
    {
        /// <summary>
        /// Whether the indicator steps on by itself; off, the caller moves <see cref="CurrentStep"/>.
        /// This stand-in never steps by itself, so the flag is only kept.
        /// </summary>
        public bool AutoStepEnabled { get; set; } = true;
    }
}
