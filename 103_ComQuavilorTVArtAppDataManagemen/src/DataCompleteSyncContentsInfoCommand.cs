/*
 * Saves one category's content data from the server. A null contents object clears that category's
 * content list. Otherwise the content list, raw data, related info and partner info are written
 * under the category ID and version, and then the category row is updated. Any exception is logged
 * and swallowed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncContentsInfoCommand : CommandBase
    {
        private Category category;
        private ContentsInfo contentsInfo;

        internal DataCompleteSyncContentsInfoCommand(Category category, ContentsInfo contentsInfo)
        {
            this.category = category;
            this.contentsInfo = contentsInfo;
        }

        public override void Execute()
        {
            try
            {
                // The wait blocks synchronously, so each run of this command holds its thread for
                // at least 20 ms.
                Task.Delay(20).Wait(); // close time. to prevent the deadlock phenomena.

                // On this path only the content list is deleted; the category row itself is not
                // updated.
                if (contentsInfo == null)
                {
                    ArtLog.E($"[{category.CategoryID}][{category.SubCategoryType}][{category.DynamicType}] DeleteContentListByCategoryID!");
                    DBControl.Instance.DeleteContentListByCategoryID(category.CategoryID);
                }
                else
                {
                    ArtLog.E($"+ [{category.CategoryID}][{category.SubCategoryType}][{category.DynamicType}] {contentsInfo.PartnerInfo?.CategoryID}, {contentsInfo.RelatedInfoList?.Count}");
                    DBControl.Instance.UpdateContentListByCategoryID(contentsInfo.ContentListList, category.CategoryID, category.CategoryVersion);

                    // Raw data is written only when it is non-empty; an empty value leaves the
                    // stored raw data untouched.
                    if (!string.IsNullOrEmpty(contentsInfo.RawData))
                    {
                        DBControl.Instance.SetRawData(RawDataType.ContentList, contentsInfo.RawData, category.CategoryID);
                    }

                    DBControl.Instance.UpdateRelatedInfoByCategoryID(contentsInfo.RelatedInfoList, category.CategoryID, category.CategoryVersion);
                    DBControl.Instance.UpdatePartnerInfoByCategoryID(contentsInfo.PartnerInfo, category.CategoryID, category.CategoryVersion);

                    // The category row is updated last, after its content, related info and
                    // partner info.
                    var ret = DBControl.Instance.UpdateCategoryItem(category);
                    ArtLog.I($"- [{category.CategoryID}][{category.SubCategoryType}][{category.DynamicType}]({ret})");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncContentListItemCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
