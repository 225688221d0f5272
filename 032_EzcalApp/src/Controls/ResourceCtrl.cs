/*
 * Resolves file-system paths for guide images, pattern videos and completion videos.
 * SetSharedResPath must run first, because it sets the base path and derives the common and etc
 * folders that every lookup reads from these fields. Guide image and completion video choices
 * depend on the fms settings in BasicInfoManager, and the completion video also depends on the
 * RotatorManager orientation. Completion video lookup first tries USB mount points, then falls
 * back to bundled files found through the filename-based GetResource.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using static EzcalApp.Configs.Enums;
using EzcalApp.Managers;
using EzcalApp.Service.Rotator;


namespace EzcalApp.Controls
{
    class ResourceCtrl : Singleton<ResourceCtrl>
    {
        String SharedResPath;
        String SharedResCommonPath;
        String SharedResEtcPath;

        /// <summary>
        /// The subfolders are appended with no separator, so the path must end with a slash:
        /// "/res/" gives "/res/asset/common", while "/res" would give "/resasset/common".
        /// </summary>
        public void SetSharedResPath(String path)
        {
            FSLogger.Error("SetSharedResPath: " + path);
            SharedResPath = path;
            SharedResCommonPath = SharedResPath + "asset/common";
            SharedResEtcPath = SharedResPath + "asset/etc";
        }

        public String GetSharedResPath()
        {
            FSLogger.Error("GetSharedResPath: " + SharedResPath);
            return SharedResPath;
        }
        /// <summary>
        /// Only GUIDEVIEW and MEASURE_COMPLETE are mapped; any other type returns an empty string.
        /// </summary>
        public string GetResource(RESOURCE_TYPE type)
        {
            string resPath = "";
            switch (type)
            {
                case RESOURCE_TYPE.GUIDEVIEW:
                    resPath = GetGuideViewImage();
                    break;
                case RESOURCE_TYPE.MEASURE_COMPLETE:
                    resPath = SharedResCommonPath + "/guideview/guide_image_complete.svg";
                    break;
            }
            return resPath;
        }

        public String GetResource(string filename)
        {
            String path = "";
            // The order of checks matters: a name containing both "_hdr" and "_v" goes to the HDR
            // folder. Completion names must already include their extension, while pattern names
            // get ".mp4" appended.
            if (filename.Contains("complete"))
            {
                path = SharedResEtcPath + "/completeVideo/" + filename;
            }
            else if (filename.Contains ("_hdr"))
            {
                path = SharedResCommonPath + "/patternvideo_hdr/" + filename + ".mp4";
            }
            else if (filename.Contains("_v"))
            {
                path = SharedResCommonPath + "/patternvideo/" + filename + ".mp4";
            }
            else
            {
                FSLogger.Error("Fail to get resource. filename: " + filename);
                // An unmatched name returns an empty string, not null.
                return path;
            }

            // A missing file is only logged, and the path is still returned, so callers get a path
            // even when nothing exists there.
            if (File.Exists(path) == false)
            {
                FSLogger.Error( path + " is not exist.");
            }
            return path;
        }

        public string GetCompleteMovieFromUSB(string filename)
        {
            // Mount points are probed in this order, and the first one holding the file wins.
            List<string> drive_list = new List<string>
            {
                "/opt/media/USBDriveA1/",
                "/opt/media/USBDriveA2/",
                "/opt/media/USBDriveA3/",
                "/opt/media/USBDriveB1/",
                "/opt/media/USBDriveB2/",
                "/opt/media/USBDriveB3/",
                "/opt/media/USBDriveC1/",
                "/opt/media/USBDriveC2/",
                "/opt/media/USBDriveC3/",
            };

            string path = null;
            using (var checkTime = new CheckTime("GetCompleteMovieFromUSB checkTime"))
            {
                foreach (var drive in drive_list)
                {
                    // A null or empty name falls back to the fixed default file name on each
                    // drive.
                    if (filename == null || filename.Length ==0)
                    {
                        path = drive + "CUSTOM_COMPLTE_MOVIE.mp4";
                    }
                    else
                    {
                        path = drive + filename;
                    }
                    if (File.Exists(path))
                    {
                        FSLogger.Error("found completeMovie from usb: " + path);
                        return path;
                    }
                }
            }
            // Null means no drive held the file, which tells GetCompleteMovieResource to use a
            // bundled video.
            return null;
        }

        public string GetCompleteMovieResource(string filename)
        {
            string path;
            // Only a null name skips the USB probe. An empty string still searches the USB drives
            // for the default file name.
            if (filename != null)
            {
                path = GetCompleteMovieFromUSB(filename);
                if (path != null)
                {
                    return  path;
                }
            }

            // True selects the landscape file and false selects the portrait file.
            bool orientation = Singleton<RotatorManager>.GetInstance().IsLandscape();
            switch (BasicInfoManager.GetInstance().BasicInfo.fmsInfo.completeMovieType)
            {
                    case FMS_ENUM_COMPLETE_MOVIE_TYPE.FMS_ENUM_COMPLETE_MOVIE_TYPE_0:
                    case FMS_ENUM_COMPLETE_MOVIE_TYPE.FMS_ENUM_COMPLETE_MOVIE_TYPE_2:  //2대는 test를 위해서, type0 동영상 재생 하도록 함.
                        // The enum and file numbering are offset: type 0 plays the "_type_1"
                        // files.
                        path = orientation ? GetResource("complete_landscape_type_1.mp4") : GetResource("complete_portrait_type_1.mp4");
                        break;
                    case FMS_ENUM_COMPLETE_MOVIE_TYPE.FMS_ENUM_COMPLETE_MOVIE_TYPE_1:
                        // Type 1 is the only type that uses the "_type_2" files.
                        path = orientation ? GetResource("complete_landscape_type_2.mp4") : GetResource("complete_portrait_type_2.mp4");
                        break;
                    default:
                        path = orientation ? GetResource("complete_landscape_type_1.mp4") : GetResource("complete_portrait_type_1.mp4");
                        break;
            }
            return path;
        }

        string GetGuideViewImage()
        {
            String path = string.Empty;
            // Types 0 and 2, plus any unlisted value, share the type0 image. Type 4 returns a JSON
            // file instead of an SVG, so the consumer must handle both formats.
            switch (BasicInfoManager.GetInstance().BasicInfo.fmsInfo.guideViewType)
            {
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_0:
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_2:
                    path = SharedResCommonPath + "/guideview/guide_image_view_type0.svg";
                    break;
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_1:
                    path = SharedResCommonPath + "/guideview/guide_image_view_type1.svg";
                    break;
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_3:
                    path = SharedResCommonPath + "/guideview/guide_image_view_type3.svg";
                    break;
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_4:
                    path = SharedResCommonPath + "/guideview/guide_image_view_type4.json";
                    break;
                default:
                    path = SharedResCommonPath + "/guideview/guide_image_view_type0.svg";
                    break;
            }
            FSLogger.Error(string.Format("guideViewType: {0}, path: {1}", BasicInfoManager.GetInstance().BasicInfo.fmsInfo.guideViewType, path));
            return path;
        }
    }
}
