/*
 * Handles the lifecycle of the content grid view. ShowView picks a source tag from the pause type
 * and passes it to onResumeFromPlayer, which reads the player share-info vconf key. From that key
 * it either restores focus to the item the player was showing or rebuilds the data, and then
 * clears the key. ResumeView restores focus from the ViewInfo it receives, and DestroyView
 * unregisters every event handler and tears down thumbnail requests and the grid. The request*Data
 * helpers show the loading indicator and then delegate fetching to contentViewBaseUtility, so they
 * do nothing useful once DestroyView has nulled that utility.
 */
namespace Tizen.TV.Service.MyContents
{
    using global::System;
    using global::System.Collections.Generic;

    using Tizen.NUI;

    using Tizen.TV.Service.Flux.SAF;
    using Tizen.TV.System;

    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// Resume handler, called directly from ShowView and also removed as the "ResumeFromPlayer"
        /// event handler in DestroyView. The argument is a source tag: "MUSICPLAYER" turns on the
        /// app_name check below, while "OTHER_PLAYER" or no argument skips it.
        /// </summary>
        private void onResumeFromPlayer(object o = null)
        {
            MCLogger.E(string.Empty);
            // Stays empty when no argument is given. An argument that is not a string makes `as`
            // yield null, which leads to the "player is null" branch further down.
            string format = "";
            if (o != null)
            {
                format = o as string;
            }

            // Start and End calls with the same id (185 here, 186 below) bracket one trace section
            // and must stay paired.
            StreamLineLog.Start(185, Interop.Streamline.AnnotateColor.Red, "new sealapi");
            MCLogger.E($"MCGlobal.GetInstance().PauseType = [{MCGlobal.GetInstance().PauseType}], not initialize mmplayer");
            StreamLineLog.End(185);
            // Smart-view devices drop their cached smart-view data before any list or focus
            // handling.
            if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                contentViewModel.clearSmartViewData();
            }

