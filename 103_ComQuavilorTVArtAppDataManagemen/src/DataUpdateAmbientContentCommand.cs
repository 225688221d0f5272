using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Data update ambient content command.
    /// </summary>
    internal class DataUpdateAmbientContentCommand : CommandBase
    {
        private List<Content> contentList;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataUpdateAmbientContentCommand"/> class.
        /// </summary>
        /// <param name="contentList">Content list.</param>
        internal DataUpdateAmbientContentCommand(List<Content> contentList)
        {
            this.contentList = contentList;
        }

        /// <summary>
        /// Executes the update ambient content command.
        /// Updates ambient content infos in DB.
        /// </summary>
        public override void Execute()
        {
            // A null list is ignored. An empty list still reaches UpdateAmbientContent.
            if (contentList == null)
            {
                ArtLog.E("contentList is null!");
                return;
            }
            ArtLog.E($"+ ({contentList.Count})");
            // A download is requested for every content before the DB update. The list is passed
            // by ref and may be replaced afterwards.
            foreach (var content in contentList)
            {
                DownloadManager.Instance.RequestDownload(content);
            }
            DataContent.Instance.UpdateAmbientContent(ref contentList);
            ArtLog.E("-");
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataUpdateAmbientContentCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
