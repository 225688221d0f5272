/*
 * Handles folder navigation and edit-mode dimming for the content grid. Entering a folder pushes
 * its name and media ID onto stacks held by the MCGlobal singleton and sets the ambient and UHD
 * flags. It also triggers EventMediator events, cancels pending thumbnail work, removes and clears
 * the list, and calls MakeDataSource, which does nothing here unless a subclass overrides it.
 * Leaving a folder undoes these steps in reverse, logs how long the page was viewed, then reloads.
 * The thumbnail callbacks and dimUnselectableItem map a flat data-list index to a grid group and
 * position through getGroupAndIndex, then act on that tile only if it is loaded.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Multimedia.MediaPlayer;
using LitJson;


namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase: IBaseView
    {
        /// <summary>
        /// Walks the whole data list and disables the tile of each item that cannot be picked under
        /// the current editType. Only tiles the grid has already loaded are changed, because
        /// GetLoadedItemView is used.
        /// </summary>
        private void dimUnselectableItem()
        {
            MCLogger.E("");
            ImageTileBottom itemView = null;

            if(gridListView == null)
            {
                MCLogger.E("gridListView is null, return ");
                return;
            }
            // The list is fetched once for indexing, and the count comes from separate calls, so a
            // null list gives a count of 0 and the loop does not run.
            List<object> dataList = contentViewModel.GetDataList();
            int itemCount = 0;
            if(contentViewModel.GetDataList() != null)
                itemCount = contentViewModel.GetDataList().Count;
            MCLogger.E("gridListView is not null, itemCount = " + itemCount);
            for(int i = 0; i < itemCount; i++)
            {
                MCCommonDefine.ContentItemType type = MCCommonDefine.ContentItemType.eItemNone;
                int gropIndex;
                int indexInGroup;
                // An entry that is not an MCContentBaseModel ends the whole pass, so items after
                // it keep their current state.
                var item = dataList[i] as MCContentBaseModel;
                if(item == null)
                {
                    MCLogger.E("null item return ");
                    return;
                }
                if(item != null)
                    type = item.MediaItemType;
                // Turns the flat index i into the group and in-group position the grid list uses
                // to find a tile.
                getGroupAndIndex(out gropIndex, out indexInGroup, i);
                MCLogger.E(string.Format("gropIndex: [{0}], indexInGroup: [{1}], itemType:[{2}]", gropIndex, indexInGroup,type));
                switch(type)
                {
                    // Folder-like entries, including the up-folder entry, are disabled in every
                    // edit mode.
                    case MCCommonDefine.ContentItemType.eItemSCSA:
                    case MCCommonDefine.ContentItemType.eItemFolder:
                    case MCCommonDefine.ContentItemType.eItemGroup:
                    case MCCommonDefine.ContentItemType.eItemUpFolder:
                        if (gridListView.GetList() != null)
                        {
                            itemView = gridListView.GetList().GetLoadedItemView(gropIndex, indexInGroup) as ImageTileBottom;
                        }
                        if(itemView != null)
                        {
                            itemView.Disabled = true;
                            MCLogger.E("set imageItem state to false");
                        }
                        break;
                    // PVR items are all disabled when copying. When deleting, only items still
                    // recording are disabled. In other edit types they stay enabled.
                    case MCCommonDefine.ContentItemType.eItemPvr:

                        if(editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
                        {
                            if(gridListView.GetList() != null)
                            {
                                itemView = gridListView.GetList().GetLoadedItemView(gropIndex, indexInGroup) as ImageTileBottom;
                            }
                            if(itemView != null)
                            {
                                itemView.Disabled = true;
                            }

                        }
                        else if(editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
                        {
                            bool isRecording = item.IsRecording;
                            if(isRecording)
                            {
                                if(gridListView.GetList() != null)
                                {
                                    itemView = gridListView.GetList().GetLoadedItemView(gropIndex, indexInGroup) as ImageTileBottom;
                                }
                                if(itemView != null)
                                {
                                    itemView.Disabled = true;
                                    MCLogger.E("recording index = " + i);
                                }
                            }
                        }
                        break;
                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                        MCLogger.E("editType = " + editType);
                        // Photo support is checked only in copy-to-TV mode, and other edit types
                        // leave photos enabled.
                        if(editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                        {
                            MCContentModel model = item.ItemData;
                            if(model == null)
                            {
                                MCLogger.E("null photo item data, break ");
                                break;
                            }
                            // The item was already found unsupported on an earlier pass, so its
                            // tile is only disabled again.
                            if(!model.PhotoSelectable)
                            {
                                if(gridListView.GetList() != null)
                                {
                                    itemView = gridListView.GetList().GetLoadedItemView(gropIndex, indexInGroup) as ImageTileBottom;
                                }
                                if(itemView != null)
                                {
                                    MCLogger.E(" disable photo item");
                                    itemView.Disabled = true;
                                }
                            }
                            else
                            {
                                // An empty PhotoDisbaleString means the item has not been checked
                                // yet. After a check it holds either a reason or "supported", so
                                // the utility query runs once per model.
                                if(string.IsNullOrEmpty(model.PhotoDisbaleString))
                                {
                                    bool isSupport = true;
                                    var data = MCUtility.GetInstance().GetItemCopyToTVDisabelStr(item);
                                    if(data == null)
                                    {
                                        MCLogger.E("null obj, break ");
                                        break;
                                    }
                                    // Only a JsonData result is read, using its "support",
                                    // "disableType" and "guideInfor" keys. Any other non-null
                                    // object leaves the item unchanged.
                                    JsonData checkInfo = data as JsonData;
                                    if(checkInfo != null)
                                    {
                                        isSupport = (bool)checkInfo["support"];
                                        MCLogger.E("support = " + isSupport);
                                        if(!isSupport)
                                        {
                                            MCLogger.E("checked photo when enter edit");
                                            // The result is stored on the model so later passes
                                            // take the PhotoSelectable branch above.
                                            model.PhotoSelectable = false;

                                            model.PhotoDisbaleType = checkInfo["disableType"].ToString();

                                            // For the resolution case, the localized text gets {0}
                                            // replaced by the width and {1} by the height, for
                                            // example 7680 and 4320. Other disable types use the
                                            // guide text from the check result.
                                            if(!string.IsNullOrEmpty(model.PhotoDisbaleType)
                                                        && model.PhotoDisbaleType.Equals("NOT_SUPPORTED_ART_RESOLUTION"))
                                            {
                                                model.PhotoDisbaleString =
                                                    TextResources.TextResources.Resources.TV_SID_MYCONTENT_MIX_CBSEP_MAX_AVAIL_RESOLUTION_CURRENT?
                                                        .Replace("{0}", model.Width.ToString())?.Replace("{1}",model.Height.ToString());
                                                MCLogger.E("dimUnselectable item.PhotoDisbaleString  = [" +
                                                            model.PhotoDisbaleString +"]");
                                            }
                                            else
                                                model.PhotoDisbaleString = checkInfo["guideInfor"].ToString();

                                            MCLogger.E("make item disable when copy in art app");
                                            if(gridListView.GetList() != null)
                                            {
                                                itemView = gridListView.GetList().GetLoadedItemView(gropIndex, indexInGroup) as ImageTileBottom;
                                            }
                                            if(itemView != null)
                                            {
                                                MCLogger.E(" disable photo item");
                                                itemView.Disabled = true;
                                            }
                                        }
                                        else
                                            model.PhotoDisbaleString = "supported";
                                    }
                                }
                            }
                        }
                        break;
                    default:
                    break;

                }
            }
        }


        /// <summary>
        /// Enters the folder shown by item. It updates the shared path and media-ID stacks and the
        /// flags, notifies listeners, then rebuilds the data source from MCGlobal's CurrentPath.
        /// </summary>
        private void enterFolder(MCContentBaseModel item)
        {
            MCLogger.E("");
            // backFolder subtracts this start time from the exit time to get the dwell time it
            // logs.
            pageStartTime = DateTime.Now.ToLocalTime();
            // The media ID is pushed for every device type, and backFolder pops it into
            // lastFolderId.
            MCGlobal.GetInstance().PushMediaId(item.ItemData.ContentId);
            if(MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                string folder = item.ItemData.DisplayName;
                MCLogger.E("folder: [" + folder + "]");
                devicePath = MCLaunchParamters.GetInstance().MountPath;
                MCLogger.E("devicePath = [" + devicePath + "]");
                device = MCDeviceProvider.GetInstance().GetDeviceModel(devicePath);
                MCLogger.E("AmbientFolderPrefix: [" + MCLaunchParamters.GetInstance().AmbientFolderPrefix + "]");
                // The ambient flag is recomputed on each entry from the folder's display-name
                // prefix. An empty prefix never marks a folder as ambient.
                if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().AmbientFolderPrefix) && folder.StartsWith(MCLaunchParamters.GetInstance().AmbientFolderPrefix))
                {
                    MCLogger.E("It is ambientFolder");
                    MCGlobal.GetInstance().ambientFolder = true;
                }
                else
                {
                    MCGlobal.GetInstance().ambientFolder = false;
                }

                // UHD mode needs the exact name "UHD Content" and a device model that reports Uhd.
                // A missing device model counts as not UHD.
                if(device != null && folder.Equals("UHD Content") && device.Uhd)
                {
                    MCLogger.E("enter UHD Content folder");
                    UHDContentFolder = true;
                    MCGlobal.GetInstance().UHDFlag = true;

                    MCLogger.E("MCGlobal.GetInstance().GetPathStackDepth() = " + MCGlobal.GetInstance().GetPathStackDepth());
                    MCLogger.E("enter UHD Content folder trigger: hide sortBy button");
                    EventMediator.Trigger("EnterUhd", folder);
                }
                else
                {
                    MCLogger.E("UHD Content folder");
                    UHDContentFolder = false;
                    MCGlobal.GetInstance().UHDFlag = false;
                }
                try
                {
                    MCLogger.E("device USB or PVR");
                    // Only USB updates CurrentPath by appending "/" and the name, so "root" plus
                    // "Photos" becomes "root/Photos". The name is also pushed so backFolder can
                    // pop it and RemovePath it.
                    MCGlobal.GetInstance().CurrentPath = MCGlobal.GetInstance().CurrentPath + "/" + folder;
                    MCGlobal.GetInstance().PushPath(folder);


                    // Listeners receive the folder name so they can add it to the displayed path.
                    EventMediator.Trigger("EventTypeAddFolderPath", folder);
                }
                catch(Exception e)
                {
                    MCLogger.E("exception error: " + e.Message);
                }
            }
            else if(MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType)
                || MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                string folder = item.ItemData.DisplayName;
                MCLogger.E("DLNA/PTP  folder = " + folder);
                MCGlobal.GetInstance().PushPath(folder);
                MCLogger.E("DLNA/PTP enterFolder folder: " + folder);
                EventMediator.Trigger("EventTypeAddFolderPath", folder);
            }
            // Pending folder and item thumbnail requests are cancelled before the list they target
            // is removed and its data cleared.
            if(contentViewBaseUtility != null)
            {
                contentViewBaseUtility.CancelAllFolderThumbRequest();
                contentViewBaseUtility.CancelAllThumbnailRequest();
            }

            try
            {
                removeGridlist();
                StreamLineLog.Start(40, Interop.Streamline.AnnotateColor.Red, "MainView.enterFolderRequestData");
                contentViewModel.ClearDataList();
                StreamLineLog.End(40);
                MCLogger.E("enterFolder  clear informatrion");
                // Reloads from the current path. The method here is an empty virtual, so the
                // loading is done by whichever override is in place.
                MakeDataSource(MCGlobal.GetInstance().CurrentPath);
            }
            catch(Exception e)
            {
                MCLogger.E("enterFolder exception error: " + e.Message);
            }
        }

        /// <summary>
        /// Leaves the current folder. It tears the list down first, pops the path, restores the
        /// ambient and UHD state, pops the media ID, then reloads.
        /// </summary>
        private void backFolder()
        {
            MCLogger.E("");
            if(contentViewBaseUtility != null)
            {
                contentViewBaseUtility.CancelAllFolderThumbRequest();
                contentViewBaseUtility.CancelAllThumbnailRequest();
            }
            removeGridlist();
            contentViewModel.ClearDataList();
 
            int pathDepth = MCGlobal.GetInstance().GetPathStackDepth();
            MCLogger.E("pathDepth: " + pathDepth);
            // Dwell time is logged only at depths above 2.
            if (pathDepth > 2)
            {
                DateTime current = DateTime.Now.ToLocalTime();
                double totalSecond = (current - pageStartTime).TotalSeconds;
                int seconds = (int)totalSecond;
                // Any fractional second is rounded up, so 12.3 s gives 13 and exactly 12.0 s stays
                // 12.
                int roundDownTimeInSecond = totalSecond > seconds ? seconds + 1 : seconds;

                MCLogger.I("B_COTNENT seconds = " + totalSecond + ", sec = " + seconds);

                JsonData jsonLog = new JsonData();
                jsonLog["pp"] = MCLaunchParamters.GetInstance().CalledApp;
                jsonLog["depth"] = pathDepth.ToString();
                jsonLog["st"] = pageStartTime.ToString();
                jsonLog["et"] = current.ToString();
                jsonLog["du"] = roundDownTimeInSecond.ToString();

                MCKpiLogger.AddEventLog("B_COTNENT", jsonLog);
            }

            // After the pop, the ambient flag follows the new top of the stack, which is the
            // folder being returned to.
            var folder = MCGlobal.GetInstance().PopPath();
            MCLogger.E("folder: " + folder);
            MCLogger.E("AmbientFolderPrefix: " + MCLaunchParamters.GetInstance().AmbientFolderPrefix);
            if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().AmbientFolderPrefix) &&
            MCGlobal.GetInstance().PeekPath().StartsWith(MCLaunchParamters.GetInstance().AmbientFolderPrefix))
            {
                MCLogger.E("is ambientFolder");
                MCGlobal.GetInstance().ambientFolder = true;
            }
            else
            {
                MCGlobal.GetInstance().ambientFolder = false;
            }

            // An empty pop result stops here. The list has already been cleared, and the media-ID
            // stack and UHD flags are left unchanged.
            if(folder == null || folder == "")
            {
                MCLogger.E("folder is null return");
                return;
            }
            else
            {
                if(MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("RemovePath");
                    // Only USB trims the folder from CurrentPath, matching enterFolder, which
                    // appends to it only for USB.
                    MCGlobal.GetInstance().RemovePath(folder);
                }
                // The popped media ID of the folder just left is kept in lastFolderId.
                lastFolderId = MCGlobal.GetInstance().PopMediaId();
                MCLogger.E("pop media ID lastFolderId： " + lastFolderId);

                devicePath = MCLaunchParamters.GetInstance().MountPath;
                MCLogger.E("devicePath： " + devicePath);
                device = MCDeviceProvider.GetInstance().GetDeviceModel(devicePath);

                if(device != null)
                {
                    MCLogger.E("DeviceType.Uhd is " + device.Uhd);
                    // Leaving "UHD Content" clears both UHD flags and raises ExitUhd, the
                    // counterpart of EnterUhd in enterFolder.
                    if(folder.Equals("UHD Content") && device.Uhd)
                    {
                        MCLogger.E("before Trigger EXIT_UHD");
                        MCGlobal.GetInstance().UHDFlag = false;
                        UHDContentFolder = false;
                        EventMediator.Trigger("ExitUhd", null);
                        MCLogger.E("end Trigger EXIT_UHD");
                    }
                }
                MCLogger.E("end");
                // The event is raised before the reload so listeners can drop the last path
                // segment.
                EventMediator.Trigger("EventTypeDelFolderPath", null);
                MakeDataSource(MCGlobal.GetInstance().CurrentPath);
            }
        }
       /// <summary>
       /// Runs when a thumbnail finishes. o must be a boxed int flat index, which is mapped to a
       /// group and position. The tile found there, possibly null if not loaded, is handed to the
       /// bridge to refresh.
       /// </summary>
       private void onThumbnailDone(object o)
        {
            StreamLineLog.Start(66, Interop.Streamline.AnnotateColor.Red, "onThumbnailDone");
            int indexOfCollection = (int)o;
            int gridIndex =0 , index =0;
            MCLogger.E(string.Format("indexOfCollection: [{0}]", indexOfCollection));
            getGroupAndIndex(out gridIndex, out index, indexOfCollection);
            MCLogger.E(string.Format("index: [{0}]", index));
            if(gridListView != null)
            {
                if(gridListView.GetList() != null)
                {
                    Component itemView = gridListView.GetList().GetLoadedItemView(gridIndex, index);
                    gridListView.GetBridge()?.UpdateThumbnailAfterRequest(itemView, gridIndex, index);
                }
            }

            StreamLineLog.End(66);
        }

        /// <summary>
        /// Requests a thumbnail for the item at flat index o, which must be a boxed int. The item's
        /// ThumbId is combined with the source type to build the save path given to the view model.
        /// </summary>
        private void onRequestThumbnail(object o)
        {
            StreamLineLog.Start(65, Interop.Streamline.AnnotateColor.Red, "onRequestThumbnail");
            int indexOfList = (int)o;
            MCLogger.E("indexOfList:" + indexOfList);

            // The source type derived from the launch device type is used both to choose the save
            // path and in the request itself.
            MCCommonDefine.CSFSourceType deviceType = MCUtility.GetInstance().GetCurrentSourceInt(MCLaunchParamters.GetInstance().DeviceType);
            MCContentBaseModel item = contentViewModel.GetItem(indexOfList);
            if(item != null)
            {
                string itemID = item.ItemData.ThumbId;
                MCLogger.E("mediaId:" + itemID);

                // IDs containing "/", "\" or "." are rejected before they are used to build a file
                // path.
                if(itemID.Contains("/") ||
                    itemID.Contains("\\") ||
                    itemID.Contains("."))
                {
                    MCLogger.E("mediaId has illegal character " + itemID);
                    return;
                }

                string photoThumbnailSavePath = getThumbnailSavePath(deviceType, itemID);
                MCLogger.E("thumbnailPath:" + photoThumbnailSavePath);

                contentViewModel.requestThumbnail(indexOfList, photoThumbnailSavePath, deviceType);
            }
            StreamLineLog.End(65);
        }

        /// <summary>
        /// Forwards the folder thumbnail request with this view's contentType. Nothing happens if
        /// the utility is absent.
        /// </summary>
        protected void OnRequestFolderThumbnail(object o)
        {
            if(contentViewBaseUtility != null)
                contentViewBaseUtility.RequestFolderThumbnail(o,contentType);
        }
        /// <summary>
        /// Empty hook. enterFolder and backFolder call it with CurrentPath, and partialUpdate
        /// defaults to false.
        /// </summary>
        public virtual void MakeDataSource(string scanPath,bool partialUpdate=false){}

    }
}
