/*
 * Removes categories marked as deleted. First the deleted categories are fetched and each one's
 * cached logo image is removed by its LogoURL. Then DeletedCategoryList is called on the database.
 * The logos are looked up before that call, since their URLs come from the same deleted rows.
 * Exceptions are logged and swallowed.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataDeleteCategoryCommand : CommandBase
    {
        private List<string> rowIDs;

        internal DataDeleteCategoryCommand(List<string> rowIDs)
        {
            this.rowIDs = rowIDs;
        }

        public override void Execute()
        {
            ArtLog.E($"[arthome]+");
            try
            {
                if (DBControl.Instance.GetDeletedCategoryList(out var deletedCategoryList))
                {
                    if (deletedCategoryList.Count > 0)
                    {
                        foreach (var deletedCategory in deletedCategoryList)
                        {
                            DownloadManager.Instance.RemoveImage(deletedCategory.LogoURL, DownloadManager.ImageType.CategoryLogo);
                        }
                    }
                }

                var ret = DBControl.Instance.DeletedCategoryList();
                ArtLog.I($"{ret}");
            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataDeleteCategoryCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
