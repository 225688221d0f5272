/*
 * Writes one home category row to the database, and logs the result or any exception.
 */
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncHomeCategoryItemCommand : CommandBase
    {
        private Category category;

        internal DataCompleteSyncHomeCategoryItemCommand(Category category)
        {
            this.category = category;
        }

        public override void Execute()
        {
            ArtLog.E("[arthome]+");
            try
            {
                // The boolean result is only logged; Execute reports neither success nor failure
                // to its caller.
                bool ret = DBControl.Instance.UpdateCategoryItem(category);
                ArtLog.I($"CategoryID({category.CategoryID}) {ret}");
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncHomeCategoryItemCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
