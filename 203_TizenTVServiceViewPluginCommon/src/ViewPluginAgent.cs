namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// One registration of a view plug-in class: how to make an instance, and its version (the
    /// highest version of a class wins when several DLLs register it).
    /// </summary>
    public class ViewPluginAgent
    {
        /// <summary>Set by ViewPluginVersionManager.Add: the class id (tile type) and its description.</summary>
        internal string id;
        internal string doxygen;
        /// <summary>The file of the DLL that registered it (set by the loader).</summary>
        internal string path;
        public DelegateFork function;
        public int version;

        public ViewPluginAgent(DelegateFork function, int version = 1)
        {
            this.function = function;
            this.version = version;
        }
    }
}
