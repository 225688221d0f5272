/*
 * Shows document content with the same flow as the video view: the constructor sets the content
 * type and a shared filter index, the overrides hand document-specific arguments to base-class
 * helpers, and MakeDataSource resets shared flags and fires clear and hide events before one
 * request chosen by launch device type. Device types are checked in the order USB, DLNA, Smart
 * View, and an unmatched type gets only the reset.
 */
namespace Tizen.TV.Service.MyContents
{
    using global::System;
    using Tizen.TV.Service.Flux.SAF;

    internal class MCWpsContentView : MCContentViewBase
    {
        public MCWpsContentView()
        {
            MCLogger.E("Create wps content view");
            contentType = "CONTENT-DOC";
            // The index depends on both checks: record support on a USB launch gives 5, and any
            // other case gives 4, e.g. a DLNA launch gets 4 even with record support.
            if (MCUtility.GetInstance().GetRecordSupportFlag() && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("set filter index 5");
                MCGlobal.GetInstance().FilterByLastIndex = 5;
            }
            else
                MCGlobal.GetInstance().FilterByLastIndex = 4;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("WpsContentView getThumbnailSavePath");
            return base.getThumbnailSavePathByType(source, mediaId, "Document");
        }

        protected override void createGridlist()
        {
            MCLogger.E("WpsContentView createGridlist");
            base.createGridlistByType(MCCommonDefine.ContentViewType.DOCUMENT, contentViewModel.GetSortType());
        }

        public override void MakeDataSource(string scanPath, bool partialUpdate = false)
        {
            string thumbnailBasePath = "";

            MCLogger.E("WpsContentView MakeDataSource scanPath: [" + scanPath + "]");
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor", null);
            EventMediator.Trigger("HidePartialLoading", null);
            // Key input stays blocked after this method returns, because nothing here clears the
            // flag.
            MCGlobal.GetInstance().KeyBlock = true;
            currentFolderName = "";

            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailBasePath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";
                // The folder name is the segment after the last slash; a trailing slash or a path
                // with no slash leaves it empty.
                int lastIndex = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                if (lastIndex >= 0 && lastIndex < (scanPath.Length - 1))
                {
                    currentFolderName = scanPath.Substring(lastIndex + 1);
                }
                // Only the USB request receives partialUpdate; the other branches drop it.
                requestUSBData(scanPath, "CONTENT-DOC", thumbnailBasePath, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // The home-network branch requests with the "CONTENT-DOC" type and uses the
                // non-cache path's "Document/" subfolder.
                thumbnailBasePath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "Document/";
                requestDLNAData(scanPath, "CONTENT-DOC", thumbnailBasePath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // This branch assigns no base path, so the request receives the value set at the
                // start of the method.
                requestSmartViewData(scanPath, "CONTENT-MUSIC", thumbnailBasePath);
            }
        }
    }
}
