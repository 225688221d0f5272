/*
 * Flags home rows and their categories through DBControl.UpdateDeletedFiled, reaching two levels
 * below each row ID. Execute only calls UpdateDeletedFiled and logs its combined result, and any
 * exception is caught and logged there.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataUpdateDeletedHomeRowCommand : CommandBase
    {
        private List<string> rowIDs;

        internal DataUpdateDeletedHomeRowCommand(List<string> rowIDs)
        {
            this.rowIDs = rowIDs;
        }

        public override void Execute()
        {
            ArtLog.E("[arthome]+");
            try
            {
                var ret = this.UpdateDeletedFiled(this.rowIDs);
                ArtLog.I($"{ret}");
            }
            catch(Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        /// <summary>
        /// Returns false for a null or empty list, otherwise the AND of every call. Row R with
        /// child C and grandchildren S1, S2 gets the calls S1, S2, C, R, and any false makes the
        /// result false. Categories deeper than the grandchildren are not visited.
        /// </summary>
        internal bool UpdateDeletedFiled(List<string> IDs)
        {
            if(IDs == null || IDs.Count == 0)
            {
                return false;
            }
            var ret = true;
            foreach(var iD in IDs)
            {
                ArtLog.E("ID(" + iD + ")");
                // Children are visited only when the lookup succeeds and returns rows; the same
                // rule applies to the grandchild lookup.
                if(DBControl.Instance.GetCategoryList(out var sublist, iD, false) &&
                    sublist.Count > 0)
                {
                    foreach(var category in sublist)
                    {
                        if(DBControl.Instance.GetCategoryList(out var subsublist, category.CategoryID, false) && subsublist.Count > 0)
                        {
                            foreach(var subcategory in subsublist)
                            {
                                ret &= DBControl.Instance.UpdateDeletedFiled(subcategory.CategoryID);
                            }
                        }
                        ret &= DBControl.Instance.UpdateDeletedFiled(category.CategoryID);
                    }
                }
                // The row ID itself is flagged in every case, even when it has no children.
                ret &= DBControl.Instance.UpdateDeletedFiled(iD);
            }
            return ret;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataDeleteHomeRowCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
