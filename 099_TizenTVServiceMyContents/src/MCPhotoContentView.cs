/*
 * Builds and fills the photo grid view. The constructor marks the content type as images and
 * writes a filter index into the shared global state. createGridlist lays out the photo grid and,
 * on first launch only, fires an event asking for each thumbnail to be updated. MakeDataSource
 * resets shared loading state, then picks a thumbnail folder and calls the base class's USB, DLNA,
 * PTP or Smart View request according to the launch device type.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SourceList;
using TextResources;

namespace Tizen.TV.Service.MyContents
{
    internal class MCPhotoContentView : MCContentViewBase
    {
        public MCPhotoContentView()
        {
            MCLogger.E("Create photo content view");
            contentType = CSFContentType.CONTENT_IMAGE;
            // The index lives on the shared global, so whichever content view was constructed last
            // decides its value.
            MCGlobal.GetInstance().FilterByLastIndex = 2;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source,
            string mediaId)
        {
            MCLogger.E("PhotoContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, MCCommonDefine.PHOTO);
        }

        protected override void createGridlist()
        {
            MCLogger.E("PhotoContentView createGridlist");
            createGridlistByType(MCCommonDefine.ContentViewType.PHOTO,
                        contentViewModel.GetSortType());
            // On later launches only the grid is created; no thumbnail update event is sent.
            if (MCGlobal.GetInstance().IsFirstLaunch)
            {
                EventMediator.Trigger("UpdateEachThumbnailInFirstLaunch", null);
            }
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false)
        {
            string thumbFilePathForSourceList = "";
            MCLogger.E("PhotoContentView MakeDataSource scanPath: [" + scanPath + "]");
            // Before a new request this clears the no-content flag, the info area and the partial
            // loading indicator, and blocks keys; this method never clears KeyBlock again.
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor", null);
            EventMediator.Trigger("HidePartialLoading", null);
            MCGlobal.GetInstance().KeyBlock = true;
            // Reset so that only a USB scan path can set a folder name; every other device type
            // leaves it empty.
            currentFolderName = "";
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().
                DeviceType))
            {
                // USB thumbnails go under the base path plus this storage's id, while DLNA and PTP
                // use the non-cache path plus the photo tag.
                thumbFilePathForSourceList = MCThumbStorageUtil.GetThumbnailBasePath()
                    + storageId
                    + MCThumbStorageUtil.DELIMITER;
                int folderIndex = scanPath.LastIndexOf(MCThumbStorageUtil.DELIMITER,
                    StringComparison.Ordinal);
                // With "/" as delimiter, "/usb/Pictures" gives "Pictures", but "/usb/Pictures/"
                // puts the index at the last character, so the name stays empty.
                if (folderIndex >= 0 && folderIndex < scanPath.Length - 1)
                {
                    currentFolderName = scanPath.Substring(folderIndex + 1);
                }
                // Only the USB request is given partialUpdate; the other device types always do a
                // full request.
                requestUSBData(scanPath, CSFContentType.CONTENT_IMAGE,
                    thumbFilePathForSourceList, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(
                MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbFilePathForSourceList = MCThumbStorageUtil.GetThumbnailNoneCachePath()
                    + MCCommonDefine.PHOTO
                    + MCThumbStorageUtil.DELIMITER;
                requestDLNAData(scanPath, CSFContentType.CONTENT_IMAGE, thumbFilePathForSourceList);
            }
            else if (MCCommonFunction.IsPTPDevice(
                MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("PhotoContentView MakeDataSource request PTP data");
                thumbFilePathForSourceList = MCThumbStorageUtil.GetThumbnailNoneCachePath()
                    + MCCommonDefine.PHOTO
                    + MCThumbStorageUtil.DELIMITER;
                // The PTP request takes no scan path.
                requestPTPData(CSFContentType.CONTENT_IMAGE, thumbFilePathForSourceList);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().
                DeviceType))
            {
                // No branch above sets the thumbnail path for Smart View, so it is passed as the
                // empty string.
                requestSmartViewData(scanPath, CSFContentType.CONTENT_IMAGE, thumbFilePathForSourceList);
            }

        }
    }
}
