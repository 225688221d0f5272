/*
 * Builds the ordered child list of the launcher layer. For each data child that is a HomeUITile,
 * it stores the tile's icons, id, type, focus flag and title in the preview manager under the tile
 * id. It then pairs a web app component id with the order saved for that tile. The pairs are
 * sorted ascending by order, and only the ids are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.SmartTip.Command;
using static Tizen.TV.Service.CoBA.Core.PreviewManager;
using Data = Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherLayerCache : ComponentCache
    {
        public CompLifestyleAppLauncherLayerCache(Component parent)
            : base(parent)
        {
        }

        public override bool GetItems(out string[] items)
        {
            List<SortNode> lookup = new List<SortNode>();

            // get webappLauncers
            foreach (string id in Data.LifestyleHomeDataManager.GetInstance().Childs(m_component.InstanceID))
            {
                var i = Data.LifestyleHomeDataManager.GetInstance().Data(id)?.Data as Data.HomeUITile;
                // Children whose data is missing or is not a HomeUITile are skipped and do not
                // appear in items.
                if (i != null)
                {
                    string storeId = i.tile_id;
                    FSLogger.ErrorC("[%s1] of [%s2] store id : [%s3]", id, m_component.InstanceID, storeId);

					string label = i.title;
                    string focused = i.image_url;
                    string unfocused = i.image_path;

                    var preview = PreviewManager.GetInstance();
                    preview.Set(storeId, "focused_icon", focused, false);
                    preview.Set(storeId, "unfocused_icon", unfocused, false);
                    preview.Set(storeId, "stored_id", storeId, false);
                    preview.Set(storeId, "type", "WebAppLauncher", false);
                    preview.Set(storeId, "default_focus", "true", false);
                    // Only this last Set passes true, after the other five fields for the tile are
                    // stored.
                    preview.Set(storeId, "title", label, true);

                    // Apply index order of app launcher item
                    var order = Data.LifestyleThirdPartyAppManager.GetInstance().GetAppLauncherOrder(storeId);
                    lookup.Add(new SortNode(order,
                                            Component.ComponentID (CompWebApp.CLASS_ID, storeId)));
                }
            }
            // Example: orders 2, 0 and 1 for tiles A, B and C give items B, A, C.
            lookup.Sort(SortNode.Ascending);
            items = lookup.ConvertAll(x => x.Value as string).ToArray();

            FSLogger.ErrorC("the ordered list : %s1", string.Join(",", items));

            return true;
        }
    }
}
