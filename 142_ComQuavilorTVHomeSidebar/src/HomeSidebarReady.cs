/*
 * Manages marker files that tell other processes about sidebar state. One is a DB-ready file whose
 * existence alone is the signal; the other is a category socket file holding a "0" or "1" payload.
 * CreateSocketReadyFile resets that file to "0", and SetSidebarCategoryReady later writes "1" into
 * it, creating it if absent. All file creation goes through CreateFile, which never overwrites an
 * existing file and logs I/O errors instead of throwing them.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.Home.Sidebar
{
    public static class HomeSidebarReady
    {
        private static readonly string socketCategoryReady = "/tmp/home_socket_category";
        private static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/db_ready";

        public static bool IsHomeSidebarDBReady()
        {
            if (!File.Exists(dbReady))
                return false;

            return true;
        }

        public static void CreateDBReadyFile()
        {
            CreateFile(dbReady);
        }

        public static void CreateSocketReadyFile()
        {
            // Deleting first is required because CreateFile skips existing files; without it, an
            // old "1" would survive.
            DeleteSocketReadyFile();
            CreateFile(socketCategoryReady, "0");
        }

        public static void SetSidebarCategoryReady()
        {
            FSLogger.CheckTimeC(socketCategoryReady);

            string content = "1";
            if (!File.Exists(socketCategoryReady))
            {
                CreateFile(socketCategoryReady, content);
            }
            else
            {
                // OpenOrCreate does not truncate, so this write overwrites the first bytes in
                // place. BinaryWriter writes a one-byte length prefix plus the character, the same
                // size as the earlier "0", so the file ends up holding "1". Exceptions on this
                // path are not caught here.
                using (Stream stream = File.Open(socketCategoryReady, FileMode.OpenOrCreate))
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(content);
                }

                FSLogger.Info($"{socketCategoryReady}. Write to {content}");
            }
        }

        public static void DeleteSocketReadyFile()
        {
            try
            {
                FSLogger.CheckTimeC(socketCategoryReady);

                if (File.Exists(socketCategoryReady))
                {
                    File.Delete(socketCategoryReady);

                    FSLogger.Info($"{socketCategoryReady} is removed");
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        private static void CreateFile(string filename, string content = null)
        {
            try
            {
                FSLogger.CheckTimeC(filename);

                if (File.Exists(filename))
                    return;

                // A null or empty content yields an empty file, which is all the DB-ready marker
                // needs.
                Stream stream = File.Open(filename, FileMode.Create);
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    if (!string.IsNullOrEmpty(content))
                        writer.Write(content);
                }

                FSLogger.Info($"{filename} is generated");
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
