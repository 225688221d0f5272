/*
 * Acts as the view model over a content collection. It forwards list, selection, thumbnail, send
 * and delete calls to that collection and republishes the results through EventMediator. A change
 * notification on the request option runs ChangeContent. ChangeContent picks one of three fetches:
 * a first-step fetch for the PTP root, smart-view data, or a plain list request. When the
 * collection reports data ready, dataReady routes the payload by its RequestType to either
 * music-player or content listeners. Send and delete progress from the native share library comes
 * in through two callbacks, which read the status struct on the UI task scheduler and publish it
 * as JSON events.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using lib = Tizen.TV.Multimedia.ContentService;
using Tizen.TV.System;

using System.Collections.Generic;
using System.Threading.Tasks;
namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewModel : ModelBase
    {
        /// <summary>
        /// Owns the content data and runs every request. It is created once in the constructor and
        /// is not replaced anywhere in this class.
        /// </summary>
        MCContentViewCollection contentViewCollection;
        /// <summary>
        /// Parameters for the current request. ChangeContent reads them and passes them to the
        /// collection on each fetch.
        /// </summary>
        public MCRequestOption requestOption;
        /// <summary>
        /// True until a ChangeContent call takes either the PTP branch or the plain list branch.
        /// The smart-view branch leaves it unchanged, so a later PTP-root request can still take
        /// the first-step path.
        /// </summary>
        private bool firstEnterPtp = true;

        /// <summary>
        /// The share callbacks are held in fields so the same delegate objects stay reachable for
        /// the life of this view model. They are not created anew for each send or delete call.
        /// </summary>
        private lib.ShareNetCompleteCB sendCB;
        private lib.ShareNetCompleteCB delCB;


        public MCContentViewModel()
        {
            MCLogger.E("Constuct MCContentViewModel");

            // Initialize contentViewCollection and bind callback event
            contentViewCollection = new MCContentViewCollection();
            // The collection calls dataReady when results arrive, and that starts the event
            // routing below.
            contentViewCollection.BindDataReadyCommand(new DataReadyDelegate(dataReady));

            requestOption = new MCRequestOption();
            MCLogger.E("Binding update command");

            // Register ChangeContent to PropertyChanged event
            base.PropertyChanged += new PropertyChangedEventHandler(ChangeContent);

            // Send progress goes to onSendEvent and delete progress goes to onDeleteEvent. They
            // share one payload shape but publish under different event names.
            sendCB = new lib.ShareNetCompleteCB(onSendEvent);
            delCB = new lib.ShareNetCompleteCB(onDeleteEvent);
        }

        private void dataReady(object o)
        {
            MCLogger.E("dataReady");
            // A null payload is dropped without raising any event.
            if (o == null)
            {
                MCLogger.E("null parameter, return");
                return;
            }
            else
            {
                // The payload is dropped silently if it is not JsonData, lacks a RequestType key,
                // has a null RequestType, or has an empty RequestType.
                JsonData param = o as JsonData;
                String requestType = "";

                if (param != null && (param.ContainsKey("RequestType") && param["RequestType"] != null) && param["RequestType"].ToString() != "")
                {
                    requestType = param["RequestType"].ToString();
                    MCLogger.E(" dataReady requestType = ["+requestType+"]");
                    // For example, a RequestType of "requestDataForMusicplayer" fires
                    // MusicPlayerDataReady. Any other non-empty value, such as a list request,
                    // fires ContentDataReady with the same object.
                    if (requestType.Equals("requestDataForMusicplayer"))
                    {
                        // for preload send data to musuc player. 20170823
                        EventMediator.Trigger("MusicPlayerDataReady",o);
                    }else
                    {
                        EventMediator.Trigger("ContentDataReady",o);
                    }
                }
            }
        }

        public MCRequestOption RequestListOption
        {
            get
            {
                return requestOption;
            }
            set
            {
                requestOption = value;

                MCLogger.E("will set content to ContentModel, and to trigger propertychanged event");
                // ChangeContent is subscribed to PropertyChanged in the constructor, so any
                // notification raised here starts a new request with the new option.
                SetProperty(ref requestOption, value, "RequestListOption");
            }
        }

        public MCContentBaseModel GetItem(int indexOfList)
        {
            MCLogger.I("GetItem");
            return contentViewCollection.GetItem(indexOfList);
        }


        public int GetPageIndex(String contentid)
        {
            return contentViewCollection.GetPageIndex(contentid);
        }

        public void ClearDataList()
        {
            contentViewCollection.Clear();
        }

        public void clearSmartViewData()
        {
            contentViewCollection.clearSmartViewData();
        }

        public List<string> getSmartView2ndFolderId()
        {
            return contentViewCollection.getSmartView2ndFolderId();
        }

        public List<object> GetDataList()
        {
            return contentViewCollection.GetContentDataList();
        }

        public int GetRecordingCount()
        {
            return contentViewCollection.GetRecordingCount();
        }

        public List<object> GetGropList()
        {
            return contentViewCollection.GetGroupList();
        }

        /// <summary>
        /// The branches are checked in order, and only the first match runs. For example, a first
        /// call with scan path "ptp" and folder "/" takes the first-step path and clears the flag.
        /// A second call with the same values skips that branch. It then goes to smart view if the
        /// device type qualifies and the type is not the music-player request, and otherwise to
        /// requestList.
        /// </summary>
        public void ChangeContent(object sender, PropertyChangedEventArgs arg)
        {
            MCLogger.E("... ChangeContent ScanPath: [" + requestOption.param_scan_path + "]");
            MCLogger.E("... request type : [" + requestOption.param_type + "]");
            // The first-step PTP fetch can happen only once per view model, because the flag is
            // cleared right after it.
            if (firstEnterPtp && requestOption.param_scan_path == "ptp" && requestOption.param_folder_id == "/")
            {
                requestFirstStepthDataOfPtp();
                firstEnterPtp = false;

            }else if(requestOption.param_type != "requestDataForMusicplayer" && MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("request smart view data");
                requestSmartViewData();

            }else
            {
                // The plain list path also clears the flag, so if the PTP root is opened after any
                // list request, it uses the normal list request.
                firstEnterPtp = false;
                MCLogger.E("ChangeContent to requestList");
                requestList();
            }
        }

        /// <summary>
        /// Returns false if the collection is null or the call throws. The exception is logged and
        /// not rethrown, and ChangeContent ignores the result.
        /// </summary>
        private bool requestFirstStepthDataOfPtp()
        {
            MCLogger.E("requestFirstStepthDataOfPtp thread id:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
            bool result = false;
            try
            {
                if (contentViewCollection != null)
                {
                    result = contentViewCollection.requestFirstData(requestOption);
                }else
                {
                    MCLogger.E("requestFirstStepthDataOfPtp contentViewCollection == null");
                }

            }
            catch (Exception e)
            {
                MCLogger.E("ChangeContent error: " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Passes the content type from the request option as a separate argument, next to the
        /// option itself. Failures give false in the same way as the PTP helper.
        /// </summary>
        private bool requestSmartViewData()
        {
            MCLogger.E("requestSmartViewData thread id:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
            bool result = false;
            try
            {
                if (contentViewCollection != null)
                {
                    result = contentViewCollection.requestSmartViewData(requestOption, requestOption.param_content_type);
                }else
                {
                    MCLogger.E("requestSmartViewData contentViewCollection == null");
                }

            }
            catch (Exception e)
            {
                MCLogger.E("requestSmartViewData error: " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns false early when there is no collection. Otherwise it returns the collection's
        /// result, or false if an exception is caught and logged.
        /// </summary>
        private bool requestList()
        {
            MCLogger.E("requestList");
            bool result = false;
            try
            {
                if (contentViewCollection == null)
                {
                    MCLogger.E(" requestList contentViewCollection == null, return");
                    return false;
                }

                result = contentViewCollection.requestList(requestOption);

            }
            catch (Exception e)
            {
                MCLogger.E("requestList error: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// The collection's own result is not passed on, so this method returns false on every
        /// path.
        /// </summary>
        public bool requestThumbnail(int index, string savePath, MCCommonDefine.CSFSourceType source)
        {
            contentViewCollection.requestThumbnail(index, savePath, source);
            return false;
        }
        public void requestFolderThumbnail(int index, int width, int height, MCCommonDefine.CSFSourceType source, string contentType)
        {
            MCLogger.E("requestFolderThumbnail");
            contentViewCollection.requestFolderThumbnail(index, width, height, source, contentType);
        }

        public void CancelRequestFolderThumb()
        {
            MCLogger.E("cancelRequestFolderThumb");

            contentViewCollection.cancelRequestFolderThumb();
        }

        public void CancelAllThumbnailRequest()
        {
            contentViewCollection.CancelAllThumbnailRequest();
        }

        public string GetPrepareData()
        {
            return contentViewCollection.GetPrepareData();
        }

        public string GetSortType()
        {
            return contentViewCollection.GetSortType();
        }

        public void GetEachCount(EditCountParam editCountParam)
        {
            contentViewCollection.GetEachCount(editCountParam);
        }

        public bool GetSelectStatus(int index)
        {
            return contentViewCollection.GetSelectStatus(index);
        }

        public int GetSelectCount()
        {
            return contentViewCollection.GetSelectCount();
        }

        // edit
        public void SetItemSelectStatus(int pageindex)
        {
            contentViewCollection.SetItemSelectStatus(pageindex);
        }

        /// <summary>
        /// The long from the collection is logged and returned to the caller unchanged.
        /// </summary>
        public long SetSelectAllItems(int[] typeList)
        {
            long size = contentViewCollection.SetSelectAllItems(typeList);
            MCLogger.E(string.Format("SetSelectAllItems size = [{0}]", size));
            return size;
        }

        public void DeSelectAllItems()
        {
            contentViewCollection.DeSelectAllItems();
        }

        /// <summary>
        /// Passes delCB, so delete progress comes back through onDeleteEvent and is published as
        /// UpdateProgressBarInfo.
        /// </summary>
        public void DeleteItem()
        {
            contentViewCollection.DeleteItem(delCB);
        }

        /// <summary>
        /// Starts a background task that only logs, and chains a continuation on the UI task
        /// scheduler. The status is read and published inside that continuation, so listeners
        /// receive the event on the UI scheduler and not on the callback's thread.
        /// </summary>
        private bool onDeleteEvent(IntPtr pUserData, lib.ShareHandle share, lib.EventType eventtype, IntPtr pShareStatus)
        {
            MCLogger.E("");
            Task.Factory.StartNew(() =>
            {
                MCLogger.E("update progress, Send event to main thread.");
            }).ContinueWith((task) =>
            {
                MCLogger.E("onUpdateCsfSendData update delete progress!");
                // Copies the native ShareStatusInfo at pShareStatus into a managed struct before
                // building the event payload.
                lib.ShareStatusInfo shareStatusInfo = (lib.ShareStatusInfo)global::System.Runtime.InteropServices.Marshal.PtrToStructure(pShareStatus, typeof(lib.ShareStatusInfo));

                JsonData param = new JsonData();
                // LitJson's JsonData holds int, long, double, bool and string values. That is why
                // the event type becomes int, the file counts become long and the sizes become
                // double.
                param["param_event"] = (int)(eventtype);
                param["param_share_total_file_count"] = (long)shareStatusInfo.ulTotalFileCount;
                param["param_share_done_file_count"] = (long)shareStatusInfo.ulDoneFileCount;
                param["param_share_current_file_name"] = shareStatusInfo.strCurrentFileName;
                param["param_share_current_file_size"] = (double)shareStatusInfo.llCurFileSize;
                param["param_share_success_file_size"] = (double)shareStatusInfo.llSuccessFileSize;
                param["param_share_progress_file_size"] = (double)shareStatusInfo.llProgressedFileSize;
                param["param_share_total_file_size"] = (double)shareStatusInfo.llTotalFileSize;

                EventMediator.Trigger("UpdateProgressBarInfo", param);

            }, UITaskSchedulerService.Instance.GetUITaskScheduler());

            // Returns true to the native caller straight away, before the continuation has
            // published anything.
            return true;
        }

        /// <summary>
        /// Passes sendCB and the destination to the collection, so send progress reaches listeners
        /// of SendEvent.
        /// </summary>
        public void Send(string dest)
        {
            contentViewCollection.Send(sendCB, dest);
        }

        private bool onSendEvent(IntPtr pUserData, lib.ShareHandle share, lib.EventType eventtype, IntPtr pShareStatus)
        {
            MCLogger.E("");
            Task.Factory.StartNew(() =>
            {
                MCLogger.E("update progress, Send event to main thread.");
            }).ContinueWith((task) =>
            {
                MCLogger.E("onUpdateCsfSendData update send progress!");
                lib.ShareStatusInfo shareStatusInfo = (lib.ShareStatusInfo)global::System.Runtime.InteropServices.Marshal.PtrToStructure(pShareStatus, typeof(lib.ShareStatusInfo));

                JsonData param = new JsonData();
                param["param_event"] = (int)(eventtype);
                param["param_share_total_file_count"] = (long)shareStatusInfo.ulTotalFileCount;
                param["param_share_done_file_count"] = (long)shareStatusInfo.ulDoneFileCount;
                param["param_share_current_file_name"] = shareStatusInfo.strCurrentFileName;
                param["param_share_current_file_size"] = (double)shareStatusInfo.llCurFileSize;
                param["param_share_success_file_size"] = (double)shareStatusInfo.llSuccessFileSize;
                param["param_share_progress_file_size"] = (double)shareStatusInfo.llProgressedFileSize;
                param["param_share_total_file_size"] = (double)shareStatusInfo.llTotalFileSize;

                // Same payload keys as the delete path, but published as SendEvent, so send and
                // delete progress can be told apart.
                EventMediator.Trigger("SendEvent", param);

            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            return true;
        }

        public void SetNavigation(int navi)
        {
            contentViewCollection.SetNavigation(navi);
        }

        /// <summary>
        /// The suspend value goes to the collection unchanged, and its meaning is defined there.
        /// </summary>
        public void StopSend(int SuspendValue)
        {
            contentViewCollection.StopSend(SuspendValue);
        }

        //60in1 music
        public void SetItemValueForMusic(int index, int value)
        {
            contentViewCollection.SetItemValueForMusic(index,value);
        }

        public void setUsbLaunchItem(JsonData param)
        {
            contentViewCollection.setUsbLaunchItem(param);
        }

        /// <summary>
        /// Asks the collection to drop its connection.
        /// </summary>
        public void DisconnectCsf()
        {
            MCLogger.E(" to disconnect  Csf");
            contentViewCollection.DisconnectCsf();
        }
    }
}
