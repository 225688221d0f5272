/*
 * Writes a list of home categories to the database in one call, then logs the list size and the
 * result. Exceptions are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncHomeCategoryListCommand : CommandBase
    {
        private List<Category> categoryList;

        internal DataCompleteSyncHomeCategoryListCommand(List<Category> categoryList)
        {
            this.categoryList = categoryList;
        }

        public override void Execute()
        {
            ArtLog.E("[arthome]+");
            try
            {
                bool ret = DBControl.Instance.UpdateCategoryList(categoryList);
                // The logged number is the list count, not a category ID. A null list ends in the
                // catch block at the latest.
                ArtLog.I($"CategoryID({categoryList.Count}) {ret}");
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncHomeCategoryCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
