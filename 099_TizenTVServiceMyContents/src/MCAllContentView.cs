/*
 * Drives the all-content view: it tags itself with the folder content type, keeps thumbnails in
 * the "all" storage subfolder, and builds its grid with the view model's current sort.
 * MakeDataSource resets the no-content flag, clears the info page and partial-loading widgets, and
 * blocks keys before asking the data source that fits the launch device type, whether USB, DLNA,
 * PTP or SmartView. Nothing in this class clears KeyBlock again. Streamline annotations 25 and 26
 * bracket the data request and the grid build.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Broadcast.Pvr.Types;
using static Tizen.TV.Service.MyContents.StreamLineLog;

namespace Tizen.TV.Service.MyContents
{
    class MCAllContentView : MCContentViewBase
    {
        public MCAllContentView()
        {
            MCLogger.E("Create All content view");
            contentType = PsPvrMetaPropertyManager.PV_META_VALUE_CONTENT_FOLDER;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("AllContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, MCThumbStorageUtil.SUBFOLDER_ALL);
        }


        protected override void createGridlist()
        {
            // Start and End share id 26 so the grid build is reported as one annotated span; any
            // early exit added between them would leave the span open.
            Start(26u, Interop.Streamline.AnnotateColor.Red, "AllContentView.createGridlist");
            createGridlistByType(MCCommonDefine.ContentViewType.ALL, contentViewModel.GetSortType());			

            // The per-thumbnail refresh for first launch is triggered only after the grid has been
            // created, so its items already exist.
            if (MCGlobal.GetInstance().IsFirstLaunch)
            {
                MCLogger.E("to update thumbnail");
                EventMediator.Trigger(MCEventId.VIEW_UPDATE_EACH_THUMBNAIL_FOR_FIRST_LAUNCH, null);
            }
            End(26u);
        }


        public override void MakeDataSource(string scanPath, bool partialUpdate = false)
        {
            Start(25u, Interop.Streamline.AnnotateColor.Red, "AllContentView.MakeDataSource");
            MCLogger.E("AllContentView MakeDataSource scanPath: ["+ scanPath + "]");

            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger(MCEventId.WIDGET_CLEAR_INFOR_PAGE, null);
            EventMediator.Trigger(MCEventId.WIDGET_HIDE_PARTIAL_LOADING, null);
            MCGlobal.GetInstance().KeyBlock = true;

            //request data
            string thumbnailPath = "";
            // Reset before the device check so non-USB sources always leave the folder name empty.
            currentFolderName = "";
            if (MCLaunchParamters.GetInstance().DeviceType ==
                MCCommonDefine.DeviceType.DEVICE_TYPE_USB ||
                MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR)
            {
                // Takes the text after the last slash as the folder name: "/media/usb/Movies"
                // gives "Movies", while "/media/usb/" (slash is the final character) or a path
                // with no slash (index -1) leaves it empty.
                int index = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                MCLogger.E($"index: [{index}]");
                MCLogger.E($"scanpath length: [{scanPath.Length}]");
                if (index >= 0 && index < (scanPath.Length - 1))
                {
                    currentFolderName = scanPath.Substring(index + 1);
                }

                MCLogger.E("currentFolderName: [" + currentFolderName + "]");

                // USB thumbnails go to a per-storage folder under the cache base path, keyed by
                // storageId.
                thumbnailPath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + MCPath.MC_SLASH;

                MCLogger.E("thumbnailPath: [" + thumbnailPath + "]");

                requestUSBData(scanPath, MCCommonDefine.CONTENT_FOLDER, thumbnailPath, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // DLNA, PTP and SmartView all use the same non-cached "All/" folder.
                thumbnailPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                requestDLNAData(scanPath, PsPvrMetaPropertyManager.PV_META_VALUE_CONTENT_FOLDER, thumbnailPath);
            }else if(MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("MakeDataSource request PTP data");
                thumbnailPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                requestPTPData(PsPvrMetaPropertyManager.PV_META_VALUE_CONTENT_FOLDER, thumbnailPath);
            }else if(MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "All/";
                // Unlike the other branches, SmartView requests by category title with the fixed
                // value "Photos" and does not pass thumbnailPath.
                requestSmartViewData(scanPath, PsPvrMetaPropertyManager.PV_META_VALUE_CONTENT_CATEGORY_TITLE, "Photos");
            }
            MCLogger.E($"MakeDataSource end");
            End(25u);
        }
    }
}
