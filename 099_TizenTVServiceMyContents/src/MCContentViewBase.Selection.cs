/*
 * Manages item selection in the content grid's edit modes (delete, copy, copy to TV), keeping
 * three things in step: the selection state in contentViewModel keyed by flat index, the
 * IsSelected flag on each item model, and the Checked state of whichever ImageTileBottom tiles are
 * currently loaded. selTotalSize accumulates the sizes of selected items; in copy-to-TV mode it is
 * checked against MCUtility's reported art app storage, and the step that would exceed it is
 * rolled back after a message box. Single presses go through selectItems, select-all and
 * deselect-all through onSelectAll, and a long-press delete resets the selection to the focused
 * item. After changes, updateSelectItems recomputes the counts and publishes them through
 * EventMediator, while getEachTypeCount publishes a fuller count set under "EditDataReady".
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// Long-press delete handler: when an item has focus, clears every selection in the view
        /// model, zeroes the running size, then marks only the focused item by its IndexOfCsf. With
        /// no focused item it only logs. It does not touch tile checkboxes or model IsSelected
        /// flags, and it does not publish counts.
        /// </summary>
        private void onLongViewDeletePress(object o)
        {
            MCLogger.E("onLongViewDeletePress ");
            if (this.focusedItem == null)
            {
                MCLogger.E("onLongViewDeletePress focusedItem is null, return");
            }
            else
            {
                this.contentViewModel.DeSelectAllItems();
                this.selTotalSize = 0L;
                MCLogger.E("onLongViewDeletePress index :  " + this.focusedItem.IndexOfCsf);
                this.setItemSelectStatus(this.focusedItem.IndexOfCsf);
            }
        }

        /// <summary>
        /// Reads the view model's selection flag for a flat item index. This is the same index
        /// space that setItemSelectStatus and IndexOfCsf use.
        /// </summary>
        private bool getSelectState(int index)
        {
            return this.contentViewModel.GetSelectStatus(index);
        }

        private int getSelectCount()
        {
            return this.contentViewModel.GetSelectCount();
        }

        /// <summary>
        /// Thin pass-through to the view model. selectItems calls it both to unselect an item it
        /// found selected and to select one it found unselected, so callers check getSelectState
        /// first to know which way it will go.
        /// </summary>
        private void setItemSelectStatus(int pageindex)
        {
            this.contentViewModel.SetItemSelectStatus(pageindex);
        }

        /// <summary>
        /// Toggles one item in edit mode. It converts the grouped position into a flat index,
        /// refuses PVR items the current mode cannot handle, and then either unselects the item
        /// (subtracting its size) or selects it (adding its size, with a storage check in
        /// copy-to-TV mode). Each path updates the model flag, the view model state and the loaded
        /// tile's checkbox, publishes counts, and plays a voice cue.
        /// </summary>
        private void selectItems(MCContentBaseModel itemBase, int itemIndex, int groupIndex)
        {
            MCLogger.E("selectItems itemIndex:" + itemIndex + ", groupIndex:" + groupIndex);
            if (itemBase == null)
            {
                MCLogger.E("selectItems itemBase is null, return");
            }
            else
            {
                // Flat index: itemIndex plus the border of the preceding group. For example, with
                // borders {10, 25}, groupIndex 2 and itemIndex 3 give 3 + 25 = 28. Group 0 keeps
                // itemIndex as is. If the border lookup throws (for example, out of range), the
                // error is logged and num stays equal to itemIndex.
                int num = itemIndex;
                try
                {
                    if (groupIndex > 0)
                    {
                        MCLogger.E("ContentViewBase, selectItems groupIndex = :" + groupIndex);
                        int[] gridGroupBorder = this.gridListView.GetgridGroupBorder();
                        num += gridGroupBorder[groupIndex - 1];
                        MCLogger.E("ContentViewBase, selectItems index = :" + num);
                    }
                }
                catch (Exception ex)
                {
                    MCLogger.E("ContentViewBase selectItems  error: " + ex.Message);
                }
                MCContentModel mCContentModel = itemBase.ItemData;
                // PVR items are never selectable in copy mode. In delete mode they are refused
                // only while recording. Both refusals return before any size or state change, so
                // nothing needs undoing.
                if (mCContentModel.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr)
                {
                    bool isRecording = mCContentModel.IsRecording;
                    MCLogger.E("ContentViewBase,editModeItemPress isRecording:" + isRecording);
                    if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
                    {
                        return;
                    }
                    if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE & isRecording)
                    {
                        MCLogger.E("[ContentViewBase]selectItems itemRecording = " + isRecording);
                        return;
                    }
                }
                long size = mCContentModel.Size;
                // The view model's state decides the direction of the toggle, not
                // itemBase.IsSelected, so the view model is the source of truth if the two
                // disagree.
                if (getSelectState(num))
                {
                    MCLogger.E("selectItems isSelect is true");
                    itemBase.IsSelected = false;
                    MCLogger.E($"index = [{num}]");
                    this.setItemSelectStatus(num);
                    this.selTotalSize -= size;
                    this.contentViewBaseUtility.playVoiceUnChecked();
                    this.updateSelectItems();
                    ImageTileBottom imageTileBottom = null;
                    if (this.gridListView != null && this.gridListView.GetList() != null)
                    {
                        // Tile lookup uses the unadjusted group and item indices, unlike the flat
                        // num above. A tile that is not loaded, or is not an ImageTileBottom,
                        // yields null and is simply skipped.
                        imageTileBottom = (this.gridListView.GetList().GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom);
                    }
                    if (imageTileBottom != null)
                    {
                        imageTileBottom.Checked = false;
                    }
                }
                else
                {
                    MCLogger.E("editModeItemPress unselect status");
                    // The size is added before the storage check, so the check sees the total as
                    // it would be with this item included.
                    this.selTotalSize += size;
                    if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                    {
                        MCLogger.E($" selTotalSize/MB  = [{this.selTotalSize}]");
                        // Compares selTotalSize divided by 1024 with the available storage figure.
                        // For example, 3,145,728 / 1024 = 3072; if the storage figure is 3000, the
                        // popup is shown, the size is subtracted again, and the item stays
                        // unselected.
                        if ((ulong)this.selTotalSize / 1024uL > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                        {
                            JsonData jsonData = new JsonData();
                            jsonData["msgBoxType"] = 13;
                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData, null);
                            this.selTotalSize -= size;
                            MCLogger.E($"...... selTotalSize = [{this.selTotalSize}]");
                            return;
                        }
                    }
                    // Selection is recorded only after the storage check passes, so a rejected
                    // item leaves no trace in the model flag, the view model or the tile.
                    itemBase.IsSelected = true;
                    MCLogger.E($"index = [{num}]");
                    this.setItemSelectStatus(num);
                    this.updateSelectItems();
                    ImageTileBottom imageTileBottom2 = null;
                    if (this.gridListView != null && this.gridListView.GetList() != null)
                    {
                        imageTileBottom2 = (this.gridListView.GetList().GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom);
                    }
                    if (imageTileBottom2 != null)
                    {
                        imageTileBottom2.Checked = true;
                    }
                    this.contentViewBaseUtility.playVoiceChecked();
                }
            }
        }

        /// <summary>
        /// Recomputes selection figures and publishes them as "EditUpdateSelectedNum". It also
        /// refreshes recordingCount from the view model, which is why it runs after every selection
        /// change. totalItemCount depends on the edit type and is the number of items the mode can
        /// act on, not the number selected.
        /// </summary>
        private void updateSelectItems()
        {
            int num = 0;
            EditCountParam param = new EditCountParam();
            int selectCount = this.getSelectCount();
            MCLogger.E("updateSelectItems selectItemCount:" + selectCount);
            // GetEachCount fills the per-type counters on param in place. All figures below are
            // read from it after this call.
            this.contentViewModel.GetEachCount(param);
            this.recordingCount = this.contentViewModel.GetRecordingCount();
            // The default total sums every media-type counter. Delete mode keeps this sum and only
            // logs the recording figures.
            num = (param.imagecount + param.musiccount + param.recordcount + param.videocount + param.uhdcount + param.scsacount + param.video360count + param.image360count);
            if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
            {
                // Copy mode leaves recordcount out of the total, matching selectItems, which never
                // lets PVR items be selected for copy.
                num = (param.imagecount + param.musiccount + param.videocount + param.uhdcount + param.scsacount + param.video360count + param.image360count);
            }
            else if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
            {
                MCLogger.E("delete updateSelectItems recordcount: " + param.recordcount + ", recordingCount = " + this.recordingCount);
            }
            else if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
            {
                // Copy-to-TV counts only normal and 360 photos, minus the photos marked
                // unsupported by selectAllPhotoItem. For example, 8 + 2 images with 3 disabled
                // give 7. The subtraction is skipped when there are no images, so the total is not
                // pushed below zero in that case.
                num = (param.imagecount + param.image360count);
                if (num > 0)
                {
                    num -= this.disableImageCount;
                }
                MCLogger.E($"send to TV imagecount:  [{param.imagecount}], image360count = [{param.image360count}], disableImageCount = [{this.disableImageCount}]");
            }
            JsonData jsonData = new JsonData();
            jsonData["selectItemCount"] = selectCount;
            jsonData["selectTotalSize"] = this.selTotalSize;
            jsonData["totalItemCount"] = num;
            jsonData["upfolderCount"] = param.upperFolderCount;
            jsonData["recordingCount"] = this.recordingCount;
            jsonData["disableImageCount"] = this.disableImageCount;
            MCLogger.E("updateSelectItems: totalItemCount = " + num);
            EventMediator.Trigger("EditUpdateSelectedNum", jsonData);
        }

        /// <summary>
        /// Builds the same counts as updateSelectItems but publishes them as "EditDataReady",
        /// adding totalCount and folderCount and leaving out the recording and disabled-image
        /// figures. Unlike updateSelectItems, it applies only the copy-mode exclusion. Exceptions
        /// raised while triggering the event are caught and logged, so a failing subscriber does
        /// not propagate to the caller.
        /// </summary>
        private void getEachTypeCount()
        {
            int num = 0;
            EditCountParam param = new EditCountParam();
            int selectCount = this.getSelectCount();
            MCLogger.E($"updateSelectItems selectItemCount: [{selectCount}]");
            this.contentViewModel.GetEachCount(param);
            num = (param.imagecount + param.musiccount + param.recordcount + param.videocount + param.uhdcount + param.scsacount + param.video360count + param.image360count);
            if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
            {
                num = (param.imagecount + param.musiccount + param.videocount + param.uhdcount + param.scsacount + param.video360count + param.image360count);
            }
            JsonData jsonData = new JsonData();
            jsonData["selectItemCount"] = selectCount;
            jsonData["selectTotalSize"] = this.selTotalSize;
            jsonData["totalItemCount"] = num;
            jsonData["upfolderCount"] = param.upperFolderCount;
            jsonData["totalCount"] = param.totalCount;
            jsonData["folderCount"] = param.folderCount;
            MCLogger.E($"updateSelectItems: totalItemCount = [{num}]");
            try
            {
                MCLogger.I("send data for EditModeView ");
                EventMediator.Trigger("EditDataReady", jsonData);
            }
            catch (Exception ex)
            {
                MCLogger.I("send data for EditModeView error: [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Walks the data list and, for each item reporting IsRecording whose view-model state is
        /// currently selected, calls setItemSelectStatus on its IndexOfCsf. The return value of
        /// SetSelectAllItems is not used here. A null data list ends the method after that first
        /// call.
        /// </summary>
        private void selectAllRecordItem()
        {
            MCLogger.E("selectAllRecordItem ");
            int[] types = new int[]
            {
                6
            };
            long num = this.contentViewModel.SetSelectAllItems(types);
            List<object> dataList = this.contentViewModel.GetDataList();
            if (dataList == null)
            {
                return;
            }
            int count = dataList.Count;
            MCLogger.E("selectAllRecordItem, totalCount = " + count);
            int num2 = 0;
            int i;
            for (i = 0; i < count; i++)
            {
                MCContentBaseModel mCContentBaseModel = dataList[i] as MCContentBaseModel;
                if (mCContentBaseModel == null)
                {
                    MCLogger.E("index: " + i + ", itemBase is null, continue");
                }
                else
                {
                    // num2 counts recording items seen, whether or not their state changed. The
                    // check below stops the walk once that count reaches two.
                    if (mCContentBaseModel.IsRecording)
                    {
                        num2++;
                        MCLogger.E("selectAllRecordItem itemBase.IndexOfCsf = " + mCContentBaseModel.IndexOfCsf);
                        if (this.getSelectState(mCContentBaseModel.IndexOfCsf))
                        {
                            MCLogger.E("item -> " + mCContentBaseModel.IndexOfCsf + " is not in selected");
                            this.setItemSelectStatus(mCContentBaseModel.IndexOfCsf);
                        }
                    }
                    if (num2 >= 2)
                    {
                        break;
                    }
                }
            }
            MCLogger.End("selectAllRecordItem end");
        }

        /// <summary>
        /// Copy-to-TV select-all, limited to normal and 360 photos. It starts from a cleared
        /// selection. Photos already known to be unsupported are counted in disableImageCount.
        /// Photos not yet checked are checked once through MCUtility and the verdict is cached on
        /// the model. Supported photos are selected one by one until the next one would push
        /// selTotalSize past the art app storage, at which point a message box is shown,
        /// artBreakFlag is set and the loop stops, leaving the earlier selections in place.
        /// </summary>
        private void selectAllPhotoItem()
        {
            MCLogger.E("selectAllPhotoItem ");
            // deselectAllItem zeroes selTotalSize, but only when the list is non-empty. With an
            // empty list, the GetDataList check below also returns early, so the size is never
            // used in that case.
            this.deselectAllItem();
            int num = 0;
            MCLogger.E($"select Total photo Size = [{this.selTotalSize}] ");
            List<object> dataList = this.contentViewModel.GetDataList();
            if (dataList == null)
            {
                return;
            }
            int count = dataList.Count;
            MCLogger.E(" totalCount = " + count);
            // Reset before the loop, so the count reflects this pass only. If the loop breaks
            // early, items after the break point are not counted.
            this.disableImageCount = 0;
            for (int num2 = 0; num2 < count; num2++)
            {
                MCContentBaseModel mCContentBaseModel = dataList[num2] as MCContentBaseModel;
                if (mCContentBaseModel == null)
                {
                    MCLogger.E("index: " + num2 + ", itemBase is null, continue");
                }
                else
                {
                    MCContentModel mCContentModel = mCContentBaseModel.ItemData;
                    if (mCContentModel == null)
                    {
                        MCLogger.E($" [{num2}] - item is null");
                        // Items whose data has not been fetched are loaded on demand through
                        // onGetItem by list position. If ItemData is still null afterwards, the
                        // item is skipped and counted neither as selected nor as disabled.
                        if (!mCContentBaseModel.DataFlag)
                        {
                            this.onGetItem(mCContentBaseModel.IndexInList);
                        }
                        mCContentModel = mCContentBaseModel.ItemData;
                        if (mCContentModel == null)
                        {
                            MCLogger.I(" item == null");
                            continue;
                        }
                    }
                    if (mCContentBaseModel.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto || mCContentBaseModel.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
                    {
                        MCLogger.E($"item index : [{num2}] .PhotoSelectable : " + mCContentModel.PhotoSelectable);
                        if (!mCContentModel.PhotoSelectable)
                        {
                            this.disableImageCount++;
                            MCLogger.E("not supported photo itemBase.IndexOfCsf = " + mCContentBaseModel.IndexOfCsf);
                        }
                        else if (string.IsNullOrEmpty(mCContentModel.PhotoDisbaleString))
                        {
                            JsonData jsonData = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(mCContentBaseModel) as JsonData;
                            if (jsonData != null)
                            {
                                if (!(bool)jsonData["support"])
                                {
                                    MCLogger.E($" check [{num2}] item support = [{(bool)jsonData["support"]}]");
                                    this.disableImageCount++;
                                    mCContentModel.PhotoSelectable = false;
                                    mCContentModel.PhotoDisbaleType = jsonData["disableType"].ToString();
                                    if (!string.IsNullOrEmpty(mCContentModel.PhotoDisbaleType) && mCContentModel.PhotoDisbaleType.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
                                    {
                                        // The resolution message fills placeholders {0} and {1}
                                        // with the image width and height. For a 6000 by 4000
                                        // image, {0} becomes 6000 and {1} becomes 4000. The
                                        // null-conditional calls leave PhotoDisbaleString null if
                                        // the resource string is missing.
                                        string text = TextResources.TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?.Replace("{0}", mCContentModel.Width.ToString());
                                        mCContentModel.PhotoDisbaleString = text?.Replace("{1}", mCContentModel.Height.ToString());
                                        MCLogger.E(" select all photo items item.PhotoDisbaleString  = [" + mCContentModel.PhotoDisbaleString + "]");
                                    }
                                    else
                                    {
                                        mCContentModel.PhotoDisbaleString = jsonData["guideInfor"].ToString();
                                    }
                                }
                                else
                                {
                                    this.selTotalSize += mCContentModel.Size;
                                    MCLogger.E($"current selTotalSize/KB  = [{this.selTotalSize / 1024L}]");
                                    if ((ulong)this.selTotalSize / 1024uL > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                                    {
                                        // artBreakFlag tells selectAllItem to skip its
                                        // mark-everything loop, so only the photos selected before
                                        // the break stay marked. The item that overflowed has its
                                        // size removed again and is left unselected.
                                        this.artBreakFlag = true;
                                        JsonData jsonData2 = new JsonData();
                                        jsonData2["msgBoxType"] = 13;
                                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData2, null);
                                        this.selTotalSize -= mCContentModel.Size;
                                        MCLogger.E($"to break the for process selTotalSize = [{this.selTotalSize}]");
                                        break;
                                    }
                                    // The "supported" verdict is cached only after the storage
                                    // check passes. A photo that broke the loop keeps an empty
                                    // string and is checked again on the next pass.
                                    mCContentModel.PhotoDisbaleString = "supported";
                                    this.setItemSelectStatus(mCContentBaseModel.IndexOfCsf);
                                    mCContentBaseModel.IsSelected = true;
                                    // setItemCheckStatus takes the list position num2, not
                                    // IndexOfCsf, and maps it to a tile through getGroupAndIndex.
                                    this.setItemCheckStatus(num2);
                                    MCLogger.E($"*** supported photo item.Size = [{mCContentModel.Size}], selTotalSize = [{this.selTotalSize}]");
                                    num++;
                                    MCLogger.E($"*** after select selectCount = [{num}]");
                                }
                            }
                        }
                        else
                        {
                            // Cached branch: only the exact string "supported" leads to selection.
                            // Any other cached reason text leaves the photo unselected without
                            // adding to disableImageCount.
                            if (mCContentModel.PhotoDisbaleString.Equals("supported"))
                            {
                                this.selTotalSize += mCContentModel.Size;
                                MCLogger.E($"supported after select selTotalSize/KB = [{this.selTotalSize / 1024L}]");
                                if ((ulong)this.selTotalSize / 1024uL > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                                {
                                    this.artBreakFlag = true;
                                    JsonData jsonData3 = new JsonData();
                                    jsonData3["msgBoxType"] = 13;
                                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonData3, null);
                                    this.selTotalSize -= mCContentModel.Size;
                                    MCLogger.E($"to break the for process, selTotalSize = [{this.selTotalSize}]");
                                    break;
                                }
                                this.setItemSelectStatus(mCContentBaseModel.IndexOfCsf);
                                mCContentBaseModel.IsSelected = true;
                                this.setItemCheckStatus(num2);
                                MCLogger.E($".........supported photo item.Size = [{mCContentModel.Size}], selTotalSize = [{this.selTotalSize}]");
                                num++;
                            }
                            MCLogger.E($".........end of for,  after select selectCount = [{num}], selTotalSize = [{this.selTotalSize}]");
                        }
                    }
                }
            }
            MCLogger.End($" checked selectCount = [{num}]. disableImageCount = [{this.disableImageCount}], selTotalSize = [{this.selTotalSize}]");
        }

        /// <summary>
        /// Checks the tile for one list position if it is currently loaded and not disabled.
        /// Disabled tiles are left unchecked even when the model item was selected.
        /// </summary>
        private void setItemCheckStatus(int index)
        {
            int groupIndex = 0;
            int itemIndex = 0;
            this.getGroupAndIndex(out groupIndex, out itemIndex, index);
            ImageTileBottom imageTileBottom = null;
            if (this.gridListView.GetList() != null)
            {
                imageTileBottom = (this.gridListView.GetList().GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom);
            }
            if (imageTileBottom != null && !imageTileBottom.Disabled)
            {
                MCLogger.E("selectAllCheckBox i  with true");
                imageTileBottom.Checked = true;
            }
        }

        /// <summary>
        /// Select-all entry for every edit type. It returns at once on an empty or missing list.
        /// Delete mode first runs selectAllRecordItem and then, like plain copy, asks the view
        /// model to select all items of the listed type codes and takes the returned value as the
        /// new selTotalSize. Copy-to-TV mode uses selectAllPhotoItem instead and, unless that pass
        /// hit the storage limit, then continues to the shared loop below.
        /// </summary>
        private void selectAllItem()
        {
            int num = 0;
            if (this.contentViewModel.GetDataList() != null)
            {
                num = this.contentViewModel.GetDataList().Count;
            }
            MCLogger.E("selectAllItem count = " + num);
            if (num == 0)
            {
                MCLogger.E("selectAllItem count is 0, no item, return");
                return;
            }
            if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
            {
                // Delete mode also falls through to the else branch below, since it is not
                // copy-to-TV, so SetSelectAllItems runs after selectAllRecordItem and overwrites
                // selTotalSize.
                this.selectAllRecordItem();
            }
            if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
            {
                this.selectAllPhotoItem();
                // Counts are published here because the early return below skips the
                // updateSelectItems call at the end. The flag is cleared so the next select-all
                // starts fresh.
                this.updateSelectItems();
                if (this.artBreakFlag)
                {
                    MCLogger.E("no need to set check flag, return");
                    this.artBreakFlag = false;
                    return;
                }
            }
            else
            {
                int[] types;
                if (this.editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
                {
                    // The copy list is the other list without the code 6.
                    types = new int[]
                    {
                        2,
                        3,
                        5,
                        10,
                        15,
                        16
                    };
                }
                else
                {
                    types = new int[]
                    {
                        2,
                        3,
                        5,
                        6,
                        10,
                        15,
                        16
                    };
                }
                long num2 = this.contentViewModel.SetSelectAllItems(types);
                this.selTotalSize = num2;
                MCLogger.E("selectAllItem selTotalSize:" + this.selTotalSize);
            }
            List<object> dataList = this.contentViewModel.GetDataList();
            // num was read before the selection calls above, and the list is read again here.
            // Entries that are not MCContentBaseModel are skipped.
            for (int i = 0; i < num; i++)
            {
                MCContentBaseModel mCContentBaseModel = dataList[i] as MCContentBaseModel;
                MCLogger.E("selectAllItem item " + i);
                if (mCContentBaseModel != null)
                {
                    mCContentBaseModel.IsSelected = true;
                }
            }
            // Only tiles that are loaded and not disabled get their checkboxes set. The model
            // IsSelected flags above cover every entry in the list.
            this.selectAllCheckBox(true);
            this.updateSelectItems();
            MCLogger.End("selectAllItem");
        }

        /// <summary>
        /// Sets the checkbox of every loaded, non-disabled tile to flag, mapping each list position
        /// to a group and item index. Positions whose tile is not loaded are skipped, which leaves
        /// their display to be driven from the model's IsSelected flag and view model state.
        /// </summary>
        private void selectAllCheckBox(bool flag)
        {
            MCLogger.E("selectAllCheckBox");
            int groupIndex = 0;
            int itemIndex = 0;
            int num = 0;
            if (this.contentViewModel.GetDataList() != null)
            {
                num = this.contentViewModel.GetDataList().Count;
            }
            for (int i = 0; i < num; i++)
            {
                this.getGroupAndIndex(out groupIndex, out itemIndex, i);
                ImageTileBottom imageTileBottom = null;
                if (this.gridListView.GetList() != null)
                {
                    imageTileBottom = (this.gridListView.GetList().GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom);
                }
                if (imageTileBottom != null && !imageTileBottom.Disabled)
                {
                    MCLogger.E($"selectAllCheckBox [{i}]  with: " + flag);
                    imageTileBottom.Checked = flag;
                }
            }
            MCLogger.End("selectAllCheckBox");
        }

        /// <summary>
        /// Clears the view model selection, zeroes selTotalSize, unflags every model, unchecks the
        /// loaded tiles and publishes the new counts. On an empty list it returns before any of
        /// this, leaving selTotalSize as it was.
        /// </summary>
        private void deselectAllItem()
        {
            int num = 0;
            if (this.contentViewModel.GetDataList() != null)
            {
                num = this.contentViewModel.GetDataList().Count;
            }
            if (num == 0)
            {
                MCLogger.E("deselectAllItem number is 0 ");
                return;
            }
            this.contentViewModel.DeSelectAllItems();
            this.selTotalSize = 0L;
            List<object> dataList = this.contentViewModel.GetDataList();
            for (int i = 0; i < num; i++)
            {
                MCContentBaseModel mCContentBaseModel = dataList[i] as MCContentBaseModel;
                if (mCContentBaseModel != null)
                {
                    mCContentBaseModel.IsSelected = false;
                }
            }
            this.selectAllCheckBox(false);
            this.updateSelectItems();
        }

        /// <summary>
        /// Entry point for the select-all toggle: true selects all items and false deselects them.
        /// The argument must be a boxed bool; any other type makes the unboxing cast throw.
        /// </summary>
        private void onSelectAll(object o)
        {
            MCLogger.E("onSelectAll");
            bool flag = (bool)o;
            string text = "";
            if (flag)
            {
                this.selectAllItem();
                text = (TextResources.TextResources.Resources.COM_SID_SELECT_ALL + TextResources.TextResources.Resources.TV_SID_BUTTON);
            }
            else
            {
                this.deselectAllItem();
                text = (TextResources.TextResources.Resources.COM_SID_DESELECT_ALL + TextResources.TextResources.Resources.TV_SID_BUTTON);
            }
            MCLogger.End("onSelectAll");
        }
    }
}
