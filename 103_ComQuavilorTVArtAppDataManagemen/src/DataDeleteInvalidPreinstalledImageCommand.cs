/*
 * Deletes files in the preinstalled content directory, keeping the thumbnail and image paths of
 * each preinstalled content ID known to the database. It runs once: the
 * "ArtChinaPreinstalledInitialized" preference is set to "true" after the deletion and checked on
 * entry. If the ID list cannot be read, nothing is deleted and the flag stays unset, so a later
 * run tries again.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataDeleteInvalidPreinstalledImageCommand : CommandBase
    {
        public DataDeleteInvalidPreinstalledImageCommand()
        {
            
        }

        public override void Execute()
        {
            ArtLog.E("+");
            if (PreferenceUtil.GetPreference("ArtChinaPreinstalledInitialized", out var initialized) && initialized == "true")
            {
                ArtLog.E("Already initialize china preinstalled images");
                return;
            }

            if (DBControl.Instance.GetPreinstallContentIDList(out var preinstallIDList))
            {
                var deleteExcludeList = new System.Collections.Generic.List<string>();
                // Each content ID adds two paths to the exclusion list, its thumbnail and its full
                // image.
                foreach (var contentID in preinstallIDList)
                {
                    DataUtil.GetPreinstallBuiltinContentPath(contentID, out string thumbnailPath, out string imagePath);
                    deleteExcludeList.Add(thumbnailPath);
                    deleteExcludeList.Add(imagePath);

                    ArtLog.E("exclude path " + thumbnailPath + " / " + imagePath);
                }

                StorageControl.Instance.DeleteDirectoryFiles(Config.Path.PreinstalledContentDirectory, deleteExcludeList);
                PreferenceUtil.SetPreference("ArtChinaPreinstalledInitialized", "true");
            }
        }

        public override string ToString()
        {
            return "DataDeleteInvalidPreinstalledImageCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
