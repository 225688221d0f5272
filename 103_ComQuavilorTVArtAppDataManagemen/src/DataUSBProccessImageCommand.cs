using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Processes one unprocessed USB photo per run and re-queues itself until none remain (or one
    /// cannot be marked invalid), so each image is its own command.
    /// </summary>
    internal class DataUSBProccessImageCommand : CommandBase
    {
        public DataUSBProccessImageCommand()
        {
        }

        public override void Execute()
        {
            ArtLog.D("DataUSBProccessImageCommand Execute -");

            var content = DataManager.Instance.GetUnprocessedUSBContent();
            if (content == null)
            {
                ArtLog.I("no content to process");
                return;
            }

            ArtLog.I("proccess " + content.ContentID);

            // When another app holds the full screen, the command waits a short 10 ms before
            // processing.
            if (Vconf.GetString("memory/appfw/current_fullscreen_appid") != "org.tizen.art-app")
            {
                Task.Delay(10).Wait();
            }

            // A failed image is marked invalid so the next lookup does not return it again;
            // without this the re-queue below would loop on the same content, so a failed mark
            // ends the run here and the next USB save command tries the content again.
            if (!ProcessImage(content))
            {
                ArtLog.I("failed to process");
                if (!DBControl.Instance.UpdateUSBContentInvalid(content.ContentID))
                {
                    ArtLog.E("db failure");
                    return;
                }
            }

            // The processed event is sent for failed images marked invalid too, so listeners learn
            // the content ID either way.
            var msg = new DataEventMessage();
            msg.AddItem("mode", DataUpdatedMode.UsbImageProccessed);
            msg.AddItem("contentid", content.ContentID);

            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, msg), DataManager.GetMainContext());

            // recursive call
            if (DataManager.Instance.GetUnprocessedUSBContent() != null)
            {
                ArtLog.I("GetUnprocessedUSBContent()!=null");
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataUSBProccessImageCommand());
            }
            else
            {
                // The copy KPI is sent once, only when the queue has been drained.
                KPILog.Instance.EV008_MYPHOTO_COPY.SendKPILog(KPIServiceType.Art);
            }

            ArtLog.I("DataUSBProccessImageCommand done");
        }

        public override string ToString()
        {
            return "DataUSBProccessImageCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        /// <summary>
        /// Returns false on a missing file, processing failure, unsupported size, DB failure or any
        /// exception; the caller then marks the content invalid.
        /// </summary>
        private bool ProcessImage(Content content)
        {
            try
            {
                if (!File.Exists(content.ImagePath))
                {
                    ArtLog.I("no file " + content.ImagePath);
                    return false;
                }

                int width = 0;
                int height = 0;

                // Source and destination paths are the same, so the image file is overwritten in
                // place.
                if (!ImageProcessing.Instance.ProcessingMyPhotoImage(content.ImagePath,
                                                                        content.ImagePath,
                                                                        content.SmallThumbnailPath,
                                                                        content.MatteType,
                                                                        content.FileType,
                                                                        out width, out height,
                                                                        false
                                                                    ))
                {
                    ArtLog.I("Image processing fail");
                    return false;
                }

                string matteType = MatteControl.Instance.GetUSBContentMatteType(width, height);
                // An empty matte type means the measured width and height are not supported.
                if (string.IsNullOrEmpty(matteType))
                {
                    ArtLog.I(string.Format("not support size! / {0} X {1}", width, height));
                    return false;
                }

                if (!DBControl.Instance.UpdateUSBContent(content.ContentID, width, height, matteType))
                {
                    ArtLog.I("db fail " + content.ContentID);
                    return false;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }
    }
}
