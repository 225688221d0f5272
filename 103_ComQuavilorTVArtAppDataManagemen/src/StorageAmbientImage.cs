/*
 * Handles static image contents, treating one as installed when a file under the content image
 * app's shared trusted art/images/ folder names its SourceID, and taking its size from the
 * FileSize field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class StorageAmbientImage : StorageAmbientBase
    {
        private const string ContentImageAppPkgID = "com.quavilor.tv.contentimageapp";

        public override StorageTypes StorageType
        {
            get { return StorageTypes.AmbientImage; }
        }

        public override StorageInfo StorageInfo
        {
            // A new StorageInfo is built on every access, with an empty first argument and the
            // memory size StorageDefine gives for AmbientImage.
            get { return new StorageInfo("", StorageDefine.GetMemory(StorageType)); }
        }

        protected override ContentDefine.ContentType AmbientContentType => ContentDefine.ContentType.StaticImage;

        protected override List<Content> FilterOutOnlyInstalledContents(List<Content> contents)
        {
            List<Content> isntalledContents = new List<Content>();
            try
            {
                // If the content image app is not installed, null is returned, which the base
                // class treats as no installed contents.
                using (var appInfo = ApplicationManager.GetInstalledApplication(ContentImageAppPkgID))
                {
                    if (appInfo == null)
                    {
                        ArtLog.I("Failed to get [com.quavilor.tv.contentimageapp] app info");
                        return null;
                    }

                    System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(appInfo.SharedTrustedPath + "art/images/");
                    List<FileInfo> files = dirInfo.GetFiles("*", System.IO.SearchOption.AllDirectories)?.ToList();
                    if (files == null)
                    {
                        return null;
                    }

                    foreach (Content content in contents)
                    {
                        // Matching is by substring, so a SourceID of "12" also matches a file
                        // named "a123.jpg"; any exception, such as from a null SourceID, is logged
                        // and the contents matched so far are returned.
                        if (files.Exists(x => x.Name.Contains(content.SourceID)))
                        {
                            isntalledContents.Add(content);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.I(e.Message);
            }

            return isntalledContents;
        }

        protected override bool TryGetContentSize(Content content, out long size)
        {
            size = 0;
            try
            {
                // Only a FileSize that NumericUtil parses gives a size; otherwise false makes
                // MakeFreeMemory skip the content.
                if (NumericUtil.TryParse(content.FileSize, out long fileSize))
                {
                    size = fileSize;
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
                // Unparsable FileSize values add nothing, so a list with sizes "100", "", "50"
                // totals 150.
                if (NumericUtil.TryParse(content.FileSize, out long size))
                {
                    totlaMemory += size;
                }
            }

            ArtLog.I($"Installed total image size : {totlaMemory}");
            return totlaMemory;
        }
    }
}
