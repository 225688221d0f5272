/*
 * Handles storage for ambient apps by plugging app-specific rules into StorageAmbientBase, using
 * DataUtil.AppDBInstance to map each content ID to an app ID or a downloadable-app record. A
 * content counts as installed when it has an app ID and ApplicationManager returns an installed
 * application for it. Sizes come from the downloadable-app record. Each per-content lookup catches
 * its own exception, so one bad entry is skipped or counted as zero instead of stopping the whole
 * pass.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class StorageAmbientApp : StorageAmbientBase
    {
        public override StorageTypes StorageType => StorageTypes.AmbientApp;

        /// <summary>
        /// Creates a new StorageInfo on each read, with an empty first argument and the memory
        /// figure StorageDefine gives for AmbientApp.
        /// </summary>
        public override StorageInfo StorageInfo => new StorageInfo(string.Empty, StorageDefine.GetMemory(this.StorageType));

        /// <summary>
        /// Keeps a content only when the app DB returns a non-empty app ID and the
        /// installed-application lookup returns non-null. An exception for one content drops that
        /// content and the loop continues, and input order is preserved.
        /// </summary>
        protected override List<Content> FilterOutOnlyInstalledContents(List<Content> contents)
        {
            List<Content> installedContents = new List<Content>();
            foreach (var c in contents)
            {
                try
                {
                    string appID = DataUtil.AppDBInstance.GetAppId(c.ContentID);
                    if (string.IsNullOrEmpty(appID))
                    {
                        continue;
                    }

                    using (ApplicationInfo info = ApplicationManager.GetInstalledApplication(appID))
                    {
                        if (null == info)
                        {
                            continue; //only app in app db and application is installed is valid
                        }
                        installedContents.Add(c);
                    }
                }
                catch (Exception e)
                {
                    ArtLog.I(e.Message);
                }
            }
            return installedContents;
        }

        /// <summary>
        /// Returns true with size 0 when the app DB has no record, so a false result only means the
        /// lookup threw.
        /// </summary>
        protected override bool TryGetContentSize(Content content, out long size)
        {
            size = 0;
            try
            {
                DownloadableApp app = DataUtil.AppDBInstance.GetDownloadableApp(content.ContentID);
                size = app?.Size ?? 0;
                return true;
            }
            catch (Exception e)
            {
                ArtLog.I(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Sums record sizes for contents that have a record; missing records and failing lookups
        /// add nothing, so sizes 100 and 250 plus one missing record give 350.
        /// </summary>
        protected override long GetUsedMemory(List<Content> contents)
        {
            long totalAppSize = 0;
            foreach (var c in contents)
            {
                try
                {
                    DownloadableApp info = DataUtil.AppDBInstance.GetDownloadableApp(c.ContentID);
                    if (null != info)
                    {
                        totalAppSize += info.Size;
                    }
                }
                catch (Exception e)
                {
                    ArtLog.I(e.Message);
                }
            }
            ArtLog.I($"Installed total app size : {totalAppSize}");
            return totalAppSize;
        }

        protected override ContentDefine.ContentType AmbientContentType => ContentDefine.ContentType.App;
    }
}
