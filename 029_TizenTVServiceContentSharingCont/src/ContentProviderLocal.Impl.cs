/*
 * Classifies paths against the provider's fixed base directories and supplies the directory
 * helpers that queries and copies use. ValidatePath decides whether a path is inside a base path,
 * only an ancestor of one, or outside. For the first case GetDirectories lists real
 * subdirectories, and for the second it lists the next segment of each base path. CreateTargetPath
 * makes sure a copy destination's parent directory exists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    /// <summary>
    /// Description of ContentProviderLocal.
    /// </summary>
    public partial class ContentProviderLocal
    {
        private static readonly string LOCAL_CONTENT_ID_PREFIX = "L-CID";
        private static readonly char PATH_SEPARATOR = '/';
        private static readonly string STRING_PATH_SEPARATOR = "/";
        /// <summary>
        /// Order matters: LocalContentInfo builds each row in this order and maps a requested key
        /// to its value by its index here.
        /// </summary>
        private static readonly List<string> DefaultContentInfoKeyList = new List<string>()
        {
            nameof(ContentInfoKey.FileType),
            nameof(ContentInfoKey.Length),
            nameof(ContentInfoKey.Filename),
            nameof(ContentInfoKey.FullPath),
            nameof(ContentInfoKey.LocalFullPath)
        };

        private PathType ValidatePath(string path)
        {
            PathType type = PathType.NotSupported;
            string fullPath = Path.GetFullPath(path);
            // Example: /home/owner/data/x is All, /home/owner is DirectoryOnly because
            // /home/owner/apps_rw starts with it, and /etc is NotSupported.
            if (CONTENT_PROVIDER_BASEPATH.Any(item => IsWithinBasePath(fullPath, item)))
            {
                type = PathType.All;
            }
            else if (CONTENT_PROVIDER_BASEPATH.Any(item => item.StartsWith(fullPath, StringComparison.Ordinal)))
            {
                type = PathType.DirectoryOnly;
            }
            FSLogger.Info($"PathType: {type}");
            return type;
        }

        private static bool IsWithinBasePath(string fullPath, string basePath)
        {
            // The appended separator stops a sibling prefix from matching, so /media/usb is inside
            // /media but /mediafoo is not.
            return String.Equals(fullPath, basePath, StringComparison.Ordinal)
                || fullPath.StartsWith(basePath + STRING_PATH_SEPARATOR, StringComparison.Ordinal);
        }

        private DirectoryInfo[] GetDirectories(PathType pathType, string path)
        {
            List<DirectoryInfo> directories = new List<DirectoryInfo>();
            try
            {
                if (pathType == PathType.DirectoryOnly)
                {
                    // Split counts the empty segment before the leading separator, so /home/owner
                    // has depth 3 and /home/owner/apps_rw keeps 4 segments and stays whole. For /
                    // the depth is 1, and the sorted distinct result is /home, /media, /opt and
                    // /run.
                    int pathDepth = path == STRING_PATH_SEPARATOR ? 1 : path.Split(PATH_SEPARATOR).Length;

                    var dirList = CONTENT_PROVIDER_BASEPATH.Where(item => item.StartsWith(path));
                    if (dirList != null)
                    {
                        List<string> pathList = new List<string>();
                        foreach (var child in dirList)
                        { 
                            pathList.Add(String.Join(STRING_PATH_SEPARATOR, child.Split(PATH_SEPARATOR).ToList().GetRange(0, pathDepth+1)));
                        }

                        pathList.Sort();
                        foreach (var dir in pathList.Distinct())
                        {
                            directories.Add(new DirectoryInfo(dir));
                        }
                    }
                }
                else
                {
                    var parentDir = new DirectoryInfo(path);
                    return parentDir.GetDirectories();
                }
            }
            catch (Exception e)
            {
                // Any failure yields an empty array rather than a partial listing.
                FSLogger.Error($"Exception: {e}");
                directories.Clear();
            }
            return directories.ToArray();
        }

        private void CreateTargetPath(string path)
        {
            // Only the parent of path is created, so a target without a trailing separator must
            // already exist, while /home/owner/data/new/ creates new itself.
            string dirPath = Path.GetDirectoryName(path);
            DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
                FSLogger.Info("Created - [" + dirPath + "]");
            }
        }
    }
}
