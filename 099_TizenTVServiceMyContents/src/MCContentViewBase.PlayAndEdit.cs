/*
 * Handles the play, send, delete and edit-mode actions of the content grid, and maps between flat
 * item indices and the grid's group and item positions. Flat-to-group index mapping rests on the
 * groupBorder array that genGroupBorder builds from the view model's group list, so it must be
 * rebuilt whenever that list changes before onPlaySelected, exitMultiSelectView or
 * getIndexInCollection run. Edit mode is driven by the shared isInEdit and editType fields:
 * enterEdit sets them, pushes them to gridListView, and decides which edit buttons to enable via
 * checkAllItemIsUnableToselect, while exitEdit clears them and restores the tiles. playItem is the
 * single dispatch point that records the folder context and routes an item to the photo, video,
 * recording or music player by its media type.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using Tizen.Multimedia.Remoting;
using LitJson;
using Tizen.Multimedia;
using Tizen.TV.Multimedia.ContentService;
using Tizen.Bixby;
using Tizen.TV.Service.MyContents;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Contains the attributes and methods that define the content of my contents.
    /// </summary>
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// Plays the first item whose selection state is set, scanning in data-list order, and
        /// ignores the argument. Only one item is ever played; the loop breaks on the first hit.
        /// </summary>
        private void onPlaySelected(object o)
        {
            int dataCount = 0;

            if (contentViewModel.GetDataList() != null)
            {
                dataCount = contentViewModel.GetDataList().Count;
            }

            MCContentBaseModel itemBase = null;
            List<object> listGroup = null;
            int groupLength = 0;
            int groupIndex;
            int indexInGroup;
            int tempEmptyCount = 0;
            MCLogger.E("onPlaySelected");
            listGroup = contentViewModel.GetGropList();
            if (listGroup != null)
            {
                groupLength = listGroup.Count;

                MCLogger.E("onPlaySelected " + "groupLength = " + groupLength.ToString());

                int i, j;

                // Each entry is 1 for a group with an odd number of items and 0 for an even one.
                // The select-state index space holds one extra position after each odd group,
                // which the loop below adds back.
                int[] itemCountInEachGroup = new int[groupLength];

                for (j = 0; j < groupLength; j++)
                {
                    MCContentGroupModel groupInfo = (MCContentGroupModel)listGroup[j];

                    int eachGroupCount = groupInfo.Size;

                    if (eachGroupCount % 2 == 0)
                    {
                        itemCountInEachGroup[j] = 0;
                    }
                    else
                    {
                        itemCountInEachGroup[j] = 1;
                    }
                    MCLogger.E("onPlaySelected " + "itemCountInEachGroup in group: " + j.ToString() + ":" + itemCountInEachGroup[j].ToString());

                }

                for (i = 0; i < dataCount; i++)
                {
                    getGroupAndIndex(out groupIndex, out indexInGroup, i);
                    MCLogger.E(string.Format("onPlaySelected tempEmptyCount: [{0}], groupIndex: [{1}], itemIndex: [{2}], index: [{3}]", tempEmptyCount, groupIndex, indexInGroup, i));
                    // tempEmptyCount becomes the number of odd-sized groups before this item's
                    // group. Example: group sizes 3 and 4, item i = 3 is the first of group 1,
                    // group 0 is odd, so the select state is read at index 4.
                    if (groupIndex == 0)
                    {
                        tempEmptyCount = 0;
                    }
                    else
                    {
                        for (j = 0; j < groupIndex; j++)
                        {
                            if (0 != itemCountInEachGroup[j])
                            {
                                tempEmptyCount++;
                            }
                        }
                    }
                    MCLogger.E("startPlaySelItem " + "tempEmptyCount: " + tempEmptyCount.ToString());
                    int indexOfItemInSeal = i + tempEmptyCount;
                    MCLogger.E("startPlaySelItem " + "select index  in mycontent: " + i.ToString());
                    MCLogger.E("startPlaySelItem " + "select index  in indexOfItemInSeal: " + indexOfItemInSeal.ToString());


                    if (getSelectState(indexOfItemInSeal))
                    {
                        MCLogger.E("startPlaySelItem " + " select status is true of item: " + indexOfItemInSeal.ToString());
                        itemBase = contentViewModel.GetItem(i);
                        playItem(itemBase, true);
                        break;
                    }

                    // Resetting here keeps the count from carrying into the next item, whose own
                    // preceding groups are counted again from zero.
                    tempEmptyCount = 0;//clear status when not need to pest by group. for example ,the item has been selcet is not first item.
                }
            }
            else
            {
                MCLogger.E("startPlaySelItem " + "no group");
                // Without groups, data-list and select-state indices match one to one.
                for (int z = 0; z < dataCount; z++)
                {
                    if (getSelectState(z))
                    {
                        MCLogger.E("startPlaySelItem " + "select index = " + z.ToString());
                        itemBase = contentViewModel.GetItem(z);
                        playItem(itemBase, true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The argument must be a string destination path; a non-string value makes the cast throw.
        /// Navigation is set before Send, and the Art-mode destination gets its own progress popup
        /// while every other destination gets the generic one.
        /// </summary>
        private void onSend(object o)
        {
            MCLogger.E("onSend " + "destination: " + o);
            string target = (string)o;
            contentViewModel.SetNavigation(1);
            contentViewModel.Send(target);

            if (target == MCCommonDefine.ART_APP_PATH)
            {
                PopupController.ShowPopup(MCCommonDefine.PopupType.SendProgressArtModePopup, null, null, contentViewModel);
            }
            else
            {
                PopupController.ShowPopup(MCCommonDefine.PopupType.SendProgressPopup, null, null, contentViewModel);
            }
        }

        /// <summary>
        /// Only opens the delete progress popup with the view model; the argument is unused.
        /// </summary>
        private void onDeleteSelected(object o)
        {
            PopupController.ShowPopup(MCCommonDefine.PopupType.DeleteProgressPopup, null, null, contentViewModel);
        }

        /// <summary>
        /// Opens a generic message box whose type is passed through the JSON field and whose data
        /// object is the item to install.
        /// </summary>
        private void confirmInstallApk(MCContentBaseModel itemBase)
        {
            MCLogger.E("show confirm poup");
            JsonData jd = new JsonData();
            jd["msgBoxType"] = 14;
            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jd, itemBase);
        }

        /// <summary>
        /// Returns early on a null item or null item data. Otherwise it stores the current folder
        /// context in Vconf, logs a click event, then starts the player that fits the media type;
        /// types not matched below get only the stored context and the log entry.
        /// </summary>
        private void playItem(MCContentBaseModel itemBase, bool selectPlay = false)
        {
            MCLogger.E("playItem");

            if (itemBase == null)
            {
                MCLogger.E("playItem itemBase is null, return");
                return;
            }

            MCContentModel item = itemBase.ItemData;

            if (item == null)
            {
                MCLogger.E("playItem item is null, return");
                return;
            }
            
            JsonData jd = new JsonData();
            string[] folder_id = MCGlobal.GetInstance().GetMediaIdArray();
            int id_count = MCGlobal.GetInstance().GetMediaIdStackDepth();
            JsonData id_list = new JsonData();
            id_list.SetJsonType(JsonType.Array);

            // Only the first id_count entries are copied, so the id array must be at least as long
            // as the reported stack depth.
            for (int m = 0; m < id_count; m++)
            {
                id_list.Add(folder_id[m]);
            }

            jd["folder_id_count"] = id_count.ToString();
            // The array is serialized with ToJson before being assigned, so the stored value holds
            // the list as a JSON string nested inside the outer object, not as a nested array.
            jd["folder_id_list"] = id_list.ToJson();

            string[] folder_path = MCGlobal.GetInstance().GetFolderPathArray();
            int path_count = MCGlobal.GetInstance().GetPathStackDepth();
            JsonData path_list = new JsonData();
            path_list.SetJsonType(JsonType.Array);

            for (int m = 0; m < path_count; m++)
            {
                path_list.Add(folder_path[m]);
            }

            jd["folder_name_count"] = path_count.ToString();
            jd["folder_name_list"] = path_list.ToJson();

            jd["is_smartview"] = MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType);
            // The whole context is written as one JSON string under the last-info key before any
            // player starts.
            Tizen.TV.System.Vconf.SetString(MCCommonDefine.DB_MEMORY_LAST_INFO, jd.ToJson());

            JsonData extraKpiLogInfo = new JsonData();
            extraKpiLogInfo["type"] = MCGlobal.GetInstance().getItemTypeString(item.MediaItemType);
            extraKpiLogInfo["device"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
            extraKpiLogInfo["ent"] = MCLaunchParamters.GetInstance().EntryPoint;
            MCKpiLogger.AddEventLog("CONTENT_CLICK", extraKpiLogInfo);

            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo || item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto)//photo
            {
                StreamLineLog.Start(64u, Interop.Streamline.AnnotateColor.Red, "Mycontents.LauncherPhotoPlayer");
                MCLogger.E("to release music player before launch photo");
                // The music player is released before photo and video playback; the recording and
                // music branches do not release it.
                MPMmplayerApi.GetInstance().ReleasePlayer();
                MCPhotoController.PlayPhoto(item, contentViewModel, contentType, selectPlay);
                MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Player;

                StreamLineLog.End(64u);
            }
            else if ((item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video) || (item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo) || (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo))
            {
                MCLogger.E("to release music player before launch video");
                MPMmplayerApi.GetInstance().ReleasePlayer();
                // UHD videos go to a separate call that takes no item or view model; other video
                // types carry the item, view model, content type and selectPlay flag.
                if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo)
                {
                    MCVideoController.PlayUHDVideo();
                }
                else
                {
                    MCVideoController.PlayVideo(item, contentViewModel, contentType, selectPlay);
                }

                MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Player;
            }
            else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr)//Recording
            {
                MCVideoController.PlayPvr(item, contentViewModel, contentType, selectPlay);
                MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Player;
            }
            else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
            {
                // Music playback picks the TV music path or the standalone music player by device
                // type. Unlike the other branches, it leaves PauseType unchanged.
                if (MCGlobal.GetInstance().IsSupportMusicTV(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MPMusicController.PlayMusicTv(contentViewModel, item, selectPlay);
                }
                else
                {
                    MPMusicController.PlayMusicPlayer(contentViewModel, item, selectPlay);
                }
            }
        }

        /// <summary>
        /// Walks every group and item of the grid, but only tiles that are currently loaded return
        /// a view; unloaded positions are skipped. Each enabled tile is unchecked and its checkbox
        /// shown or hidden by flag, while disabled tiles keep their current checkbox state.
        /// </summary>
        private void showCheckBox(bool flag)
        {
            MCLogger.E("showCheckBox : " + flag.ToString());
            if (null == gridListView || gridListView.GetList() == null)
            {
                MCLogger.E("showCheckBox " + " gridListView is null return");
                return;
            }

            for (int nGroupIndex = 0; nGroupIndex < gridListView.GetGroupCount(); ++nGroupIndex)
            {
                for (int nItemIndex = 0; nItemIndex < gridListView.GetItemCount(nGroupIndex); ++nItemIndex)
                {
                    // The loaded view is cast directly, so every loaded item view must be an
                    // ImageTileBottom.
                    ImageTileBottom pItem = (ImageTileBottom)gridListView.GetList().GetLoadedItemView(nGroupIndex, nItemIndex);
                    if (pItem != null)
                    {
                        if (!pItem.Disabled)
                        {
                            MCLogger.E(string.Format("item {0}: uncheck status", nItemIndex));
                            pItem.Checked = false;
                            pItem.CheckBoxVisibility = flag;
                        }
                        else
                        {
                            MCLogger.E(string.Format("item {0} disabled status", nItemIndex));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enters edit mode.
        /// </summary>
        /// <param name="o"></param>
        private void enterEdit(object o)
        {
            MCLogger.E("enterEdit o :" + o);
            // The argument must be a boxed int, since unboxing to int fails for any other boxed
            // type; the int is then converted to the edit type.
            editType = (MCCommonDefine.EditType)(int)o;
            contentViewBaseUtility.setFirstEnterEdit(true);
            contentViewModel.DeSelectAllItems();
            // Selection and the selected-size total are cleared before the edit UI is built, so no
            // earlier selection survives into the new edit session.
            selTotalSize = 0;

            isInEdit = true;

            if (gridListView != null)
            {
                MCLogger.E("gridListView != null!");
                MCLogger.I("for send data for EditModeView, for play voice text while no need to request data");
                getEachTypeCount();
                gridListView.SetEditStatus(isInEdit, editType);

                dimUnselectableItem();

                MCLogger.E("enterEdit " + "recordingCount = " + recordingCount.ToString());

                // editType is already set at this point, so the check applies the rules of the
                // chosen edit mode. When nothing can be selected, both Select All and the
                // operation button are disabled; otherwise only Select All is enabled here.
                if (checkAllItemIsUnableToselect())
                {
                    MCLogger.E("enterEditMode item type is folder or no item!");
                    EventMediator.Trigger("EditSetButtonDisable", "EditModeView_SelectAll");
                    EventMediator.Trigger("EditSetButtonDisable", "EditModeView_Operation");
                    MCLogger.E("disable selectAll and operation!");
                }
                else
                {
                    MCLogger.E("item exist, enable selectAll button!");
                    EventMediator.Trigger("EditSetButtonEnable", "EditModeView_SelectAll");
                }
                // Checkboxes are shown last, after dimUnselectableItem, so showCheckBox leaves any
                // tile that is disabled by then without a visible checkbox.
                showCheckBox(true);
            }
        }

        /// <summary>
        /// Exits from edit mode.
        /// </summary>
        /// <param name="o"></param>
        private void exitEdit(object o=null)
        {
            MCLogger.E("exitEdit");
            isInEdit = false;

            // Unlike enterEdit, this path runs even when gridListView is null, so the flags are
            // always reset.
            contentViewBaseUtility.setFirstEnterEdit(false);

            editType = MCCommonDefine.EditType.EDIT_TYPE_NONE;

            if (gridListView != null)
            {
                gridListView.SetEditStatus(isInEdit, editType);
            }

            // exitMultiSelectView clears Disabled on the loaded tiles first, so the following
            // showCheckBox(false) also reaches tiles that were disabled during edit and hides
            // their checkboxes.
            exitMultiSelectView();
            showCheckBox(false);
        }

        /// <summary>
        /// Clears IsSelected on every data item and re-enables every loaded tile, mapping each flat
        /// index to a grid position through groupBorder. It does nothing when the grid view is
        /// null.
        /// </summary>
        private void exitMultiSelectView()
        {
            MCLogger.E("exitMultiSelectView()");
            ImageTileBottom pItem = null;

            if (gridListView == null)
            {
                return;
            }
            
            int dataCount = 0;

            if (contentViewModel.GetDataList() != null)
            {
                dataCount = contentViewModel.GetDataList().Count;
            }

            List<object> dataList = contentViewModel.GetDataList();

            for (int i = 0; i < dataCount;++i)
            {
                MCContentBaseModel dataInfo = dataList[i] as MCContentBaseModel;
                if (dataInfo != null)
                {
                    dataInfo.IsSelected = false      ;
                }

                int groupIndex = 0, indexInGroup = 0;

                getGroupAndIndex(out groupIndex, out indexInGroup, i);

                MCLogger.E(string.Format("exitMultiSelectView gropIndex: [{0}], indexInGroup: [{1}]", groupIndex, indexInGroup));

                if (null != gridListView.GetList())
                {
                    pItem = this.gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup) as ImageTileBottom;
                }

                if (null != pItem)
                {
                    pItem.Disabled = false;
                }
            }
        }

        /// <summary>
        /// Returns true when nothing can be selected in the current edit mode. With no items, or
        /// only folders, upper folders and empty entries, it is true in every mode. Copy also
        /// treats recordings as unselectable; for example, total 5 with 2 folders, 1 upper folder
        /// and 2 recordings gives true. Delete compares folders plus upper folders plus the
        /// recordingCount field against the total, without the empty count. Any other edit type
        /// returns false once real items exist.
        /// </summary>
        public bool checkAllItemIsUnableToselect()
        {
            bool ret = false;

            EditCountParam para = new EditCountParam();

            // If there is no content or not.
            MCLogger.E("there is no content or not!");
            contentViewModel.GetEachCount(para);
            MCLogger.E("totalCount:" + para.totalCount.ToString() + ", folderCount:" + para.folderCount.ToString());
            MCLogger.E("upperFolderCount:" + para.upperFolderCount.ToString() + ", imagecount:"+ para.imagecount.ToString());
            MCLogger.E("musiccount:" + para.musiccount.ToString() + ", recordcount:" + para.recordcount.ToString());
            MCLogger.E("scsacount:" + para.scsacount.ToString() + ", uhdcount:" + para.uhdcount.ToString());
            MCLogger.E("videocount:" + para.videocount.ToString());
            MCLogger.E("emptycount:" + para.emptycount.ToString());
            MCLogger.E("video360count:" + para.video360count.ToString());
            MCLogger.E("image360count:" + para.image360count.ToString());

            if (0 == para.totalCount || ((0 != para.totalCount) && ((para.folderCount + para.upperFolderCount + para.emptycount == para.totalCount))))
            {
                ret = true;
            }
            else
            {
                if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
                {
                    if ((para.folderCount + para.upperFolderCount + para.recordcount + para.emptycount) == para.totalCount)
                    {
                        ret = true;
                    }
                }
                else if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
                {
                    MCLogger.E("recordingCount = " + recordingCount.ToString());

                    // This uses the recordingCount field rather than para.recordcount, so its
                    // value must be current before the check runs.
                    if ((para.folderCount + para.upperFolderCount + recordingCount) == para.totalCount)
                    {
                        ret = true;
                    }
                    else
                    {
                        MCLogger.E("folderCount + upperFolderCount + recordingCount != totalCount");
                        MCLogger.E("the record item existed for selecting of deleting , so return false");
                    }
                }
            }

            MCLogger.E(string.Format("ret = [{0}]", ret));
            return ret;
        }

        /// <summary>
        /// Generates group border.
        /// </summary>
        private void genGroupBorder()
        {
            int groupCount = 0;
            MCLogger.E("");
            List<object> listGroup = contentViewModel.GetGropList();
            MCLogger.E("list is null: " + (null == listGroup));
            if (null != listGroup)
            {
                List<object> tempList = contentViewModel.GetDataList();
                groupCount = listGroup.Count;
                MCLogger.E("groupCount = " + groupCount.ToString());
                this.groupBorder = new int[groupCount];

                // An empty group list leaves a zero-length array, and a first element that is not
                // a group model leaves every entry at 0.
                MCContentGroupModel contentGroup = groupCount > 0 ? listGroup[0] as MCContentGroupModel : null;
                if(null != contentGroup)
                {
                    groupBorder[0] = contentGroup.Size;

                    MCLogger.E("groupBorder [0]: " + groupBorder[0].ToString());

                    for (int j = 1; j < groupCount; ++j)
                    {
                        contentGroup = listGroup[j] as MCContentGroupModel;
                        if (contentGroup != null)
                        {
                            groupBorder[j] = groupBorder[j - 1] + contentGroup.Size;
                        }

                        MCLogger.E("groupBorder " + j.ToString() + ":" + groupBorder[j].ToString());
                    }
                }
            }
            else
            {
                groupBorder = null;
            }
        }

        /// <summary>
        /// Gets index in collection.
        /// </summary>
        /// <param name="groupIndex">index of group</param>
        /// <param name="indexInGroup">index in group</param>
        /// <returns>Index in collection</returns>
        private int getIndexInCollection(int groupIndex, int indexInGroup)
        {
            MCLogger.E(string.Format("groupIndex: [{0}] indexInGroup: [{1}]", groupIndex, indexInGroup));
            int index = 0;
            if (null == this.groupBorder || 0 == groupIndex)
            {
                index = indexInGroup;
            }
            else
            {
                index = this.groupBorder[groupIndex - 1] + indexInGroup;
            }

            MCLogger.E(string.Format("return index: [{0}]", index));
            return index;
        }

        /// <summary>
        /// Gets index of group and index of item in group.
        /// </summary>
        /// <param name="groupIndex">out param, index of group</param>
        /// <param name="indexInGroup">out param, index of item in the group</param>
        /// <param name="indexInCollection">index in collection</param>
        protected void getGroupAndIndex(out int groupIndex, out int indexInGroup, int indexInCollection)
        {
            int currentGroupIndex = 0;
            int groupItemCount = 0;

            MCLogger.E(string.Format("indexInCollection: [{0}]", indexInCollection));

            if (null != this.groupBorder)
            {
                groupItemCount = this.groupBorder.Length;
                for (int i = 0; i < groupItemCount; ++i)
                {
                    if (indexInCollection < this.groupBorder[i])
                    {
                        currentGroupIndex = i;
                        break;
                    }
                }

                // An index at or beyond the last border matches no border, so it stays in group 0
                // with the full flat index as its in-group index.
                if (currentGroupIndex > 0)
                {
                    indexInGroup = indexInCollection - this.groupBorder[currentGroupIndex - 1];
                }
                else
                {
                    indexInGroup = indexInCollection;
                }

                groupIndex = currentGroupIndex;
            }
            else
            {
                indexInGroup = indexInCollection;
                groupIndex = 0;
            }
        }

    }
}
