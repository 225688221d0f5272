/*
 * Writes one home-row category to the database after a sync, unless a version check shows the
 * stored row already matches. Execute checks the language flag, the version-check flag and then
 * IsSameCategory. The write is skipped only when the language is unchanged, a check was asked for,
 * and the stored row agrees. Any exception is logged and swallowed, so a failed update ends the
 * command without a rethrow.
 */
using System;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncHomeRowCommand : CommandBase
    {
        private Category category;
        private bool isChangedLanguage;
        private bool isNeedVersionCheck;

        internal DataCompleteSyncHomeRowCommand(Category category, bool isChangedLanguage, bool isNeedVersionCheck = false)
        {
            this.category = category;
            this.isChangedLanguage = isChangedLanguage;
            this.isNeedVersionCheck = isNeedVersionCheck;
        }

        public override void Execute()
        {
            try
            {
                // Short-circuit evaluation means IsSameCategory and its lookup run only when the
                // language is unchanged and a check was requested, so a language change always
                // forces the write.
                if (!isChangedLanguage && isNeedVersionCheck && IsSameCategory())
                {
                    ArtLog.I("[arthome][" + category.CategoryID + "] skip!");
                    return;
                }

                bool ret = DBControl.Instance.UpdateCategoryItem(category);
                ArtLog.I($"CategoryID({category.CategoryID}) {ret}");
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        /// <summary>
        /// True only when a stored item with the same CategoryID exists, matches on Order,
        /// CategoryVersion and CategoryName, and is not flagged Deleted. A missing item, any
        /// differing field or an exception gives false, and the caller then writes the category.
        /// </summary>
        private bool IsSameCategory()
        {
            try
            {
                if (DataCategory.Instance.GetCategoryItem(out var orgCategory, category.CategoryID) &&
                    category.Order == orgCategory.Order &&
                    category.CategoryVersion == orgCategory.CategoryVersion &&
                    category.CategoryName == orgCategory.CategoryName && !orgCategory.Deleted)
                {
                    ArtLog.I(
                        $"[arthome][{category.CategoryID}] same! new({category.CategoryVersion}) == db({orgCategory.CategoryVersion})/{category.Order} == {orgCategory.Order} / {category.CategoryName} == {orgCategory.CategoryName}/ dbDeleted({orgCategory.Deleted})");
                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }

            return false;
        }

        public override string ToString()
        {
            return "DataCompleteSyncHomeRowCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
