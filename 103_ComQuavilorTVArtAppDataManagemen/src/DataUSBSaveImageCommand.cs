/*
 * Takes in photos placed in the My Photo directory. Each file not yet named in the MY_F plus four
 * digits form gets a new content ID, is moved to that ID with a .jpg extension, and is registered
 * with DataContent as a usb item in the Progressing state. Any failure returns at once and leaves
 * State false; the update event and the follow-up command are then skipped. If at least one file
 * was taken in, a DataUpdated event goes to the main context and KPI values are set. A
 * DataUSBProccessImageCommand is queued last.
 */
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tizen.TV.Application.Utility;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUSBSaveImageCommand : CommandBase
    {
        public DataUSBSaveImageCommand()
        {
        }

        public override void Execute()
        {
            ArtLog.I?.Invoke("DataSaveUSBImageCommand Execute +");

            // Cleared first so that a caller sees false if any of the early returns below is
            // taken.
            State = false;

            bool changed = false;
            List<Content> contentList = new List<Content>();

            // If the directory is missing it is created and the run stops, since there is nothing
            // to scan yet.
            if (false == ExistsMyPhotoDirectory())
            {
                ArtLog.I?.Invoke("skip!");
                return;
            }

            foreach (string path in Directory.GetFiles(Config.Path.MyPhotoDirectory))
            {
                try
                {
                    FileInfo info = new FileInfo(path);
                    // MY_F0012.jpg matches and is skipped, while MY_F12.jpg does not match and is
                    // processed. The match is not anchored, so the pattern may appear anywhere in
                    // the name.
                    if (Regex.IsMatch(info.Name, @"MY_F[0-9]{4,4}\."))
                    {
                        ArtLog.I?.Invoke(info.Name + " is already handled file");
                        continue; // 이미 정상적으로 처리한 file
                    }

                    ArtLog.I?.Invoke($"start {info.Name} {info.Length} {info.LastWriteTime.ToString()}");

                    // Size and write time are read from the source file before it is moved below.
                    long size = info.Length;
                    // Uses HH, a 24-hour clock, so 14:30 and 02:30 give different
                    // text.
                    string date = info.LastWriteTime.ToString("yyyy:MM:dd HH:mm:ss");

                    string newContentID;
                    // Failing to get an ID ends the whole run, and this file and every later file
                    // keep their old names.
                    if (false == DataContent.Instance.GetNextMyContentID(out newContentID))
                    {
                        ArtLog.E?.Invoke("failed to get ID");
                        return;
                    }

                    string destPhotoPath = Config.Path.MyPhotoDirectory + newContentID + ".jpg";
                    string destThumbnailPath = Config.Path.MyPhotoDirectory + "small_" + newContentID + ".jpg";

                    // Files already at the target names are removed first, because File.Move
                    // throws when the destination exists. The old thumbnail for this ID is cleared
                    // as well.
                    File.Delete(destPhotoPath);
                    File.Delete(destThumbnailPath);

                    File.Move(path, destPhotoPath);

                    // A missing file after the move ends the run before any content is registered.
                    if (false == File.Exists(destPhotoPath))
                    {
                        ArtLog.E?.Invoke("Exists false!  " + destPhotoPath);
                        return;
                    }

                    string matteType = MatteControl.defaultMatteType;

                    // Size is stored as the byte count in text form and date as the formatted
                    // write time. The default matte type is passed in two positions.
                    Content newContent = new Content(newContentID, "jpg", size.ToString(), matteType, false, "", "", "", "", "usb", false, "", "", "", "", "", "", "", "", "", "", "", "",
                                                                    0, 0, 0, ContentDefine.ContentType.Progressing, date, 0, 0, "", false, null, "", matteType);

                    // A failed update returns with the photo already moved to its new name.
                    if (false == DataContent.Instance.UpdateMyPhotosContent(newContent))
                    {
                        ArtLog.E?.Invoke("failed to update " + date);
                        return;
                    }

                    ArtLog.E?.Invoke("done : " + newContentID + " " + info.Name + " " + date);

                    changed = true;
                    contentList.Add(newContent);
                }
                catch (System.Exception e)
                {
                    // Any exception ends the whole run rather than skipping only this file, so
                    // State stays false.
                    ArtLog.E?.Invoke(e.ToString());
                    return;
                }
            }

            // The list update event and the KPI values happen only when this run took in at least
            // one file.
            if (changed)
            {
                DataEventMessage message = new DataEventMessage();
                message.AddItem("mode", DataUpdatedMode.UpdateList);
                message.AddItem("categoryid", "MY-C0002"); // main thread 에선 category id 단위로 list update를 요청해야함

                // Delivered through the main context returned by DataManager.
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());

                SetMyContentListKPI(contentList);
            }

            State = true;

            ArtLog.E?.Invoke($"all done. count = {contentList.Count} changed = {changed}");

            // Queued only when the loop completes, including a run that took in no files.
            CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataUSBProccessImageCommand());

            ArtLog.I?.Invoke("DataSaveUSBImageCommand Execute -");

        }

        /// <summary>
        /// Returns true only when the directory already existed. Creating the directory, or any
        /// exception, yields false, so the caller skips the scan.
        /// </summary>
        private bool ExistsMyPhotoDirectory()
        {
            try
            {
                if (false == Directory.Exists(Config.Path.MyPhotoDirectory))
                {
                    ArtLog.I?.Invoke(Config.Path.MyPhotoDirectory + " Directory Exists false");
                    Directory.CreateDirectory(Config.Path.MyPhotoDirectory);
                    return false;
                }

                return true;

            }
            catch (System.Exception e)
            {
                ArtLog.E?.Invoke(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Set My Photo list count, size to send KPI
        /// </summary>
        private void SetMyContentListKPI(List<Content> contentList)
        {
            // Assigns this run's totals to the EV008 entry, where UsedMem is computed by
            // KPILogUtil over every item in the list.
            KPILog.Instance.EV008_MYPHOTO_COPY.Source = "usb";
            KPILog.Instance.EV008_MYPHOTO_COPY.Count = contentList.Count;
            KPILog.Instance.EV008_MYPHOTO_COPY.UsedMem = KPILogUtil.GetTotalSize(contentList, contentList.Count);
        }

        public override string ToString()
        {
            return "DataSaveUSBImageCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
