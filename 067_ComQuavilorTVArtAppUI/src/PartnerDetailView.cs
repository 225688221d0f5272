/*
 * Builds the detail screen for an art partner. The constructor subscribes to download events, then
 * looks up the partner for the current category and fills a DetailData with its name, address,
 * description, thumbnail, logo, one go-to-collection button and any related content IDs. When the
 * thumbnail or logo is not reported as downloaded, a default grid image is shown and a download is
 * queued. On a successful download event, OnDownload puts the real image in place. Dispose removes
 * the download subscription.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using static Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine;
using static Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class PartnerDetailView : DetailView
    {
        /// <summary>
        /// Set only when the view info's UserData is a bool. Otherwise it stays false, and the
        /// button closes the view instead of switching to a grid.
        /// </summary>
        private bool isDeepLinkCase = false;
        public PartnerDetailView(DetailViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            // The handler is attached before GetDetailInfo queues any downloads, so completions of
            // those requests can reach OnDownload.
            DownloadManager.Instance.DownloadEventHandler += OnDownload;

            DetailData detailInfo = GetDetailInfo();
            // A failed partner lookup skips Initialize, leaving the view without detail content.
            if (detailInfo != null)
            {
                Initialize(detailInfo);
            }

            // A null or non-bool UserData fails the pattern match and leaves isDeepLinkCase false.
            if (info.UserData is bool isDeepLink)
            {
                isDeepLinkCase = isDeepLink;
                ArtLog.I($"DeepLink = {isDeepLink}");
            }
        }

        private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            ArtLog.E($"Downloaded content ID({e.DownloadedContentID}) , result({e.Result}), DownloadedType({e.DownloadedType})");

            PartnerInfo partnerInfo = null;
            // Partner info is looked up again on every event. A failed download or a failed lookup
            // leaves the default image in place. The logo branch needs the lookup to succeed but
            // takes its path from currentCategory.
            if (e.Result && e.DownloadedType == DownloadManager.ImageType.THUMBNAIL && TryGetArtPartnerInfo(out partnerInfo))
            {
                SetHatResourceUrl(partnerInfo.GetThumbnailPath());
            }
            else if (e.Result && e.DownloadedType == DownloadManager.ImageType.LOGO && TryGetArtPartnerInfo(out partnerInfo))
            {
                SetTopResourceUrl(currentCategory.LogoPath);
            }
        }

        /// <summary>
        /// Throws when currentCategory is null. Returns false when DataAPI reports failure or
        /// yields a null partner, and partnerInfo must not be used in that case.
        /// </summary>
        bool TryGetArtPartnerInfo(out PartnerInfo partnerInfo)
        {
            if(currentCategory == null)
            {
                throw new Exception("CategoryInfo is null.");
            }

            ArtLog.E("CategoryID: " + currentCategory.CategoryID);

            if (!DataAPI.GetPartnerInfo(out partnerInfo, currentCategory) || partnerInfo == null)
            {
                ArtLog.E("GetPartnerInfo return false CategoryID:" + currentCategory.CategoryID);
                return false;
            }

            ArtLog.E("GetPartnerInfo return true. Partner name : " + partnerInfo.Name);
            return true;
        }

        DetailData GetDetailInfo()
        {
            if(!TryGetArtPartnerInfo(out PartnerInfo partnerInfo))
            {
                ArtLog.E("Fail to get partner info.");
                return null;
            }

            ArtLog.I("Address: " + partnerInfo.Address + ", Name: " + partnerInfo.Name);

            string thumbnailPath = partnerInfo.GetThumbnailPath();
            // The placeholder is shown only for now. The download targets the same
            // GetThumbnailPath location that OnDownload later hands to SetHatResourceUrl.
            if (!DownloadManager.Instance.CheckDownloaded(partnerInfo.Thumbnail, thumbnailPath))
            {
                thumbnailPath = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(partnerInfo.CategoryID, partnerInfo.Thumbnail, partnerInfo.GetThumbnailPath(), DownloadManager.ImageType.THUMBNAIL, true));
            }

            var detailInfo = new DetailData()
            {
                Type = DetailData.DetailType.Partner,
                MainImageUrl = thumbnailPath,
                MainTitle = partnerInfo.Name,
                SubTitle = partnerInfo.Address,
                LogoImageUrl = currentCategory.LogoPath,
                Buttons = new List<ButtonBase>()
                    {
                        new DetailViewBasicButton(
                            ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_GO_TO_COLLECT,
                            DetailViewButtonTypes.GoToCollection,
                            new DetailViewButtonClickedHandler(OnButtonClicked)),
                    },

                Description = partnerInfo.Description
            };

            // The logo follows the same placeholder-then-download pattern, keyed on the category's
            // LogoURL and LogoPath.
            if (!DownloadManager.Instance.CheckDownloaded(currentCategory.LogoURL, currentCategory.LogoPath))
            {
                detailInfo.LogoImageUrl = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(partnerInfo.CategoryID, currentCategory.LogoURL, currentCategory.LogoPath, DownloadManager.ImageType.LOGO, true));
            }

            // The Count check runs only after a successful call, so a failed lookup never touches
            // contentList. Example: three IDs produce one RelatedItem holding three
            // DetailRelatedItem entries.
            if (DataAPI.GetRelatedContents(out List<string> contentList, currentCategory.CategoryID, RelatedContentType.PARTNERLIST) && contentList.Count > 0)
            {
                string title = ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_RELATED_CONTENT;
                List<DetailListHItem> itemList = new List<DetailListHItem>();

                foreach (string id in contentList)
                {
                    ArtLog.E("ID = " + id);
                    DetailListHItem item = new DetailRelatedItem(id);
                    itemList.Add(item);
                }

                detailInfo.RelatedItems.Add(new RelatedItem(title, itemList));
            }

            return detailInfo;
        }

        private void OnButtonClicked(ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");
            if(buttonType == DetailViewButtonTypes.GoToCollection)
            {
                // currentContent may be null here, in which case the KPI gets a null content ID.
                SendButtonClickKPI(currentContent?.ContentID, buttonType.ToString(), ViewTypes.Grid.ToString());

                // A deep-link launch replaces this view with a grid view for the same category and
                // content. Otherwise the view destroys itself.
                if(isDeepLinkCase)
                {
                    RequestSwitchView(new GridViewInfo(ViewTypes.Grid, viewInfo.CategoryInfo, viewInfo.ContentInfo));
                }
                else
                {
                    RequestDestroyView();
                }
            }
        }

        public override void Dispose()
        {
            // Makes a repeated Dispose a no-op, so the handler is not removed twice and
            // base.Dispose does not run again.
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }

            // Detaching from the shared DownloadManager.Instance stops it from calling OnDownload
            // on a disposed view.
            DownloadManager.Instance.DownloadEventHandler -= OnDownload;

            base.Dispose();
        }
    }
}
