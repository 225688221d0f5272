/*
 * Defines the DLNA source entry with a single CompSourceDlnaElement as its current element. Alloc
 * builds it through CreateSourceInstance with this type, since it has no SourceInfo to pass.
 * Source changes and editability come unchanged from CompSourceBase.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceDlna : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.dlna";

        public CompSourceDlna(Component parent, string instanceId, SourceInfo sourceInfo)
            : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            this.Elements = new Element[] { new CompSourceDlnaElement(this) };
            this.CurrentElement = this.Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceDlna), parent, instanceId);
        }
    }
}
