/*
 * Stores a home section after a sync: its category, the content lists tied to that category, and
 * the content items. With isUpdateContentOnly set or no category, the category write and logo
 * download are skipped and only the lists and content are stored. Otherwise the lists and content
 * are stored only after UpdateCategoryItem succeeds, and the category logo is queued for download
 * when needed. Exceptions are logged and swallowed.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncHomeSectionCommand : CommandBase
    {
        private Category category;
        private List<ContentList> contentListList;
        private List<Content> contentList;
        private string rawSection;
        private bool changedLanguage;
        private bool isUpdateContentOnly;

        internal DataCompleteSyncHomeSectionCommand(Category category, List<ContentList> contentListList, List<Content> contentList, string rawSection, bool changedLanguage, bool isUpdateContentOnly = false)
        {
            this.category = category;
            this.contentListList = contentListList;
            this.contentList = contentList;
            this.rawSection = rawSection;
            this.changedLanguage = changedLanguage;
            this.isUpdateContentOnly = isUpdateContentOnly;
        }

        public override void Execute()
        {
            try
            {
                ArtLog.E($"[arthome] {category?.CategoryID}, {category?.CategoryType}, {category?.SubCategoryType}, {category?.DynamicType}, {changedLanguage}, {isUpdateContentOnly}");
                // A null category also takes this branch, which is why the log line above reads
                // every category field through ?. instead of directly.
                if (isUpdateContentOnly || category == null)
                {
                    UpdateContentList();
                    DataContent.Instance.UpdateContent(ref contentList, changedLanguage);
                }
                else if (DBControl.Instance.UpdateCategoryItem(category))
                {
                    // The logo is fetched only when both a local path and a URL beginning with
                    // "http" are present, so both http and https URLs pass.
                    if (!string.IsNullOrEmpty(category.LogoPath) && !string.IsNullOrEmpty(category.LogoURL) && category.LogoURL.StartsWith("http"))
                    {
                        RequestDownload(category);
                    }

                    UpdateContentList();
                    DataContent.Instance.UpdateContent(ref contentList, changedLanguage);
                }
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        /// <summary>
        /// A null contentListList skips the list write; when present, the lists are stored under
        /// the category's ID and version.
        /// </summary>
        private void UpdateContentList()
        {
            if (contentListList != null)
            {
                DBControl.Instance.UpdateContentListByCategoryID(contentListList, category.CategoryID, category.CategoryVersion);
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncHomeSectionCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Queues a small-image download of the logo only when CheckDownloaded reports it is not
        /// already at LogoPath, so repeated syncs do not fetch the same file again.
        /// </summary>
        private void RequestDownload(Category item)
        {
            if (!DownloadManager.Instance.CheckDownloaded(item.LogoURL, item.LogoPath, false))
            {
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(item.CategoryID, item.LogoURL, item.LogoPath, DownloadManager.ImageType.Small, false));
            }
        }
    }
}
