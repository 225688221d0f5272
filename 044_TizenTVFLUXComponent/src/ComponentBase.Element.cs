namespace Tizen.TV.FLUX.Component
{
    /// <summary>Element lookup on an element the caller holds as a ComponentBase (the Edenview plug-in, 116, chains
    /// GetElement("AdditionalInfo2")?.GetElement("MainImage")): a Component's named element, none for others.</summary>
    public static class ComponentBaseElement
    {
        public static ComponentBase GetElement(this ComponentBase element, string name)
        {
            return (element as Component)?.GetElement(name);
        }
    }
}
