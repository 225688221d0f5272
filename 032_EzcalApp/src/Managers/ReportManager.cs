/*
 * Writes a plain-text calibration report under a fixed app data directory. The constructor makes
 * sure the directory exists. CreateReportFile chooses the current path and leaves an empty file
 * there. AppendLine and SetDescription add text to that file. CreateReportFile must run first:
 * until then path is null, File.Exists(null) returns false, and appends are silently skipped.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Managers
{
    class ReportManager : Singleton<ReportManager>
    {
        private string path;
        public ReportManager()
        {
            FSLogger.Error("create");
            CheckReportDirectory();
        }

        private void CheckReportDirectory()
        {
            // A failure here is only logged; the later CreateReportFile will then fail and log
            // too.
            string dir = "/opt/data/com.quavilor.tv.ezcalapp/report";
            try
            {
                // Determine whether the directory exists.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                    FSLogger.Error("CreateDirectory path: " + dir);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to Create Directory. err: " + e.Message);
            }
        }

        /// <summary>
        /// A null postfix gives ".../report" and "wb" gives ".../report_wb". An empty string is not
        /// null, so it gives ".../report_". Any existing file is deleted, and File.CreateText
        /// leaves a new empty file, closed when the using block ends.
        /// </summary>
        public void CreateReportFile(string postfix = null)
        {
            string tempPostfix;
            if (postfix == null)
            {
                tempPostfix = "";
            }
            else
            {
                tempPostfix = "_" + postfix;
            }

            path = "/opt/data/com.quavilor.tv.ezcalapp/report/report" + tempPostfix;
            FSLogger.Error("CreateReportFile. path: " + path);
            
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                using (StreamWriter sw = File.CreateText(path))
                {
                    FSLogger.Error("Success CreateReportFile. path: " + path);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to CreateReportFile. err: " + e.Message);
            }
        } 

        /// <summary>
        /// Each call opens the file in append mode and closes it again. Nothing is written if the
        /// file was never created or has been removed.
        /// </summary>
        public void AppendLine(string contents)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return;
                }

                using (StreamWriter sw = File.AppendText(path))
                {
                   sw.WriteLineAsync(contents); // Async Write
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to AppendLine. err: " + e.Message);
            }
        }

        /// <summary>
        /// Writes a fixed header block ending in a blank line. "Created at" uses local time in the
        /// default DateTime format.
        /// </summary>
        public void SetDescription(string mode)
        {
            AppendLine("===============================");
            AppendLine("Smart callibration report");
            AppendLine("===============================");
            AppendLine("Mode: " + mode);
            AppendLine("Created at: " + DateTime.Now);
            AppendLine("===============================");
            AppendLine("");
        }
    }
}