            // In either DMR music state the list is left untouched. Only the share info is
            // cleared, so a later resume does not act on stale player data.
            if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER ||
                MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER)
            {
                MCLogger.E("Current status is DMR, do not refresh cotnent list, clear player infor & return");
                Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
            }
            else
            {
                MCLogger.E($"isFocusActive [{MCGlobal.GetInstance().FocusFlag}]");
                // Nothing else happens unless both the content view and its grid list exist.
                if (this.mainView.GetContentView() != null
                    && this.mainView.GetContentView().GetGridList() != null)
                {
                    MCLogger.E("contentView.GetGridList!= null");
                    string value = Vconf.GetString(MCCommonDefine.DB_PLAYER_SHAREINFO);
                    MCLogger.E("db/player/shareinfo: [" + value + "]");

                    // An empty share-info key means no player reported a position. The list is
                    // only shown and focused; nothing is searched or reloaded.
                    if (String.IsNullOrEmpty(value))
                    {
                        IBaseView iBaseView = RouterController.GetInstance().GetCurrentView();
                        if (iBaseView != null)
                        {
                            string currentViewName = iBaseView.ToString();
                            MCLogger.E("vconf value for db/player/shareinfo is null, CurrentViewName is :" + currentViewName);
                            // While the send or delete progress view is current, the list is
                            // neither shown nor refocused. The view names are compared as exact
                            // strings returned by ToString().
                            if (currentViewName.Equals("MyContents.Browser.SendProgressBarView") ||
                               currentViewName.Equals("MyContents.Browser.DeleteProgressBarView"))
                            {
                            }
                            else
                            {
                                this.mainView.GetContentView().GetGridList().ShowList();
                                // When the AV control app was launched, focus goes back to the
                                // view remembered by MCAppControl, if there is one. Otherwise it
                                // falls back to the grid.
                                if (MCAppStatus.GetInstance().IsAVControlAppExist)
                                {
                                    if (MCAppControl.LastfocusedView != null)
                                    {
                                        MCLogger.E("...... set focus to last remembered obj in launching avcontrol");
                                        EventMediator.Trigger("SetLastFocus", MCAppControl.LastfocusedView);
                                    }
                                    else
                                    {
                                        MCLogger.E("...... set focus to gridlist in launching avcontrol");
                                        this.gridListView.setFocusToGrid();
                                    }
                                }
                                else
                                {
                                    MCLogger.E("set focus to gridlist");
                                    this.gridListView.setFocusToGrid();
                                }

                                MCLogger.E("MCGlobal.GetInstance().FocusFlag = " + MCGlobal.GetInstance().FocusFlag.ToString());
                                // Without the focus flag, the grid's list is handed to SAF as its
                                // deactive focused view instead of taking focus now.
                                if (!MCGlobal.GetInstance().FocusFlag)
                                {
                                    MCLogger.E(" ... Set SAF DeactiveFocusedView for set focus through SAF");
                                    SAFFocusMgr.GetInstance().DeactiveFocusedView = this.mainView.GetContentView().GetGridList().GetList();
                                }
                            }
                        }

                        MCLogger.E("return");
                    }
                    else
                    {
                        string mediaid = "";
                        bool update = false;

                        if (value != null && value != "")
                        {
                            // The share info is parsed as JSON. The media_id, app_name and
                            // optional need_update keys are read from it below.
                            LitJson.JsonData musicValue = LitJson.JsonMapper.ToObject(value);
                            if (format != null && musicValue != null)
                            {
                                // For the music player tag, share info written by any app other
                                // than "musicplayer" is discarded. The key is cleared, focus is
                                // restored only in the AV control case, and the method returns
                                // before any item search.
                                if (format.Equals("MUSICPLAYER"))
                                {
                                    string app_name = (string)musicValue["app_name"];
                                    if (!app_name.Equals("musicplayer"))
                                    {
                                        MCLogger.E($" {format} ,appName is not music player: " + app_name);
                                        Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
                                        //check the avcontrol app exist flag
                                        if (MCAppStatus.GetInstance().IsAVControlAppExist)
                                        {
                                            if (MCAppControl.LastfocusedView != null)
                                            {
                                                MCLogger.E("...... set focus to last remembered obj in launching avcontrol");
                                                EventMediator.Trigger("SetLastFocus", MCAppControl.LastfocusedView);
                                            }
                                            else
                                            {
                                                MCLogger.E("...... set focus to gridlist in launching avcontrol");
                                                this.gridListView.setFocusToGrid();
                                            }
                                        }

                                        return;
                                    }
                                }
                            }
                            else
                            {
                                MCLogger.E("player is null ");
                            }

                            if (musicValue != null)
                            {
                                // mediaid stays "" when the parse yields no object, and the search
                                // below then runs with that empty id.
                                mediaid = (string)musicValue["media_id"];
                            }

                            MCLogger.E("mediaid : [" + mediaid + "]");

                            int fileFocusIndex = -1;
                            int focusGroupIndex = 0;
                            int focusIndex = 0;

                            StreamLineLog.Start(186, Interop.Streamline.AnnotateColor.Red, "calc focus index");
                            List<object> mDataList = contentViewModel.GetDataList();

                            // GetPageIndex maps the media id to an IndexOfCsf value, and the loop
                            // takes the first item with that value. Example: items with IndexOfCsf
                            // 0, 1, 2 and a result of 2 give fileFocusIndex 2. No match leaves -1.
                            int IndexOfCsf = this.contentViewModel.GetPageIndex(mediaid);
                            MCLogger.E("get IndexOfCsf = " + IndexOfCsf.ToString());
                            for (int i = 0; i < mDataList.Count; i++)
                            {
                                MCContentBaseModel data = mDataList[i] as MCContentBaseModel;
                                if (data != null && data.IndexOfCsf == IndexOfCsf)
                                {
                                    MCLogger.E("get related mediaid i = " + i.ToString());
                                    // lastFolderId keeps the matched id only on the update path,
                                    // because the no-update branch below resets it to "".
                                    this.lastFolderId = mediaid;
                                    fileFocusIndex = i;
                                    break;
                                }
                            }

                            StreamLineLog.End(186);

                            if (musicValue != null)
                            {
                                // need_update is optional, so update stays false when the key is
                                // absent.
                                if (musicValue.ContainsKey("need_update"))
                                {
                                    update = (bool)musicValue["need_update"];
                                    MCLogger.E("need_update :" + update.ToString());
                                }
                            }

                            MCLogger.E($"... update = [{update}]");

                            if (update)
                            {
                                MCLogger.E("Update");

                                // Thumbnail requests are cancelled before the grid is destroyed
                                // and the data list cleared. This way nothing is still outstanding
                                // for the grid being torn down.
                                if (contentViewBaseUtility != null)
                                {
                                    contentViewBaseUtility.CancelAllFolderThumbRequest();
                                    contentViewBaseUtility.CancelAllThumbnailRequest();
                                }

                                gridListView.Destroy();
                                gridListView = null;
                                this.contentViewModel.ClearDataList();

                                MCLogger.E("MCGlobal.GetInstance().CurrentPath =  " + MCGlobal.GetInstance().CurrentPath);
                                // Rebuilds the data source for the current path, passing true,
                                // after the old grid and data have been discarded.
                                MakeDataSource(MCGlobal.GetInstance().CurrentPath, true);
                                MCLogger.E("update is true, reuqest data ");
                            }
                            else
                            {
                                MCLogger.E("no need to update data, index : " + fileFocusIndex.ToString());
                                lastFolderId = "";
                                if (fileFocusIndex > -1)
                                {
                                    // Converts the flat item index into the group and in-group
                                    // index pair that SetFocusTo expects.
                                    getGroupAndIndex(out focusGroupIndex, out focusIndex, fileFocusIndex);
                                    MCLogger.E("ShowView focusIndex: " + focusIndex.ToString() + ", focusGroupIndex:" + focusGroupIndex.ToString());
                                    MCLogger.E("ShowView gridListView = null :" + (gridListView == null).ToString());
                                    // Focus and show are skipped if the grid or its list is gone.
                                    if (gridListView != null && gridListView.GetList() != null)
                                    {
                                        MCLogger.E("to set focus to focusGroupIndex = " + focusGroupIndex.ToString() + ", focusIndex = " + focusIndex.ToString());
                                        gridListView.GetList().SetFocusTo(focusGroupIndex, focusIndex);
                                        gridListView.ShowList();
                                    }
                                }
                                else
                                {
                                    // When the played item is no longer in the list, the list is
                                    // shown anyway. Focus then goes to the first cell (0, 0) if
                                    // the focus flag is set; otherwise the list is handed to SAF.
                                    MCLogger.E("Can not find file, just set focus to last postion ");
                                    if (mainView.GetContentView().GetGridList() != null)
                                    {
                                        mainView.GetContentView().GetGridList().ShowList();
                                    }

                                    if (MCGlobal.GetInstance().FocusFlag)
                                    {
                                        if (mainView.GetContentView().GetGridList() != null && mainView.GetContentView().GetGridList().GetList() != null)
                                        {
                                            MCLogger.E("Can not find file, just set focus to 00");
                                            mainView.GetContentView().GetGridList().GetList().SetFocusTo(0, 0);
                                        }
                                    }
                                    else
                                    {
                                        if (mainView.GetContentView().GetGridList() != null)
                                        {
                                            MCLogger.E(" reset SAF variable, for set focus through SAF");
                                            SAFFocusMgr.GetInstance().DeactiveFocusedView = mainView.GetContentView().GetGridList().GetList();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            mainView.GetContentView().GetGridList().ShowList();
                            if (MCGlobal.GetInstance().FocusFlag)
                            {
                                MCLogger.E("shareinfor is null, Set focus on 0, 0");
                                mainView.GetContentView().GetGridList().GetList().SetFocusTo(0, 0);
                            }
                            else
                            {
                                MCLogger.E("shareinfor is null, no focus");
                            }

                            MCLogger.E("value == null ");
                        }

                        // The key is cleared after handling so a later resume without new player
                        // data takes the empty-value path. The app-mismatch early return clears it
                        // on its own.
                        Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
                        MCLogger.E("onResumeFromPlayer set vconf null");
                    }
                }
            }
        }

        /// <summary>
        /// Picks the tag by pause type. A Player pause resumes as "OTHER_PLAYER", which skips the
        /// app_name check; any other pause resumes as "MUSICPLAYER".
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("contentType: [" + contentType + "]");
            if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
            {
                onResumeFromPlayer("OTHER_PLAYER");
            }
            else
            {
                onResumeFromPlayer("MUSICPLAYER");
                MCLogger.E("end");
            }

            // Handle the avcontrol app exists, reset the flag
            if (MCAppStatus.GetInstance().IsAVControlAppExist)
            {
                MCLogger.E("Reset AVControl flag");
                MCAppStatus.GetInstance().IsAVControlAppExist = false;
            }
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("content type: [" + contentType + "]");
        }

        /// <summary>
        /// Unregisters every handler by event key and callback. The keys must match the strings
        /// used when the handlers were added, exactly as spelled, or the handlers stay attached.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("contentType: [" + contentType + "]");
            EventMediator.Remove("ContentDataReady", onContentDataReady);
            EventMediator.Remove("EnterPtpFolder", onEnterPtPFolder);
            EventMediator.Remove("RequstThumbnail", onRequestThumbnail);
            EventMediator.Remove("RequstFolderThumbnail", OnRequestFolderThumbnail);
            EventMediator.Remove("ThumbnailDone", onThumbnailDone);
            EventMediator.Remove("GridListViewItemPress", onItemPress);
            EventMediator.Remove("GridListViewPlaykey", onPlayKey);
            EventMediator.Remove("GridListViewReturnKey", onReturn);
            EventMediator.Remove("FootviewReturn", onReturn);
            EventMediator.Remove("SortChange", onSortIndex);
            EventMediator.Remove("EnterMultiSelection", enterEdit);
            EventMediator.Remove("ExitMultiSelection", exitEdit);
            EventMediator.Remove("PlaySelected", onPlaySelected);
            EventMediator.Remove("SelectAll", onSelectAll);
            EventMediator.Remove("DeleteSelected", onDeleteSelected);
            EventMediator.Remove("DeleteUpdate", onDeleteUpdate);
            EventMediator.Remove("Refresh", onRefresh);
            EventMediator.Remove("LongPressDelete", onLongViewDeletePress);
            EventMediator.Remove("ResumeFromPlayer", onResumeFromPlayer);
            EventMediator.Remove("SendToUSB", onSend);
            EventMediator.Remove("GetItem", onGetItem);
            EventMediator.Remove("AddNewRecording", onAddNewRecording);
            EventMediator.Remove("SaveIndexForRequestThumbnail", onUpdateIndex);
            EventMediator.Remove("UpdateEachThumbnailInFirstLaunch", onUpdateEachFolder);
            EventMediator.Remove("PlayViceAfterSomeTime", playVoiceAfterLongPress);

            //thumbnail destroy for USB
            if (contentViewBaseUtility != null)
            {
                contentViewBaseUtility.CancelAllFolderThumbRequest();
                contentViewBaseUtility.CancelAllThumbnailRequest();
                contentViewBaseUtility = null;
            }

            if (gridListView != null)
            {
                gridListView.Destroy();
                gridListView = null;
            }

            MCLogger.E("end");
        }

        /// <summary>
        /// Builds the sort view name from the current sort label and asks the utility for USB data.
        /// partialUpdate is passed through unchanged.
        /// </summary>
        protected void requestUSBData(string scanPath, string contentType, string thumbnailBase, bool partialUpdate = false)
        {
            string sortViewName = "";
            MCLogger.E("contentType: [" + contentType + "]");
            MCLogger.E($"mainView.GetFootView().SortByLastIndex = [{MCGlobal.GetInstance().SortByLastIndex}]");
            try
            {
                // The label is looked up with SortByLastIndex in getSortText(). The date label
                // maps to the date sort, the channel label to the channel-number sort, and any
                // other label to the title sort.
                if (MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex] == TextResources.TextResources.Resources.COM_SID_DATE)
                {
                    sortViewName = "CATEGORY-FOLDER-DATE";
                }
                else if (MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex] == TextResources.TextResources.Resources.COM_SID_CHANNEL_KR_SPACE)
                {
                    sortViewName = "CATEGORY-FOLDER-CHANNEL_NUM";
                }
                else
                {
                    sortViewName = "CATEGORY-FOLDER-TITLE";
                }

                // showLoading receives the negation of isMusicPlayerUI().
                mainView.showLoading(!isMusicPlayerUI());

                // The null-conditional call skips the request once DestroyView has nulled the
                // utility.
                contentViewBaseUtility?.RequestUSBData(scanPath, contentType, thumbnailBase, sortViewName, partialUpdate);
            }
            catch (Exception e)
            {
                MCLogger.E("request usb error : [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Same pattern as the USB request, without sort or partial-update arguments.
        /// </summary>
        protected void requestDLNAData(string scanPath, string contentType, string thumbnailBase)
        {
            MCLogger.E(string.Empty);
            mainView.showLoading(!isMusicPlayerUI());

            contentViewBaseUtility?.RequestDLNAData(scanPath, contentType, thumbnailBase);
        }

        protected void requestSmartViewData(string scanPath, string contentType, string thumbnailBase)
        {
            MCLogger.E(string.Empty);
            mainView.showLoading(!isMusicPlayerUI());

            contentViewBaseUtility?.RequestSmartViewData(scanPath, contentType, thumbnailBase);
        }

        /// <summary>
        /// PTP requests take no scan path; only the content type and thumbnail base are passed on.
        /// </summary>
        protected void requestPTPData(string contentType, string thumbnailBase)
        {
            MCLogger.E(string.Empty);
            mainView.showLoading(!isMusicPlayerUI());

            contentViewBaseUtility?.RequestPTPData(contentType, thumbnailBase);
        }

        /// <summary>
        /// Does nothing unless both viewInfo and its currentViewInfo are set. A concrete
        /// FocusWidget takes priority over the saved widget id.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.E("contentType:" + contentType);
            if (viewInfo != null && viewInfo.currentViewInfo != null)
            {
                var focusView = viewInfo.currentViewInfo.FocusWidget;
                MCLogger.E("focusview:" + focusView);
                if (focusView != null)
                {
                    SAFFocusMgr.GetInstance().SetFocus(focusView);
                }
                else
                {
                    // If the grid list already holds focus, focus is simply re-applied to the grid
                    // and the saved id is ignored.
                    if (this.gridListView != null && this.gridListView.GetList() != null && this.gridListView.ListHasFocus())
                    {
                        this.gridListView.setFocusToGrid();
                        MCLogger.E("if current focus is on Gridlist, do not set any focus");
                    }
                    else
                    {
                        var widgetId = viewInfo.currentViewInfo.focusWidgetID;
                        MCLogger.E("focusId: [" + widgetId + "]");
                        // The header controls are focused through the "SetFocus" event, passing
                        // the same id.
                        if ((widgetId.Equals("FilterBy")) || (widgetId.Equals("SortBy")) || (widgetId.Equals("Options")))
                        {
                            EventMediator.Trigger("SetFocus", widgetId);
                        }
                        else if (widgetId.Equals("ContentGridList"))
                        {
                            MCLogger.E("ResumeView");
                            // The grid is focused directly while it exists. Once it has been
                            // destroyed, the request goes out as a "SetFocus" event instead.
                            if (gridListView != null)
                            {
                                gridListView.setFocusToGrid();
                            }
                            else
                            {
                                EventMediator.Trigger("SetFocus", "ContentGridList");
                            }
                        }
                        else if (widgetId.Equals("musicplayerDmr"))
                        {
                            // The DMR music player gets focus through its own event. Any id not
                            // listed here leaves focus unchanged.
                            MCLogger.E("focusid = musicplayerDmr");
                            EventMediator.Trigger("DmrSetfocus");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pausing only logs; no state is saved here.
        /// </summary>
        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("PauseView!");
        }

        /// <summary>
        /// New-recording notice. Only USB devices react, and only at the root of the path stack
        /// (depth 0) or inside the "CONTENTS" folder; other folders ignore it.
        /// </summary>
        private void onAddNewRecording(object o)
        {
            MCLogger.E("currentFolderName:" + currentFolderName);
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                int path = MCGlobal.GetInstance().GetPathStackDepth();
                MCLogger.E("path = " + path.ToString());
                if (path == 0 || currentFolderName.Equals("CONTENTS"))
                {
                    // While HidePopupFlag is false, the refresh is deferred by setting
                    // WaitRefresh. Otherwise onRefresh runs now with the same argument.
                    if (!MCGlobal.GetInstance().HidePopupFlag)
                    {
                        MCGlobal.GetInstance().WaitRefresh = true;
                    }
                    else
                    {
                        MCLogger.E("to refresh items");
                        onRefresh(o);
                    }
                }

                MCLogger.E("end");
            }
        }
    }
}
