/*
 * Registers the three multiview-mobile component classes with the component version manager and
 * loads two resource assemblies from the package's shared/res folder. Each registration pairs a
 * class id with its static Alloc method. The resource load is guarded by a flag so it succeeds at
 * most once per factory instance.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.MVMobile;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        bool flagLoadResource = false;

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Info("MultiView Mobile GetComponents");

            // All three components are registered with the same second argument, 2.
            cvm.Add(CompMVMobile.CLASS_ID, new ComponentAgent(CompMVMobile.Alloc, 2));

            cvm.Add(CompMVMobileLayer.CLASS_ID, new ComponentAgent(CompMVMobileLayer.Alloc, 2));
            cvm.Add(CompMVMobileTile.CLASS_ID, new ComponentAgent(CompMVMobileTile.Alloc, 2));

            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            // The flag is set only after both assemblies load. A failed load is logged and tried
            // again on the next GetComponents call.
            if (flagLoadResource) return;

            try
            {
                // get Lib Path
                string libBasePath = Globals.SHARED_LIB_PATH;

                // load logic resource dll
                AssemblyLoadContext.Default.LoadFromAssemblyPath(libBasePath + Globals.RESOURCE_LOGIC_DLL);
                // load text resource dll
                AssemblyLoadContext.Default.LoadFromAssemblyPath(libBasePath + Globals.TEXT_RESOURCE_DLL);

                flagLoadResource = true;
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Exception: {0}", e.Message));
            }
        }
    }
}
