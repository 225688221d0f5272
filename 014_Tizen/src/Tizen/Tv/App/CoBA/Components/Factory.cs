/*
 * Registers the MobileBFF component with the version manager under its class id, using a
 * ComponentAgent built from Alloc and 2.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            cvm.Add(MobileBFF.CompMobileBFF.CLASS_ID, 
                new ComponentAgent(MobileBFF.CompMobileBFF.Alloc, 2));

            return true;
        }
    }
}
