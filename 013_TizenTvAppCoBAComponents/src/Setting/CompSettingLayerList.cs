/*
 * Supplies the item ID list for the settings layer, choosing between a region-based list and the
 * current list.
 */
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting {

    /// <summary>
    /// Setting Layer ComponentCache class.
    /// </summary>
    public sealed class CompSettingLayerList : ComponentCache {

        /// <summary>
        /// Get item list.
        /// </summary>
        /// <param name="items">List of items</param>
        public override bool GetItems(out string[] items) {
            HotelConfigAdapter.GetInstance().GetConfigBool(
                HotelConfigAdapter.BoolKey.BizTVSupport, out bool isBizTVSupport);
            // Either a smart monitor or a true BizTV support config value selects the region-based
            // list; any other device uses the current setting items.
            if (FSSystemProperty.IsSmartMonitor | isBizTVSupport) {
                FSLogger.Info("This is Smart Monitor ");
                return SettingUtil.GetSettingItemsByRegion(out items);
            } else {
                return SettingUtil.GetCurrentSettingItems(out items);
            }
        }
    }
}
