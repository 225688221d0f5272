using System.IO;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBuffer
    {
        /// <summary>Writes the image to a file (its bytes as they are: nothing is re-encoded); false when it cannot be written.</summary>
        public bool SaveToFile(string filePath)
        {
            try
            {
                var dir = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllBytes(filePath, Buffer ?? new byte[0]);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (global::System.UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
