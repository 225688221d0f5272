namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>Creates a component of a class: its parent and its instance id.</summary>
    public delegate Component DelegateFork(Component parent, string instanceId);
}
