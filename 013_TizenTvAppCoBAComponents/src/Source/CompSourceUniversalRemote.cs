/*
 * Defines the source-layer universal remote component under its CLASS_ID, with Alloc as its
 * factory; the constructor sets Visible to false, so it starts hidden.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceUniversalRemote : Component
    {
        public static readonly string CLASS_ID = "s/source.layer.universalremote";

        public CompSourceUniversalRemote(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Visible = false;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceUniversalRemote(parent, instanceId);
        }
    }
}
