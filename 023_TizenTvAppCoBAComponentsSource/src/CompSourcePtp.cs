/*
 * Defines the Ptp source component, a CompSourceBase holding one CompSourcePtpElement as its
 * current element. Alloc creates instances through CompSourceBase.CreateSourceInstance, passing
 * this type. The rest of its behavior comes from the base class.
 */
using Tizen.Tv.App.CoBA.Components.Source;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Ptp Source component
    /// </summary>
    public class CompSourcePtp : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.ptp";

        public CompSourcePtp(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // Elements
            Elements = new Element[] { new CompSourcePtpElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CompSourceBase.CreateSourceInstance(typeof(CompSourcePtp), parent, instanceId);
        }
    }
}
