using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Carries one download progress report: the source URL, the target and the current percentage.
    /// The values are stored exactly as given.
    /// </summary>
    public class DownloadStateEventArgs : EventArgs
    {
        public DownloadStateEventArgs(string url, string target, int currentPercent)
        {
            Url = url;
            Target = target;
            CurrentPercent = currentPercent;
        }

        public string Url { get; set; }
        public string Target { get; set; }
        public int CurrentPercent { get; set; }
    }
}
