/*
 * Builds the list-request options for each content source (USB, DLNA, Smart View, PTP) and hands
 * them to a shared content view model, forwards folder-thumbnail requests and cancellations to
 * that model, and composes the text-to-speech announcements for focus moves in the browse and edit
 * screens. The view model given to the constructor is the one data source: the request methods
 * assign its RequestListOption, and the voice methods read its data list and group list. Three
 * first-time flags make the first announcement after entering a device root, a folder or the edit
 * screen longer, adding device, count or edit-mode context. Each flag is cleared after that first
 * use and is set again within this class only through setFirstEnterFlag or setFirstEnterEdit. The
 * last composed speech string is kept in the voiceText field, which every voice method shares.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using System.Collections.Generic;
using HANDLE = System.IntPtr;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Holds no UI of its own: it turns navigation state, read from the MCGlobal and
    /// MCLaunchParamters singletons, into request options and spoken text for a content view.
    /// </summary>
    internal class MCContentViewBaseUtility
    {
        /// <summary>
        /// Every other method dereferences this model without a null check, so a null model fails
        /// at the first request or voice call rather than here.
        /// </summary>
        public MCContentViewBaseUtility(MCContentViewModel contentViewModel)
        {
            this.contentViewModel = contentViewModel;
        }

        /// <summary>
        /// 根据入参editType设定编辑页面的文字信息
        /// </summary>
        public string getEditType(MCCommonDefine.EditType type)
        {
            // Maps the edit mode to its localized heading. Any type outside the four branches
            // returns the empty string, and playVoiceGuideInEdit then speaks that as an empty
            // leading segment.
            string editTypeStr = "";
            MCLogger.E("ContentViewBaseUtility getEditType type: " + type.ToString());
            if (type == MCCommonDefine.EditType.EDIT_TYPE_PLAYSELECTED)
            {
                editTypeStr = TextResources.TextResources.Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
            }
            else if (type == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
            {
                editTypeStr = TextResources.TextResources.Resources.COM_SID_DELETE;
            }
            else if (type == MCCommonDefine.EditType.EDIT_TYPE_COPY)
            {
                editTypeStr = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
            }
            else if (type == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
            {
                MCLogger.E(" edit type : Send to Art Mode ");
                editTypeStr = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
            }
            return editTypeStr;
        }

        /// <summary>
        /// 文件夹缩略图数据请求
        /// </summary>
        /// <param name="o">文件夹Index</param>
        /// <param name="contentType">文件夹
        /// 下的内容类型</param>
        /// <since_tizen> 3 </since_tizen>
        /// <remarks>
        /// <para> folder current index</para>
        /// </remarks>
        public void RequestFolderThumbnail(Object o, string contentType)
        {
            // The object must be a boxed int. A value of any other type throws
            // InvalidCastException on unboxing, and null throws NullReferenceException.
            int folderIndex = (int)o;
            MCCommonDefine.CSFSourceType CurSourceType = MCUtility.GetInstance().GetCurrentSourceInt(MCLaunchParamters.GetInstance().DeviceType);
            MCLogger.E("OnRequestFolderThumbnail folderIndex = " + folderIndex.ToString());
            // With no loaded data list no folder can be looked up, so no request is made.
            if (contentViewModel.GetDataList() == null)
            {
                MCLogger.E("OnRequestFolderThumbnail Gridlist is null");
                return;
            }
            // Item and ItemData are reached through ?. below, so a missing entry passes a null
            // display name to IsADBFolder instead of throwing here.
            MCContentBaseModel item = contentViewModel.GetItem(folderIndex);

            MCCommonDefine.ADBFolderType resType = MCADBFolderUtility.GetInstance().IsADBFolder(item?.ItemData?.DisplayName, MCLaunchParamters.GetInstance().DeviceType);
            MCLogger.E(String.Format("IsADBFolder value = [{0}]", resType));

            // Each of the three ADB folder kinds is skipped without a thumbnail request; any other
            // result continues.
            if (resType == MCCommonDefine.ADBFolderType.NoPassword || resType == MCCommonDefine.ADBFolderType.Password || resType == MCCommonDefine.ADBFolderType.Default)
            {
                MCLogger.E("OnRequestFolderThumbnail ADB folder " + item?.ItemData?.DisplayName);
                return;
            }

            // DLNA, Smart View and PTP devices never get folder thumbnails from this path.
            if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType) || MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType) ||
                MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("OnRequestFolderThumbnail not support folder thumbnail in CSF, no need to request thumbnail");
                return;
            }

            // Only a folder that is not an ADB folder, on a source other than DLNA, Smart View or
            // PTP, reaches this request, together with the source type computed at the start.
            contentViewModel.requestFolderThumbnail(folderIndex, 109, 79, CurSourceType, contentType);
        }

        /// <summary>
        /// Both cancel methods are plain forwards to the view model, one for folder thumbnails and
        /// one for all thumbnail requests.
        /// </summary>
        public void CancelAllFolderThumbRequest()
        {
            contentViewModel.CancelRequestFolderThumb();
        }

        public void CancelAllThumbnailRequest()
        {
            contentViewModel.CancelAllThumbnailRequest();
        }

        /// <summary>
        /// Assigning RequestListOption is the step that hands the request to the model. GetUSBData
        /// builds the same options but stores nothing.
        /// </summary>
        public void RequestUSBData(string scanPath, string contentType, string thumbnailBase, string sortType, bool partialUpdate = false)
        {
            MCRequestOption requestOption = GetUSBData(scanPath, contentType, thumbnailBase, sortType, partialUpdate);
            contentViewModel.RequestListOption = requestOption;
        }

        public MCRequestOption GetUSBData(string scanPath, string contentType, string thumbnailBase, string sortType, bool partialUpdate = false)
        {
            StreamLineLog.Start(203, Interop.Streamline.AnnotateColor.Red, "ContentViewBase.requestUSBData");
            MCRequestOption requestOption = new MCRequestOption();
            requestOption.param_scan_path = scanPath;
            requestOption.param_content_type = contentType;
            // Defaults to a non-partial request, so a request is partial only when the sort check
            // below matches.
            requestOption.param_is_partial = false;
            requestOption.partialUpdate = partialUpdate;
            MCLogger.E("requestUSBData contentType: [" + contentType + "]");
            requestOption.param_sort_category = sortType;
            // The comparison is exact and case-sensitive, and a null sortType throws here. Only
            // "CATEGORY-FOLDER-TITLE" makes the request partial.
            if (sortType.Equals("CATEGORY-FOLDER-TITLE"))
            {
                requestOption.param_is_partial = true;
            }
            // The UHD flag replaces the caller's sort category after the partial flag has been set
            // from it. For example, sortType "CATEGORY-FOLDER-TITLE" with UHD on gives
            // param_is_partial true but sort category "CATEGORY-UHD-FOLDER-WITHUPFOLDER".
            if (MCGlobal.GetInstance().UHDFlag)
            {
                MCLogger.E("requestUSBData UHDContentFolder = true, set ro.param_is_uhd = true");
                requestOption.param_is_uhd = true;
                requestOption.param_sort_category = "CATEGORY-UHD-FOLDER-WITHUPFOLDER";
                MCLogger.E("requestUSBData set ro.param_is_uhd = true");
            }
            else
            {
                requestOption.param_is_uhd = false;
                MCLogger.E("requestUSBData set ro.param_is_uhd = false");
            }
            requestOption.param_prepare_data = "mycontents";
            requestOption.param_source_name = "SOURCE_MSC";
            requestOption.thumbnailBase = thumbnailBase;
            MCLogger.E("MCGlobal.GetInstance().GetPathStackDepth() = " + MCGlobal.GetInstance().GetPathStackDepth().ToString());
            // USB position comes from the path stack: depth 0 means the device root and any deeper
            // level counts as in a folder. No folder id is set for USB, unlike the DLNA and PTP
            // requests.
            if (MCGlobal.GetInstance().GetPathStackDepth() > 0)
            {
                requestOption.in_folder = true;
            }
            else
            {
                requestOption.in_folder = false;
            }
            requestOption.param_type = "requestDataForBrowser";
            return requestOption;
        }

        /// <summary>
        /// DLNA always sorts by "CATEGORY-FOLDER-TITLE". Unlike USB, its position comes from the
        /// media-id stack rather than the path stack.
        /// </summary>
        public void RequestDLNAData(string scanPath, string contentType, string thumbnailBase)
        {
            MCRequestOption requestOption = new MCRequestOption();
            requestOption.param_scan_path = scanPath;
            requestOption.param_sort_category = "CATEGORY-FOLDER-TITLE";
            requestOption.param_content_type = contentType;
            requestOption.param_prepare_data = "mycontents";
            requestOption.param_source_name = "SOURCE_DLNA";
            requestOption.thumbnailBase = thumbnailBase;
            // Inside a folder the top media id (peeked, not popped) becomes the folder id. At the
            // root the id is "/".
            if (MCGlobal.GetInstance().GetMediaIdStackDepth() > 0)
            {
                requestOption.in_folder = true;
                requestOption.param_folder_id = MCGlobal.GetInstance().PeekMediaIdPath();
            }
            else
            {
                requestOption.in_folder = false;
                requestOption.param_folder_id = "/";
            }
            requestOption.param_type = "requestDataForBrowser";
            contentViewModel.RequestListOption = requestOption;
        }

        /// <summary>
        /// Smart View always requests the root "/", sorts by "CATEGORY-FOLDER" and reuses the DLNA
        /// source name. in_folder is not assigned here.
        /// </summary>
        public void RequestSmartViewData(string scanPath, string contentType, string thumbnailBase)
        {
            MCLogger.E("requestSmartViewData");
            MCRequestOption requestOption = new MCRequestOption();
            requestOption.param_scan_path = scanPath;
            requestOption.param_sort_category = "CATEGORY-FOLDER";
            requestOption.param_content_type = contentType;
            requestOption.param_prepare_data = "mycontents";
            requestOption.param_source_name = "SOURCE_DLNA";
            requestOption.thumbnailBase = thumbnailBase;
            requestOption.param_folder_id = "/";
            requestOption.param_type = "requestDataForBrowser";
            contentViewModel.RequestListOption = requestOption;
        }

        /// <summary>
        /// PTP identifies the camera by the bus and device address from the launch parameters, with
        /// a fixed scan path of "ptp" instead of a caller path.
        /// </summary>
        public void RequestPTPData(string contentType, string thumbnailBase)
        {
            MCLogger.E("requestPTPData");
            int deviceValue = MCLaunchParamters.GetInstance().PtpAddress;
            int busValue = MCLaunchParamters.GetInstance().PtpBus;
            MCLogger.E("RequestPTPData deviceValue = " + deviceValue.ToString() + ", busValue = " + busValue.ToString());
            MCRequestOption requestOption = new MCRequestOption();
            requestOption.param_source_name = "SOURCE_PTP";
            requestOption.param_content_type = contentType;
            requestOption.param_sort_category = "CATEGORY-FOLDER-TITLE";
            requestOption.param_scan_path = "ptp";
            requestOption.param_prepare_data = "test";
            requestOption.param_model_name = "USB PTP Class Camera";
            requestOption.param_bus_value = busValue;
            requestOption.param_device_value = deviceValue;
            requestOption.param_playlist_name = "";
            requestOption.param_is_only_playlist = false;
            // Folder navigation works as in RequestDLNAData: the top media id when the stack is
            // non-empty, otherwise "/".
            if (MCGlobal.GetInstance().GetMediaIdStackDepth() > 0)
            {
                requestOption.in_folder = true;
                requestOption.param_folder_id = MCGlobal.GetInstance().PeekMediaIdPath();
            }
            else
            {
                requestOption.in_folder = false;
                requestOption.param_folder_id = "/";
            }
            requestOption.param_type = "requestDataForBrowser";
            contentViewModel.RequestListOption = requestOption;
        }

        /// <summary>
        /// Sets the root and folder flags together, so both the next root announcement and the next
        /// folder announcement become the long form again.
        /// </summary>
        public void setFirstEnterFlag(bool flag)
        {
            firstEnter = flag;
            firstEnterFolder = flag;
        }

        /// <summary>
        /// Affects only the edit-screen announcement and leaves the browse flags untouched.
        /// </summary>
        public void setFirstEnterEdit(bool flag)
        {
            firstEnterEdit = flag;
        }

        /// <summary>
        ///语音朗读获焦的item
        /// </summary>
        /// <param name="itemBase">item对应的数据</param>
        /// <param name="toGroup">获焦item所在组</param>
        /// <param name="toIndex">获焦item在组中的列</param>
        /// <param name="fromGroup">失焦item所在组</param>
        /// <param name="fromIndex">失焦item在组中的列</param>
        /// <param name="gridListView">视图的GridListView</param>
        /// <since_tizen> 3 </since_tizen>
        /// <remarks>
        /// <para> control voice guide </para>
        /// </remarks>
        public void playVoiceGuide(MCContentBaseModel itemBase, int toGroup, int toIndex, int fromGroup, int fromIndex, MCGridListView gridListView)
        {
            MCLogger.E(String.Format("playVoiceGuide toGroup = [{0}] ,fromGroup = [{1}]", toGroup, fromGroup));
            // A missing item or missing item data ends the call with nothing spoken, and voiceText
            // keeps its previous value.
            if (itemBase == null)
            {
                MCLogger.E("playVoiceGuide itemBase is null");
                return;
            }
            MCContentModel item = itemBase.ItemData;

            if (item == null)
            {
                MCLogger.E("playVoiceGuide item is null, return");
                return;
            }

            string deviceNameStr = "";
            string itemCountStr = "";
            string rootFolderStr = "";
            int groupCount = 0;
            string groupTitle = "";
            string folderName = "";
            string groupTiteText = null;
            // Device type, name and path depth are read before the try block, so failures while
            // reading them are not caught by it.
            MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
            deviceNameStr = MCGlobal.GetInstance().getDeviceTypeString(deviceType);
            string deviceName = MCLaunchParamters.GetInstance().DeviceName;
            int pathDepth = MCGlobal.GetInstance().GetPathStackDepth();
            string contentText = "";

            try
            {
                // A group title is obtained only when the group list exists, toGroup is below its
                // count and the list bridge is available. Otherwise groupTitle ends up empty.
                List<object> groupList = contentViewModel.GetGropList();
                if (groupList == null)
                {
                    groupCount = 0;
                }
                else
                {
                    groupCount = groupList.Count;
                    MCLogger.E(String.Format("playVoiceGuide groupCount: [{0}]", groupCount));

                    // A negative toGroup also passes this test, and the indexing below then
                    // throws. The catch at the end handles that exception.
                    if (toGroup < groupCount)
                    {
                        MCContentGroupModel itemModel = (MCContentGroupModel)groupList[toGroup];

                        if (gridListView.GetList() != null && gridListView.GetList().GetBridge() != null)
                        {
                            groupTiteText = gridListView.GetList().GetBridge().GetTitleText(toGroup);
                        }
                    }
                    else
                    {
                        groupTiteText = null;
                    }
                    MCLogger.E("playVoiceGuide groupTiteText: [" + groupTiteText + "]");
                    if (groupTiteText == null)
                    {
                        groupTitle = "";
                    }
                    else
                    {
                        groupTitle = groupTiteText;
                    }
                }

                MCLogger.E("get group list groupTitle: [" + groupTitle + "]");

                // A null data list returns from inside the try, so the final Play is skipped and
                // nothing is spoken.
                List<object> datalist = contentViewModel.GetDataList();
                if (datalist == null)
                {
                    MCLogger.E("error: datalist is null");
                    return;
                }

                // Only counts above 1 use the plural word. Both 0 and 1 use the singular, for
                // example "0, " followed by the singular item text.
                if (datalist.Count > 1)
                {
                    itemCountStr = datalist.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_TV_SID_ITEMS;
                }
                else
                {
                    itemCountStr = datalist.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_ITEM;
                }

                // The group title is prepended only when focus crosses into another group. Moves
                // within the same group speak just the item name.
                if (groupCount > 0)
                {
                    MCLogger.E(String.Format("playVoiceGuide fromGroup = [{0}], toGroup = [{1}]", fromGroup, toGroup));
                    if (fromGroup != toGroup)
                    {
                        contentText = groupTitle + ", " + item.DisplayName + GetFootContentInformationAreaInfor(itemBase);
                    }
                    else
                    {
                        contentText = item.DisplayName + GetFootContentInformationAreaInfor(itemBase);
                    }
                    MCLogger.E(" groupCount > 0, contentText = [" + contentText + "]");
                }
                else
                {
                    contentText = item.DisplayName + GetFootContentInformationAreaInfor(itemBase);
                    MCLogger.E(" one group, ...... contentText = [" + contentText + "]");
                }

                // A PTP device treats one level below the root (s_PATH_CHILD) like the root, so
                // its first visible level gets the device-level announcement.
                if (pathDepth == MCCommonDefine.s_PATH_ROOT || (pathDepth == MCCommonDefine.s_PATH_CHILD && MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType)))
                {
                    // The first focus at the root speaks device type, device name, memory text,
                    // item count and then the item. It plays with true, unlike the false used at
                    // the end, and returns so the final Play does not run as well.
                    if (firstEnter)
                    {
                        string memoryText = "";
                        BrowserView mainView = MCGlobal.GetInstance().MainViewInstance;
                        if (mainView != null)
                        {
                            // If the head view is missing, memoryText becomes null, and string
                            // concatenation treats it as empty, so the spoken text just has an
                            // empty segment.
                            memoryText = mainView.GetHeadView()?.memVoiceText;
                            MCLogger.E("... current memoryText = [" + memoryText + "]");
                        }
                        rootFolderStr = deviceNameStr + ", " + deviceName + ", " + memoryText;
                        voiceText = rootFolderStr + ", " + itemCountStr + ", " + contentText;
                        firstEnter = false;
                        MCTts.Play(voiceText, true);
                        MCLogger.E("first set focus in root, wait for last playing, then voiceText = [" + voiceText + "]");
                        return;
                    }
                    else
                    {
                        voiceText = contentText;
                        MCLogger.E("playVoiceGuide not in folder voiceText = [" + voiceText + "]");
                    }
                }
                else
                {
                    MCLogger.E(String.Format("firstEnterFolder = [{0}]", firstEnterFolder));
                    MCLogger.E("in folder contentText = [" + contentText + "]");
                    // The first focus inside a folder names the folder from the top of the path
                    // stack before the count and the item.
                    if (firstEnterFolder)
                    {
                        MCLogger.E(String.Format("in folder firstEnter = [{0}]", firstEnterFolder));
                        folderName = MCGlobal.GetInstance().PeekPath();
                        MCLogger.E("folderName = [" + folderName + "]");
                        // A data list holding exactly one entry is announced with the no-content
                        // and press-return hints, followed by the focused item's own text.
                        if (datalist.Count == 1)
                        {
                            string noContext = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
                            voiceText = folderName + ", " + noContext + ", " + TextResources.TextResources.Resources.TV_SID_PRESS_RETURN_PREVIOUS_SCREEN + ", " + contentText;
                        }
                        else
                        {
                            voiceText = folderName + "," + itemCountStr + ", " + contentText;
                        }

                        firstEnterFolder = false;
                        MCTts.Play(voiceText, true);
                        MCLogger.E("first enter folder, wait for last playing, then voiceText = [" + voiceText + "]");
                        return;
                    }
                    else
                    {
                        voiceText = contentText;
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("get group list error: [" + e.Message + "]");
            }
            MCTts.Play(voiceText, false);
            MCLogger.E("move focus on item, voice text: [" + voiceText + "]");
        }

        /// <summary>
        /// Returns an empty string, so appending it in playVoiceGuide leaves the item text
        /// unchanged.
        /// </summary>
        public string GetFootContentInformationAreaInfor(MCContentBaseModel itemBase)
        {
            string str = "";
            return str;
        }

        public void playVoiceGuideInEdit(MCContentBaseModel itemBase, int toGroup, int toIndex, int fromGroup, int fromIndex, MCGridListView gridListView, int groupIndex, int indexInGroup, MCCommonDefine.EditType editType)
        {
            MCLogger.E("playVoiceGuideInEdit toGroup = " + toGroup.ToString() + ",fromGroup =" + fromGroup.ToString());
            // As in playVoiceGuide, a missing item or missing item data ends the call silently.
            if (itemBase == null)
            {
                MCLogger.E("playVoiceGuideInEdit error: null object");
                return;
            }
            MCContentModel item = itemBase.ItemData;

            if (item == null)
            {
                MCLogger.E("playVoiceGuideInEdit item is null, return");
                return;
            }
            string checkStatus = "";
            string playNumber = "";
            string editTypeText = "";
            int groupCount = 0;
            string groupTitle = "";
            string folderOrAlbum = "";
            int itemCount = 0;
            string groupTiteText = null;
            string itemCountText = "";
            List<object> dataList = null;
            string deviceName = "";
            string deviceNameStr = "";
            int pathDepth = MCGlobal.GetInstance().GetPathStackDepth();
            // Device lookups are guarded separately, so a failure there is logged and composing
            // the edit announcement still continues.
            try
            {
                MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
                deviceNameStr = MCGlobal.GetInstance().getDeviceTypeString(deviceType);
                deviceName = MCLaunchParamters.GetInstance().DeviceName;
            }
            catch (Exception e)
            {
                MCLogger.E("playVoiceGuideInEdit error: " + e.Message);
            }
            MCLogger.E("playVoiceGuideInEdit item.DisplayName" + item.DisplayName);
            // Unlike playVoiceGuide, this check is outside any try block. A null list returns
            // before any speech.
            dataList = contentViewModel.GetDataList();
            if (dataList == null)
            {
                MCLogger.E("playVoiceGuideInEdit datalist is null");
                return;
            }
            try
            {
                itemCount = dataList.Count;
                List<object> groupList = contentViewModel.GetGropList();
                MCLogger.E("playVoiceGuideInEdit grouplist: " + (groupList == null ? null : groupList.ToString()));
                if (groupList == null)
                {
                    groupCount = 0;
                }
                else
                {
                    groupCount = groupList.Count;
                    if (toGroup < groupCount)
                    {
                        MCContentGroupModel itemModel = (MCContentGroupModel)groupList[toGroup];
                        MCLogger.E("playVoiceGuideInEdit itemModel: " + (itemModel == null ? null : itemModel.ToString()));
                        if (gridListView.GetList() != null && gridListView.GetList().GetBridge() != null)
                        {
                            groupTiteText = gridListView.GetList().GetBridge().GetTitleText(toGroup);
                        }
                    }
                    else
                    {
                        groupTiteText = null;
                    }
                    if (groupTiteText != null)
                    {
                        groupTitle = groupTiteText;
                    }
                    else
                    {
                        groupTitle = "";
                    }
                    MCLogger.E("get group list groupTitle: " + groupTitle);
                }

            }
            catch (Exception e)
            {
                MCLogger.E("get group list error: " + e.Message);

            }
            MCLogger.E("playVoiceGuideinEdit item.IsSelected = " + itemBase.IsSelected.ToString());
            MCLogger.E("playVoiceGuideinEdit groupCount: " + groupCount.ToString());
            // An empty list leaves itemCountText empty, whereas playVoiceGuide would say "0" with
            // the singular word.
            if (dataList.Count > 1)
            {
                itemCountText = dataList.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_TV_SID_ITEMS;
            }
            else if (dataList.Count == 1)
            {
                itemCountText = dataList.Count.ToString() + ", " + TextResources.TextResources.Resources.COM_ITEM;
            }
            // As in browse mode, the group title is spoken only when focus changes group.
            // Otherwise that segment is empty.
            if (groupCount > 0 && fromGroup != toGroup)
            {
                MCLogger.E("playVoiceGuideInEdit fromGroup = " + fromGroup.ToString() + ", toGroup = " + toGroup.ToString());
                folderOrAlbum = groupTitle;
            }
            else
            {
                folderOrAlbum = "";
                MCLogger.E("playVoiceGuideInEdit contentText = " + folderOrAlbum);
            }
            editTypeText = getEditType(editType);
            ImageTileBottom imageItem = null;
            // The tile is looked up by groupIndex and indexInGroup, which are separate from
            // toGroup and toIndex. If the tile is not loaded or is not an ImageTileBottom, the
            // method returns without speaking.
            if (gridListView != null && gridListView.GetList() != null)
            {
                Component component = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup);
                if (component != null)
                {
                    imageItem = component as ImageTileBottom;
                }
            }

            if (imageItem == null)
            {
                MCLogger.E("playVoiceGuideInEdit imageItem is null");
                return;
            }
            MCLogger.E("imageItem.StateEnabled = " + imageItem.Disabled.ToString());

            // A disabled tile replaces the check state with a reason. A folder in copy-to-TV mode
            // gets the hint about moving another folder, and every other disabled item gets the
            // cannot-be-selected hint.
            if (imageItem.Disabled)
            {
                MCLogger.E("playVoiceGuideInEdit State disabled = " + checkStatus);
                if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV && item.MediaItemType == MCCommonDefine.ContentItemType.eItemFolder)
                {
                    playNumber = item.DisplayName + "," + TextResources.TextResources.Resources.TV_SID_DISABLED + "," +
                            TextResources.TextResources.Resources.TV_SID_CONTENT_CBNOV_MOVE_ANOTHER_FOLDER_CANCEL_FIRST;
                }
                else
                    playNumber = item.DisplayName + "," + TextResources.TextResources.Resources.TV_SID_DISABLED + "," +
                        TextResources.TextResources.Resources.TV_SID_CONTENT_CANNOT_SELECTED;
                MCLogger.E("disableText: " + playNumber);

                // Only the first edit announcement prefixes the edit mode and item count. Later
                // focus moves speak just the group segment and the disabled text.
                if (firstEnterEdit)
                {
                    MCLogger.E("first enter edit editTypeText: " + editTypeText);
                    voiceText = editTypeText + "," + itemCountText + "," +
                    folderOrAlbum + "," + playNumber;
                    firstEnterEdit = false;
                }
                else
                {
                    MCLogger.E("not first enter edit");
                    voiceText = folderOrAlbum + "," + playNumber;
                }
                MCLogger.E("playVoiceGuideInEdit voiceText: " + voiceText);
            }
            else
            {
                // The check state comes from the model's IsSelected, not from the tile.
                if (itemBase.IsSelected)
                {
                    checkStatus = TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC + "," + TextResources.TextResources.Resources.TV_SID_CHECKED;
                }
                else
                {
                    checkStatus = TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC + "," + TextResources.TextResources.Resources.TV_SID_UNCHECKED;
                }

                MCLogger.E("playVoiceGuideInEdit checkStatus= " + checkStatus);

                // The fields are joined with bare commas, so empty parts leave doubled separators.
                // For example, a first focus on an unchecked item in delete mode with 3 items and
                // no group change gives "<delete>,3, <items>,,<checkbox>,<unchecked>,<name>".
                if (firstEnterEdit)
                {
                    voiceText = editTypeText + "," + itemCountText + "," +
                    folderOrAlbum + "," + checkStatus + "," + item.DisplayName;
                    firstEnterEdit = false;
                }
                else
                {
                    voiceText = folderOrAlbum + "," + checkStatus + "," + item.DisplayName;
                }
            }

            MCTts.Play(voiceText, false);
        }

        public void playVoiceNoContentFoundOptionsButton()
        {
            // The short form (no content, options, button) is the default. It is replaced below
            // only on the first call after the flag is set.
            voiceText = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND + "," + TextResources.TextResources.Resources.COM_SID_OPTIONS + "," + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCLogger.E("createNoContent in root voiceText: [" + voiceText + "]");

            MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
            string deviceNameStr = "";
            deviceNameStr = MCGlobal.GetInstance().getDeviceTypeString(deviceType);
            MCLogger.E("createNoContent deviceType: [" + deviceNameStr + "]");

            string deviceName = MCLaunchParamters.GetInstance().DeviceName;
            // Shares firstEnter with playVoiceGuide, so whichever of the two speaks first after
            // setFirstEnterFlag uses the long form and clears the flag for the other.
            if (firstEnter)
            {
                string deviceInfo = deviceNameStr + ", " + deviceName;
                MCLogger.E("in root deviceInfo: [" + deviceInfo + "]");
                voiceText = deviceInfo + ", " + TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND + ", " + TextResources.TextResources.Resources.TV_SID_PRESS_RETURN_PREVIOUS_SCREEN + ", " + TextResources.TextResources.Resources.COM_SID_OPTIONS + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.E("in root voiceText: [" + voiceText + "]");
                MCLogger.I("createNoContent set KPILogger event infor for first selected item");
                // The first-time branch also initializes the KPI logger and records a
                // FIRST_SELECT_ITEM event naming the options button. That happens once per time
                // the flag is set.
                MCKpiLogger.Init();

                LitJson.JsonData data0 = new LitJson.JsonData();
                data0["item"] = TextResources.TextResources.Resources.COM_SID_OPTIONS;
                MCKpiLogger.AddEventLog("FIRST_SELECT_ITEM", data0);
                firstEnter = false;
            }
            MCTts.Play(voiceText, false);
        }

        /// <summary>
        /// This method and the two check-state methods below overwrite voiceText with a single
        /// phrase and play it in the ordinary (false) mode, regardless of the first-time flags.
        /// </summary>
        public void playVoiceNoContentFound()
        {
            voiceText = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
            MCLogger.I(" in root, not filter by all, voiceText: [" + voiceText + "]");
            MCTts.Play(voiceText, false);
        }

        public void playVoiceUnChecked()
        {
            voiceText = TextResources.TextResources.Resources.TV_SID_UNCHECKED;
            MCTts.Play(voiceText, false);
        }

        public void playVoiceChecked()
        {
            voiceText = TextResources.TextResources.Resources.TV_SID_CHECKED;
            MCTts.Play(voiceText, false);
        }


        /// <summary>
        /// Set once in the constructor and read or written by every request, thumbnail and voice
        /// method.
        /// </summary>
        private MCContentViewModel contentViewModel;

        /// <summary>
        /// Holds the last composed announcement. Every voice method writes it, so an early exit or
        /// a caught failure leaves the previous text in place.
        /// </summary>
        private string voiceText = "";  //语音朗读的字符串
        /// <summary>
        /// Cleared after the first folder-level announcement in playVoiceGuide.
        /// </summary>
        private bool firstEnterFolder = true;   //进入文件夹后第一次移动焦点
        /// <summary>
        /// Cleared by the first root announcement, whether it comes from playVoiceGuide or from
        /// playVoiceNoContentFoundOptionsButton.
        /// </summary>
        private bool firstEnter = true;  //进入盘符后第一次
        /// <summary>
        /// Cleared by the first playVoiceGuideInEdit call that reaches a loaded tile, disabled or
        /// not.
        /// </summary>
        private bool firstEnterEdit = true;  //进入edit页面后第一次
    }
}
