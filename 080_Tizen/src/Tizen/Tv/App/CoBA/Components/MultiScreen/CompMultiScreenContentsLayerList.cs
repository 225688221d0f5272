/*
 * Supplies the child item IDs for a contents layer, choosing between two sources by the layer's
 * instance ID. The graphic-only layer lists one graphic tile per supported graphic app, with no
 * limit. Any other layer walks PreviewManager's tree for its package, from sections down to tiles.
 * It takes tiles only from sections with a non-empty title and stops at five tiles in total. Each
 * item is a component ID that pairs a tile class ID with an app or tile ID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenContentsLayerList : ComponentCache
    {
        /// <summary>
        /// The cap applies across all sections combined, not per section. The graphic-app list does
        /// not use it.
        /// </summary>
        private const int MAX_TILE_COUNT = 5;
        private PreviewManager pm = new PreviewManager();
        private string packageName = null;
        private string instanceID = null;

        public CompMultiScreenContentsLayerList(Component component): base(component)
        {
            instanceID = component.InstanceID;

            // The package name is resolved once at construction and reused by every later GetItems
            // call.
            Singleton<WebAppCommon>.GetInstance().GetPackageName2(component.InstanceID, ref packageName);
            FSLogger.Debug("[MVP] storeid:" + component.InstanceID + " packageName:" + packageName);
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.Debug("[MVP] ");
            List<string> itemList = new List<string>();

            BuildTileList(ref itemList);
            items = itemList.ToArray();

            return true;
        }

        void BuildTileList(ref List<string> itemList)
        {
            // The graphic-only layer is matched by exact equality of the instance ID with the
            // global constant.
            if (instanceID.Equals(Globals.META_MULTIVIEW_GRAPHIC_ONLY_LAYER) == true)
            {
                BuildGraphicAppContentsTileList(ref itemList);
            }
            else
            {
                BuildAppContentsTileList(ref itemList);
            }
        }

        void BuildGraphicAppContentsTileList(ref List<string> itemList)
        {
            SupportedAppManager.GetInstance().GetSupportedGraphicAppList(out List<string> graphicApplist);

            foreach (var item in graphicApplist)
            {
                FSLogger.Debug("[MVP]   Graphic Tile Info: " + item);

                // Each graphic app ID is paired with the graphic tile class ID to form one
                // component ID.
                itemList.Add(Component.ComponentID(CompMultiScreenContentGraphicTile.CLASS_ID, item));
            }
        }

        void BuildAppContentsTileList(ref List<string> itemList)
        {
            // Null children means no tiles; GetItems still returns true with an empty array.
            var sections = pm.Childs(packageName);
            if (sections != null)
            {
                FSLogger.Debug($"[MVP] Section Count: {sections.Length}");
                foreach (var section in sections)
                {
                    var json = pm.Data(section);
                    // Section data must be valid JSON, and a parse exception propagates out of
                    // GetItems.
                    JObject sectionJson = JObject.Parse(json);
                    // Sections that lack a title, or have an empty one, contribute no tiles.
                    if (sectionJson.TryGetValue("title", out JToken jsonSectionTitleValue) == true &&
                        string.IsNullOrEmpty(jsonSectionTitleValue?.ToString()) == false)
                    {
                        FSLogger.Debug("[MVP] Section Info: " + section + "|" + json);

                        var tiles = pm.Childs(section);
                        if (tiles != null)
                        {
                            foreach (var tile in tiles)
                            {
                                // The count is checked before each add, so at most five tiles are
                                // listed. For example, sections with 3 and 4 titled tiles yield 3
                                // from the first and 2 from the second, then the method returns.
                                if (itemList.Count >= MAX_TILE_COUNT)
                                {
                                    return;
                                }

                                FSLogger.Debug("[MVP]   Tile Info: " + tile + "|" + pm.Data(tile));
                                itemList.Add(Component.ComponentID(CompMultiScreenContentTile.CLASS_ID, tile));
                            }
                        }
                    }
                }
            }
        }
    };
}
