/*
 * Registers the SmartThings preview components with the component version manager, but only on
 * devices that report digital butler support. Each of the four components is added under its ID as
 * a ComponentAgent that wraps its Alloc method in a DelegateFork. A failed add is logged, and the
 * remaining adds still run.
 */
namespace Tizen.Tv.App.CoBA.Components
{
    using global::System.Timers;
    using Tv.App.CoBA.Components.SmartThingsPreview;
    using TV.Service.CoBA.Core;
    using TV.System;

    public class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            PreviewLogger.Entry();

            // Without support nothing is registered, and the caller gets false.
            if (!Globals.CheckDigitalButlerSupport())
            {
                return false;
            }

            if (!cvm.Add(CompSTScene.CLASS_ID,  new TV.Service.CoBA.Core.ComponentAgent(new DelegateFork(CompSTScene.Alloc), 3)))
            {
                PreviewLogger.Error("CompSTScene failed");
            }

            if (!cvm.Add(CompSTDevice.CLASS_ID, new TV.Service.CoBA.Core.ComponentAgent(new DelegateFork(CompSTDevice.Alloc), 3)))
            {
                PreviewLogger.Error("CompSTDevice failed");
            }

            if (!cvm.Add(Globals.CARDS_ID,      new TV.Service.CoBA.Core.ComponentAgent(new DelegateFork(CompLauncherLayer.Alloc), 3)))
            {
                PreviewLogger.Error("CompLauncherLayer failed");
            }

            if (!cvm.Add(Globals.ICON_ID,       new TV.Service.CoBA.Core.ComponentAgent(new DelegateFork(CompSmartThingsPreviewStarter.Alloc), 3)))
            {
                PreviewLogger.Error("CompSmartThingsPreviewStarter failed");
            }

            // Returns true once the support check passes, even if one or more adds failed.
            return true;
        }
    }
}
