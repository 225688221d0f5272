/*
 * Registers the remote key guide component with the version manager, mapping its class ID to an
 * agent that creates instances through CompRemoteGuide.Alloc.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.RemoteGuide;

namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory : IComponentFactory
    {
        bool flagLoadResource = false;
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Error("REMOTEGUIDE：");

            cvm.Add(CompRemoteGuide.CLASS_ID, new ComponentAgent(new DelegateFork(CompRemoteGuide.Alloc), 2));

            FSLogger.Error("REMOTEGUIDE end");
            // Registration reports success unconditionally; this method has no failure path.
            return true;
        }
    }
}
