/*
 * Defines a component that is hidden from construction and registered under a fixed class id.
 * Other code creates it for a parent through the static Alloc factory.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.HomeSideBar.Search
{
    public class CompSearch : Component
    {
        public static readonly string CLASS_ID = "s/searchtab";

        public CompSearch(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Visible = false;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSearch(parent, instanceId);
        }
    }
}
