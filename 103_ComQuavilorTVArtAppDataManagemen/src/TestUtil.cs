/*
 * Helpers for test runs: finding the test folder on the first mounted USB device, making a
 * timestamp for file names, and writing text files that replace any earlier file of the same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class TestUtil
    {
        public string GetTestUSBPath()
        {
            string path = string.Empty;
            if (StorageControl.Instance.GetUSBMountPathList(out List<string> usbMountPathList) && usbMountPathList.Count > 0)
            {
                // Only the first mount path is used. An empty result means no USB device, and
                // callers use it as the switch for saving.
                path = usbMountPathList[0] + "/LIFESTYLE_TEST/";
            }

            return path;
        }

        public string GetUTCDateTime()
        {
            DateTime currentDateTime = new DateTime();

            try
            {
                currentDateTime = DateTimeOffset.UtcNow.UtcDateTime;
            }
            catch (Exception)
            {
                currentDateTime = new DateTime();
            }

            // H gives the hour without padding, so nine o'clock gives "9" and fourteen gives "14".
            // If getting the time fails, the default DateTime is formatted instead.
            string currentDateTimeString = currentDateTime.ToString("yyyy-MM-dd_H-mm-ss");
            ArtLog.I($"currentDateTime({currentDateTimeString})");

            return currentDateTimeString;
        }

        public void SaveFile(string saveInfo, string path, string fileName)
        {
            try
            {
                // Empty text, path or name writes nothing, so failed requests leave no file.
                if (string.IsNullOrEmpty(saveInfo) || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
                {
                    ArtLog.I($"input IsNullOrEmpty");
                    return;
                }

                ArtLog.I($"path({path}), fileName({fileName})");
                StorageControl.Instance.CreateDirectory(path);
                path = path + fileName;

                // Deleting before appending makes the append a full overwrite.
                StorageControl.Instance.DeleteFile(path);
                File.AppendAllText(path, saveInfo, Encoding.UTF8);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
    }
}
