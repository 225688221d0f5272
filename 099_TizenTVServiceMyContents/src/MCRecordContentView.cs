/*
 * Builds and fills the recorded-programme grid view, following the same pattern as the photo view.
 * The content type is PVR, and thumbnail paths are resolved with the record tag. MakeDataSource
 * resets the shared loading state for any device, but only a USB launch device leads to a data
 * request.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SourceList;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    internal class MCRecordContentView : MCContentViewBase
    {
        public MCRecordContentView()
        {
            MCLogger.E("Create record content view");
            contentType = CSFContentType.CONTENT_PVR;
            // Written to the shared global, so the most recently constructed content view sets the
            // value in effect.
            MCGlobal.GetInstance().FilterByLastIndex = 4;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source,
            string mediaId)
        {
            MCLogger.E("RecordContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, MCCommonDefine.RECORD);
        }

        protected override void createGridlist()
        {
            MCLogger.E("RecordContentView  createGridlist");
            createGridlistByType(MCCommonDefine.ContentViewType.RECORD,
                        contentViewModel.GetSortType());
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false)
        {
            MCLogger.E("RecordContentView MakeDataSource scanPath: [" + scanPath + "]");
            // Resets the no-content flag and the info area and blocks keys before loading; nothing
            // here lifts the key block.
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor", null);
            string thumbFilePathForSourceList = "";
            MCGlobal.GetInstance().KeyBlock = true;
            EventMediator.Trigger("HidePartialLoading", null);
            // Stays empty unless the USB branch can take a folder name from the scan path.
            currentFolderName = "";

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().
                DeviceType))
            {
                // Thumbnail folder is the base path, then the storage id, then the delimiter.
                thumbFilePathForSourceList = MCThumbStorageUtil.GetThumbnailBasePath()
                    + storageId
                    + MCThumbStorageUtil.DELIMITER;
                int folderIndex = scanPath.LastIndexOf(MCThumbStorageUtil.DELIMITER,
                    StringComparison.Ordinal);
                // A scan path ending in the delimiter, or containing none, leaves the folder name
                // empty.
                if (folderIndex >= 0 && folderIndex < scanPath.Length - 1)
                {
                    currentFolderName = scanPath.Substring(folderIndex + 1);
                }
                // For any non-USB device type nothing is requested, although keys were already
                // blocked above.
                requestUSBData(scanPath, CSFContentType.CONTENT_PVR,
                    thumbFilePathForSourceList, partialUpdate);
            }
        }
    }
}
