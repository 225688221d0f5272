/*
 * Drives a content browser view: the constructor takes the current path from global state, looks
 * up a storage id for USB launches, creates the view model and its helper, and subscribes handlers
 * to named EventMediator events. Folder and item indices reported through
 * "SaveIndexForRequestThumbnail" are buffered in two fixed-size arrays. They are flushed as
 * thumbnail requests by a one-shot 200 ms timer, and only on the first launch. That same
 * first-launch pass also sets up the foot view, memory info and the idle callback. RenderView
 * binds the view to the global main view and loads data for the path. Focus and long-press
 * handlers turn a grid (group, index) pair into a collection index to fetch the item for
 * preloading or voice guidance.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// Null until RenderView assigns it from the global main view instance; delayEvent reads
        /// its head view, so it relies on RenderView having run.
        /// </summary>
        protected BrowserView mainView;
        public MCContentViewModel contentViewModel;
        protected MCSmartView SmartView;

        /// <summary>
        /// Never assigned in the code shown here; playVoiceAfterLongPress checks it and its grid
        /// for null before use.
        /// </summary>
        protected MCGridListView gridListView = null;

        /// <summary>
        /// Stays empty unless the launch device is USB and the lookup in the constructor succeeds;
        /// it is passed to the preload player on every focus change.
        /// </summary>
        protected string storageId = "";
        /// <summary>
        /// This default is replaced in the constructor by the global CurrentPath, which can be null
        /// or empty; RenderView only logs that case.
        /// </summary>
        protected string path = "/opt/media/USBDriveA";
        /// <summary>
        /// When true, music focus skips the predecode state change, and long-press voice guidance
        /// takes the edit-mode branch.
        /// </summary>
        protected bool isInEdit = false;
        protected string contentType;
        protected string lastFolderId = "";

        protected bool UHDContentFolder = false;

        protected string currentFolderName = "";

        private MCEditModeView editModeView;

        //for playvoice
        private MCContentBaseModel focusedItem;
        /// <summary>
        /// Passed through to edit-mode voice guidance so the spoken text can depend on the kind of
        /// edit in progress.
        /// </summary>
        public MCCommonDefine.EditType editType = MCCommonDefine.EditType.EDIT_TYPE_NONE;
        private int[] groupBorder = null;

        private long selTotalSize = 0;
        /// <summary>
        /// A value of -1 means no position has been recorded yet. Only playVoiceAfterLongPress
        /// updates these fields, and isFocusItem and voice guidance read them as the previous
        /// focus.
        /// </summary>
        private int lastGroup = -1;
        private int lastIndex = -1;

        private string devicePath;

        private MCContentViewBaseUtility contentViewBaseUtility = null;

        private int recordingCount;
        private int disableImageCount;

        private MCDeviceModel device;

        /// <summary>
        /// Buffers of MAXCOUNT indices each, with folderNum and itemNum as their fill counts.
        /// onUpdateIndex fills them, and delayEvent drains them and resets the counts to 0.
        /// </summary>
        public int[] folderDataList = null;
        public int[] itemDataList = null;
        public int folderNum = 0;
        public int itemNum = 0;

        private static DateTime pageStartTime;
        private const long KB = 1024L;
        private Tizen.NUI.Timer delayForAwait;
        private bool artBreakFlag = false;
        /// <summary>
        /// Field initializers run before the constructor body, so the buffers get 100 slots and
        /// onUpdateIndex accepts indices 0 to 99.
        /// </summary>
        private int MAXCOUNT = 100;
        private string appInfor = "";

        public MCContentViewBase()
        {
            StreamLineLog.Start(24, Interop.Streamline.AnnotateColor.Red, "ContentViewBase.construct");
            MCLogger.E("constructor content type: [" + contentType + "]");
            this.contentViewModel = new MCContentViewModel();
            this.path = MCGlobal.GetInstance().CurrentPath;
            MCLogger.E("...... CurrentPath = " + this.path);
            // A failed storage lookup is only logged, so storageId keeps its empty default.
            try
            {
                if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    storageId = MCDeviceProvider.GetInstance().GetStorageId(this.path);
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("new  error: " + ex.Message);
            }
            // The helper is built on the same view model instance, so items fetched here and in
            // voice guidance come from one collection.
            contentViewBaseUtility = new MCContentViewBaseUtility(this.contentViewModel);

            folderDataList = new int[MAXCOUNT];
            itemDataList = new int[MAXCOUNT];

            // Handlers are reached by event name through EventMediator, so the strings must match
            // the triggering side exactly, spelling included. delayEvent itself triggers
            // "RequstFolderThumbnail" and "RequstThumbnail", which land in the handlers registered
            // here.
            EventMediator.On("ContentDataReady", onContentDataReady);
            EventMediator.On("EnterPtpFolder", onEnterPtPFolder);
            EventMediator.On("RequstThumbnail", onRequestThumbnail);
            EventMediator.On("RequstFolderThumbnail", OnRequestFolderThumbnail);
            EventMediator.On("ThumbnailDone", onThumbnailDone);
            EventMediator.On("SortChange", onSortIndex);
            EventMediator.On("GridListViewItemPress", onItemPress);
            EventMediator.On("LongPressDelete", onLongViewDeletePress);
            EventMediator.On("GridListViewReturnKey", onReturn);
            EventMediator.On("GridListViewPlaykey", onPlayKey);
            EventMediator.On("EnterMultiSelection", enterEdit);
            EventMediator.On("ExitMultiSelection", exitEdit);
            EventMediator.On("FootviewReturn", onReturn);
            EventMediator.On("PlaySelected", onPlaySelected);
            EventMediator.On("SelectAll", onSelectAll);
            EventMediator.On("DeleteSelected", onDeleteSelected);
            EventMediator.On("DeleteUpdate", onDeleteUpdate);
            EventMediator.On("SendToUSB", onSend);
            EventMediator.On("Refresh", onRefresh);
            EventMediator.On("GetItem", onGetItem);
            EventMediator.On("ResumeFromPlayer", onResumeFromPlayer);

            EventMediator.On("AddNewRecording", onAddNewRecording);
            EventMediator.On("SaveIndexForRequestThumbnail", onUpdateIndex);
            EventMediator.On("UpdateEachThumbnailInFirstLaunch", onUpdateEachFolder);

            EventMediator.On("PlayViceAfterSomeTime", playVoiceAfterLongPress);
            MCLogger.E("new end ");
        }

        /// <summary>
        /// Expects a JsonData holding itemType (0 for folder, 1 for item) and itemIndex. A null
        /// argument, or one that is not JsonData, is logged and ignored.
        /// </summary>
        private void onUpdateIndex(object o)
        {
            if (null == o)
            {
                MCLogger.E("null parms, return ");
                return;
            }
            LitJson.JsonData parmArray = new LitJson.JsonData();
            parmArray = (o as LitJson.JsonData);
            if (null == parmArray)
            {
                MCLogger.E("null object, return ");
                return;
            }
            int itemType = (int)parmArray["itemType"];
            int itemIndex = (int)parmArray["itemIndex"];
            MCLogger.E(string.Format(" type : [{0}], itemIndex : [{1}]", itemType, itemIndex));
            // Example: itemType 1 with itemIndex 42 passes and is appended to itemDataList.
            // itemIndex 100 or itemType 2 fails this check and nothing is stored.
            if (!(itemType >= 0 && itemType <= 1 && itemIndex >= 0 && itemIndex <= MAXCOUNT - 1))
            {
                MCLogger.E("invalid type and invalid index");
                return;
            }
            if (itemType == 0)
            {
                // The post-increment writes at the current count and then advances it. Once
                // folderNum reaches MAXCOUNT, further indices are not stored.
                if (folderNum < folderDataList.Length)
                {
                    folderDataList[folderNum++] = itemIndex;
                }
            }
            else
            {
                if (itemNum < itemDataList.Length)
                {
                    itemDataList[itemNum++] = itemIndex;
                }
            }
        }

        private Tizen.NUI.Timer timerDealy;
        /// <summary>
        /// Each call creates a fresh 200 ms timer and stores it in timerDealy, so the thumbnail
        /// flush happens after a short delay rather than inside the event.
        /// </summary>
        private void onUpdateEachFolder(object o)
        {
            MCLogger.E(string.Format("index = [{0}]", o));
            timerDealy = new Tizen.NUI.Timer(200);
            timerDealy.Tick += delayEvent;
            timerDealy.Start();
        }

        /// <summary>
        /// On its first tick the handler stops, unhooks and disposes the timer, so the body runs
        /// once per timer. Returning true has no further effect because the timer is already
        /// stopped.
        /// </summary>
        private bool delayEvent(object source, EventArgs e)
        {
            MCLogger.E("");

            if (null != timerDealy)
            {
                timerDealy.Stop();
                timerDealy.Tick -= delayEvent;
                timerDealy.Dispose();
                timerDealy = null;
            }

            if (true == MCGlobal.GetInstance().IsFirstLaunch)
            {
                // The flag is cleared before any work is done, so later timer ticks skip this
                // whole block and the buffers are drained only on the first launch.
                MCGlobal.GetInstance().IsFirstLaunch = false;
                if (null != contentViewModel)
                {
                    MCLogger.E("write for first time");
                    MCPhotoController.writeVconfForPhotoPlayer(contentViewModel.requestOption);
                }

                MCLogger.E("init CSF");
                MCAppControl.InitCSF();

                MCKpiLogger.Init();
                LitJson.JsonData labels = new LitJson.JsonData();
                labels["item"] = "Content";
                MCKpiLogger.AddEventLog("FIRST_SELECT_ITEM", labels);

                MCAppControl.SetDimNotApplied();

                // The USB branch removes the folder thumbnail directory, then turns the buffered
                // indices into folder and item thumbnail requests.
                if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType) == true)
                {
                    MCLogger.E("first launch USB case");
                    MCThumbStorageUtil.RemoveFolderThumbnailDir();
                    int folderCount = 0;
                    int itemCount = 0;
                    if (null != folderDataList)
                    {
                        folderCount = folderDataList.Length;
                        MCLogger.E(string.Format("[{0}] folder need to request folder thumbnail, folderCount = [{1}]", folderNum, folderCount));
                        // Both the loop index and the fill count are checked: requests go out only
                        // while the count does not exceed the array length.
                        for (int i = 0; i < folderNum && folderNum <= folderCount; i++)
                        {
                            MCLogger.E(string.Format("to request folder id = [{0}]", folderDataList[i]));
                            EventMediator.Trigger("RequstFolderThumbnail", folderDataList[i]);
                        }
                        // Resetting the count lets the next onUpdateIndex calls fill the buffer
                        // from slot 0 again.
                        folderNum = 0;
                    }

                    if (null != itemDataList)
                    {
                        itemCount = itemDataList.Length;
                        MCLogger.E(string.Format("[{0}] items need to request thumbnail, itemCount = [{1}]", itemNum, itemCount));
                        // Same rule as the folder loop: requests go out only while itemNum does
                        // not exceed the array length.
                        for (int i = 0; i < itemNum && itemNum <= itemCount; i++)
                        {
                            MCLogger.E(string.Format("to request item = [{0}]", itemDataList[i]));
                            EventMediator.Trigger("RequstThumbnail", itemDataList[i]);
                        }
                        itemNum = 0;
                    }

                    if (MCAppControl.mainView.GetFootView() == null)
                    {
                        MCLogger.Log("create footview!");
                        // An ART launch opens in edit mode, so no foot view is created. An
                        // existing foot view is instead refreshed for the current device type.
                        if(MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                        {
                            MCLogger.Log("...... edit mode when launch from art, no need to create footbutton");
                        }
                        else
                        {
                            MCAppControl.mainView.createFootView();
                        }
                    }
                    else
                    {
                        MCLogger.Log("update footview!");
                        MCAppControl.mainView.GetFootView()?.UpdateButton(MCLaunchParamters.GetInstance().DeviceType, true);
                    }

                    // IsFirstShowMemory is cleared here, so the memory info is shown only once.
                    if (true == MCGlobal.GetInstance().IsFirstShowMemory)
                    {
                        MCLogger.Log("show memory info");
                        mainView.GetHeadView()?.UpdateDeviceMemoryInfor();
                        MCGlobal.GetInstance().IsFirstShowMemory = false;
                    }

                    MCLogger.Log("new delegate idle");
                    MCAppControl.idleEventDelegate = new MCAppControl.idleCallbackFunctionDelegate(MCAppControl.IdleCallbackFunction);
                    MCLogger.Log("new delegate idle end");
                    // If AddIdle returns false, the callback is run directly, so it still runs
                    // once in that case.
                    if (false == MCAppControl.AppInstant.AddIdle(MCAppControl.idleEventDelegate))
                    {
                        MCLogger.Log("add idle false");
                        MCAppControl.IdleCallbackFunction();
                    }
                }
                else
                {
                    if (MCAppControl.mainView.GetFootView() == null)
                    {
                        MCLogger.Log("create footview!");
                        MCAppControl.mainView.createFootView();
                    }
                    else
                    {
                        MCLogger.Log("update footview!");
                        MCAppControl.mainView.GetFootView()?.UpdateButton(MCLaunchParamters.GetInstance().DeviceType, true);
                    }
                    MCLogger.Log(" DeviceType = [" + MCLaunchParamters.GetInstance().DeviceType + "]");

                    // On this path the idle callback runs synchronously rather than being queued
                    // with AddIdle.
                    if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType) == false)
                    {
                        MCAppControl.IdleCallbackFunction();
                    }
                }

                // A failure of the tracking call is logged and does not stop the first-launch
                // setup.
                try
                {
                    MCLogger.E("st api: ENTER_MYCONTENT_PAEG");
                    Tizen.TV.System.DeviceTracker.STApi.StartCall("ENTER_MYCONTENT_PAEG");
                }
                catch (Exception ex)
                {
                    MCLogger.E("st api error : [" + ex.ToString() + "]");
                }
            }

            return true;
        }

        /// <summary>
        /// Expects a boxed int. Unboxing any other type throws InvalidCastException, which is not
        /// caught here.
        /// </summary>
        private void onGetItem(object o)
        {
            MCLogger.E("ContentviewBase onGetItem");
            if (null == o)
            {
                MCLogger.E("onGetItem o is null ");
                return;
            }
            int index = (int)o;
            MCLogger.E("onGetItem index : " + index);
            contentViewModel.GetItem(index);
            MCLogger.E("onGetItem index End: " + index);

            return;
        }

        /// <summary>
        /// Must run after the global main view instance exists, because it reads the smart view and
        /// edit mode view from it. It registers itself as the content view and then loads data for
        /// the path, even when the path is empty.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RenderView viewInfo:" + viewInfo);
            this.mainView = MCGlobal.GetInstance().MainViewInstance;
            this.SmartView = mainView.GetSmartView();
            mainView.SetContentView(this);
            this.editModeView = mainView.EditModeView;

            MCLogger.E("...path = " + this.path);
            if (string.IsNullOrEmpty(this.path))
            {
                MCLogger.E(" error, null path: [" + this.path + "], can not get data ");
            }

            MakeDataSource(this.path, false);
        }

        public MCGridListView GetGridList()
        {
            return gridListView;
        }

        /// <summary>
        /// Compares against the position last recorded by playVoiceAfterLongPress, not the one seen
        /// by gridViewFocusChange.
        /// </summary>
        public bool isFocusItem(int groupIndex, int itemIndex)
        {
            if (groupIndex == lastGroup && itemIndex == lastIndex)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Negative indices mean no focus and are ignored. Otherwise the grid position is mapped to
        /// a collection index, and the item is fetched and handed to the preload player with the
        /// current sort type and storage id.
        /// </summary>
        protected void gridViewFocusChange(int toGroup, int toIndex)
        {
            MCLogger.E(string.Format(" toGroup: [{0}] toIndex:[{1}]", toGroup, toIndex));
            if (toIndex < 0 || toGroup < 0)
            {
                return;
            }
            int indexInColli = getIndexInCollection(toGroup, toIndex);
            focusedItem = contentViewModel.GetItem(indexInColli);
            if (null == focusedItem)
            {
                MCLogger.E("focusedItem is null");
                return;
            }

            MCContentModel model = focusedItem.ItemData;
            // Focusing the upper-folder entry clears the info display, because there is no content
            // to describe.
            if (model.DisplayName.Equals(TextResources.TextResources.Resources.SID_UPPER_FOLDER))
            {
                EventMediator.Trigger("ClearInfor", null);
            }
            if (model.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic && !isInEdit)
            {
                MCLogger.E(" music change to predecode state");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Predecode_focus_change);
            }

            MCPreloadPlayer.GetInstance().Preload(focusedItem, isInEdit, contentType, contentViewModel.GetSortType(), storageId);
            MCLogger.E(string.Format("gridViewFocusChange isInEdit: [{0}]", isInEdit));
        }

        /// <summary>
        /// Reads the current focus from the grid, not from an argument. In edit mode it also maps
        /// the model's own Index back to a group and index for the voice text. After speaking, it
        /// records the position as lastGroup/lastIndex, and later guidance and isFocusItem compare
        /// against it.
        /// </summary>
        private void playVoiceAfterLongPress(object o)
        {
            MCLogger.E("");
            int toGroup = 0;
            int toIndex = 0;

            if (null != gridListView && null != gridListView.mutiGroupGridH)
            {
                gridListView.mutiGroupGridH.GetFocusedItemIndex(out toGroup, out toIndex);
                MCLogger.E(string.Format("long press end toGroup= [{0}], toIndex = [{1}]", toGroup, toIndex));
                if (toGroup < 0 || toIndex < 0)
                {
                    return;
                }
                int indexInColli = getIndexInCollection(toGroup, toIndex);
                focusedItem = contentViewModel.GetItem(indexInColli);
                if (null == focusedItem)
                {
                    MCLogger.E("focusedItem is null");
                    return;
                }

                MCContentModel model = focusedItem.ItemData;
                MCLogger.E(string.Format("gridViewFocusChange isInEdit: [{0}]", isInEdit));

                MCLogger.E("tts is on, check voice");
                if (isInEdit)
                {
                    MCLogger.E("gridViewFocusChange In Edit ");
                    int tmpToGroup = 0;
                    int tmpToIndex = 0;
                    getGroupAndIndex(out tmpToGroup, out tmpToIndex, model.Index);
                    contentViewBaseUtility.playVoiceGuideInEdit(focusedItem, toGroup, toIndex, lastGroup, lastIndex, gridListView, tmpToGroup, tmpToIndex, editType);
                }
                else
                {
                    MCLogger.E(" not edit status, play voice text");
                    contentViewBaseUtility.playVoiceGuide(focusedItem, toGroup, toIndex, lastGroup, lastIndex, gridListView);
                }
                lastGroup = toGroup;
                lastIndex = toIndex;
            }
        }

        /// <summary>
        /// Returns true only for the six listed music-player statuses, whether or not a browser is
        /// present or active, and false for every other status.
        /// </summary>
        protected bool isMusicPlayerUI()
        {
            StatusMachine_Status curStatus = MCStatusMachine.GetCurrentStatus();
            MCLogger.E(string.Format("currentStatus: [{0}]", curStatus));
            if (StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE == curStatus ||
                StatusMachine_Status.DMR_MUSIC_ACTIVE_WITHOUT_BROWSER == curStatus ||
                StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER == curStatus ||
                StatusMachine_Status.MUSICPLAYER_WITHOUT_BROWSER_ACTIVE == curStatus ||
                StatusMachine_Status.MUSICPLAYER_WITH_ACTIVE_BROWSER_ACTIVE == curStatus ||
                StatusMachine_Status.MUSICPLAYER_WITH_DEACTIVE_BROWSER_ACTIVE == curStatus
                )
            {
                return true;
            }

            return false;
        }

    }
}
