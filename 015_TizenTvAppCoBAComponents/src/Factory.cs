using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.MVContents;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Factory class to generate components.
    /// This factory class should be same of "CLASS_NAME" in the component_factory configuration file.
    /// </summary>
    public class Factory : IComponentFactory
    {
        /// <summary>
        /// Set only after a successful load, so a failed load is tried again on the next
        /// GetComponents call.
        /// </summary>
        private bool flagLoadResource = false;

        /// <summary>
        /// Factory method to get component.
        /// </summary>
        /// <param name="cvm">ComponentVersionManager that should be get components</param>
        /// <returns>True - got components, otherwise - false.</returns>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Info($"MultiView Contents GetComponents");
            cvm.Add(CompMVContents.CLASS_ID,
                    new ComponentAgent(CompMVContents.Alloc, 2));

            cvm.Add(CompMVContentsLayer.CLASS_ID,
                    new ComponentAgent(CompMVContentsLayer.Alloc, 2));

            cvm.Add(CompMVContentsAppTile.CLASS_ID,
                    new ComponentAgent(CompMVContentsAppTile.Alloc, 2));

            LoadResources();

            return true;
        }

        /// <summary>
        /// Loads the shared resource library into the default load context at most once per factory
        /// instance.
        /// </summary>
        private void LoadResources()
        {
            if (flagLoadResource)
                return;

            // A load failure is logged and swallowed, so component registration still goes ahead.
            try
            {
                string dllPath = Globals.SHARED_LIB_PATH;
                AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + Globals.RESOURCE_LOGIC_DLL);
                flagLoadResource = true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }
    }
}
