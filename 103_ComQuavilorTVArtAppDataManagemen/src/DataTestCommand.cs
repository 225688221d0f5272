/*
 * Logs whether one fixed local file exists, once before and once after FSDownloadManager.GetPath
 * is asked for one fixed URL. The two log lines show whether the file's presence changed across
 * that call. Nothing is returned, and no event is raised.
 */
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSDownloadManager;
using System.IO;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Used to check whether the item is valid when the art service disk download file does not exist and the file_path property is left.
    ///</summary>
    public class DataTestCommand : CommandBase
    {
        public DataTestCommand()
        {
        }

        public override void Execute()
        {
            ArtLog.E("DataTestCommand downloadTest Execute+");

            string url = "https://cdn-staging.example/public/promo_thumbnail/10_20180711085429.png";
            string filePath = "/opt/usr/home/owner/apps_rw/org.tizen.art-app/data/download_thumbnail_contents/test.png";

            if (File.Exists(filePath))
            {
                ArtLog.E($"DataTestCommand downloadTest 1: {filePath}" + "File.Exists : true");
            }
            else
            {
                ArtLog.E($"DataTestCommand downloadTest 1: {filePath}" + "File.Exists : false");
            }

            FSDownloadManager fSDownload = new FSDownloadManager();
            // The returned path is only logged. It is not compared with filePath.
            string path = fSDownload.GetPath(url, false);

            ArtLog.I($"DataTestCommand downloadTest: url: {url}, GetPath: {path}");

            if (File.Exists(filePath))
            {
                ArtLog.E($"DataTestCommand downloadTest 2: {filePath}" + "File.Exists : true");
            }
            else
            {
                ArtLog.E($"DataTestCommand downloadTest 2: {filePath}" + "File.Exists : false");
            }

            ArtLog.E("DataTestCommand downloadTest Execute-");
        }

        public override string ToString()
        {
            // This reports the thread calling ToString, which need not be the thread that ran
            // Execute.
            return "DataTestCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
