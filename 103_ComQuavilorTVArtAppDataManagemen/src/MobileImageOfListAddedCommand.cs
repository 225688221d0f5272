/*
 * Stores one image received from a mobile device as a new My Photo item. Execute picks the
 * content_list entry that matches FileCount and fills in whichever matte ID is missing. It then
 * checks the received file, the file type and free space, and asks ImageProcessingControl to write
 * the image and its small thumbnail under a fresh content ID. On success it registers the item
 * with DataContent and adds matte and size details to the ContentSharingControl. It then raises a
 * DataUpdated event, broadcasts the addition and logs a KPI event. Each earlier failure sends a
 * single error code instead.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// MobileImageOfListAddedCommand class.
    /// </summary>
    internal class MobileImageOfListAddedCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Path of the received file. It is the image source, it is deleted when space is short,
        /// and its file name goes into the broadcast.
        /// </summary>
        private readonly string SrcPath;
        /// <summary>
        /// One-based position of this file within the request's content_list.
        /// </summary>
        private readonly int FileCount;
        /// <summary>
        /// Receives a ContentInfo entry for each image stored successfully.
        /// </summary>
        private ContentSharingControl coss;

        internal MobileImageOfListAddedCommand(string data, string path, int count, ContentSharingControl coss) : base(data)
        {
            SrcPath = path;
            FileCount = count;
            this.coss = coss;
        }

        public override void Execute()
        {
            ArtLog.I("MobileImageOfListAddedCommand Execute - path : " + SrcPath);
            
            try
            {
                var request = JObject.Parse(Data);
                JToken requestJson = null;

                // Example: FileCount 3 selects index 2, the third entry. If FileCount is 0 or
                // exceeds the list length, requestJson stays null and Execute ends without storing
                // anything or sending a reply.
                foreach (var (value, index) in request["content_list"].Select((value, index)=>(value, index)))
                {
                    if (index == FileCount -1)
                    {
                        requestJson = value;
                        ArtLog.E($" value: {value}, index: {index}");
                        break;
                    }
                }

                if (requestJson != null)
                {
                    string matteID = requestJson["matte_id"]?.ToString();
                    string portraitMatteID = requestJson["portrait_matte_id"]?.ToString();
                    string fileType = requestJson["file_type"]?.ToString();
                    // Lower-casing means the extension used in both output file names does not
                    // depend on how the client spelled it.
                    fileType = fileType?.ToLowerInvariant();
                    string imageDate = requestJson["image_date"]?.ToString();
                    ArtLog.I( " matteID: " + matteID + ", portraitMatteID:" + portraitMatteID +  ",  fileType: " + fileType );

                    // When only one orientation's matte is supplied, the other copies it if it is
                    // a collage matte and otherwise falls back to the default. Example: an empty
                    // matte_id with a collage portrait_matte_id gives both the same ID. When both
                    // or neither are supplied, the values stay as received.
                    if (string.IsNullOrEmpty(matteID) && !string.IsNullOrEmpty(portraitMatteID))
                    {
                        matteID = MatteControl.Instance.IsCollageMatte(portraitMatteID)
                            ? portraitMatteID
                            : MatteControl.defaultMatteType;
                    }
                    else if (!string.IsNullOrEmpty(matteID) && string.IsNullOrEmpty(portraitMatteID))
                    {
                        portraitMatteID = MatteControl.Instance.IsCollageMatte(matteID)
                            ? matteID
                            : MatteControl.defaultMatteType;
                    }

                    ArtLog.I( "=> matteID:" + matteID + ", portraitMatteID:" + portraitMatteID);

                    if (!File.Exists(SrcPath))
                    {
                        ArtLog.E("Exists false!  " + SrcPath);
                        IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                        return;
                    }

                    // The type becomes part of the output file names, so separators and characters
                    // that are invalid in file names are rejected.
                    if (!IsValidFileType(fileType))
                    {
                        ArtLog.E("Invalid fileType: " + fileType);
                        IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                        return;
                    }
                    
                    long fileSize = new FileInfo(SrcPath).Length;
                    ArtLog.I(string.Format("length!  {0}", fileSize));

                    MemoryInsufficientTypes insufficientType;
                    // The space check uses the size of the received source file as the amount
                    // needed.
                    if (!StorageControl.Instance.IsAvailableMemory(StorageTypes.MyPhoto, fileSize, out insufficientType))
                    {
                        ArtLog.E(string.Format("Not enough memory in {0}", StorageTypes.MyPhoto));
                        // Before returning on low space, the handler lock is released, State is
                        // set to false and the received file is removed. An insufficientType other
                        // than MyPhoto or System gets no error reply.
                        ServerManager.Instance.UnlockToCallHandler(this);
                        State = false;
                        File.Delete(SrcPath);
                        if (insufficientType == MemoryInsufficientTypes.MyPhoto)
                        {
                            IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INSUFFICIENT_SPACE, RequestID, Data);
                        }
                        else if (insufficientType == MemoryInsufficientTypes.System)
                        {
                            IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INSUFFICIENT_SYSTEM_SPACE, RequestID, Data);
                        }
                        return;
                    }

                    string contentID;
                    // The new ID is taken before processing. It names both the full image and the
                    // small_ thumbnail in MyPhotoDirectory.
                    DataContent.Instance.GetNextMyContentID(out contentID);
                    var filePath = Config.Path.MyPhotoDirectory + contentID + "." + fileType;
                    var filePathTN = Config.Path.MyPhotoDirectory + "small_" + contentID + "." + fileType;

                    //파일 지우기
                    StorageControl.Instance.DeleteFile(filePath);
                    StorageControl.Instance.DeleteFile(filePathTN);
                    
                    int width = 0;
                    int height = 0;
                    // My Photo 저장
                    Boolean ret = ImageProcessingControl.Instance.ProcessMobileMyPhotoImage(SrcPath, filePath, filePathTN, matteID, fileType, out width, out height);
                    // width and height were filled in by processing. They are stored as unsigned
                    // values on the content and as strings on the ContentInfo.
                    if (ret)
                    {
                        Content content;
                        // fileSize is the size of the received source file, not of the processed
                        // output.
                        MakeArtContent(contentID, fileType, imageDate, matteID, width, height, fileSize.ToString(), portraitMatteID, out content);
                        // The item is registered with DataContent before the event, broadcast and
                        // KPI below, so all of them refer to an item DataContent already holds.
                        DataContent.Instance.UpdateMyPhotosContent(content);

                        ContentInfo info = new ContentInfo
                        {
                            ContentID = contentID,
                            MatteID = matteID,
                            PortraitMatteID = portraitMatteID,
                            Width = width.ToString(),
                            Height = height.ToString()
                        };
                        coss.ContentInfoList.Add(info);

                        DataEventMessage dataEventMessage = new DataEventMessage();
                        dataEventMessage.AddItem("mode", DataUpdatedMode.AddContent);
                        dataEventMessage.AddItem("content", content);
                        dataEventMessage.AddItem("categoryID", "MY-C0002");
                        ArtLog.I("SendEvent [DataUpdated][add] ContentID(" + content.ContentID + ")");

                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, dataEventMessage), DataManager.GetMainContext());

                        /// Send Mobile broadcast event
                        IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastImageOfListAdded(Path.GetFileName(SrcPath), contentID));
                        // Count and total size come from a one-item list, so each stored image
                        // produces its own KPI record.
                        SendMyPhotoKPI(new System.Collections.Generic.List<Content>(){content});
                    }
                    else
                    {
                        ArtLog.E("Fail to processing MyPhoto image");
                        IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                        return;
                    }
                }
            }
            catch (Exception ex) 
            {
                ArtLog.E(ex.ToString());
            }
        }

        public override string ToString()
        {
            return "MobileImageOfListAddedCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Null passes, so a missing file_type still reaches processing. Any other value must
        /// contain no invalid file-name character and neither separator. The explicit backslash
        /// test also covers platforms where a backslash is neither a separator nor invalid; for
        /// example, "..\jpg" is rejected on Linux.
        /// </summary>
        private static bool IsValidFileType(string fileType)
        {
            if (fileType == null)
            {
                return true;
            }

            return fileType.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && fileType.IndexOf(Path.DirectorySeparatorChar) < 0
                && fileType.IndexOf(Path.AltDirectorySeparatorChar) < 0
                && fileType.IndexOf('\\') < 0;
        }

        /// <summary>
        /// Builds a Content of type Mobile from the measured size, matte IDs and date. Every
        /// descriptive text field is empty, the sort values are zero and drawing is null. imageDate
        /// is kept raw and is also converted through DataUtil.GetStrDateTime for the datetime
        /// field.
        /// </summary>
        private void MakeArtContent(String contentID, String fileType, String imageDate, String matteType, int width, int height, string fileSize,
            String portraitMatteType, out Content content)
        {
            ArtLog.E(string.Format("width: {0} , height!  {1}, fileSize!  {2}, imageDate!  {3}", width, height, fileSize, imageDate));
            string strDateTime = DataUtil.GetStrDateTime(imageDate);
            String imageName = "";
            String name = "";
            String annotation = "";
            String datetime = strDateTime;
            String collage_num = "";
            String matte_art_uid = "";
            String matte_color_uid = "";
            String matte_typelist_uid = "";
            String matte_typeInfo = "";
            String thumbnailPath = "";
            String contentInfo1 = "";
            String contentInfo2 = "";
            String contentInfo3 = "";
            String imagePath = "";
            String portraitImagePath = "";
            String modelName = "";
            String serialNumber ="";
            uint fileSortByName = 0;
            uint fileSortByTime = 0;
            uint originalFileName = 0;
            // Convert.ToUInt32 throws OverflowException for a negative value, and Execute's catch
            // only logs it.
            uint widthUint = Convert.ToUInt32(width);
            uint heightUint = Convert.ToUInt32(height);
            System.Collections.Generic.List<string> drawing = null;
            string eventInfo = string.Empty;

            ArtLog.E("contentID: " + contentID);
            content = new Content(
                contentID, fileType, fileSize, matteType, false,
                imageName, name, datetime, annotation, collage_num,
                false, matte_art_uid, matte_color_uid,
                matte_typelist_uid, matte_typeInfo, thumbnailPath,
                contentInfo1, contentInfo2, contentInfo3, imagePath,
                portraitImagePath, modelName, serialNumber, fileSortByName,
                fileSortByTime, originalFileName, ContentDefine.ContentType.Mobile,
                imageDate, widthUint, heightUint, eventInfo, false, drawing,
                "", portraitMatteType);
        }

        /// <summary>
        /// Fills the EV008_MYPHOTO_COPY fields before SendKPILog, marking the source as mobile.
        /// </summary>
        private void SendMyPhotoKPI(System.Collections.Generic.List<Content> contentlist)
        {
            KPILog.Instance.EV008_MYPHOTO_COPY.Count = contentlist.Count;
            KPILog.Instance.EV008_MYPHOTO_COPY.UsedMem = KPILogUtil.GetTotalSize(contentlist, contentlist.Count);
            KPILog.Instance.EV008_MYPHOTO_COPY.Source = "mobile";
            KPILog.Instance.EV008_MYPHOTO_COPY.SendKPILog(KPIServiceType.Art);
        }
    }
}
