/*
 * Makes sure the original image of one content is on disk and leaves the outcome in State. Execute
 * takes a ServerManager handler lock, subscribes OnDownload, and then either requests the download
 * or, when the file is already present, sets State true and undoes both steps at once. OnDownload
 * waits for the event that matches this content with the Original type. It then records the
 * result, unsubscribes and releases the lock.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.Network;
using Tizen.TV.Security;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerDownloadImageCommand : CommandBase
    {
        Content content;
        private readonly System.EventHandler handler;

        public ServerDownloadImageCommand(Content content)
        {
            this.content = content;
        }

        public ServerDownloadImageCommand(Content content, System.EventHandler handler)
        {
            this.content = content;
            this.handler = handler;
        }

        public override void Execute()
        {
            ArtLog.I?.Invoke("Execute ServerDownloadImageCommand, id = " + content.ContentID);

            try
            {
                // The handler lock is held until OnDownload runs, or released at once if the image
                // is already downloaded; the catch releases it if setup fails.
                ServerManager.Instance.LockToCallHandler(this);

                // Subscribed before the request, so a download that finishes during it is seen.
                DownloadManager.Instance.DownloadEventHandler += OnDownload;

                // Presence is judged from the URL, the local image path and the pre-installed flag
                // together.
                if (!DownloadManager.Instance.CheckDownloaded(content.Url, content.ImagePath, content.PreInstalled))
                {
                    // Only the Original type is requested, which is the type OnDownload filters
                    // for. The lock stays held until that event arrives.
                    DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(content, DownloadManager.ImageType.Original, true));
                }
                else
                {
                    State = true;
                    DownloadManager.Instance.DownloadEventHandler -= OnDownload;
                    ServerManager.Instance.UnlockToCallHandler(this);
                }
            }
            catch (System.Exception e)
            {
                ArtLog.E?.Invoke(e.Message);

                ServerManager.Instance.UnlockToCallHandler(this);
                // False here marks a setup failure for whoever reads the command's result.
                State = false;
            }
        }

        public override string ToString()
        {
            return "ServerDownloadImageCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }

        private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            // Events for other contents, or for other image types of this content, return without
            // touching State, so the handler keeps waiting.
            if (this.content.ContentID != e.DownloadedContentID || e.DownloadedType != DownloadManager.ImageType.Original)
            {
                ArtLog.I?.Invoke($"ignore different content id");
                return;
            }

            ArtLog.I?.Invoke("Finish to download requested content. id : " + this.content.ContentID
                + " result : " + e.Result + $", DownloadedType: { e.DownloadedType}");


            // State takes the download result. Unsubscribing and unlocking follow, so this command
            // handles its own completion only once.
            this.State = e.Result;

            DownloadManager.Instance.DownloadEventHandler -= OnDownload;

            ServerManager.Instance.UnlockToCallHandler(this);

        }
    }
}
