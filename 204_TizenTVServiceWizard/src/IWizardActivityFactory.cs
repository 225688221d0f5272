namespace Tizen.TV.Service.Wizard
{
    /// <summary>
    /// Provide api for information on products of a specific version of Wizard Activity.
    /// </summary>
    public interface IWizardActivityFactory
    {
        /// <summary>
        /// Get Information and products of Wizard Activity.
        /// </summary>
        /// <param name="wvm">Representation by version.</param>
        /// <returns>Always returns true.</returns>
        bool GetWizardActivity(ref WizardActivityVersionManager wvm);
    }
}
