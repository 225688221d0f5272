/*
 * Handles contents of type App whose app supports the reset-my-photo feature, measuring them
 * through their downloadable app records and a photo size file named in app metadata.
 * FilterOutOnlyInstalledContents keeps a content only when its app ID resolves, the app is
 * installed and its AmbientContentAppResetMyPhoto metadata is "true". TryGetContentSize counts the
 * app package size plus the photo size, while GetUsedMemory counts only the photo size and leaves
 * out the package size that MakeFreeMemory's per-content sizes include.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class StorageAmbientPhoto : StorageAmbientBase
    {
        public override StorageTypes StorageType
        {
            get { return StorageTypes.AmbientPhoto; }
        }

        public override StorageInfo StorageInfo
        {
            get { return new StorageInfo("", StorageDefine.GetMemory(StorageType)); }
        }

        protected override ContentDefine.ContentType AmbientContentType => ContentDefine.ContentType.App;

        protected override List<Content> FilterOutOnlyInstalledContents(List<Content> contents)
        {
            List<Content> isntalledContents = new();
            foreach (Content content in contents)
            {
                // Each content has its own try block, so one failing lookup only drops that
                // content.
                try
                {
                    string appId = DataUtil.AppDBInstance.GetAppId(content.ContentID);
                    if (string.IsNullOrEmpty(appId))
                    {
                        continue;
                    }
                    using ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appId);
                    if (appInfo == null)
                    {
                        continue;
                    }

                    string aula = string.Empty;
                    // A missing Metadata makes the comparison null != true, so the content is
                    // skipped just as when the key is absent or its value is anything but the
                    // exact string "true".
                    if (appInfo.Metadata?.TryGetValue("AmbientContentAppResetMyPhoto", out aula) != true || aula != "true")
                    {
                        continue;
                    }

                    isntalledContents.Add(content);
                }
                catch (Exception e)
                {
                    ArtLog.I(e.Message);
                }
            }

            return isntalledContents;
        }

        protected override bool TryGetContentSize(Content content, out long size)
        {
            size = 0;
            try
            {
                DownloadableApp downloadableApp = DataUtil.AppDBInstance.GetDownloadableApp(content.ContentID);
                if (downloadableApp != null)
                {
                    long photosSize = GetPhotoSize(downloadableApp, content.ContentID);
                    // Example: a package Size of 40 and a photo size of 10 give 50 toward the
                    // amount MakeFreeMemory must pass.
                    size = downloadableApp.Size + photosSize;
                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.I(e.Message);
            }

            return false;
        }

        protected override long GetUsedMemory(List<Content> contents)
        {
            long totlaMemory = 0;
            foreach (Content content in contents)
            {
                try
                {
                    DownloadableApp downloadableApp = DataUtil.AppDBInstance.GetDownloadableApp(content.ContentID);
                    if (downloadableApp != null)
                    {
                        // Exceptions from the app DB or GetPhotoSize are caught per content, which
                        // then adds nothing to the total.
                        totlaMemory += GetPhotoSize(downloadableApp, content.ContentID);
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E(e.Message);
                }
            }

            ArtLog.I($"Installed total photo size : {totlaMemory}");
            return totlaMemory;
        }

        private long GetPhotoSize(DownloadableApp downloadableApp, string contentID)
        {
            long photoSize = 0;
            using ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(downloadableApp?.AppId);
            if (appInfo != null)
            {
                string fileName = null;
                // The metadata value is read as a path to a file whose text holds the photo size.
                appInfo.Metadata?.TryGetValue("AmbientContentAppResetMyPhotoFilePath", out fileName);
                ArtLog.E($"{appInfo.ApplicationId}({contentID}) : + " + fileName);
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    // The text is parsed with any number style in invariant culture; if parsing
                    // fails, size is 0 and the total stays unchanged.
                    long.TryParse(File.ReadAllText(fileName), NumberStyles.Any, CultureInfo.InvariantCulture, out long size);
                    photoSize += size;
                    ArtLog.E($" size = {size}, total = {photoSize}");
                }
            }

            return photoSize;
        }
    }
}
