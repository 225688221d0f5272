/*
 * Thin wrappers over System.IO file calls: delete only when the file is present, move while
 * swallowing any exception, and copy with overwrite.
 */
using System.IO;

namespace ReflectionEliminatorService
{
    class FileUtils
    {
        public static void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public static void TryMoveFile(string originalFilePath, string targetFilePath)
        {
            try
            {
                // Any failure, such as a missing source or an existing target, is silently
                // ignored.
                File.Move(originalFilePath, targetFilePath);
            } catch { }
        }

        public static void CopyFile(string originalFilePath, string targetFilePath)
        {
            File.Copy(originalFilePath, targetFilePath, true);
        }
    }
}
