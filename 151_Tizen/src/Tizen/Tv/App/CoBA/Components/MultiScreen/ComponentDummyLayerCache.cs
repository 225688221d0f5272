/*
 * Cache for the dummy layer whose GetItems always succeeds with no items.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class ComponentDummyLayerCache : ComponentCache
    {
        private List<string> listPackageId = new List<string>();

        public ComponentDummyLayerCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            // Each call returns a new zero-length array, so callers see success with nothing to
            // iterate, never null.
            string[] list = {
            };
            items = list;
            return true;
        }
        public void SetItems(List<string> list)
        {
            listPackageId = list;
        }
    }
}
