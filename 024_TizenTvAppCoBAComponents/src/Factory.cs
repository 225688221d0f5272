/*
 * Registers the visual controller component with the component version manager and, once per
 * factory instance, loads the shared text resource assembly so localized strings resolve later.
 * GetComponents drives both steps and returns true whatever happens during loading.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.VisualController;

namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// Set only after the assembly load succeeds, so a failed load is tried again on the next
        /// GetComponents call.
        /// </summary>
        private bool flagLoadResource = false;
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            cvm.Add(CompVisualController.CLASS_ID, new ComponentAgent(new DelegateFork(CompVisualController.Alloc), 2));
            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug($"Already loaded");
            }
            else
            {
                try
                {
                    FSLogger.Debug("LoadResources");
                    string baseDllPath = Globals.SHARED_LIB_PATH;
                    FSLogger.Debug($"Load dll path : {baseDllPath}");
                    // The path is the shared resource folder plus the assembly file name; any load
                    // exception is logged below and not rethrown.
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(baseDllPath + Globals.TEXT_RESOURCE_DLL);
                    flagLoadResource = true;
                    FSLogger.Debug($"resource load done");
                    LoadResource();
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e.Message}");
                }
            }
        }

        private void LoadResource()
        {
            try
            {
                // Prepare only logs, but reading BASE_PATH there resolves and caches the package
                // path in ResourceHelper.
                ResourceHelper.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e.Message}");
            }
        }
    }
}
