/*
 * Supplies the child list for the Make My Own layer: GetItems always returns true with exactly one
 * entry, the CompMultiScreenMMOTile class ID.
 */
using System.Collections.Generic;


namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    using Log = Tizen.TV.Service.CoBA.Common.FSLogger;
    internal class CompMultiScreenMMOLayerList : Core.ComponentCache
    {
        public CompMultiScreenMMOLayerList(Core.Component component) : base(component) { }

        public override bool GetItems(out string[] items)
        {
            Log.Debug("[MVP] ");
            // Make My Own button
            List<string> listItems = new List<string>()
                {
                    CompMultiScreenMMOTile.CLASS_ID
                };
            items = listItems.ToArray();
            return true;
        }
    }
}
