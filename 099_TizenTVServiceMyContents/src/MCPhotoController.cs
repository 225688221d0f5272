/*
 * Launches and stops the separate photo player application through Tizen app controls.
 * PreloadingPhotoPlayer reads a vconf flag and sends a background launch only when that flag is 1.
 * TerminatePhotoPlayerApp ends the player's running instance. writeVconfForPhotoPlayer publishes
 * the current source and folder to vconf as a JSON string. PlayPhoto builds a launch request whose
 * extra data describes the chosen item, its folder, the source device and the allowed image
 * extensions. The launch and terminate methods catch and log exceptions instead of throwing them.
 */
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    public static class MCPhotoController
    {
        public static bool PreloadingPhotoPlayer()
        {
            MCLogger.E("");
            bool ret = false;
            int preload = 0;
            Tizen.TV.System.Vconf.GetInt(MCCommonDefine.DB_PHOTOPLAY_NEED_PRELOADING, out preload);
            MCLogger.E($"PreloadingPhotoPlayer preload: [{preload}]");
            // Only a stored value of exactly 1 triggers the launch; any other value skips straight
            // to the end.
            if (preload == 1)
            {
                try
                {
                    AppControl appControl = new AppControl();
                    // The init extra sets this launch apart from the one PlayPhoto sends, which
                    // carries no init key.
                    appControl?.ExtraData?.Add("init", "background");
                    appControl.ApplicationId = "org.tizen.mycontent-photo-player-tv";
                    AppControl.SendLaunchRequest(appControl);
                }
                catch (global::System.Exception e)
                {
                    MCLogger.E("exceptin:" + e);
                }
            }
            MCLogger.E("end");
            return ret;
        }

        public static void TerminatePhotoPlayerApp()
        {
            try
            {
                MCLogger.E("terminate photo app");
                // The running state is checked first, so no running context is built for an app
                // that is not running.
                bool photoplayerExist = ApplicationManager.IsRunning("org.tizen.mycontent-photo-player-tv");
                MCLogger.E($"photoplayerExist = [{photoplayerExist}]");
                if (photoplayerExist)
                {
                    ApplicationRunningContext runningContext =
                        new ApplicationRunningContext("org.tizen.mycontent-photo-player-tv");
                    if (null != runningContext)
                    {
                        MCLogger.E("to dispose photo player");
                        // Terminate is issued on the context before Dispose releases it.
                        runningContext.Terminate();
                        runningContext.Dispose();
                        runningContext = null;
                    }
                }
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }
        }


        #region memory partial update ,add verify param for old photoplayer version , abnormal exception deal

        public static void writeVconfForPhotoPlayer(MCRequestOption param)
        {
            MCLogger.E("writeVconfForPhotoPlayer");
            string strValue = "";
            // A partial-update request returns before vconf is touched, so the value written by
            // the earlier full request stays in place.
            if(param.partialUpdate)
            {
                MCLogger.E("writeVconfForPhotoPlayer second get list, with partial update return");
                return;
            }
            // Each source name produces a different JSON shape. MSC adds is_partial, DLNA adds
            // folder_id, and PTP adds the bus and address numbers plus folder_id. Any other source
            // name writes strValue as initialised above.
            if(param.param_source_name.Equals("SOURCE_MSC"))
            {
                // media_extension_image holds the extension array as a quoted string rather than a
                // nested array, so a reader has to parse that value a second time.
                strValue = " {\"source_type\":\"SOURCE_MSC\",\"content_path\":\"" + param.param_scan_path + "\",\"category_type\":\"" + param.param_sort_category + "\"" +
                                            ",\"is_partial\":\""+param.param_is_partial.ToString()+"\",\"content_type\":\"" + param.param_content_type + "\"" +
                                            ",\"media_extension_image\":\"[\\\"jpg\\\",\\\"jpeg\\\",\\\"mpo\\\",\\\"bmp\\\",\\\"png\\\",\\\"heic\\\"]\"}";                
            }
            else if(param.param_source_name.Equals("SOURCE_DLNA"))
            {
                 strValue = " {\"source_type\":\"SOURCE_DLNA\",\"content_path\":\"" + param.param_scan_path + "\",\"category_type\":\"" + param.param_sort_category + "\"" +
                                             ",\"content_type\":\"" + param.param_content_type + "\"" +
                                             ",\"folder_id\":\"" + param.param_folder_id + "\""+
                                             ",\"media_extension_image\":\"[\\\"jpg\\\",\\\"jpeg\\\",\\\"mpo\\\",\\\"bmp\\\",\\\"png\\\",\\\"heic\\\"]\"}";
            }
            else if(param.param_source_name.Equals("SOURCE_PTP"))
            {
                MCLogger.E("set vconf string for PTP mode");
                strValue = " {\"source_type\":\"SOURCE_PTP\",\"device_busnumber\":\"" + param.param_bus_value.ToString() + "\",\"device_addressnumber\":\"" + param.param_device_value.ToString() + "\"" +
                                                ",\"content_path\":\"" + param.param_scan_path + "\",\"category_type\":\"" + param.param_sort_category + "\",\"content_type\":\"" + param.param_content_type + "\"" +
                                                ",\"folder_id\":\"" + param.param_folder_id + "\"" +
                                                ",\"media_extension_image\":\"[\\\"jpg\\\",\\\"jpeg\\\",\\\"mpo\\\",\\\"bmp\\\",\\\"png\\\",\\\"heic\\\"]\"}";
            }
            Tizen.TV.System.Vconf.SetString(MCCommonDefine.DB_MEMORY_FOLDER_CHANGED, strValue);
            MCLogger.E("writeVconfForPhotoPlayer strValue" + strValue);
        }

        /// <summary>
        /// Builds one AppControl for the photo player from the item, the view model, the global
        /// navigation state and the launch parameters, then sends it. contype is forwarded as
        /// content_type only when it is non-empty.
        /// </summary>
        public static void PlayPhoto(MCContentModel item, MCContentViewModel contentViewModel, string contype, bool selectPlay = false)
        {
            MCLogger.E("start");
            // A null item returns before any app control is created.
            if (item == null)
            {
                MCLogger.E("photo item is null, return");
                return;
            }
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.mycontent-photo-player-tv";
                // Every extra is added inside this check, so when ExtraData is null the launch is
                // still sent, carrying only the application id.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("app_id", "mycontents");

                    // The source type is added only when the current device type maps to a
                    // non-empty source name.
                    if (!string.IsNullOrEmpty(MCUtility.GetInstance()
                        .GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                    {
                        appControl.ExtraData.Add("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    }

                    // The file name is the text after the last slash, so /media/usb/a.jpg gives
                    // a.jpg. A path with no slash returns here, which skips the launch request and
                    // the end log.
                    var index = item.FilePath.LastIndexOf('/');
                    MCLogger.E("photo item.FilePath = " + item.FilePath + "  photo index = " + index);
                    if (index == -1) return;
                    var fileName = item.FilePath.Substring(index + 1); // file name
                    MCLogger.E("photo fileName = " + fileName);

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        appControl.ExtraData.Add("file_name", fileName);
                    }
                    if (!string.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
                    {
                        appControl.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
                    }
                    if (!string.IsNullOrEmpty(item.ContentId))
                    {
                        appControl.ExtraData.Add("media_id", item.ContentId);
                    }
                    if (!string.IsNullOrEmpty(contentViewModel?.GetSortType()))
                    {
                        appControl.ExtraData.Add("category_type", contentViewModel?.GetSortType());
                    }
                    if (!string.IsNullOrEmpty(contype))
                    {
                        appControl.ExtraData.Add("content_type", contype);
                    }
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("root_path", MCLaunchParamters.GetInstance().RootPath);
                    }
                    // folder_id is the media id on top of the path stack, or "/" when that stack
                    // is empty.
                    if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                    {
                        appControl.ExtraData.Add("folder_id", MCGlobal.GetInstance().PeekMediaIdPath());
                    }
                    else
                    {
                        appControl.ExtraData.Add("folder_id", "/");
                    }

                    // For smart view devices, the second entry of the folder id list is preferred,
                    // falling back to the first when there is only one; for example [root, sub]
                    // gives sub. That value is added under folder_id a second time.
                    if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        var smartViewPath = contentViewModel?.getSmartView2ndFolderId();
                        string folderId = smartViewPath.Count > 1 ? smartViewPath[1] : smartViewPath[0];
                        MCLogger.E("Play smart view item folderId: [folderid]");
                        if (!string.IsNullOrEmpty(folderId))
                        {
                            appControl.ExtraData.Add("folder_id", folderId);
                        }
                    }

                    // RootPath is sent twice, as root_path above and as device_id here.
                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().RootPath))
                    {
                        appControl.ExtraData.Add("device_id", MCLaunchParamters.GetInstance().RootPath);
                    }


                    appControl.ExtraData.Add("group_index", "-1");


                    // Selected playback sends SELECTED, plus the prepared selection data when
                    // there is any; otherwise the player is told to play ALL.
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

                    if (!string.IsNullOrEmpty(item.FilePath))
                    {
                        appControl.ExtraData.Add("url", item.FilePath);
                    }

                    // PTP devices also send their bus and address numbers, converted to strings.
                    if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpBus.ToString()))
                        {
                            appControl.ExtraData.Add("device_busnumber",
                                MCLaunchParamters.GetInstance().PtpBus.ToString());
                        }
                        if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().PtpAddress.ToString()))
                        {
                            appControl.ExtraData.Add(
                                "device_addressnumber",
                                MCLaunchParamters.GetInstance().PtpAddress.ToString());
                        }
                    }

                    // 360_content is 1 only for items of type eItem360Photo and 0 for every other
                    // type.
                    string mediatype = "0";
                    if (MCCommonDefine.ContentItemType.eItem360Photo == item.MediaItemType)
                    {
                        mediatype = "1";
                    }
                    appControl.ExtraData.Add("360_content", mediatype);

                    // is_8k is 1 when either side exceeds 3840x2160. For example, 4000x2000 counts
                    // because the width alone is larger, while exactly 3840x2160 gives 0.
                    if (item.Width > 3840 || item.Height > 2160)
                    {
                        appControl.ExtraData.Add("is_8k", "1");
                    }
                    else
                    {
                        appControl.ExtraData.Add("is_8k", "0");
                    }

                    appControl.ExtraData.Add("360_content", mediatype);
                    // StitchType 1 maps to stitch_type 1 and StitchType 2 maps to 0; any other
                    // value leaves the key out.
                    if (1 == item.StitchType)
                    {
                        appControl.ExtraData.Add("stitch_type", "1");
                    }
                    else if (2 == item.StitchType)
                    {
                        appControl.ExtraData.Add("stitch_type", "0");
                    }

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                    {
                        appControl.ExtraData.Add("device_type", MCLaunchParamters.GetInstance().DeviceTypeString);
                    }

                    // The photo extension filter is serialised with LitJson as a JSON array
                    // string, for example ["jpg","png"].
                    string[] param_photo_extFilter = MCMimeType.GetInstance().GetPhotoFilter();
                    JsonData image_exts = new JsonData();
                    image_exts.SetJsonType(JsonType.Array);
                    foreach (string ext in param_photo_extFilter)
                    {
                        image_exts.Add(ext);
                    }

                    if(!string.IsNullOrEmpty(image_exts.ToJson()))
                    {
                        appControl.ExtraData.Add("media_extension_image", image_exts.ToJson());
                    }
                }
                // The launch is sent once the extras are filled in; any exception from building or
                // sending the request is logged and not rethrown.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (global::System.Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }
            MCLogger.E("end");
        }
        #endregion
    }
}
