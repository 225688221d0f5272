/*
 * Music variant of the content view: it fixes the content type to CONTENT-MUSIC, sets the shared
 * global FilterByLastIndex to 3 when constructed, files thumbnails under a Music folder, builds
 * the grid with the music layout and the current sort, and fetches data according to the launched
 * device type.
 */
using System;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    class MCMusicContentView : MCContentViewBase
    {
        public MCMusicContentView() : base()
        {
            MCLogger.E("Create music content view");

            contentType = "CONTENT-MUSIC";
            MCGlobal.GetInstance().FilterByLastIndex = 3;
        }

        protected override string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            MCLogger.E("MusicContentView getThumbnailSavePath");
            return getThumbnailSavePathByType(source, mediaId, "Music");

        }

        protected override void createGridlist()
        {
            MCLogger.E("MusicContentView createGridlist");
            createGridlistByType(MCCommonDefine.ContentViewType.MUSIC, contentViewModel.GetSortType());
        }

        /// <summary>
        /// Before fetching, it clears the no-content flag, asks listeners to clear info and to hide
        /// the header's partial-loading spinner, and sets KeyBlock. Device types other than USB,
        /// DLNA and SmartView request nothing.
        /// </summary>
        public override void MakeDataSource(string scanPath, bool partialUpdate = false)
        {
            string thumbnailPath = "";
            MCLogger.E("MusicContentView MakeDataSource scanPath: [" + scanPath + "]");

            MCGlobal.GetInstance().NoContentFlag = false;

            EventMediator.Trigger("ClearInfor");
            EventMediator.Trigger("HidePartialLoading");
            MCGlobal.GetInstance().KeyBlock = true;


            currentFolderName = "";
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                thumbnailPath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/";

                // currentFolderName is the last path segment; for example, "/media/usb/Albums"
                // gives "Albums". A trailing slash, or no slash at all, leaves it empty.
                int index = scanPath.LastIndexOf("/", StringComparison.Ordinal);
                MCLogger.E(string.Format("index: [{0}]", index));
                if (index >= 0 && index < scanPath.Length - 1)
                {
                    currentFolderName = scanPath.Substring(index + 1);
                }

                requestUSBData(scanPath, "CONTENT-MUSIC", thumbnailPath, partialUpdate);
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // DLNA data uses a non-cached thumbnail folder and does not pass partialUpdate.
                thumbnailPath = MCThumbStorageUtil.GetThumbnailNoneCachePath() + "Music/";
                requestDLNAData(scanPath, "CONTENT-MUSIC", thumbnailPath);
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                requestSmartViewData(scanPath, "CONTENT-MUSIC", thumbnailPath);
            }
        }
    }
}
