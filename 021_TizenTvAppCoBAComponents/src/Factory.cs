/// @ingroup COMPONENT
/// @{
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Setting;

namespace Tizen.Tv.App.CoBA.Components
{
    // Component Framework is calling GetComponents Function to initialize component.
    // Must create the Factory class with IComponentFactory interface.
    // GetComponents function is to return created new Component Object.
    // It is called by one time when the component framework is loaded.
    /// <summary>
    /// Concrete Class for IComponentFactory
    /// Component Framework found dll get NetworkSettings interface
    /// and calls GetComponents function in this factory class.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// Stays false until both libraries load, so a failed attempt is retried in full on the
        /// next GetComponents call rather than being skipped.
        /// </summary>
        private bool flagLoadResource = false;
        /// <summary>
        /// The GetComponents function of Factory class,
        /// to request to register a new created component object
        /// into ComponentVersionManager.
        /// </summary>
        /// <param name="cvm">Reference of ComponentVersionManager</param>
        /// <returns>true for successfully required, false for failure required</returns>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Debug("[CobaNS]" + "NetworkSettings GetComponents");

            // A failed Add is only logged; the method still goes on to load resources and reports
            // true either way.
            if (!cvm.Add(Setting.CompSettingNetwork.CLASS_ID,
                new ComponentAgent(new DelegateFork(Setting.CompSettingNetwork.Alloc), 4)))
            {
                FSLogger.Error("[CobaNS]" + "NetworkSettings GetComponents Add Error");
            }
            // Runs after registration; repeat calls do nothing once a load has fully succeeded.
            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug("[CobaNS]" + "Already loaded");
                return;
            }
            // Any exception from either load is logged and swallowed so component registration is
            // not undone.
            try
            {
                string RESOURCE_SHARED_LIB_PATH = Tizen.Tv.App.CoBA.Components.Setting.Globals.SHARED_LIB_PATH;
                FSLogger.Debug("[CobaNS]" + "Load dll path : " + RESOURCE_SHARED_LIB_PATH);
                // SHARED_LIB_PATH already ends in "/", giving "<package
                // path>/shared/res/ResourceSettingnetworksettings.dll".
                AssemblyLoadContext.Default.LoadFromAssemblyPath(RESOURCE_SHARED_LIB_PATH + Globals.RESOURCE_LOGIC_DLL);

                FSLogger.Debug("[CobaNS]" + "Load dll path : " + RESOURCE_SHARED_LIB_PATH);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(RESOURCE_SHARED_LIB_PATH + Globals.TEXT_RESOURCE_DLL);
                // Set only after the second load, so if it throws after the first succeeds, both
                // are attempted again next time.
                flagLoadResource = true;
            }
            catch (Exception e)
            {
                FSLogger.Error("[CobaNS]" + "Exception: " + e.Message);
            }
        }
    }
}
/// @}
