namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>Creates a view plug-in of a class: its parent plug-in (null for a tile's root) and its instance id.</summary>
    public delegate ViewPluginBase DelegateFork(ViewPluginBase parent, string instanceId);
}
