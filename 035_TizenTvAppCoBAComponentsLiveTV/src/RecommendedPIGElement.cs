/*
 * Builds a home video preview tile's UI data from RecommendedPIGData. Tile data is copied from the
 * parent view once it is ready, the title comes from channel info, and the content detail and both
 * display modes are copied into the payload. The default and no-signal images use the same
 * thumbnail.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class RecommendedPIGElement : PIGElementBase
    {
        public RecommendedPIGElement(Entity component, PIGData data)
            : base(component, data)
        {
        }

        /// <summary>
        /// The readiness check uses the element's own tileData before replacing it with the view's.
        /// It returns false while the source type is UNDEF or ActionData is empty, or when the
        /// parent is not a CompPIGRecommended.
        /// </summary>
        protected override bool UpdateTileData()
        {
            var view = Parent as CompPIGRecommended;
            if (view == null)
            {
                return false;
            }

            // Can't updated yet because tiledata is not updated yet
            if (tileData.SourceType == Tizen.TV.Service.CoBA.Common.SourceType.UNDEF || string.IsNullOrEmpty(tileData.ActionData))
            {
                FSLogger.DebugC($"[{view.ID}] will be updated!");
                return false;
            }

            tileData = view.tileData;
            return true;
        }

        protected override void SetTitle(ref UIDataPIGCh uiData)
        {
            if (tileData.HasChannelInfo())
            {
                SetTitleByChannelInfo(ref uiData);
                return;
            }
            SetTitleBySourceName(ref uiData);
        }

        protected override void SetUIData(ref UIDataPIGCh uiData)
        {
            uiData.uiJsonType = UIDataPIGCh.HomeVideoPreview;
            uiData.content_detail = (tileData as RecommendedPIGData)?.ContentDetail;

            SetDisplayMode(ref uiData);
        }

        protected override string GetDefaultFocusedIconPath()
        {
            return ResourceHelper.GetResourcePath("home_i_icon_content_thumbnail_default_16-9.webp", "HOME/");
        }

        protected override string GetNoSignalImagePath()
        {
            return ResourceHelper.GetResourcePath("home_i_icon_content_thumbnail_default_16-9.webp", "HOME/");
        }

        private void SetDisplayMode(ref UIDataPIGCh uiData)
        {
            // When tileData is not a RecommendedPIGData, both modes are set to null.
            uiData.extension.title_display_mode = (tileData as RecommendedPIGData)?.TitleDisplayMode;
            uiData.extension.subtitle_display_mode = (tileData as RecommendedPIGData)?.SubtitleDisplayMode;
        }
    }
}
