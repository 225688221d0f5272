/*
 * Registers the screen-ratio setting component with the component version manager, then loads two
 * resource assemblies into the default load context and prepares resource settings. GetComponents
 * adds an agent that allocates CompSettingScreenRatio with the value 100. If that add fails, it
 * only logs the failure, still loads resources and still returns true. LoadResources does its work
 * at most once per Factory instance. Failures while loading or preparing are logged rather than
 * thrown.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Components.Setting;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory : IComponentFactory
    {
        public Factory() {}
        /// <summary>
        /// Set only after both assemblies have loaded, so an exception from either load leaves it
        /// false and the next call tries again.
        /// </summary>
        private bool flagLoadResource = false;
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Info("[Screen Ratio]  ScreenRatio GetComponents");
            if (!cvm.Add(CompSettingScreenRatio.CLASS_ID, new ComponentAgent(new DelegateFork(CompSettingScreenRatio.Alloc), 100)))
            {
                FSLogger.Error("[Screen Ratio]  ScreenRatio GetComponents Add Error");
            }
            this.LoadResources();
            return true;
        }
        #region LoadResource
        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Info("[Screen Ratio]  Already loaded");
            }
            else
            {
                try
                {
                    string path = Globals.SHARED_LIB_PATH;
                    FSLogger.Info("[Screen Ratio] [Screen Ratio]  Load dll path : " + path);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);
                    FSLogger.Info("[Screen Ratio] [Screen Ratio]  Load dll path : " + path);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);
                    flagLoadResource = true;
                    // Runs only after the flag is set, so if preparation fails it is logged but
                    // not retried.
                    LoadResource();
                }
                catch (Exception e)
                {
                    FSLogger.Error("[Screen Ratio]  Exception: " + e.Message);
                }
            }
        }

        private void LoadResource()
        {
            try
            {
                ResourceSettingHelper.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.Error("[Screen Ratio] Exception: " + e.Message);
            }
        }
        #endregion
    }
}
