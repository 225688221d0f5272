namespace Tizen.TV.Service.Wizard.Activity
{
    /// <summary>
    /// The activities of this DLL, as the wizard's activity manager asks every
    /// Com.Quavilor.TV.Wizard.*.dll for them.
    /// </summary>
    public class Factory : IWizardActivityFactory
    {
        public bool GetWizardActivity(ref WizardActivityVersionManager wvm)
        {
            wvm.Add(Com.Quavilor.TV.Wizard.Hotplug.HotplugActivity.ActivityName, new WizardActivityAgent(() => Com.Quavilor.TV.Wizard.Hotplug.HotplugActivity.Instance, 1), "hotplug pages");
            return true;
        }
    }
}
