/*
 * Defines the source-layer connection guide component under its CLASS_ID, with Alloc as its
 * factory; the constructor sets Visible to false, so the component starts hidden.
 */
using Tizen.TV.Multimedia;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceConnectionGuide : Component
    {
        public static readonly string CLASS_ID = "s/source.layer.connectionguide";

        public CompSourceConnectionGuide(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Visible = false;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceConnectionGuide(parent, instanceId);
        }
    }
}
