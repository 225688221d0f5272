/*
 * Registers the remote-workspace component with the version manager unless the device is a smart
 * monitor, and then loads two resource assemblies from the package's shared resource folder into
 * the default load context. The flag stops the same instance from loading them twice. A load
 * failure is only logged. GetComponents returns true on both paths.
 */
using System;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Components.Remoteworkspace;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        private bool flagLoadResource = false;

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            // Not to provide a Remoteworkspace component for smart monitor
            if (!FSSystemProperty.IsSmartMonitor)
            {
                // The component is keyed by its class id, with a delegate that the agent uses to
                // allocate it.
                cvm.Add(CompRemoteworkspace.CLASS_ID, new ComponentAgent(new DelegateFork(CompRemoteworkspace.Alloc), 1));
                // Resources are loaded only on the path that registers the component.
                LoadResources();
            }

            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug("Already loaded");
                return;
            }

            try
            {
                FSLogger.Debug("LoadResources");

                string dllPath = Globals.SHARED_LIB_PATH;
                FSLogger.Debug("Load dll path : " + dllPath);

                // SHARED_LIB_PATH ends in a slash, so the file names are appended directly.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + Globals.RESOURCE_LOGIC_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + Globals.TEXT_RESOURCE_DLL);

                // This is set only after both loads succeed. If the second load throws, the flag
                // stays false, and a later call loads the first assembly again.
                flagLoadResource = true;

                FSLogger.Debug("resource load done");
            }
            catch (Exception ex)
            {
                // Only the message is logged. The exception is swallowed, so GetComponents still
                // reports success.
                FSLogger.Error("Exception: " + ex.Message);
            }
        }
    }
}
