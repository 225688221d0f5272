/*
 * Shows subcategories as folder cards in a grid. When a cell is bound, it reads the category from
 * dataList, loads its representative content, and shows either the downloaded small thumbnail or a
 * default image while requesting the download on a background task. The request records the key
 * and position in the base index, so the base OnDownload later marks the cell as changed and the
 * rebind picks up the downloaded path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FolderGridVItemData
    {
        public Category SubcategoryInfo { get; set; }

        public FolderGridVItemData(Category categoryInfo)
        {
            this.SubcategoryInfo = categoryInfo;
        }
    }
}

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FolderGridV : CardGridVBase
    {
        public FolderGridV() : base("P_GridV_01")
        {
            // The cell unit size starts at 194 by 108, with 103 by 108 as the minimum and 194 by
            // 195 as the maximum.
            UnitSize = new UnitSize(194, 108);
            MaximumUnitSize = new UnitSize(194, 195);
            MinimumUnitSize = new UnitSize(103, 108);
            LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT;
            Padding = new Extents(4, 0, 5, 10);
            ColumnGap = 6;
            RowGap = 6;
            ScrollBarEnable = true;
            ScrollShadowEnabled = true;
        }

        public override void OnItemBindAction(CardGridItemBindData data)
        {
            var groupIdx = data.GroupIndex;
            var itemIdx = data.ItemIndex;

            ArtLog.I($"OnItemBindAction - groupIndex:{groupIdx}, itemIndex:{itemIdx}, datalist size : {dataList.Count}");
            // Only the item index is used, which relies on the single-group data that SetData
            // builds.
            var categoryInfo = (dataList[itemIdx] as FolderGridVItemData)?.SubcategoryInfo;
            if (categoryInfo == null)
            {
                ArtLog.Exception(new System.Exception("category info is null"));
                return;
            }
            Content content;
            // A category whose representative content cannot be found is left unbound and reported
            // as an exception.
            if (!DataAPI.GetContentItem(out content, categoryInfo.RepresentativeContentID))
            {
                ArtLog.Exception(new System.Exception($"{categoryInfo.RepresentativeContentID} : GetContentItem is false!"));
                return;
            }
            var downloadedContent = DownloadManager.Instance.CheckDownloaded(content.SmallThumbnailUrl, content.SmallThumbnailPath, content.PreInstalled);
            if (!downloadedContent)
            {
                // The card is still filled below with the default image; a later download refresh
                // rebinds it with the thumbnail.
                RequestDownload(content, groupIdx, itemIdx);
            }
            ArtLog.I($"downloadedContent:{downloadedContent} / categoryInfo:CategoryID:{categoryInfo.CategoryID}, {categoryInfo.CategoryName}, {categoryInfo.NumOfContent}, {categoryInfo.RepresentativeContentID}");
            // data binding.
            var card = data.Card as FolderCard;
            if (card != null)
            {
                card.TitleText = categoryInfo.CategoryName;
                card.NewText = categoryInfo.Tag?.FirstOrDefault();
                card.CheckNewText();
                // A count of 5 is formatted into the multi-piece text, while a count of 1 or less
                // uses the single-piece text.
                card.ItemCountText = categoryInfo.NumOfContent > 1 ? string.Format(ArtAppTextResources.Resources.TV_SID_FRAMETV20_MIX_PIECES, categoryInfo.NumOfContent) : ArtAppTextResources.Resources.TV_SID_SEARCH_CBJUL_1_PIECE;
                card.ImageUrl = downloadedContent ? content.SmallThumbnailPath :
                   UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
                card.UpdateLayout();
            }
        }


        /// <summary>
        /// Same as the base version, with the bridge created for typeof(FolderGridV).
        /// </summary>
        public override void SetData(List<object> list)
        {
            lock (itemKeyIndexLock)
            {
                itemKeyIndex.Clear();
            }
            dataList = list;
            if (bridge == null)
            {
                bridge = new CardGridVBridge(new List<object>(list), typeof(FolderGridV));
            }
            else
            {
                bridge.ResetData(new List<object>(list));
            }
            SetBridge(bridge);
            SetItemBindAction();
        }

        /// <summary>
        /// On a background task, registers the category ID at this position and requests the
        /// category logo download, so a completed logo download refreshes the same cell.
        /// </summary>
        private void RequestDownloadLogo(Category category, int groupIndex, int itemIndex)
        {
            Task.Run(() =>
            {
                ArtLog.I($"{category.CategoryID},{category.LogoURL}, {groupIndex}, {itemIndex}");
                AddItemKeyIndex(category.CategoryID, groupIndex, itemIndex);
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(category.CategoryID,
                                                            category.LogoURL, category.LogoPath, DownloadManager.ImageType.LOGO, true));
            });
        }

        private void RequestDownload(Content item, int groupIndex, int itemIndex)
        {
            Task.Run(() =>
            {
                // Only art store content with a nonempty small thumbnail URL is fetched; other
                // items keep the default image.
                if (item.IsArtStoreContentType() && !string.IsNullOrEmpty(item.SmallThumbnailUrl))
                {
                    ArtLog.E($"{item.ContentID}, {groupIndex}, {itemIndex}");
                    // The key is registered before the request, so a download that finishes
                    // quickly still finds this position in OnDownload.
                    AddItemKeyIndex(item.ContentID, groupIndex, itemIndex);
                    DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(item, DownloadManager.ImageType.SMALL_THUMBNAIL, true));
                }
            });
        }
    }
}
