/*
 * Registers the CompApps allocator with the ComponentVersionManager and loads the resource
 * assemblies once per Factory instance. Registration failure is only logged, and GetComponents
 * still returns true and goes on to load resources.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Apps;
using Tizen.Tv.App.CoBA.Components.Apps.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            if(!cvm.Add(CompApps.CLASS_ID, new ComponentAgent(CompApps.Alloc, 3))) {
                FSLogger.ErrorC("Add Apps.CompApps failed");
            }

            LoadResources();
            return true;
        }
        
        /// <summary>
        /// flagLoadResource is set only after both assemblies load, so a failed load is retried on
        /// the next call, while a ResourceApps.Prepare failure is logged separately and not
        /// retried.
        /// </summary>
        private void LoadResources()
        {
            if (flagLoadResource == true){
                FSLogger.DebugC("Already loaded");
                return;
            }

            try
            {
                FSLogger.DebugC("LoadResources");

                string sPath = Tizen.Tv.App.CoBA.Components.Apps.Globals.SHARED_LIB_PATH;
                FSLogger.DebugC("Load dll path : %s1", sPath);

                // The path and file name are joined with no separator added, so one of them must
                // supply it.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(sPath + Globals.RESOURCE_LOGIC_DLL);
                FSLogger.DebugC("Load dll path : %s1", sPath);

                AssemblyLoadContext.Default.LoadFromAssemblyPath(sPath + Globals.TEXT_RESOURCE_DLL);
        
                flagLoadResource = true;
                FSLogger.DebugC("resource load done");
                LoadResource();
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }
        private void LoadResource()
        {
            try
            {
                ResourceApps.Prepare();
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }

        private bool flagLoadResource = false;
    }
}
