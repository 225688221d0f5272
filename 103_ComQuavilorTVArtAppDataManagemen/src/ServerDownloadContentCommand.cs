/*
 * Walks a given content list and queues image downloads. Preinstalled items whose image file is
 * missing get an image download command. Every item except non-preinstalled ones without a
 * thumbnail URL gets a small-thumbnail download request when DownloadManager says it is not yet
 * downloaded. Downloads are only queued, so State = true means every item was examined without an
 * exception, not that files exist. State is false for a null or empty list and on any exception.
 */
using System;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Tizen.Applications;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using System.IO;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerDownloadContentCommand : CommandBase
    {
        /// <summary>
        /// Stores the caller's list object, so changes the caller makes before Execute runs are
        /// seen here.
        /// </summary>
        private List<Content> contentList;

        public ServerDownloadContentCommand(List<Content> contentList)
        {
            this.contentList = contentList;
        }

        public override void Execute()
        {
            ArtLog.I.Log("+");

            try
            {
                if (contentList == null || contentList.Count == 0)
                {
                    ArtLog.E.Log("Failed to get All Content List");
                    State = false;
                    return;
                }

                foreach (Content rspContent in contentList)
                {
                    // Blocks this thread 10 ms per item, so 100 items add at least one second
                    // before the loop ends.
                    Task.Delay(10).Wait();

                    // Queued commands get this clone, not the list's own element.
                    Content content = (Content)rspContent.Clone();

                    // Download preinstalled thumbnail
                    if (content.PreInstalled)
                    {
                        // Re-downloads when the path is empty or no file exists at it.
                        if (content.ImagePath == "" ||
                            !File.Exists(content.ImagePath))
                        {
                            ArtLog.I.Log("Content ID : "+ content.ContentID);
                            ServerManager.Instance.RequestCommand(new ServerDownloadImageCommand(content));
                        }
                    }

                    // Check thumbnail.(If thumbnail is empty, skip this content.)
                    if (content.SmallThumbnailUrl == "" && !content.PreInstalled)
                    {
                        ArtLog.I.Log(content.ContentID + " SmallThumbnailUrl is empty");
                        continue;
                    }
                    else
                    {
                        // Call RequestDownload to start download if it's no downloaded yet.
                        if (DownloadManager.Instance.CheckDownloaded(content.SmallThumbnailUrl, content.SmallThumbnailPath, content.PreInstalled) == false)
                        {
                            // Preinstalled items reach this branch even with an empty
                            // SmallThumbnailUrl. CheckDownloaded receives the PreInstalled flag
                            // along with the URL and path.
                            DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(content, DownloadManager.ImageType.Small));
                        }
                    }
                }

                State = true;
            }
            catch (Exception e)
            {
                ArtLog.E.Log(e.Message);
                // An exception abandons the remaining items, but requests queued for earlier items
                // stay queued.
                State = false;
            }
        }

        public override string ToString()
        {
            return "ServerDownloadContentCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
