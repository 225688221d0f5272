/*
 * Shows video content: the constructor sets the content type and writes a shared filter index, the
 * two overrides pass video-specific arguments to base-class helpers for thumbnail paths and grid
 * creation, and MakeDataSource resets shared state before issuing one data request. The request is
 * picked by the launch device type, checked in the order USB, DLNA, PTP, Smart View; if none
 * match, only the reset happens.
 */
namespace Tizen.TV.Service.MyContents
{
    using global::System;
    using Tizen.TV.Service.Flux.SAF;

    internal class MCVideoContentView : MCContentViewBase
    {
        public MCVideoContentView()
        {
            MCLogger.E("Create video content view");
            contentType = "CONTENT-VIDEO";
            // This runs on every construction, so the shared filter index is overwritten each time
            // this view is built.
            MCGlobal.GetInstance().FilterByLastIndex = 1;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("VideoContentView getThumbnailSavePath");
            return base.getThumbnailSavePathByType(source, mediaId, "Video");
        }

        protected override void createGridlist()
        {
            MCLogger.E("VideoContentView createGridlist");
            base.createGridlistByType(MCCommonDefine.ContentViewType.VIDEO, contentViewModel.GetSortType());
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false)
        {
            string thumbnailBasePath = "";

            MCLogger.E("VideoContentView MakeDataSource scanPath: [" + scanPath + "]");
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor", null);
            // Key input is blocked before the request is made, and this method never clears the
            // flag itself.
            MCGlobal.GetInstance().KeyBlock = true;
            EventMediator.Trigger("HidePartialLoading", null);
            currentFolderName = "";
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailBasePath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";
                // The folder name is the text after the last slash, e.g. "/mnt/usb/Movies" gives
                // "Movies"; a path with no slash or ending in a slash keeps the name empty.
                int lastIndex = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                if (lastIndex >= 0 && lastIndex < (scanPath.Length - 1))
                {
                    currentFolderName = scanPath.Substring(lastIndex + 1);
                }
                // Only the USB request receives partialUpdate.
                requestUSBData(scanPath, "CONTENT-VIDEO", thumbnailBasePath, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailBasePath = MCThumbStorageUtil.GetThumbnailNoneCachePath();
                requestDLNAData(scanPath, "CONTENT-VIDEO", thumbnailBasePath);
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("VideoContentView MakeDataSource request PTP data");
                // PTP requests take no scan path and use the non-cache path's "All/" subfolder.
                thumbnailBasePath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                requestPTPData("CONTENT-VIDEO", thumbnailBasePath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                requestSmartViewData(scanPath, "CONTENT-VIDEO", thumbnailBasePath);
            }
        }
    }
}
