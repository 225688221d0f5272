/*
 * Opens music playback in response to external launch requests or to a song picked in the content
 * browser. Each entry point first closes whatever browser or player view is showing by raising
 * EventMediator events. It then builds a JsonData parameter set and either navigates the router to
 * a player view or sends an AppControl launch request to a separate application. State is shared
 * through singletons: MCAppStatus flags record which player is open, and later calls read them to
 * decide what to close. MCLaunchParamters holds the launch type and mount paths, and MCGlobal
 * holds the current browsing path.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.TV.Service.MyContents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using LitJson;
using Tizen.Applications;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.MyContents
{
    public static class MPMusicController
    {
        /// <summary>
        /// Handles an external request to play music. It moves the status machine to the USB play
        /// state, leaves edit mode and closes the browser, any in-app, AV-control or search player,
        /// and the DMR player. Only then does it hide the main view and build the player parameters
        /// from the AppControl extra data.
        /// </summary>
        public static void enterMusicPlayer(AppControl.ExtraDataCollection dataCollection)
        {
            MCLogger.E("enterMusicPlayer");

            string storagePath = "";
            string path = "";
            string selectedFile = "";
            JsonData jsonObject = null;

            MCStatusMachine.ChangeStatus(StatusMachine_Action.USB_LAUNCHER_PLAY_MUSIC);
            EventMediator.Trigger("ExitEdit");

            if (MCAppStatus.GetInstance().IsContentBrowserExist)
            {
                hideContentView();
            }

            // This check looks at the content, AV-control and search player flags; one exit event
            // covers all three views.
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist == true
                || MCAppStatus.GetInstance().IsAVControlAppExist == true
                || MCAppStatus.GetInstance().IsSearchMusicPlayerExist == true)
            {
                exitMusicPlayer();
            }

            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist == true)
            {
                exitDmrView();
            }

            EventMediator.Trigger("HideMain");

            // The returned JsonData becomes the player view's parameter, and its "url" entry is
            // the selected file path that the mount path is derived from below.
            jsonObject = MCLaunchParamters.GetInstance().SetLaunchMusicPlayerParamters(dataCollection);
            selectedFile = (string)jsonObject["url"];

            storagePath = "";
            // A caller-supplied "device_path" is taken as the mount path as is; without it, the
            // mount path is cut out of the file url in the else branch.
            if (dataCollection.TryGet("device_path", out storagePath))
            {
                MCLaunchParamters.GetInstance().MountPath = storagePath;
                MCLogger.E(" mount path = [" +  MCLaunchParamters.GetInstance().MountPath + "]");
            }
            else
            {
                // The loop strips the leading segment up to and including the first '/' four
                // times, and totalIndex accumulates the offset just past the fourth slash. For
                // example, with "/opt/media/USB1/x.mp3" the slash indexes are 0, 3, 5 and 4,
                // giving totals of 1, 5, 11 and 16. A path with fewer slashes gets -1 from
                // IndexOf, so the text is unchanged and nothing is added.
                int i = 0;
                string usbPath = selectedFile;
                int totalIndex = 0;
                MCLogger.E(" ...... path = [" + usbPath + "]");

                try
                {
                    for (int count = 0; count < 4; count++)
                    {
                        MCLogger.E("enterMusicPlayer " + "...... path : " + usbPath);
                        i = usbPath.IndexOf('/');
                        MCLogger.E("enterMusicPlayer " + "...... index:" + i);
                        usbPath = usbPath.Substring(i + 1);
                        MCLogger.E("enterMusicPlayer " + "substring path :" + usbPath);
                        totalIndex = totalIndex + i + 1;
                        MCLogger.E("enterMusicPlayer " + "...... totalIndex  :" + totalIndex);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while scanning is only logged; the Substring below still runs with
                    // whatever totalIndex reached.
                    MCLogger.E("enterMusicPlayer " + " get mount path error:" + ex.Message);
                }

                // For search launches, "content_path" is set to the url's directory, everything
                // before the last '/'. For example, "/opt/media/USB1/Music/x.mp3" gives
                // "/opt/media/USB1/Music".
                if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
                {
                    usbPath = jsonObject["url"].ToString();
                    MCLogger.E("enterMusicPlayer " + " ......  path = " + usbPath);
                    int id = usbPath.LastIndexOf('/');
                    MCLogger.E("enterMusicPlayer " + " ......  id = " + id.ToString());
                    jsonObject["content_path"] = usbPath.Substring(0, id);
                    MCLogger.E("enterMusicPlayer " + " ...... content path = " + jsonObject["content_path"]);
                }

                // Length is totalIndex - 1 so the fourth slash itself is dropped. In the example
                // above, Substring(0, 15) yields "/opt/media/USB1".
                string mountPath = selectedFile.Substring(0, totalIndex - 1);
                MCLogger.E("enterMusicPlayer " + "mountPath: [" + mountPath + "]");
                //because in the async function the App control don't have data,so ...............  
                MCLaunchParamters.GetInstance().MountPathForMusic = mountPath;
            }

            /*target is to launch music player page on main view*/
            ViewInfo viewInfo = new ViewInfo();
            // The player page is attached to the root parent with IsDestroyView set, and the
            // launch JsonData is handed to it as its parameter.
            viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetRootParent();
            viewInfo.navigateViewInfo.IsDestroyView = true;
            viewInfo.currentViewInfo.Parameter = jsonObject;
            MCRouter.GetInstance().Navigate("MPMusicPlayerView", viewInfo);
            // The flag recorded here depends on the launch type, and it is the flag that the next
            // enter call checks to close this player. Launch types other than these three set no
            // flag.
            if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER)
            {
                MCAppStatus.GetInstance().IsMusicPlayerAppExist = true;
            }
            else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL)
            {
               MCLogger.E("enter AVControl musicplayer"); 
               MCAppStatus.GetInstance().IsAVControlAppExist = true;
            }
	        else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
	        {
            	MCLogger.E("enter AVControl musicplayer"); 
            	MCAppStatus.GetInstance().IsSearchMusicPlayerExist = true;
			}
        }

        /// <summary>
        /// Handles a DMR play request. It closes the browser and any in-app player, hides popups
        /// and the main view, leaves edit mode, and sets the system's last service to "app-source"
        /// before preparing the parameters.
        /// </summary>
        public static void enterDmrMusicPlayer(AppControl.ExtraDataCollection dataCollection)
        {
            MCLogger.E("enterDmrMusicPlayer ");

            MCStatusMachine.ChangeStatus(StatusMachine_Action.DMR_REQUEST_LAUNCH);

            // Close browser
            if (MCAppStatus.GetInstance().IsContentBrowserExist)
            {
                hideContentView();
            }

            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist == true
                || MCAppStatus.GetInstance().IsMusicPlayerAppExist == true)
            {
                exitMusicPlayer();
            }

            EventMediator.Trigger("HidePopup");
            EventMediator.Trigger("HideMain");
            EventMediator.Trigger("ExitEdit");

            MCUtility.GetInstance().SetSystermLastService("app-source");

            JsonData jsonObject = null;
            jsonObject = MCLaunchParamters.GetInstance().SetLaunchMusicPlayerParamters(dataCollection);
            // If a DMR player is already open, the new song is pushed to it through the
            // "DmrPlayNewSong" event instead of creating a second view.
            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist) 
            {
                MCLogger.E(" to play new song in DmrMusicPlayer ");
                EventMediator.Trigger("DmrPlayNewSong", jsonObject);
            } 
            else 
            {
                MCLogger.E("navigate to DmrMusicPlayer ");
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetRootParent();
                viewInfo.navigateViewInfo.IsDestroyView = true;
                viewInfo.currentViewInfo.Parameter = jsonObject;
                MCRouter.GetInstance().Navigate("MPDmrView", viewInfo);
            }
            // The DMR flag is set on both branches, so enterMusicPlayer will close this view the
            // next time it runs.
            MCAppStatus.GetInstance().IsDMRMusicPlayerExist = true;
        }

        /// <summary>
        /// Plays the item in a separate application rather than an in-app view. An AppControl
        /// carries the item's metadata and the current device context as string extra data, and
        /// each optional key is added only when its value is not null or empty. Any exception is
        /// logged and swallowed, so the caller gets no failure signal.
        /// </summary>
        public static void PlayMusicTv(MCContentViewModel contentViewModel, MCContentModel item, Boolean selectPlay = false)
        {
			MCLogger.E("Launch MusicTV ####################");
            try
            {
                AppControl _appcontrol = new AppControl();
                _appcontrol.ApplicationId = "com.quavilor.tv.tunestationcs-dev2";
                if (_appcontrol.ExtraData != null)
                {
                    _appcontrol.ExtraData.Add("launched_by", "mycontents");
                    // The current browsing path is sent as both "device_path" and "content_path".
                    if (!String.IsNullOrEmpty(MCGlobal.GetInstance().CurrentPath))
					{					
						_appcontrol.ExtraData.Add("device_path", MCGlobal.GetInstance().CurrentPath);
						_appcontrol.ExtraData.Add("content_path", MCGlobal.GetInstance().CurrentPath);
					}
                    if (!String.IsNullOrEmpty(item.DisplayName))
					{				
						_appcontrol.ExtraData.Add("selected_file", item.DisplayName);
					}
                    if (!String.IsNullOrEmpty(item.ContentTitle))
					{				
						_appcontrol.ExtraData.Add("title", item.ContentTitle);
					}
                    if (!String.IsNullOrEmpty(item.ContentId))
					{				
						_appcontrol.ExtraData.Add("media_id", item.ContentId);
					}
					// In selected-play mode, the view model's prepare data goes along when it is
					// present; otherwise the receiver is told to play "ALL".
					if(selectPlay)
					{
						if (!String.IsNullOrEmpty(contentViewModel?.GetPrepareData()))
						{					
							_appcontrol.ExtraData.Add("prepare_data", contentViewModel?.GetPrepareData());
						}
                        _appcontrol.ExtraData.Add("select_play", "SELECTED");
					}
					else
					{
                        _appcontrol.ExtraData.Add("select_play", "ALL");
					}
                    _appcontrol.ExtraData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.mycontents");	
                    _appcontrol.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                    if (!String.IsNullOrEmpty(item.FilePath))
					{						
						_appcontrol.ExtraData.Add("url", item.FilePath);
					}
                    if (!String.IsNullOrEmpty(item.ContentId))
					{						
						_appcontrol.ExtraData.Add("content_id", item.ContentId);
					}
                    if (!String.IsNullOrEmpty(item.Album))
					{						
						_appcontrol.ExtraData.Add("album", item.Album);
					}
                    if (!String.IsNullOrEmpty(item.Genre))
					{						
						_appcontrol.ExtraData.Add("genre", item.Genre);
					}
                    if (!String.IsNullOrEmpty(item.Duration.ToString()))
					{						
						_appcontrol.ExtraData.Add("duration", item.Duration.ToString());
					}
                    if (!String.IsNullOrEmpty(item.DisplayName))
					{						
						_appcontrol.ExtraData.Add("description", item.DisplayName);
					}
                    if (!String.IsNullOrEmpty(item.FilePath))
					{						
						_appcontrol.ExtraData.Add("albumArtPath", item.FilePath);
					}
                    if (!String.IsNullOrEmpty(item.ThumbnailPath))
					{						
						_appcontrol.ExtraData.Add("thumbnail_path", item.ThumbnailPath);
					}
                    if (!String.IsNullOrEmpty(item.ContentTitle))
					{						
						_appcontrol.ExtraData.Add("title", item.ContentTitle);
					}
                    if (!String.IsNullOrEmpty(item.Date.ToString()))
					{						
						_appcontrol.ExtraData.Add("lastsaved", item.Date.ToString());
					}
                    if (!String.IsNullOrEmpty(item.Artist))
					{						
						_appcontrol.ExtraData.Add("artist", item.Artist);
					}
                    // GetCurrentSource is called twice, once for the check and once for the value,
                    // both times with the current device type.
                    if (!String.IsNullOrEmpty(MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType)))
                    {
                        _appcontrol.ExtraData.Add("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
                    }
                    if (!String.IsNullOrEmpty(contentViewModel?.GetSortType()))
                    {
                        _appcontrol.ExtraData.Add("category_type", contentViewModel?.GetSortType());
                    }
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName))
                    {
                        _appcontrol.ExtraData.Add("device_name", MCLaunchParamters.GetInstance().DeviceName);
                    }
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceType.ToString()))
                    {
						_appcontrol.ExtraData.Add("device_type", MCLaunchParamters.GetInstance().DeviceType.ToString());
                    }
                    if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                    {
                        _appcontrol.ExtraData.Add("device_type_value", MCLaunchParamters.GetInstance().DeviceTypeString);
                    }
                }
                // The launch request is sent even when ExtraData was null and no keys were added.
                AppControl.SendLaunchRequest(_appcontrol);
            }
            catch (Exception e)
            {
				MCLogger.E("exceptin:" + e);
            }
			MCLogger.E("end");
        }

        /// <summary>
        /// Plays the item in the in-app player view. It sets the status machine to browser-select,
        /// fills a JsonData with the same keys that PlayMusicTv sends, adds a device-specific
        /// "folder_id" and "device_type", then hides the main view and navigates. Unlike
        /// PlayMusicTv, values are set without empty checks, and contentViewModel is dereferenced
        /// directly.
        /// </summary>
        public static void PlayMusicPlayer(MCContentViewModel contentViewModel, MCContentModel item, Boolean selectPlay = false)
        {
            MCLogger.E("Launch Musicplayer ####################");

            MCStatusMachine.ChangeStatus(StatusMachine_Action.BROWSER_SELECT_MUSIC);

            JsonData jsonObject = new JsonData();
            jsonObject["thumbnail_path"] = item.ThumbnailPath;
            jsonObject["url"] = item.FilePath;
            jsonObject["title"] = item.ContentTitle;
            jsonObject["lastsaved"] = item.Date;
            jsonObject["artist"] = item.Artist;
            jsonObject["content_path"] = MCGlobal.GetInstance().CurrentPath;
            jsonObject["content_id"] = item.ContentId;
            jsonObject["category_type"] = contentViewModel.GetSortType();
            jsonObject["select_play"] = "ALL";
            jsonObject["album"] = item.Album;
            jsonObject["genre"] = item.Genre;
            jsonObject["duration"] = item.Duration;
            jsonObject["description"] = item.DisplayName;
            jsonObject["albumArtPath"] = item.FilePath;
            // Selected play overrides the default "ALL" and adds the view model's prepare data.
            if (selectPlay)
            {
                jsonObject["prepare_data"] = contentViewModel.GetPrepareData();
                jsonObject["select_play"] = "SELECTED";
            }

            // LFL support..
            if (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)
            {
                // For DLNA the folder is the media id on top of the path stack, or "/" when the
                // stack is empty, meaning the browser is at the root.
                if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                {
                    jsonObject["folder_id"] = MCGlobal.GetInstance().PeekMediaIdPath();
                }
                else
                {
                    jsonObject["folder_id"] = "/";
                }
                jsonObject["device_type"] = "SOURCE_DLNA";
            }
            else if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // For smart-view devices, the second folder id is used when the list has more than
                // one entry, otherwise the first.
                List<String> folderList = contentViewModel.getSmartView2ndFolderId();
                if (folderList.Count > 1)
                {
                    jsonObject["folder_id"] = folderList[1];
                }
                else
                {
                    jsonObject["folder_id"] = folderList[0];
                }
                MCLogger.E("Play smart view music folderId:" + jsonObject["folder_id"]);
                jsonObject["device_type"] = "SOURCE_DLNA";
            }
            else
            {
                jsonObject["device_type"] = "SOURCE_MSC";
                // Local storage devices copy MountPath into MountPathForMusic, the same field
                // enterMusicPlayer fills from the url when no device path is given.
                MCLaunchParamters.GetInstance().MountPathForMusic = MCLaunchParamters.GetInstance().MountPath;
            }
            MCLaunchParamters.GetInstance().CalledApp = "MyContents";
            jsonObject["called_app"] = "MyContents";
            MCLogger.E("playItem hide main view before show musicplayer view, or musicplayer view will overlap the browser view");
            // The main view is hidden before navigating; the log above says the player view would
            // otherwise overlap the browser.
            EventMediator.Trigger("HideMain");
            MCLogger.E("playItem no need to remove gridlist, to launch musicplayer");
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = MCLayoutControl.GetRootParent();
            viewInfo.navigateViewInfo.IsDestroyView = true;
            // "ContentGridList" is named as the focus widget, and IsDestroyView is set as in the
            // external-launch path.
            viewInfo.currentViewInfo.focusWidgetID = "ContentGridList";
            viewInfo.currentViewInfo.Parameter = jsonObject;
            MCRouter.GetInstance().Navigate("MPMusicPlayerView", viewInfo);
            // This flag makes the next enterMusicPlayer or enterDmrMusicPlayer call close this
            // player first.
            MCAppStatus.GetInstance().IsContentMusicPlayerExist = true;
        }

        public static void exitMusicPlayer()
        {
            /*target is to remove music player page on main view*/
            MCLogger.E(" hideMusicPlayer");
            // The player view is removed by whichever handler subscribes to "ExitMusicplayer";
            // this method only raises the event.
            EventMediator.Trigger("ExitMusicplayer");
        }

        public static void exitDmrView()
        {
            /*target is to remove dmr view*/
            MCLogger.E(" hideDmrView");
            // Raises "DmrPlayerHide" for the DMR view; it does not clear IsDMRMusicPlayerExist.
            EventMediator.Trigger("DmrPlayerHide");
        }

        public static void hideContentView()
        {
            /*target is to remove browser view*/
            MCLogger.E(" hideContentView");
            // The browser is hidden by raising the same "HideMain" event that the enter methods
            // raise afterwards.
            EventMediator.Trigger("HideMain");
        }
    }
}
