/*
 * Registers the camera component with the component version manager. On that same call it also
 * loads the resource and text assemblies from the package's shared folder into the default load
 * context, at most once per factory instance.
 */
using System;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Components.MVIotCamera;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        private bool flagLoadResource = false;

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Info("MultiView IotCamera GetComponents");
            // Alloc is passed as the creation delegate, so the manager creates instances rather
            // than this code.
            cvm.Add(CompMVIotCamera.CLASS_ID, new ComponentAgent(CompMVIotCamera.Alloc, 2));
            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource == false)
            {
                try
                {
                    string path = Globals.SHARED_LIB_PATH;
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);
                    // The flag is set only after both loads succeed. An exception leaves it false,
                    // so the next GetComponents call tries both loads again.
                    flagLoadResource = true;
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception: " + e.Message);
                }
            }
        }
    }
}
