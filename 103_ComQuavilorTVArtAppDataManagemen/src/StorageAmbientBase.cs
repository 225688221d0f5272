/*
 * Frees and measures storage for one ambient content type by working on the list of its installed
 * contents. GetInstalledContents asks DataContent for all contents of the subclass's
 * AmbientContentType and narrows them with the subclass's FilterOutOnlyInstalledContents.
 * MakeFreeMemory and GetUsedMemory both start from that list, and they return false or 0 when it
 * is null. MakeFreeMemory picks contents to remove using the subclass's TryGetContentSize and
 * sends their IDs as an UninstallContent event instead of deleting files itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal abstract class StorageAmbientBase : StorageBase
    {
        /// <summary>
        /// Content type of storage
        /// </summary>
        protected abstract ContentDefine.ContentType AmbientContentType { get; }

        /// <summary>
        /// Filter only installed contents
        /// </summary>
        protected abstract List<Content> FilterOutOnlyInstalledContents(List<Content> contents);

        /// <summary>
        /// Try to get size of content
        /// </summary>
        protected abstract bool TryGetContentSize(Content content, out long size);

        /// <summary>
        /// Calculates memory used by storage
        /// </summary>
        protected abstract long GetUsedMemory(List<Content> contents);

        /// <summary>
        /// Guarantee the already downloaded files, so utilize the memory more than 100%
        /// </summary>
        public override bool MakeFreeMemory(long size)
        {
            bool result = false;
            List<Content> installedContents = GetInstalledContents();
            if (installedContents == null)
            {
                return result;
            }

            // Sorts by ExecutionTime as a number, ascending; a value that does not parse counts as
            // 0, so times "300", "x", "100" give the order x, 100, 300.
            List<Content> orderBy = installedContents.OrderBy(x => (NumericUtil.TryParse(x.ExecutionTime, out long t) ? t : 0)).ToList();

            List<string> deleteContents = new List<string>();
            long deleteSize = 0;
            // The content held in the valid full-screen info is looked up so it is never chosen
            // for removal; when info or its content is null, latestContentId is null.
            DataFullScreen.Instance.GetValidFullScreenInfo(out SaveFullScreen info, out bool _);
            var latestContentId = info?.Content?.ContentID;
            ArtLog.I("latest content : " + latestContentId);
            foreach (Content it in orderBy)
            {
                if (it.ContentID == latestContentId)
                    continue;

                // Contents whose Attribute contains "tlog" are kept, and contents with no readable
                // size are skipped so they neither count nor get removed.
                if (it.Attribute?.Contains("tlog") == true)
                    continue;

                if (!TryGetContentSize(it, out long contentSize))
                    continue;

                deleteSize += contentSize;
                deleteContents.Add(it.ContentID);

                // The sum must exceed size strictly: with size 500 and contents of 200 and 300,
                // the total 500 is not enough and a third content is added.
                if (deleteSize > size)
                {
                    ArtLog.I($"Requested size to be secured : {size} , size to be deleted : {deleteSize}");
                    result = true;
                    break;
                }
            }

            // The uninstall request is sent whether or not the target was reached, so if the sum
            // never passes size every eligible content is listed and false is returned.
            string delete = string.Join(",", deleteContents);
            ArtLog.E($"[{StorageType}] Request delete contents : {delete}");
            DataEventMessage dataEvent = new DataEventMessage();
            dataEvent.AddItem("ids", delete);
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.UninstallContent, dataEvent));

            return result;
        }

        /// <summary>
        /// Gets the total memory of images and photos
        /// </summary>
        public override long GetUsedMemory()
        {
            long totlaMemory = 0;
            List<Content> installedContents = GetInstalledContents();
            if (installedContents == null)
            {
                return totlaMemory;
            }

            totlaMemory = GetUsedMemory(installedContents);
            ArtLog.I($"[{StorageType}] Used memory : {totlaMemory}");
            return totlaMemory;
        }

        /// <summary>
        /// Gets the list of installed contents
        /// </summary>
        private List<Content> GetInstalledContents()
        {
            if (!DataContent.Instance.GetContentsByContentType(out List<Content> contents, AmbientContentType) || contents == null)
            {
                return null;
            }

            // A null from the subclass filter makes both callers treat the storage as holding no
            // contents.
            List<Content> installedContents = FilterOutOnlyInstalledContents(contents);
            if (installedContents == null)
            {
                ArtLog.E($"[{StorageType}] There is no installed contents");
                return null;
            }

            var contentIds = installedContents.Select(x => x.ContentID).ToList();
            string listContents = string.Join(",", contentIds);
            ArtLog.E($"[{StorageType}] Installed contents({contentIds.Count}) : {listContents}");

            return installedContents;
        }
    }
}
