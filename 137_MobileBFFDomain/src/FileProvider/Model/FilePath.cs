/*
 * Data pair linking a file id to its path string.
 */
namespace MobileBFF.Domain.FileProvider.Model
{
    public class FilePath
    {
        public string FileId { get; set; }
        public string Path { get; set; }
    }
}
