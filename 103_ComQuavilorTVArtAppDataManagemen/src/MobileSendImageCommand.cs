/*
 * Stores an image received from a mobile device as a new My Photo item. Execute reads the mattes
 * and file type from the request JSON and fills in a missing landscape or portrait matte from the
 * other. It then checks the file type, the source file and free storage, and has image processing
 * write a full and a small copy named after the next content ID. It registers the content, sends
 * the response and an image-added broadcast, raises a DataUpdated add event and logs a KPI count;
 * any exception yields SYSTEM_FAIL.
 */
using System;
using System.IO;
using ArtAppTextResources;
using Tizen.Multimedia;
using Tizen.TV.UIFW;
using static Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSendImageCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Path of the received source file; this class deletes it only on the insufficient-memory
        /// path.
        /// </summary>
        private readonly string SrcPath;

        internal MobileSendImageCommand(string data, string path) : base(data)
        {
            SrcPath = path;
        }
        /// <summary>
        /// Builds the Content for a new mobile photo: most descriptive fields are empty strings,
        /// the type is ContentType.Mobile, and the processed width and height become its pure size.
        /// Convert.ToUInt32 throws OverflowException for a negative size, which Execute's catch
        /// turns into SYSTEM_FAIL.
        /// </summary>
        private void MakeArtContent(string contentID, string fileType, string imageDate, string matteType,
            int width, int height, string fileSize, string portraitMatteType, out Content content)
        {
            ArtLog.E("width: " + width + " , height!  " + height + ", fileSize!  " + fileSize + ", imageDate!  " +
                   imageDate);
            // The image date is passed in twice: converted, as recordedAt, and unchanged, as the
            // image date argument.
            var insertStrDateTime =
                DataUtil.GetStrDateTime(imageDate);
            var path = "";
            var lrgPath = "";
            var recordedAt = insertStrDateTime;
            var programTitle = ""; //epg title
            var description = "";
            var age = "";
            var showClient = "";
            var lastPlay = "";
            var speak = "";
            var epgInfo = "";
            var profile = "";
            var iP = "";
            var mAC = "";
            var deviceName = "";
            var uUID = "";
            var friendlyName = "";
            uint pureWidth = Convert.ToUInt32(width); //mobile size.  not blank
            uint pureHeight = Convert.ToUInt32(height); //moblie size. not blank
            List<string> tagList = null;
            ArtLog.E("contentID: " + contentID);
            content = new Content(contentID, fileType, fileSize, matteType, false,
                path,
                lrgPath, recordedAt, "", description, false, profile,
                iP, mAC, deviceName, uUID, friendlyName, programTitle, speak, epgInfo, lastPlay,
                age,
                showClient, 0, 0, 0, ContentType.Mobile, imageDate, pureWidth, pureHeight, "", false, tagList, "",portraitMatteType);
        }
	    /// <summary>
	    /// Fills the copy KPI with the item count and their total size, tags the source as mobile,
	    /// then sends it; Execute passes a one-item list.
	    /// </summary>
	    private void SendMyPhotoKPI(List<Content> contentlist)
        {
            KPILog.Instance.EV008_MYPHOTO_COPY.Count = contentlist.Count;
            KPILog.Instance.EV008_MYPHOTO_COPY.UsedMem = KPILogUtil.GetTotalSize(contentlist, contentlist.Count);
            KPILog.Instance.EV008_MYPHOTO_COPY.Source = "mobile";
            KPILog.Instance.EV008_MYPHOTO_COPY.SendKPILog(KPIServiceType.Art);
        }

        public override void Execute()
        {
            ArtLog.I("MobileSendImageCommand Execute - path : " + SrcPath);
            try
            {
                var json = Newtonsoft.Json.Linq.JObject.Parse(Data);
                var matteID = json["matte_id"]?.ToString();
                var portraitMatteID = json["portrait_matte_id"]?.ToString();
                var fileType = json["file_type"]?.ToString();
                fileType = fileType?.ToLowerInvariant();
                var imageDate = json["image_date"]?.ToString();
                ArtLog.I(" matteID: " + matteID + ", portraitMatteID:" + portraitMatteID +",  fileType: " + fileType);
                //HOTFIX-15154
                if (string.IsNullOrEmpty(matteID) && !string.IsNullOrEmpty(portraitMatteID))
                {
                    // Only a missing landscape matte is filled here: a collage portrait matte is
                    // reused as is, otherwise the default matte type is used. When both or neither
                    // are sent, nothing changes.
                    matteID = MatteControl.Instance.IsCollageMatte(portraitMatteID) ? portraitMatteID : MatteControl.defaultMatteType;
                }
                else if(!string.IsNullOrEmpty(matteID) && string.IsNullOrEmpty(portraitMatteID))
                {
                    // Mirror rule for a missing portrait matte: matte_id "M" that is not a collage
                    // matte gives portrait_matte_id the default type.
                    portraitMatteID = MatteControl.Instance.IsCollageMatte(matteID) ? matteID : MatteControl.defaultMatteType;
                }
                ArtLog.I("=> matteID:" + matteID + ", portraitMatteID:" + portraitMatteID );
                // RemoveCoss runs for every request that parsed, before any check below can
                // return.
                IoTServerControl.Instance.RemoveCoss(RequestID);
                // The extension becomes part of the save paths, so a file type containing a
                // character invalid in file names, such as a path separator, is refused. An empty
                // or missing type passes this check.
                if (!string.IsNullOrEmpty(fileType) && fileType.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    ArtLog.E("Invalid file type: " + fileType);
                    IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }
                if (File.Exists(SrcPath) == false)
                {
                    ArtLog.E("Exists false!  " + SrcPath);
                    IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }
                var fileSize = new FileInfo(SrcPath).Length.ToString();
                ArtLog.I($"length!  {fileSize}");
                MemoryInsufficientTypes checkMemoryType;
                // The source file size is the amount checked against My Photo storage; the out
                // value says whether the shortfall is in My Photo space or system space.
                if (!StorageControl.Instance.IsAvailableMemory(StorageTypes.MyPhoto, Int64.Parse(fileSize), out checkMemoryType))
                {
                    ArtLog.E($"Not enough memory in {StorageTypes.MyPhoto}");

                    // On a shortage the handler lock is released, the command marked failed and
                    // the source deleted before the error goes out. A memory type other than
                    // MyPhoto or System sends no error.
                    ServerManager.Instance.UnlockToCallHandler(this);
                    this.State = false;
                    File.Delete(SrcPath);

                    if (checkMemoryType == MemoryInsufficientTypes.MyPhoto)
                    {
                        IoTServerControl.Instance.SendError(MobileErrorCode.INSUFFICIENT_SPACE, RequestID, Data);
                    }
                    else if (checkMemoryType == MemoryInsufficientTypes.System)
                    {
                        IoTServerControl.Instance.SendError(MobileErrorCode.INSUFFICIENT_SYSTEM_SPACE, RequestID, Data);
                    }
                    return;
                }
                string contentid;
                DataContent.Instance.GetNextMyContentID(out contentid);
                var savePath = Config.Path.MyPhotoDirectory + contentid + "." + fileType;
                var saveSmallPath = Config.Path.MyPhotoDirectory + "small_" + contentid + "." + fileType;
                // Files already at the target names are deleted first, so processing writes fresh
                // copies.
                StorageControl.Instance.DeleteFile(savePath);
                StorageControl.Instance.DeleteFile(saveSmallPath);

                int width;
                int height;

                // Processing writes both copies and returns the final width and height used for
                // the content and the response.
                if (!ImageProcessingControl.Instance.ProcessMobileMyPhotoImage(SrcPath, savePath, saveSmallPath,
                    matteID, fileType, out width, out height))
                {
                    ArtLog.E("Fail to processing MyPhoto image");
                    IoTServerControl.Instance.SendError(MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                    return;
                }

                Content item;
                MakeArtContent(contentid, fileType, imageDate, matteID, width, height, fileSize, portraitMatteID, out item);
                // The content is registered before the response is sent, so the returned content
                // ID already refers to stored data.
                DataContent.Instance.UpdateMyPhotosContent(item);

                var oJson = GetCommonResponse();
                oJson["content_id"] = contentid;
                oJson["matte_id"] = matteID;
                oJson["portrait_matte_id"] = portraitMatteID;
                oJson["width"] = width.ToString();
                oJson["height"] = height.ToString();


                var sendMessage = oJson.ToString();
                ArtLog.I("MobileSendImageCommand Execute - sendMessage : " + sendMessage);
                IoTServerControl.Instance.Send(sendMessage);
                IoTServerControl.Instance.SendBroadcast(
                    MobileBroadcastEvent.GetBroadcastImageAdded(contentid,
                            "MY-C0002", matteID, portraitMatteID, width.ToString(), height.ToString()));

                //SetEvent add, Modify
                DataEventMessage eventCounter = new DataEventMessage();
                // The event carries the add mode, the new content and the same fixed category ID
                // used in the broadcast, and is sent in the main context.
                eventCounter.AddItem("mode", DataUpdatedMode.AddContent);
                eventCounter.AddItem("content", item);
                eventCounter.AddItem("categoryID", "MY-C0002");
                ArtLog.I("SendEvent [DataUpdated][add] ContentID(" + item.ContentID + ")");
                DataEventManager.Instance.SendEvent(
                    new DataEventArgs(DataEventType.DataUpdated, eventCounter),
                    DataManager.GetMainContext());
                SendMyPhotoKPI(new List<Content> { item });
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
            }
        }

        public override string ToString()
        {
            return "MobileSendImageCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
