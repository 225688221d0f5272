/*
 * Starts and stops separate player applications for the content browser. PlayVideo and PlayPvr
 * pack the chosen item and the current browse state into an AppControl extra-data bundle and send
 * one launch request. That state comes from shared singletons: launch parameters, the global path
 * stack and the current source. PreloadingVideoPlayer starts the video player in the background
 * only when a vconf flag equals 1, and TerminateVideoPlayerApp stops it if it is running.
 * Exceptions in these paths are logged and swallowed rather than passed to the caller, and
 * PlayUHDVideo only shows a message box.
 */
using System;
using LitJson;

using Tizen.TV.Service.MyContents;


namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Stateless helper: every method is static and reads or writes only shared singletons and the
    /// platform application APIs.
    /// </summary>
    public static class MCVideoController
    {
        /// <summary>
        /// Warms up the video player so a later PlayVideo launch can reach a process already
        /// started; the vconf key decides whether this happens at all.
        /// </summary>
        public static bool PreloadingVideoPlayer()
        {
            MCLogger.E();
            bool ret = false;
            int preload = 0;
            Tizen.TV.System.Vconf.GetInt(MCCommonDefine.DB_VIDEOPLAY_NEED_PRELOADING, out preload);
            MCLogger.E($"PreloadingVideoPlayer background init : preload = [{preload}]");
            // Only the exact value 1 triggers the launch; 0 or any other value falls through to
            // the end log with no launch request sent.
            if (preload == 1)
            {
                try
                {
                    Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                    // The "init"="background" extra is the only data sent, and it marks this
                    // launch as a preload rather than a playback request.
                    appControl?.ExtraData?.Add("init", "background");
                    appControl.ApplicationId = "org.tizen.mycontent-video-player-tv";
                    Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                }
                catch (Exception e)
                {
                    MCLogger.E("exceptin:" + e);
                }
            }

            MCLogger.E("end");

            return ret;
        }

        /// <summary>
        /// Checks whether the video player process is running and, if so, asks the platform to
        /// terminate it, then releases the running-context handle.
        /// </summary>
        public static void TerminateVideoPlayerApp()
        {
            try
            {
                MCLogger.E("terminate video app");
                // The running check comes first so a context is only created for an app that is
                // actually running.
                bool videoplayerExist = Tizen.Applications.ApplicationManager.IsRunning("org.tizen.mycontent-video-player-tv");
                MCLogger.E($"videoplayerExist = [{videoplayerExist}]");
                if (videoplayerExist)
                {
                    Tizen.Applications.ApplicationRunningContext appRunningContext = new Tizen.Applications.ApplicationRunningContext("org.tizen.mycontent-video-player-tv");
                    if (appRunningContext != null)
                    {
                        MCLogger.E("to dispose videoplayer ");
                        appRunningContext.Terminate();
                        // Dispose follows Terminate so the native handle is released once the
                        // terminate request has been made.
                        appRunningContext.Dispose();
                        appRunningContext = null;
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }

        }


        /// <summary>
        /// Sends no launch request; it only asks PopupController for a MessageBox popup whose kind
        /// is chosen by the msgBoxType field.
        /// </summary>
        public static void PlayUHDVideo()
        {
            MCLogger.E("playUHDVideo, only filter button existed");
            JsonData jdContent = new JsonData();

            jdContent["msgBoxType"] = 5;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jdContent, null);
        }


        /// <summary>
        /// Builds the full extra-data bundle for the video player from the item, the view model,
        /// shared launch parameters and the global path state, then sends it. selectPlay switches
        /// between playing only the prepared selection and playing everything.
        /// </summary>
        public static void PlayVideo(MCContentModel item, MCContentViewModel contentViewModel, string contype, bool selectPlay = false)
        {
            MCLogger.E("start");
            if (item == null)
            {
                MCLogger.E("playVideo item is null, return");
                return;
            }
            // The hint is added before the try block, so it stays added even when the method
            // returns early below; its id is kept in the shared MCAppControl.AuxiliaryHintId
            // field.
            MCAppControl.AuxiliaryHintId = Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify.buffer.flush", "0");
            MCLogger.Log($"MCAppControl.AuxiliaryHintId = [{MCAppControl.AuxiliaryHintId}]");
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = "org.tizen.mycontent-video-player-tv";
                // Each optional extra is added only when its value is non-empty, so the player
                // receives no key at all for a missing value.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "mycontents");
                    if (!string.IsNullOrEmpty(MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                    {
                        appControl.ExtraData.Add("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    }
                    if (!string.IsNullOrEmpty(contentViewModel?.GetSortType()))
                    {
                        appControl.ExtraData.Add("category_type", contentViewModel?.GetSortType());
                    }
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("root_path", MCLaunchParamters.GetInstance().RootPath);
                    }

                    // The file name is the text after the last slash, e.g. "/media/disk/movie.mp4"
                    // gives sepIndex 11 and fileName "movie.mp4".
                    int sepIndex = item.FilePath.LastIndexOf('/');
                    MCLogger.E("video item.FilePath = " + item.FilePath + "  video index = " + sepIndex);
                    // A path with no slash returns here, inside the try, so no launch request is
                    // sent and the "end" log is skipped.
                    if (sepIndex == -1)
                    {
                        return;
                    }
                    String  fileName = item.FilePath.Substring(sepIndex + 1);
                    MCLogger.E("video fileName = " + fileName);
                    // A path ending in "/" yields an empty fileName; file_name is then omitted but
                    // the launch still proceeds.
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        appControl.ExtraData.Add("file_name", fileName);
                    }

                    if (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
                    {
                        appControl.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
                    }
                    // folder_id is the media id on top of the path stack when the user is inside a
                    // folder, and "/" at the root (depth 0).
                    if(MCGlobal.GetInstance().GetPathStackDepth()>0)
                    {
            appControl.ExtraData.Add("folder_id", MCGlobal.GetInstance().PeekMediaIdPath());
                    }else
                    {
                        appControl.ExtraData.Add("folder_id", "/");

                    }

                    // For smart view devices the folder id comes from the view model list: with
                    // ["a","b"] the second entry "b" is used, with ["a"] the only entry "a".
                    if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        var folderId = contentViewModel?.getSmartView2ndFolderId();
                        var popupFolderId = folderId.Count > 1 ? folderId[1] : folderId[0];
                        MCLogger.E("Play smart view item folderId: [folderid]");

                        if (!string.IsNullOrEmpty(popupFolderId))
                        {
                            appControl.ExtraData.Add("folder_id", popupFolderId);
                        }

                    }
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DLNAId))
                    {
                        appControl.ExtraData.Add("device_id", MCLaunchParamters.GetInstance().DLNAId);
                    }

                    if (!string.IsNullOrEmpty(item.ContentId))
                    {
                        appControl.ExtraData.Add("media_id", item.ContentId);
                    }

                    appControl.ExtraData.Add("group_index", "-1");

                    // Selected play sends "SELECTED" plus the view model's prepared data when
                    // present; otherwise "ALL" is sent with no prepare_data.
                    if (selectPlay)
                    {
                        if (!string.IsNullOrEmpty(contentViewModel?.GetPrepareData()))
                        {
                            appControl.ExtraData.Add("prepare_data", contentViewModel?.GetPrepareData());
                        }
                        appControl.ExtraData.Add("select_play", "SELECTED");
                    }
                    else
                    {
                        appControl.ExtraData.Add("select_play", "ALL");
                    }

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        appControl.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    }

                    if (!string.IsNullOrEmpty(item.ThumbnailPath))
                    {
                        appControl.ExtraData.Add("thumbnail_path", item.ThumbnailPath);
                    }
                    if (!string.IsNullOrEmpty(item.FilePath))
                    {
                        appControl.ExtraData.Add("url", item.FilePath);
                    }
                    // Bus and address numbers are sent only for PTP devices.
                    if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpBus.ToString()))
                        {
                            appControl.ExtraData.Add("device_busnumber", MCLaunchParamters.GetInstance().PtpBus.ToString());
                        }
                        if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpAddress.ToString()))
                        {
                            appControl.ExtraData.Add("device_addressnumber", MCLaunchParamters.GetInstance().PtpAddress.ToString());
                        }
                    }

                    // 360 is signalled as "1" only for items typed as 360 video that also fit
                    // within 4096x2160.
                    string is360Content = "0";
                    if (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
                    {
                        is360Content = "1";
                    }

                    MCLogger.E("playItem video item.Width: " + item.Width);
                    MCLogger.E("playItem video item.Height: " + item.Height);
                    // Either dimension above the limit forces "0", e.g. a 360 item of 7680x3840 is
                    // sent as non-360 while 3840x1920 stays "1".
                    if (item.Width > 4096 || item.Height > 2160)
                    {   MCLogger.E("not 360 content");

                        is360Content = "0";
                    }
                    appControl.ExtraData.Add("360_content", is360Content);
                    // StitchType 1 maps to "1" and 2 maps to "0"; any other value leaves
                    // stitch_type out of the bundle.
                    if (item.StitchType == 1)
                    {
                        appControl.ExtraData.Add("stitch_type", "1");
                    }
                    else if (item.StitchType == 2)
                    {
                        appControl.ExtraData.Add("stitch_type", "0");
                    }

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                    {
                        appControl.ExtraData.Add("device_type", MCLaunchParamters.GetInstance().DeviceTypeString);
                    }

                    if (!string.IsNullOrEmpty(contype))
                    {
                        appControl.ExtraData.Add("content_type", contype);
                    }
                    // Items from the ambient folder carry an extra PlayedfromSMB flag with a fixed
                    // value.
                    if (MCGlobal.GetInstance().ambientFolder)
                    { MCLogger.E("is ambientFolder");
                        appControl.ExtraData.Add("PlayedfromSMB", "NoRepeatNoShowUI");
                    }


                    {
                        // Each entry of the video filter becomes one element of a JSON array, and
                        // the serialized array is sent as media_extension_video.
                        var mimetype = MCMimeType.GetInstance().GetVideoFilter();
                        JsonData mediaTypeJson = new JsonData();
                        mediaTypeJson.SetJsonType(JsonType.Array);
                        foreach (var typeArray in mimetype)
                        {
                            mediaTypeJson.Add(typeArray);
                        }
                        if (!string.IsNullOrEmpty(mediaTypeJson.ToJson()))
                        {
                            appControl.ExtraData.Add("media_extension_video", mediaTypeJson.ToJson());
                        }
                    }
                }
                // Sent even when ExtraData is null, in which case the request carries only the
                // application id.
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }

            MCLogger.E("end");
        }

        /// <summary>
        /// PVR counterpart of PlayVideo: it targets the PVR player and sends a smaller bundle with
        /// no folder, url, thumbnail, device or 360 data. Unlike PlayVideo, it adds no window
        /// auxiliary hint.
        /// </summary>
        public static void PlayPvr(MCContentModel item, MCContentViewModel contentViewModel, string contype, bool selectPlay = false)
        {
            MCLogger.E("start");
            if (item == null)
            {
                MCLogger.E("playVideo item is null, return");
                return;
            }
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                appControl.ApplicationId = "org.tizen.pvrplayer";
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "mycontents");
 
                    if (!string.IsNullOrEmpty(MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                    {
                        appControl.ExtraData.Add("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    }

                    if (!string.IsNullOrEmpty(contentViewModel?.GetSortType()))
                    {
                        appControl.ExtraData.Add("category_type", contentViewModel?.GetSortType());
                    }
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        appControl.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    }
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("root_path", MCLaunchParamters.GetInstance().RootPath);
                    }
                    if (!string.IsNullOrEmpty(contype))
                    {
                        appControl.ExtraData.Add("content_type", contype);
                    }

                    if (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
                    {
                        appControl.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
                    }
                    // Same file name split as PlayVideo; a path with no slash returns here before
                    // any launch request is made.
                    int sepIndex = item.FilePath.LastIndexOf('/');
                    MCLogger.E("item.FilePath = " + item.FilePath + "  index = " + sepIndex);
                    if (sepIndex == -1)
                    {
                        return;
                    }
                    String fileName = item.FilePath.Substring(sepIndex + 1);
                    MCLogger.E("fileName = " + fileName);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        appControl.ExtraData.Add("file_name", fileName);
                    }
                    if (!string.IsNullOrEmpty(item.ContentId))
                    {
                        appControl.ExtraData.Add("media_id", item.ContentId);
                    }

                    // Same selection rule as PlayVideo: "SELECTED" with optional prepare_data, or
                    // "ALL".
                    if (selectPlay)
                    {
                        if (!string.IsNullOrEmpty(contentViewModel?.GetPrepareData()))
                        {
                            appControl.ExtraData.Add("prepare_data", contentViewModel?.GetPrepareData());
                        }
                        appControl.ExtraData.Add("select_play", "SELECTED");
                    }
                    else
                    {
                        appControl.ExtraData.Add("select_play", "ALL");
                    }
                   
                }
                // Launch failures are caught below and only logged, so the caller gets no signal
                // that the player did not start.
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }

            MCLogger.E("end");
        }


    }
}
