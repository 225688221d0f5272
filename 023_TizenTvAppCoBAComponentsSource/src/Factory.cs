/*
 * Registers every source component this package provides with the version manager, each through
 * the Add helper at version 2. A failure is logged with its class id, and the remaining classes
 * still register. The method returns true regardless of the individual results.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.Source;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// The source component package's factory (CompSource.dll): the source menu (s/source), its
    /// layers and a tile class for each kind of input, registered at version 2 (over the core's
    /// own), with the universal remote's function layer and its function tiles.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.InfoC("Source GetComponents");

            Add(cvm, CompSource.CLASS_ID, CompSource.Alloc);
            Add(cvm, CompSystemSource.CLASS_ID, CompSystemSource.Alloc);
            Add(cvm, CompSourceConnectLayer.CLASS_ID, CompSourceConnectLayer.Alloc);
            Add(cvm, CompSourceLayer.CLASS_ID, CompSourceLayer.Alloc);
            Add(cvm, CompSourceDefaultLayer.CLASS_ID, CompSourceDefaultLayer.Alloc);
            Add(cvm, CompSourceConnectionGuide.CLASS_ID, CompSourceConnectionGuide.Alloc);
            Add(cvm, CompSourceUniversalRemote.CLASS_ID, CompSourceUniversalRemote.Alloc);
            Add(cvm, CompSourceTV.CLASS_ID, CompSourceTV.Alloc);
            Add(cvm, CompSourceHdmi.CLASS_ID, CompSourceHdmi.Alloc);
            Add(cvm, CompSourceComponent.CLASS_ID, CompSourceComponent.Alloc);
            Add(cvm, CompSourceDVI.CLASS_ID, CompSourceDVI.Alloc);
            Add(cvm, CompSourceDisplayPort.CLASS_ID, CompSourceDisplayPort.Alloc);
            Add(cvm, CompSourceSDI.CLASS_ID, CompSourceSDI.Alloc);
            Add(cvm, CompSourceOPS.CLASS_ID, CompSourceOPS.Alloc);
            Add(cvm, CompSourceDlna.CLASS_ID, CompSourceDlna.Alloc);
            Add(cvm, CompSourcePtp.CLASS_ID, CompSourcePtp.Alloc);
            Add(cvm, CompSourceRvu.CLASS_ID, CompSourceRvu.Alloc);
            Add(cvm, CompSourceFuncLayer.CLASS_ID, CompSourceFuncLayer.Alloc);
            Add(cvm, CompSourceFunction.CLASS_ID, CompSourceFunction.Alloc);
            // True whatever the individual results, so the caller treats the package as loaded
            // even if some classes failed.
            return true;
        }

        /// <summary>
        /// Wraps one registration: builds a ComponentAgent from the allocator at version 2 and logs
        /// the class id when the manager refuses it.
        /// </summary>
        private static void Add(ComponentVersionManager cvm, string classID, DelegateFork alloc)
        {
            // A false return from cvm.Add is the only failure signal this helper sees.
            if (false == cvm.Add(classID, new ComponentAgent(alloc, 2)))
            {
                // The class id is joined into the message itself instead of being passed as a %s
                // argument.
                FSLogger.ErrorC("Add " + classID + " failed");
            }
        }
    }
}
