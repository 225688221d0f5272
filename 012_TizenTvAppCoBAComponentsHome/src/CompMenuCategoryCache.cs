/*
 * Fixed child list for the menu category, which CompMenuCategory passes to its ComponentControl.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategoryCache : ComponentCache
    {
        public CompMenuCategoryCache() : base() { }

        /// <summary>
        /// Gives the same four ids, in the same order, on every call, and never reports failure.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            List<string> newList = new List<string>();
            newList.Add("d/topmenu");
            newList.Add("s/source");
            newList.Add("s/setting");
            newList.Add("d/demo");
            items = newList.ToArray();
            return true;
        }
    }
}
