/*
 * Runs one content-sharing session between a mobile request and the TV's content resolver, with
 * this class acting as the resolver's listener. InitializeChannel stores the parsed request in
 * requestItem, builds the user configuration and creates the resolver, which then reports provider
 * events back here. On ReadyToUse the request is sent on to a thumbnail command or, for image
 * requests, checked against free storage and moved to WaitAddedItem. Added events then collect
 * received file paths and, once the reported content id matches, issue the final image command and
 * dispose the resolver. Error events report a failure for whichever item is pending, and Send
 * pushes local files to the provider through CopyTo, whose tracked completion ends the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.ContentSharing;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ContentSharingControl : IContentResolverListener
    {
        public static ContentSharingControl Instance { get; } = new ContentSharingControl();

        /// <summary>
        /// Created by InitializeChannel and set back to null by DisposeContentResolver, which the
        /// done, matching Added, Error and Cancel paths all call.
        /// </summary>
        private ContentResolver? contentResolver;
        private UserConfigurationInfo? ucInfo;

        /// <summary>
        /// Requests returned by CopyTo in Send; OnRequestDone only reacts to completion events
        /// whose RequestID matches one of these.
        /// </summary>
        private List<Request> requests = new List<Request>();

        /// <summary>
        /// File paths received through Added events for a send_image_list request; its count goes
        /// into each added-image command, and Cancel deletes these files.
        /// </summary>
        private List<string> ContentList = new List<string>();
        public List<ContentInfo> ContentInfoList = new List<ContentInfo>();

        /// <summary>
        /// The request parsed by AddRequset and waiting for ReadyToUse; it is only allocated when
        /// null, so later sessions overwrite the same object.
        /// </summary>
        private MobileRequest? requestItem;
        /// <summary>
        /// Set only after ReadyToUse passes the storage check; Added events are matched against
        /// this item, and clearing it ends the wait.
        /// </summary>
        private MobileRequest? WaitAddedItem;

        public ContentSharingControl()
        {
        }

        /// <summary>
        /// Releases the resolver if the controller is collected while a session is still open.
        /// </summary>
        ~ContentSharingControl()
        {
            ArtLog.I("[artCossDispose] ~DisposeContentResolver");
            DisposeContentResolver();
        }

        /// <summary>
        /// Repeated calls are harmless because the field is nulled after the first dispose.
        /// </summary>
        public void DisposeContentResolver()
        {
            ArtLog.E("[artCossDispose]+");
            if (contentResolver != null)
            {
                ArtLog.E("[artCossDispose] Dispose");
                contentResolver.Dispose();
                contentResolver = null;
            }
        }

        /// <summary>
        /// Order matters: the configuration must exist before the resolver constructor receives
        /// ucInfo, and requestItem must be filled before the resolver can raise ReadyToUse.
        /// </summary>
        public void InitializeChannel(string contentInfo, string data)
        {
            ArtLog.E("start , data(" + data + ")");
            SetDefaultUserConfigurationInfo(contentInfo);
            AddRequset(contentInfo, data);
            contentResolver = new ContentResolver(this, ucInfo, RuntimeMode.Initiator);
        }

        /// <summary>
        /// Returns true whenever contentInfo parses as JSON, even without a connection_id, in which
        /// case the out value is null; for {"connection_id":"7"} it yields "7", and for invalid
        /// JSON it yields an empty string and false.
        /// </summary>
        public bool GetConnectionID(out string connectoinID, string contentInfo)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(contentInfo);
                connectoinID = data["connection_id"]?.ToString();
                ArtLog.E("connectoinID : " + connectoinID);
                return true;
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
                connectoinID = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Overwrites every field of the current requestItem; filePath is reset to empty so the
        /// first Added event can fill it. For data {"request":"send_image","request_id":"r1"} the
        /// item gets Request "send_image" and requestID "r1"; invalid JSON is logged and leaves the
        /// item as it was.
        /// </summary>
        public void AddRequset(string contentInfo, string data)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(data);
                string request = jObject["request"]?.ToString();
                string requestID = jObject["request_id"]?.ToString();
                ArtLog.E("( request: " + request + " ) ( requestID: " + requestID + " )");
                if (requestItem == null)
                {
                    requestItem = new MobileRequest();
                }
                requestItem.DATA = data;
                requestItem.Request = request;
                requestItem.requestID = requestID;
                requestItem.ContentInfo = contentInfo;
                requestItem.filePath = string.Empty;
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
            }
        }

        /// <summary>
        /// The caller's content info travels to the provider as host info under "content_info", and
        /// the package name comes from the running application's id.
        /// </summary>
        private void SetDefaultUserConfigurationInfo(string contentInfo)
        {
            ucInfo = new UserConfigurationInfo
            {
                PackageName = Application.Current.ApplicationInfo?.ApplicationId,
                ContentProviderID = "d2d-provider",
                CacheMode = CacheMode.OverWriteAcrossRequest,
                CachePath = "data/my_photo/",
                HostInfo = new Dictionary<string, string>
                {
                    { "content_info", contentInfo }
                }
            };
        }

        /// <summary>
        /// Only the top-level completion of a tracked CopyTo counts, recognised by sub-request id
        /// and total both being zero; it sends the done command for requestItem and then disposes
        /// the resolver.
        /// </summary>
        public void OnRequestDone(RequestDoneEventArgs e)
        {
            ArtLog.E(string.Format("Event:[{0}|{1}|{2}|{3}|{4}]", e.EventType, e.Result, e.RequestID, e.SubRequestID, e.TotalSubRequests));
            if (e.EventType == RequestType.CopyTo && requests.Any(rq => rq.ID == e.RequestID) && e.SubRequestID == 0 && e.TotalSubRequests == 0)
            {
                ArtLog.E("CopyTo done!");
                DoneRequsetCommand();
                ArtLog.I("[artCossDispose][DoneRequsetCommand] call DisposeContentResolver");
                DisposeContentResolver();
            }
        }

        /// <summary>
        /// Any exception in the switch, including the deliberate one on a count mismatch, is caught
        /// and logged at the end, so the event never throws back into the resolver.
        /// </summary>
        public void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            try
            {
                ArtLog.E(string.Format("e.EventType: {0}|{1}", e.EventType, e.ID));

                switch (e.EventType)
                {
                    case ContentProviderEventType.Added:
                        {
                            ArtLog.E("Added " + requestItem?.DATA);
                            Dictionary<string, string> eventValues = e.Params;

                            // For list requests, each Added event carrying both fileID and
                            // filePath appends the path and forwards it with the running count, so
                            // the third received file reports count 3.
                            if (WaitAddedItem.Request == "send_image_list" && eventValues.TryGetValue("fileID", out String fileID) && eventValues.TryGetValue("filePath", out String filePath))
                            {
                                ArtLog.I("[fileID] Key:" + fileID + ", [filePath] key:" + filePath);
                                ContentList.Add(filePath);
                                ArtLog.I(string.Format("[ContentList] Count:{0}", ContentList.Count));
                                MobileManager.Instance.RequestCommand(new MobileImageOfListAddedCommand(WaitAddedItem.DATA, filePath, ContentList.Count, this));
                            }

                            // Only the first filePath seen is kept on the pending item, because
                            // later events find it already set.
                            if (string.IsNullOrEmpty(WaitAddedItem.filePath))
                            {
                                if (eventValues.TryGetValue("filePath", out String Path))
                                {
                                    ArtLog.I("[filePath] Key:" + Path);
                                    WaitAddedItem.filePath = Path;
                                    if (string.IsNullOrEmpty(WaitAddedItem.filePath) && File.Exists(WaitAddedItem.filePath))
                                    {
                                        WaitAddedItem = null;
                                        ArtLog.I("[artCossDispose][Added] call DisposeContentResolver");
                                        DisposeContentResolver();
                                    }
                                }
                            }


                            // Events lacking either totalCount or savedCount stop here, so
                            // per-file events never reach the completion check below.
                            if (!(eventValues.TryGetValue("totalCount", out string totalCount) && eventValues.TryGetValue("savedCount", out string savedCount)))
                                break;

                            ArtLog.E("totalCount : " + totalCount + ", savedCount : " + savedCount);

                            // The counts are compared as strings; a non-empty savedCount of "4"
                            // against a totalCount of "5" drops the pending item, disposes the
                            // resolver and throws to skip the rest of the case.
                            if (!string.IsNullOrEmpty(savedCount) && totalCount != savedCount)
                            {
                                WaitAddedItem = null;
                                ArtLog.I("[artCossDispose][Added] call DisposeContentResolver");
                                DisposeContentResolver();
                                throw new Exception();
                            }

                            // The id inside the event's contentInfo JSON must equal the pending
                            // request id; only then is the final command sent, the item cleared
                            // and the resolver disposed.
                            string responseID = string.Empty;
                            if (eventValues.TryGetValue("contentInfo", out string contentInfo))
                            {
                                Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(contentInfo);
                                responseID = data["id"]?.ToString();
                                ArtLog.I("[contentInfo][ID] :" + responseID);
                            }

                            ArtLog.I("id:" + responseID + ", filePath:" + WaitAddedItem?.filePath);
                            if (!string.IsNullOrEmpty(responseID) && WaitAddedItem != null && WaitAddedItem.requestID == responseID)
                            {
                                ArtLog.I("AddedImageRequsetCommand");
                                AddedImageRequsetCommand(WaitAddedItem);
                                WaitAddedItem = null;
                                ArtLog.I("[artCossDispose][Added] call DisposeContentResolver");
                                DisposeContentResolver();
                            }
                            break;
                        }
                    // The pending added item takes priority over requestItem, and only one of them
                    // gets SYSTEM_FAIL. The done command afterwards only goes out when requestItem
                    // is still set, so an error on requestItem itself sends no done command.
                    case ContentProviderEventType.Error:
                        {
                            ArtLog.E("Error");
                            if (WaitAddedItem != null)
                            {
                                ArtLog.E("[WaitAddedList] Request(" + WaitAddedItem.Request + ") ,requestID(" + WaitAddedItem.requestID + ")) ,DATA(" + WaitAddedItem.DATA + ")");
                                SendError(WaitAddedItem);
                                WaitAddedItem = null;
                            }
                            else if (requestItem != null)
                            {
                                ArtLog.E("[WaitReadyToUseList] Request(" + requestItem.Request + ") ,requestID(" + requestItem.requestID + ")) ,DATA(" + requestItem.DATA + ")");
                                SendError(requestItem);
                                requestItem = null;
                            }
                            DoneRequsetCommand();
                            ArtLog.E("[artCossDispose][Error] call DisposeContentResolver");
                            DisposeContentResolver();

                            break;
                        }

                    case ContentProviderEventType.ReadyToUse:
                        {
                            ArtLog.E("ReadyToUse");
                            if (requestItem != null) ArtLog.E(requestItem.DATA ?? "");
                            // Acts only when the event carries d2d_info and a request is stored;
                            // both lists are emptied first so the new session starts without
                            // earlier file paths.
                            if (e.Params.TryGetValue("d2d_info", out string response))
                            {
                                ArtLog.E("response: " + response);
                                if (requestItem != null)
                                {
                                    ContentList.Clear();
                                    ContentInfoList.Clear();
                                    RequsetCommand(requestItem, response);
                                }
                            }
                            break;
                        }

                }
            }
            catch (Exception exception)
            {
                ArtLog.E(string.Format("Exception: {0}", exception));
            }
        }

        public void OnContentSharingFrameworkChanged()
        {
            ArtLog.I("+");
        }

        /// <summary>
        /// Thumbnail requests go straight to their commands with the d2d info; image requests go
        /// through the storage check first, and unknown request types are ignored.
        /// </summary>
        private void RequsetCommand(MobileRequest mobileRequest, string d2dInfo)
        {
            string request = mobileRequest.Request;
            ArtLog.E("Request(" + mobileRequest.Request + ") ,requestID(" + mobileRequest.requestID + ")) ,DATA(" + mobileRequest.DATA + ")");
            switch (request)
            {
                case "get_thumbnail_list":
                    {
                        MobileManager.Instance.RequestCommand(new MobileGetThumbnailCommand(mobileRequest.DATA, d2dInfo, this));
                        break;
                    }
                case "get_photo_filter_thumbnail_list":
                    {
                        MobileManager.Instance.RequestCommand(new MobileGetPhotoFilterThumbnailCommand(mobileRequest.DATA, d2dInfo, this));
                        break;
                    }
                case "send_image":
                case "send_image_list":
                    {
                        SendResponseReadyToUse(mobileRequest, d2dInfo);
                        break;
                    }
                case "preview_image":
                    {
                        SendResponseReadyToUse(mobileRequest, d2dInfo);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Tells the mobile side the request id has finished; does nothing when requestItem is
        /// null.
        /// </summary>
        private void DoneRequsetCommand()
        {
            if (requestItem != null)
            {
                ArtLog.I("Request(" + requestItem.Request + ") ,requestID(" + requestItem.requestID + ")) ,DATA(" + requestItem.DATA + ")");
                MobileManager.Instance.RequestCommand(new MobileDoneCossCommand(requestItem.requestID));
            }
        }

        /// <summary>
        /// Called once the added content matches the pending request; single-image requests pass
        /// the stored filePath, while the list request passes this controller instead of a path.
        /// </summary>
        private void AddedImageRequsetCommand(MobileRequest mobileRequest)
        {
            string request = mobileRequest.Request;
            ArtLog.E("Request(" + mobileRequest.Request + ") ,requestID(" + mobileRequest.requestID + ")) ,DATA(" + mobileRequest.DATA + ")");
            switch (request)
            {
                case "send_image":
                    {
                        MobileManager.Instance.RequestCommand(new MobileSendImageCommand(mobileRequest.DATA, mobileRequest.filePath));
                        break;
                    }
                case "preview_image":
                    {
                        MobileManager.Instance.RequestCommand(new MobilePreviewImageCommand(mobileRequest.DATA, mobileRequest.filePath));
                        break;
                    }
                case "send_image_list":
                    {
                        MobileManager.Instance.RequestCommand(new MobileSendImageListCommand(mobileRequest.DATA, this));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Convert.ToInt64 turns a null size into 0 and throws on non-numeric text, which then
        /// lands in the event handler's catch. The error code depends on which storage is short;
        /// any other shortage type sends no error but still returns false.
        /// </summary>
        private bool CheckStorage(string fileSize, MobileRequest mobileRequest)
        {
            long size = Convert.ToInt64(fileSize);
            ArtLog.I(string.Format("fileSize {0} , size {1}", fileSize, size));
            MemoryInsufficientTypes types;
            bool memory = StorageControl.Instance.IsAvailableMemory(StorageTypes.MyPhoto, size, out types);
            if (memory == false)
            {
                ArtLog.E("STORAGE CHECK fail!");
                if (types == MemoryInsufficientTypes.MyPhoto)
                {
                    MobileManager.Instance.RequestCommand(new MobileSendErrorCommand(MobileDefine.MobileErrorCode.INSUFFICIENT_SPACE, mobileRequest.requestID, mobileRequest.DATA));
                }
                else if (types == MemoryInsufficientTypes.System)
                {
                    MobileManager.Instance.RequestCommand(new MobileSendErrorCommand(MobileDefine.MobileErrorCode.INSUFFICIENT_SYSTEM_SPACE, mobileRequest.requestID, mobileRequest.DATA));
                }

                return false;

            }
            return true;
        }

        private void SendError(MobileRequest mobileRequest)
        {
            MobileManager.Instance.RequestCommand(new MobileSendErrorCommand(MobileDefine.MobileErrorCode.SYSTEM_FAIL, mobileRequest.requestID, mobileRequest.DATA));
        }

        /// <summary>
        /// The size comes from the request's file_size field. When storage suffices, the
        /// ready-to-use reply is sent and the request becomes WaitAddedItem so Added events can
        /// match it; otherwise CheckStorage has already reported the error and nothing waits.
        /// </summary>
        private void SendResponseReadyToUse(MobileRequest mobileRequest, string d2dInfo)
        {
            Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(mobileRequest.DATA);
            string fileSize = data["file_size"]?.ToString();
            ArtLog.I("FileSize " + fileSize);
            if (CheckStorage(fileSize, mobileRequest) == true)
            {
                MobileManager.Instance.RequestCommand(new MobileSendReadyToUseCommand(mobileRequest.requestID, d2dInfo));
                WaitAddedItem = mobileRequest;
            }
        }

        public bool Send(string contentID, string path)
        {
            string appName = "art_app_mobile";
            ArtLog.I("contentID:" + contentID + " , path: " + path);
            try
            {
                List<string> ContentIDs = new List<string>();
                ContentIDs.Add(contentID);
                List<string> targetSources = new List<string>() { path };

                SqlUri uri = new SqlUri("content://d2d-provider/" + appName + "?CID=" + contentID);
                SqlCopyTo request = new SqlCopyTo
                {
                    Sources = targetSources,
                    TargetUri = uri,
                };

                Request requestObj = contentResolver.CopyTo(request);
                requests.Add(requestObj);
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as the single-file overload, except the content ids are added to the URI through
        /// ListToQuery as a CID list and the source paths are passed as given.
        /// </summary>
        public bool Send(List<string> contentIDs, List<string> targetSources)
        {
            string appName = "art_app_mobile";
            ArtLog.I("contentID:" + (String.Join(",", contentIDs)) + " , path: " + (String.Join(",", targetSources)));
            try
            {
                SqlUri uri = new SqlUri("content://d2d-provider/" + appName);
                uri.ListToQuery(contentIDs, UriQueryType.CIDList);

                SqlCopyTo request = new SqlCopyTo
                {
                    Sources = targetSources,
                    TargetUri = uri,
                };

                Request requestObj = contentResolver.CopyTo(request);
                requests.Add(requestObj);
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears one pending slot with the same priority as the Error case, disposes the resolver,
        /// then deletes every collected file and empties the list.
        /// </summary>
        public void Cancel()
        {
            ArtLog.E("request Cancel");

            if (WaitAddedItem != null)
            {
                ArtLog.E("[WaitAddedItem] Request(" + WaitAddedItem.Request + ") ,requestID(" + WaitAddedItem.requestID + ")) ,DATA(" + WaitAddedItem.DATA + ")");
                WaitAddedItem = null;
            }
            else if (requestItem != null)
            {
                ArtLog.E("[requestItem] Request(" + requestItem.Request + ") ,requestID(" + requestItem.requestID + ")) ,DATA(" + requestItem.DATA + ")");
                requestItem = null;
            }
            ArtLog.E("call DisposeContentResolver");
            DisposeContentResolver();
            if (this.ContentList != null)
            {
                foreach (String temp in this.ContentList)
                {
                    ArtLog.E("Cancel File : " + temp);
                    File.Delete(temp);
                }
                this.ContentList.Clear();
            }
        }

        /// <summary>
        /// One mobile request: the raw JSON in DATA, its request type and id, the caller's content
        /// info, and the first file path received for it.
        /// </summary>
        public class MobileRequest
        {
            public string? DATA { get; set; }
            public string? Request { get; set; }
            public string? requestID { get; set; }
            public string? ContentInfo { get; set; }
            public string? filePath { get; set; }
        }
    }
}
