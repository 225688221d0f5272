/*
 * Pairs a storage directory with its byte quota. Threshold and Remained are 90% and 10% of Size,
 * computed with float multipliers and truncated to long.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed class StorageInfo
    {
        public string Path { get; set; }
        public long Size { get; set; }
        public long Threshold { get { return (long)(Size * 0.9f); } }
        public long Remained { get { return (long)(Size * 0.1f); } }

        public StorageInfo(string path, long size)
        {
            Path = path;
            Size = size;
        }
    }
}
