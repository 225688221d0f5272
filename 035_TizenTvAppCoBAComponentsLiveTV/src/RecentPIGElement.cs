/*
 * Renders the recent PIG tile's element from shared tile data. A non-empty element takes its data
 * from a CompPIGRecent parent on each update and titles itself by channel, or else by source name
 * for an app or a known source. The empty element keeps its own data and sets no title. Both use
 * the home video preview UI type, switched to the virtual-screen view for a recent app.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// Element of the recent PIG: the last-watched channel, source or app. The second element of
    /// the tile (empty) is the tile without a recent item.
    /// </summary>
    public class RecentPIGElement : PIGElementBase
    {
        private readonly bool isEmpty;

        public RecentPIGElement(Entity component, PIGData data, bool isEmpty = false)
            : base(component, data)
        {
            this.isEmpty = isEmpty;
        }

        protected override bool UpdateTileData()
        {
            if (!isEmpty && Parent is CompPIGRecent view)
            {
                // Only a CompPIGRecent parent supplies data; otherwise the element keeps the data
                // it was built with, and the update still reports true.
                tileData = view.tileData;
            }
            return true;
        }

        protected override void SetTitle(ref UIDataPIGCh uiData)
        {
            if (isEmpty)
            {
                return;
            }
            if (tileData.HasChannelInfo())
            {
                SetTitleByChannelInfo(ref uiData);
                return;
            }
            if (tileData.GetPIGDataType() == PIGDataType.App || tileData.SourceType != Tizen.TV.Service.CoBA.Common.SourceType.None)
            {
                SetTitleBySourceName(ref uiData);
            }
        }

        protected override void SetUIData(ref UIDataPIGCh uiData)
        {
            uiData.uiJsonType = UIDataPIGCh.HomeVideoPreview;
            uiData.extension.is_recent = true;
            // A recent app shows as the home's virtual-screen view of that app.
            if (!isEmpty && tileData.GetPIGDataType() == PIGDataType.App)
            {
                uiData.uiJsonType = UIDataPIGCh.VirtualScreenView;
                uiData.extension.app_id = tileData.AppID;
                uiData.extension.app_store_id = tileData.AppStoreID;
            }
        }

        protected override string GetDefaultFocusedIconPath()
        {
            // The same default thumbnail serves as both the default focused icon and the no-signal
            // image.
            return ResourceHelper.GetResourcePath("home_i_icon_content_thumbnail_default_16-9.webp", "HOME/");
        }

        protected override string GetNoSignalImagePath()
        {
            return ResourceHelper.GetResourcePath("home_i_icon_content_thumbnail_default_16-9.webp", "HOME/");
        }
    }
}
