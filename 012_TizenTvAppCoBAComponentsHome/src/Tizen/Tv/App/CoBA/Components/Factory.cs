/*
 * Registers the home's three components with the component version manager, each at version 1 with
 * its Alloc method as the factory, then prepares the shared resources. A failed registration or an
 * exception from ResourceHelper.Prepare is only logged, and the method reports success in every
 * case.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.Home;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Registers the home's media and menu categories and the media launcher row.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.DebugC("Home GetComponents");
            if (!cvm.Add(CompMediaTab.CLASS_ID, new ComponentAgent(CompMediaTab.Alloc, 1)))
            {
                FSLogger.ErrorC("Add CompMediaTab failed");
            }
            if (!cvm.Add(CompMenuCategory.CLASS_ID, new ComponentAgent(CompMenuCategory.Alloc, 1)))
            {
                FSLogger.ErrorC("Add CompMenuCategory failed");
            }
            if (!cvm.Add(CompLauncher.CLASS_ID, new ComponentAgent(CompLauncher.Alloc, 1)))
            {
                FSLogger.ErrorC("Add CompLauncher failed");
            }
            // Preparation runs after the registrations, so a failure here leaves all three
            // components registered.
            try
            {
                ResourceHelper.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
            return true;
        }
    }
}
