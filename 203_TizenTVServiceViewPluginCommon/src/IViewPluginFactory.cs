namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// What a view plug-in DLL's Tizen.TV.Service.ViewPlugin.Factory implements: it adds its view
    /// plug-in classes (tile types) to the version manager and says whether it took part.
    /// </summary>
    public interface IViewPluginFactory
    {
        bool GetViewPlugin(ref ViewPluginVersionManager vvm);
    }
}
