/*
 * Loads, rebuilds and focuses the content grid list when data events arrive. onContentDataReady
 * reads RequestCode and PartialEvent from a JsonData payload. Codes 32 and 34 save the focused
 * item's id, clear the list and request the data again through MakeDataSource. Any other code
 * updates the loading indicators, MCGlobal counts and the no-content flag, then builds the grid
 * through genGroupBorder and createGridlist, or shows the empty state through createNoContent.
 * createGridlistByType reuses or creates gridListView and then calls setGridListFocus, which turns
 * a remembered media or folder id into a group and item position. The sort, delete and refresh
 * handlers all hide the grid, clear the view model's list and request the current path again.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using LitJson;
using TextResources;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Multimedia.ContentService;
using System.Globalization;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// Picks the item to focus. LastMediaID from the launch parameters wins over lastFolderId,
        /// and each is reset to "" after use, so it is applied once. GetPageIndex turns the id into
        /// an index, and the scan looks for the first list entry whose IndexOfCsf equals it.
        /// getGroupAndIndex then turns that list position into a group index and an index inside
        /// the group, as SetFocusTo needs. When no entry matches, focusIndex stays 0.
        /// </summary>
        protected void setGridListFocus(bool isInEdit)
        {
            // With no remembered id, mediaIndex stays 0, so the entry whose IndexOfCsf is 0 is the
            // target.
            int mediaIndex = 0;
            int groupIndex = 0;
            int focusIndexInCG = 0;
            int focusIndex = 0;//from 0
            // The music player layout has no grid to focus, so the method returns before it reads
            // any data.
            if (isMusicPlayerUI())
            {
                MCLogger.E("setGridListFocus is not browser, do not set focus to gredlist ");
                return;
            }
            MCLogger.E("setGridListFocus isInEdit: " + isInEdit.ToString());

            List<object> dataList = contentViewModel.GetDataList();

            if (dataList == null)
            {
                MCLogger.E("setGridListFocus datalist = null, return");
                return;
            }

            //set focus to cancel button in edit mode
            if (true == isInEdit)
            {
                // In edit mode, three count combinations return without setting grid focus: total
                // 1 with no upper folder, total 1 with one upper folder, and total 0. Every other
                // combination goes on to focus the grid.
                MCLogger.E("setGridListFocus in edit");
                EditCountParam param = new EditCountParam();
                contentViewModel.GetEachCount(param);
                if (1 == param.totalCount && 0 == param.upperFolderCount)
                {
                    MCLogger.E("setGridListFocus set focus on cancel button in root");
                    return;
                }
                else if (1 == param.totalCount && 1 == param.upperFolderCount)
                {
                    MCLogger.E("setGridListFocus set focus on cancel button in subfolder");
                    return;
                }
                else if (0 == param.totalCount && 0 == param.upperFolderCount)
                {
                    MCLogger.E("setGridListFocus no content");
                    return;
                }
                else
                {
                    //do nothing
                }
            }

            MCLogger.E("setGridListFocus lastFolderId: [" + lastFolderId + "]");
            MCLogger.E("setGridListFocus LastMediaID: [" + MCLaunchParamters.GetInstance().LastMediaID + "]");
            // The media id is cleared here and lastFolderId is cleared below. Without this, every
            // later rebuild would jump back to the same item.
            if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().LastMediaID))
            {
                mediaIndex = contentViewModel.GetPageIndex(MCLaunchParamters.GetInstance().LastMediaID);
                MCLaunchParamters.GetInstance().LastMediaID = "";
            }
            else if (! string.IsNullOrEmpty(lastFolderId))
            {
                mediaIndex = contentViewModel.GetPageIndex(lastFolderId);
                lastFolderId = "";
            }
            else
            {
                //do nothing
            }

            //get FocusIndex In Collection of gridview, start form 0 
            for (int i = 0; i < dataList.Count; i++)
            {
                // The `as` cast turns entries of other types into null, and those are skipped; the
                // break keeps the first match only.
                MCContentBaseModel temp = dataList[i] as MCContentBaseModel;
                if(temp != null && temp.IndexOfCsf == mediaIndex)
                {
                    MCLogger.E("set mediaid");
                    focusIndex = i;
                    break;
                }
            }
            MCLogger.E(string.Format("setGridListFocus SetFoucsItemIndex index of collection: [{0}]", focusIndex));

            //get group index and focus index in current group
            getGroupAndIndex(out groupIndex, out focusIndexInCG, focusIndex);

            // This check comes after the index has been computed. If the view or its list is
            // missing, the id has already been used up and no focus is set.
            if (gridListView == null || gridListView.GetList() == null)
            {
                MCLogger.E("setGridListFocus gridListView is null or gridListView.GetList is null, set focus error, return");
                return;
            }
            try
            {
                // SetFocusTo takes the group and the position inside that group, not the flat list
                // index.
                gridListView.GetList().SetFocusTo(groupIndex, focusIndexInCG);
                MCLogger.E(string.Format("setGridListFocus set focus on group: [{0}], focusIndex: [{1}]", groupIndex, focusIndexInCG));
                // With FocusFlag set, the list becomes the current focus view at once. Otherwise
                // it is only stored as SAFFocusMgr's DeactiveFocusedView.
                if (MCGlobal.GetInstance().FocusFlag)
                {
                    MCLogger.E("Focus in has been done");
                    FocusManager.Instance.SetCurrentFocusView(gridListView.GetList());
                }
                else
                {
                    MCLogger.E("... no focus now, set deactive focused view");
                    // ListBase GridList
                    SAFFocusMgr.GetInstance().DeactiveFocusedView = gridListView.GetList() as FluxView;
                }
            }
            catch(Exception e)
            {
                // An exception from the focus calls is logged, and the method still reaches its
                // final log line.
                MCLogger.E("setGridListFocus error: [" + e.Message + "]");
            }
            MCLogger.E("end setGridListFocus");
        }

        /// <summary>
        /// Handles a data-ready event whose payload should be JsonData. A missing or empty
        /// RequestCode or PartialEvent leaves the defaults 0 and false. The whole body sits inside
        /// a try, so a payload such as RequestCode "abc" throws in int.Parse and is only logged.
        /// The edit-count and filter logging steps are then skipped as well.
        /// </summary>
        private void onContentDataReady(object o)
        {
            try
            {
                if (null == o)
                {
                    MCLogger.E("onContentDataReady dataReady o = null:");
                    return;
                }

                int eventCode = 0;
                bool partialEvent = false;
                JsonData eventData = o as JsonData;
                if (null == eventData)
                {
                    MCLogger.E("onContentDataReady dataReady eventData = null:");
                    return;
                }
                else
                {
                    MCLogger.E(string.Format("eventData = [{0}]", eventData));
                    // RequestCode is parsed with the invariant culture; for example, "34" gives
                    // eventCode 34 and takes the reload branch below.
                    if ((eventData.ContainsKey("RequestCode") && eventData["RequestCode"] != null) && "" != (eventData["RequestCode"]).ToString())
                        eventCode = int.Parse((eventData["RequestCode"]).ToString(), CultureInfo.InvariantCulture);
                    MCLogger.E(string.Format("onContentDataReady dataReady eventCode: [{0}]", eventCode));

                    if ((eventData.ContainsKey("PartialEvent") && eventData["PartialEvent"] != null) && "" != (eventData["PartialEvent"]).ToString())
                        partialEvent = bool.Parse((eventData["PartialEvent"]).ToString());
                    MCLogger.E(string.Format("onContentDataReady dataReady partialEvent: [{0}]", partialEvent));

                    /*Load Newest USB Data Save*/
                    if(MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                    {
                        // For USB devices, CurrentUSBId is read again from the root path's device
                        // serial on every data event, before any branch.
                        MCGlobal.GetInstance().CurrentUSBId = MCDeviceProvider.GetInstance().GetSerial(MCLaunchParamters.GetInstance().RootPath);
                        MCLogger.E(" CurrentUSBId = [" + MCGlobal.GetInstance().CurrentUSBId + "]");
                    }

                    // The focused item's id goes into lastFolderId so that setGridListFocus can
                    // restore that item after the reload. The second argument of MakeDataSource is
                    // true only on this path. If focusedItem is null, the exception is thrown
                    // before the reload starts and is only logged.
                    if (32 == eventCode ||//partial event, sub thread cb
                            34 == eventCode)
                    {
                    try{
                        lastFolderId = focusedItem.ItemData.ContentId;

                        removeGridlist();
                        contentViewModel.ClearDataList();
                        MCLogger.E("partial list ready get new ");
                        MakeDataSource(MCGlobal.GetInstance().CurrentPath, true);
                        }
                        catch(Exception e)
                        {
                        MCLogger.E("<enterFolder>  exception error: [" + e.Message + "]");
                        }
                    }
                    else
                    {
                        MCLogger.E("onContentDataReady hide loading later");
                        // PartialEvent true shows the partial loading indicator and false hides
                        // it. HidePopup fires in both cases.
                        if (partialEvent)
                        {
                            EventMediator.Trigger("ShowPartialLoading", null);
                        }
                        else
                        {
                            EventMediator.Trigger("HidePartialLoading", null);
                        }

                        EventMediator.Trigger("HidePopup", null);

                        // In edit mode, the selection is updated before the list is rebuilt.
                        if (isInEdit)
                        {
                            MCLogger.E(string.Format("edit status recordingCount = [{0}]", recordingCount));
                            updateSelectItems();
                        }

                        if (contentViewModel.GetDataList() != null)
                        {
                            int itemCount = contentViewModel.GetDataList().Count;
                            MCLogger.E(string.Format("itemCount = [{0}]", itemCount));
                            // ContentCount follows the list's size, and is 0 when the list is
                            // null.
                            MCGlobal.GetInstance().ContentCount = itemCount;
                        }
                        else
                        {
                            MCGlobal.GetInstance().ContentCount = 0;
                        }

                        //For no content, set footview title text and option button icon
                        if (contentViewModel.GetDataList() != null && contentViewModel.GetDataList().Count > 0)
                        {
                            //For no content in folder
                            if(1 == contentViewModel.GetDataList().Count
                                && MCGlobal.GetInstance().GetPathStackDepth() > 0)
                            {
                                // A single entry below the root counts as no content. For example,
                                // 1 item at depth 2 sets the flag, while 1 item at depth 0 clears
                                // it.
                                MCGlobal.GetInstance().NoContentFlag = true;
                            }
                            else
                            {
                                MCGlobal.GetInstance().NoContentFlag = false;
                            }
                        }
                        else
                        {
                            // For a null or empty list, the footer is created if it is missing.
                            // The second null check covers the case where createFootView still
                            // leaves none; only then is the title set.
                            MCGlobal.GetInstance().NoContentFlag = true;
                            if (null == (MCAppControl.mainView).GetFootView())
                            {
                                (MCAppControl.mainView).createFootView();
                            }
                            if (null != (MCAppControl.mainView).GetFootView())
                            {
                                (MCAppControl.mainView).GetFootView().GettitleText().Text = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
                            }
                        }

                        if(contentViewModel.GetDataList() != null && contentViewModel.GetDataList().Count>0)
                        {
                            MCLogger.E("onContentDataReady create list");
                            // Group borders are built before the list, and lastGroup goes back to
                            // -1 so group tracking starts again. KeyBlock is released only once
                            // the list exists.
                            genGroupBorder();
                            lastGroup = -1;
                            createGridlist();
                            MCGlobal.GetInstance().KeyBlock = false;

                            MCLogger.E("reset keybloack");

                            //For "No Content is found" in the sub-folder
                            if(1 == contentViewModel.GetDataList().Count
                                && MCGlobal.GetInstance().GetPathStackDepth() > 0)
                            {
                                MCLogger.E("onContentDataReady create no content text in folder");
                                // The list is non-null here, so createNoContent(true) only logs;
                                // the no-content text comes from the list itself.
                                createNoContent(true);
                            }
                        }
                        else
                        {
                            // data null, erase loading anyway
                            MCAppControl.IdleCallbackFunction();
                            // When the list is null or empty, the idle callback runs first to
                            // clear loading. createNoContent(false) below then always takes its
                            // empty-state branch.
                            MCLogger.E(string.Format("onContentDataReady CsfRequestList DataList == null & current path depth = [{0}]",
                                                      MCGlobal.GetInstance().GetPathStackDepth()));
                            //For in sub-Folder
                            if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
                            {
                                 //in subfolder but data == null, request data error
                                MCLogger.E("onContentDataReady in subfolder & data is null, error");
                            }
                            else//in root folder or main
                            {
                                MCLogger.E("onContentDataReady in root directory");
                            }
                            createNoContent(false);
                        }

                        MCLogger.E("onContentDataReady to hide loading");
                        // hideLoading runs after both the list and the no-content branches, but
                        // not after a partial reload.
                        mainView.hideLoading();
                    }
                }

                //edit status & each type count update
                if (isInEdit)//check each type item count in edit status
                {
                    MCLogger.E("2020 data is ready, in edit status, to check each type item count");
                    // This runs after both the reload and the normal branches whenever edit mode
                    // is on.
                    getEachTypeCount();
                }

                //For UHD filter mode change event
                MCLogger.I("MCGlobal.GetInstance().PreviousFilter: ["+MCGlobal.GetInstance().PrevoiusFilter +"]");
                MCLogger.I("MCGlobal.GetInstance().CurrentFilter: ["+MCGlobal.GetInstance().CurrentFilter +"]");
                // A change of filter logs a SELECT_FILTER KPI event with both filter names, the
                // item count, the path depth and the device type. PrevoiusFilter is not updated
                // here.
                if(MCGlobal.GetInstance().PrevoiusFilter != MCGlobal.GetInstance().CurrentFilter)
                {
                    MCLogger.I("onContentDataReady send KPILogger event EV004 when filter change");
                    // The count stays 0 when the list is null.
                    int number = 0;
                    if(contentViewModel.GetDataList() != null)
                        number = contentViewModel.GetDataList().Count;

                    JsonData data = new JsonData();
                    data["pf"] = MCGlobal.GetInstance().getFilterString(MCGlobal.GetInstance().PrevoiusFilter);
                    data["sf"] = MCGlobal.GetInstance().getFilterString(MCGlobal.GetInstance().CurrentFilter);
                    data["content"] = number.ToString();
                    data["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
                    data["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
                    MCKpiLogger.AddEventLog("SELECT_FILTER",data);
                }
            }
            catch(Exception e)
            {
                MCLogger.E("content data ready error : [" + e.ToString() + "]");
            }
        }//End of onContentDataReady

        /// <summary>
        /// With inSubFolder set and a non-null list, this only logs. Otherwise the empty-state
        /// response depends on the content type and device: voice prompts, focus moves and events
        /// for other views.
        /// </summary>
        private void createNoContent(bool inSubFolder)
        {
            if(inSubFolder && contentViewModel.GetDataList() != null)
            {
                MCLogger.E("in subfolder data is not null!");
            }
            else
            {
                MCLogger.E("in root && datalist is null!");

                // && binds tighter than ||, so this reads as CONTENT-FOLDER, or a PTP device that
                // is not a Gear 360.
                if (contentType.Equals("CONTENT-FOLDER") || MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType)
                        && !MCDeviceProvider.GetInstance().IsGear360(MCLaunchParamters.GetInstance().PtpAddress, MCLaunchParamters.GetInstance().PtpBus))
                {
                    /*
                     * In root path, request CSF data is null, and in UHDContent folder, enter, can not exact
                       reason, there is error, In UHD Contents, because in UHD Contents search again, the speed is 
                       very slow and leads to show no contents found error
                     */
                    if(1 == MCGlobal.GetInstance().GetPathStackDepth() && MCGlobal.GetInstance().UHDFlag)
                    {
                    MCLogger.E("in root, and in UHDContent, Request appear Error");
                    }

                    // The voice prompt plays before either branch below.
                    contentViewBaseUtility.playVoiceNoContentFoundOptionsButton();
                    // At depth 1 with UHDFlag set, focus moves to the footer's filter button when
                    // it exists. Otherwise RootNoContent is triggered.
                    if(1 == MCGlobal.GetInstance().GetPathStackDepth() && MCGlobal.GetInstance().UHDFlag)
                    {
                        if(MCAppControl.mainView.GetFootView()?.GetFilterButton() != null)
                        {
                            MCLogger.I("[ContentViewBase]createNoContent error scence");
                            SAFFocusMgr.GetInstance().SetFocus((MCAppControl.mainView.GetFootView()?.GetFilterButton()));
                        }
                    }
                    else
                        EventMediator.Trigger("RootNoContent", null);
                }
                else
                {
                    // Outside edit mode a voice prompt plays; in edit mode, Select All is
                    // disabled. FilterNoContent fires in both cases.
                    if(false == isInEdit)
                    {
                        contentViewBaseUtility.playVoiceNoContentFound();
                    }
                    else
                    {
                        MCLogger.I("[createNoContent] in root, request data is null and no create gridList, create no content in edit, disable selectAll button");
                        EventMediator.Trigger("EditSetButtonDisable", "EditModeView_SelectAll");
                    }
                    EventMediator.Trigger("FilterNoContent", null);
                }
            }
        }

        /// <summary>
        /// The payload must be a string media id, or the cast throws. The id and the fixed "DCIM"
        /// path are pushed onto MCGlobal's stacks before the folder event fires. Note that the
        /// reload uses the path field, not CurrentPath.
        /// </summary>
        private void onEnterPtPFolder(object o)
        {
            MCLogger.E("onPTPDataReady dataReady:");
            string mediaId = (string)o;
            MCGlobal.GetInstance().PushMediaId(mediaId);
            string folderPath = "DCIM";
            MCGlobal.GetInstance().PushPath(folderPath);//for key up, should same as main file path
            EventMediator.Trigger("EventTypeAddFolderPath", folderPath);
            MakeDataSource(path, false);
        }

        private void onSortIndex(object o)
        {
            MCLogger.E("onSortIndex");
            // The payload is unboxed as an int; any other type throws InvalidCastException.
            int index = (int)o;
            MCLogger.E("onSortIndex :index " + index.ToString());
            // The index is stored before the reload so that the new request sees the new sort
            // order.
            MCGlobal.GetInstance().SortByLastIndex = index;
            removeGridlist();
            contentViewModel.ClearDataList();
            MakeDataSource(MCGlobal.GetInstance().CurrentPath, false);
        }

        /// <summary>
        /// Runs the same reset-and-reload steps as the sort and refresh handlers: hide the grid,
        /// clear the list, then request CurrentPath again.
        /// </summary>
        private void onDeleteUpdate(object o)
        {
            MCLogger.E("onDeleteUpdate");

            removeGridlist();
            contentViewModel.ClearDataList();
            MCLogger.E("MCGlobal.GetInstance().CurrentPath =  " + MCGlobal.GetInstance().CurrentPath);
            MakeDataSource(MCGlobal.GetInstance().CurrentPath, false);
        }

        private void onRefresh(object o)
        {
            MCLogger.E("onRefresh");

            removeGridlist();
            contentViewModel.ClearDataList();
            // SmartView devices also clear their separate SmartView data before the reload.
            if(MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                contentViewModel.clearSmartViewData();
            }
            MCLogger.E("onRefresh & CurrentPath = " + MCGlobal.GetInstance().CurrentPath);
            MakeDataSource(MCGlobal.GetInstance().CurrentPath, false);
        }

        //Virtual function, to be overriden by derived classes.
        protected virtual void createGridlist()
        {
        }

        /// <summary>
        /// If gridListView already exists, ResetData and ShowList refill it and undo the Hide from
        /// removeGridlist. Otherwise a new view is made under the content background view. Focus is
        /// set after the list is built. In edit mode, if checkAllItemIsUnableToselect holds, Select
        /// All and Operation are both disabled; otherwise only Select All is enabled.
        /// </summary>
        protected virtual void createGridlistByType(MCCommonDefine.ContentViewType viewType, string sortType)
        {
            MCLogger.E("ContentViewBase createGridlist");

            if(null != gridListView)//update grid list, not new
            {
                // Loading is hidden here only on the reset path.
                mainView.hideLoading();
                MCLogger.E("gridListView reset start");
                gridListView.ResetData(contentViewModel.GetDataList(), contentViewModel.GetGropList(), viewType, editType, isInEdit, sortType);
                gridListView.ShowList();
                MCLogger.E("gridListView reset end");
            }
            else
            {
                MCLogger.E("gridListView new start");
                gridListView = new MCGridListView(mainView.GetContentBgView(), viewType, editType, isInEdit, sortType);
                // The focus-change handler is attached before CreateList, so it is in place when
                // the list first raises focus changes.
                gridListView.SetFocusChangeEvent(gridViewFocusChange);
                gridListView.CreateList(contentViewModel.GetDataList(), contentViewModel.GetGropList());
            }

            contentViewBaseUtility.setFirstEnterFlag(true);
            // This call consumes any stored LastMediaID or lastFolderId, so the rebuilt list opens
            // on the remembered item.
            setGridListFocus(isInEdit);//first press key up/down/left/right, get wrong index
            if(isInEdit)//there are no item that type is fold and type is PLAYLISTS
            {
                MCLogger.E("isInEdit = " + isInEdit.ToString());
                if(checkAllItemIsUnableToselect())
                {
                    MCLogger.E("enterEditMode item type is folder or no item!");

                    EventMediator.Trigger("EditSetButtonDisable", "EditModeView_SelectAll");
                    EventMediator.Trigger("EditSetButtonDisable", "EditModeView_Operation");
                    MCLogger.E("disable selectAll and operation!");
                }
                else
                {
                    MCLogger.E("item exist!");
                    EventMediator.Trigger("EditSetButtonEnable", "EditModeView_SelectAll");
                }
            }
        }

        protected void removeGridlist()
        {
            // The view is only hidden, not released. gridListView stays non-null, so the next
            // createGridlistByType takes the reset path. GC.Collect then forces a full collection.
            gridListView?.Hide();
            GC.Collect();
        }

        /// <summary>
        /// The base version returns null; derived views override it.
        /// </summary>
        protected virtual string getThumbnailSavePath(MCCommonDefine.CSFSourceType source, string mediaId)
        {
            return null;
        }

        /// <summary>
        /// For the USB source id, the file goes under a cache folder named after storageId, for
        /// example base + "s1/42.jpg" for storage "s1" and media "42". An empty storageId puts it
        /// directly under base. Every other source uses base + "nonecache/" + the folder name + "/"
        /// + the id + ".jpg".
        /// </summary>
        protected virtual string getThumbnailSavePathByType(MCCommonDefine.CSFSourceType source, string mediaId,
                                                            string noneCacheFolderName)
        {
            string savePath = "";
            MCLogger.E(string.Format("getThumbnailSavePathbyType source = [{0}]", source));
            if(source == MCCommonDefine.CSFSourceType.CSF_EX_USB_ID)
            {
                // The cache folder is created before the empty-storageId check, so that call also
                // runs when storageId is empty.
                MCThumbStorageUtil.CreateThumbCacheFolder(storageId);
                savePath = MCThumbStorageUtil.GetThumbnailBasePath() + storageId + "/" + mediaId + ".jpg";
                if(storageId == "")
                {
                    savePath = MCThumbStorageUtil.GetThumbnailBasePath() + mediaId + ".jpg";
                }
            }
            else
            {
                MCThumbStorageUtil.CreateThumbNoneCacheFolder("nonecache/" + noneCacheFolderName + "/");
                savePath = MCThumbStorageUtil.GetThumbnailBasePath() + "nonecache/" +
                                noneCacheFolderName + "/" + mediaId + ".jpg";
            }
            MCLogger.E("getThumbnailSavePath savePath = [" + savePath + "]");

            return savePath;
        }//End of getThumbnailSavePath()

    }//End of class ContentView

}//End of namespace
