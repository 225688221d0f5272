/*
 * Adds installed test applications to the ambient content, but only when a debug marker file
 * exists. Execute first clears the test rows left by an earlier run. It then queries the platform
 * for installed apps whose metadata carries the ambient test key set to "true", turns each app
 * into an App-type Content, and stores the results in three steps: a dedicated test category, the
 * content rows through DataContent, and an ordered content list linking each content to that
 * category. The constant AmbientTest is the category ID, the category tag and the content
 * attribute at once, which is how DeleteTestAppsFromDB finds the same rows on the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Check if the system is C3 model and it is in the test mode.
    /// If that is the case, it tries to get app infos from the platform and
    /// add test apps to ART App.
    /// </summary>
    internal class DataGetAmbientTestContentAppCommand : CommandBase
    {
        /// <summary>
        /// An app is picked up only if its metadata holds this key with the exact value in
        /// MetaValueTrue; GetAppInfos uses it as the platform query filter.
        /// </summary>
        private const string MetaKeyAmbientTest = "http://quavilor.com/tv/metadata/ambient.screen.support.test";
        /// <summary>
        /// Optional per-app keys: the exact string "true" sets the flag, any other value sets it to
        /// false, and a missing key leaves the Content default untouched.
        /// </summary>
        private const string MetaKeyUseWallpaper = "http://quavilor.com/tv/metadata/ambient.screen.use.wallpaper";
        private const string MetaKeyUseFrame = "http://quavilor.com/tv/metadata/ambient.screen.use.frame";
        private const string MetaValueTrue = "true";
        private const string AmbientTest = "ambient_test";

        /// <summary>
        /// Execute this instance.
        /// </summary>
        public override void Execute()
        {
            // Without the marker file nothing is read or written, so test rows stored by an
            // earlier debug run stay in the DB.
            if (!this.IsDebugMode())
            {
                ArtLog.E("Not debug mode.");
                return;
            }

            // Deletion runs before the query, so a run that finds no apps still removes the
            // previous run's test category and contents.
            this.DeleteTestAppsFromDB();
            var testAppList = this.GetAmbientTestContentApps();
            // A null result from GetAppInfos and an empty list both stop here: null?.Any() is
            // null, "?? false" makes it false, and the negation makes the condition true.
            if (!(testAppList?.Any() ?? false))
            {
                ArtLog.E("There are no test apps");
                return;
            }
            // The category is written before its contents, and its ID is the one
            // UpdateContentListToDB links every content to.
            var testCategory = this.CreateTestCategory();
            DBControl.Instance.UpdateCategoryItem(testCategory);
            // The list is passed by ref, so the callee may replace it, and the following step
            // works on whatever list the variable holds afterwards.
            DataContent.Instance.UpdateAmbientContent(ref testAppList);

            this.UpdateContentListToDB(testCategory, testAppList);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return $"DataGetAmbientTestContentAppCommand, thread ID : {System.Threading.Thread.CurrentThread.ManagedThreadId}";
        }

        #region private methods
        /// <summary>
        /// Get ambient test content apps.
        /// </summary>
        /// <returns>
        /// List of test contents
        /// Returns null if search results are empty
        /// </returns>
        private List<Content> GetAmbientTestContentApps()
        {
            ArtLog.E("Get ambient test content apps");
            var appInfos = this.GetAppInfos();
            if (appInfos == null)
            {
                return null;
            }

            // A non-null but empty app list yields an empty list here, which Execute treats the
            // same as null.
            var contentList = new List<Content>();
            foreach (var appInfo in appInfos)
            {
                ArtLog.I("Add. app label : " + appInfo.Label
                    + " , app id : " + appInfo.ApplicationId
                    + " , app icon path : " + appInfo.IconPath);
                var content = new Content();
                // ContentID and AppID both take the application ID, so later deletion and list
                // rows are keyed by that ID.
                content.ContentID = appInfo.ApplicationId;
                content.AppID = appInfo.ApplicationId;
                content.ContentName = appInfo.Label;
                content.Title = appInfo.Label;
                content.ContentType = ContentDefine.ContentType.App;
                content.SmallThumbnailUrl = appInfo.IconPath;
                content.SmallThumbnailPath = appInfo.IconPath;
                content.Attribute = new List<string>() { AmbientTest };
                // The same variable is reused for both lookups, and each successful TryGetValue
                // overwrites it before it is read.
                string metaValue = null;
                // When Metadata is null, the null-conditional call gives null and "?? false" skips
                // the block.
                if (appInfo.Metadata?.TryGetValue(MetaKeyUseWallpaper, out metaValue) ?? false)
                {
                    ArtLog.I($"[{MetaKeyUseWallpaper}] : " + metaValue);
                    content.UseWallPaper = metaValue == MetaValueTrue;
                }
                if (appInfo.Metadata?.TryGetValue(MetaKeyUseFrame, out metaValue) ?? false)
                {
                    ArtLog.I($"[{MetaKeyUseFrame}] : " + metaValue);
                    content.UseFrame = metaValue == MetaValueTrue;
                }
                contentList.Add(content);
            }
            return contentList;
        }

        /// <summary>
        /// Gets app infos with the specific metadata filter.
        /// </summary>
        /// <returns>The app infos.</returns>
        private IEnumerable<ApplicationInfo> GetAppInfos()
        {
            ArtLog.I("Get app infos.");
            var filter = new ApplicationInfoMetadataFilter();
            // The query runs on a pool thread and .Result blocks the caller until the app list is
            // ready; a failure inside surfaces as an AggregateException from .Result.
            filter.Filter.Add(MetaKeyAmbientTest, MetaValueTrue);
            // Note : GetInstalledApplicationsAsync() returns Task<IEnumerable<ApplicationInfo>>
            var appInfos = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
            // The key is removed only after .Result has returned, so the query has already used
            // the filter.
            filter.Filter.Remove(MetaKeyAmbientTest);
            return appInfos;
        }

        /// <summary>
        /// Check the debug file exists.
        /// </summary>
        private bool IsDebugMode()
        {
            var isDebugMode = false;
            // Only the presence of the file counts; its contents are never read.
            if (System.IO.File.Exists("/etc/debug"))
            {
                isDebugMode = true;
            }
            ArtLog.I($"DebugMode ? {isDebugMode}");
            return isDebugMode;
        }

        /// <summary>
        /// Creates the test category.
        /// </summary>
        /// <returns>The test category.</returns>
        private Category CreateTestCategory()
        {
            // The ID equals AmbientTest so that DeleteTestAppsFromDB can target this category on
            // the next run; it hangs under the AMBIENTROOTCATEGORY parent with order 0.
            var category = new Category();
            category.CategoryID = AmbientTest;
            category.ParentID = "AMBIENTROOTCATEGORY";
            category.CategoryType = "C_AMBIENT";
            category.CategoryName = "TEST";
            category.Description = "TEST category";
            category.CategoryName = "TEST";
            category.CategoryVersion = "0";
            category.Order = "0";
            category.CategoryOrder = 0;
            category.LogoURL = string.Empty;
            category.LogoPath = string.Empty;
            category.DynamicType = string.Empty;
            category.Tag = new List<string>() { AmbientTest };
            category.NameType = "TEXT";
            category.SubCategoryType = ServerDefine.SubCategoryType.None;
            return category;
        }

        /// <summary>
        /// Updates the content list to database.
        /// </summary>
        /// <param name="category">Category.</param>
        /// <param name="contents">Contents.</param>
        private void UpdateContentListToDB(Category category, List<Content> contents)
        {
            var list = new List<ContentList>();

            // Pre-increment gives 1-based orders that follow the list order: three apps get 1, 2
            // and 3.
            var order = 0;

            foreach (var content in contents)
            {
                var modelContentList = new ContentList();
                modelContentList.CategoryID = category.CategoryID;
                // ParentID takes the category's own ID, not the category's ParentID.
                modelContentList.ParentID = category.CategoryID;
                modelContentList.CategoryType = string.Empty;
                modelContentList.ContentID = content.ContentID;
                modelContentList.ContentOrder = ++order;
                modelContentList.SubCategoryType = string.Empty;
                modelContentList.DynamicType = string.Empty;
                modelContentList.CategoryVersion = string.Empty;
                list.Add(modelContentList);
            }

            // The whole list for the test category is written in one call, with an empty category
            // version.
            DBControl.Instance.UpdateContentListByCategoryID(list, category.CategoryID, string.Empty);
        }

        /// <summary>
        /// Deletes test apps at DB.
        /// </summary>
        private void DeleteTestAppsFromDB()
        {
            // The category step is keyed by the same AmbientTest ID used in CreateTestCategory,
            // and DeletedCategoryList is called after it.
            DBControl.Instance.UpdateDeletedFiled(AmbientTest);
            DBControl.Instance.DeletedCategoryList();
            DBControl.Instance.GetContentsByAttribute(out var contents, AmbientTest);
            // A null or empty result skips the loop; otherwise each content carrying the
            // ambient_test attribute is deleted by its content ID.
            if (contents != null && contents.Any())
            {
                foreach (var content in contents)
                {
                    DBControl.Instance.DeleteContent(content.ContentID);
                }
            }
        }
        #endregion
    }
}
