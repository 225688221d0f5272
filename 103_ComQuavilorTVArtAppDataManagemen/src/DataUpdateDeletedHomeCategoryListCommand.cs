/*
 * Flags each category in the given list through DBControl.UpdateDeletedFiled, using its
 * CategoryID. A null or empty list does nothing. The per-category results are combined only for a
 * log line, and exceptions are caught and logged, so the caller never sees a failure.
 */
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataUpdateDeletedHomeCategoryListCommand : CommandBase
    {
        private List<Category> deleteCategoryList;

        internal DataUpdateDeletedHomeCategoryListCommand(List<Category> deleteCategoryList)
        {
            this.deleteCategoryList = deleteCategoryList;
        }

        public override void Execute()
        {
            ArtLog.E("[arthome]+");
            try
            {
                if(this.deleteCategoryList == null || this.deleteCategoryList.Count == 0)
                {
                    return;
                }
                // The AND keeps the first failure: results true, false, true log False; every
                // category is still processed after a failure.
                var ret = true;

                foreach(var category in this.deleteCategoryList)
                {
                    ArtLog.E("[arthome] " + category.CategoryID);
                    ret &= DBControl.Instance.UpdateDeletedFiled(category.CategoryID);
                }
                ArtLog.I($"{ret}");
            }
            catch(System.Exception e)
            {
                // Any exception, for example a null element in the list, ends the loop early;
                // categories after it are not flagged.
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataUpdateDeletedHomeCategoryListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }

}
