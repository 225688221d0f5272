/*
 * Keeps a per-package flag recording whether the user checked the not-show-again option for the
 * add-to-home popup. The map is persisted as JSON under the application's data directory, or a
 * shared temp directory as a fallback. It is loaded on a background task, updated and saved whole
 * by SyncDataToLocalFile, and queried by GetNotShowAgainChecked; all three run under one static
 * lock. Unknown package ids read as false, so a missing or corrupt file yields that default for
 * every package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace com.quavilor.tv.CameraLauncher
{
    class CameraServiceListSetting : Singleton<CameraServiceListSetting>
    {
        private const string FILE_NAME = "NotShowAddtoHomePopupSettings";
        private Dictionary<string, CameraServiceStatus> settingInfo = new Dictionary<string, CameraServiceStatus>();
        /// <summary>
        /// Value stored per package id; Json.NET writes it as an object with one
        /// IsNotShowAgainChecked property.
        /// </summary>
        private class CameraServiceStatus {
            public bool IsNotShowAgainChecked { get; set; }
        }

        /// <summary>
        /// Joined directly with FILE_NAME, so it must end with a path separator.
        /// </summary>
        private string settingsBasePath = string.Empty;
        private string settingsPath = string.Empty;

        private CameraServiceListSetting()
        {
            try
            {
                // The shared temp directory is used when there is no current application or
                // reading its data directory throws.
                if (Application.Current != null)
                {
                    settingsBasePath = Application.Current.DirectoryInfo.Data;
                }
                else
                {
                    settingsBasePath = "/home/owner/share/tmp/";
                }
            }
            catch (Exception ex)
            {
                Log.Info("CameraLauncher", ex.ToString());
                settingsBasePath = "/home/owner/share/tmp/";
            }
            // settingsPath is derived once here; a later change to settingsBasePath needs another
            // SetPath call.
            SetPath();
        }

        private void SetPath()
        {
            settingsPath = settingsBasePath + FILE_NAME;
            Log.Info("CameraLauncher", "settingsPath is:" + settingsPath);
        }

        /// <summary>
        /// Returns at once while the file is read on a pool thread, so a lookup made right after
        /// this call may still see an empty map.
        /// </summary>
        public void LoadCameraSerivceSetting()
        {
            Log.Info("CameraLauncher", "Start.");
            Task.Run(() =>
            {
                // Loading holds the static lock while it clears and replaces the dictionary. Sync
                // and lookup methods take the same lock.
                lock (dicNotShowAddtoHomePopupInfoLock)
                {
                    Log.Info("CameraLauncher", "LoadSettings. settingsPath :" + settingsPath);
                    try
                    {
                        // The map is emptied first, so a missing file or a null deserialization
                        // result leaves every package at false.
                        settingInfo.Clear();
                        // Presence is tested on the ".1" file name while the reader is given the
                        // base path; DeleteSettingsFiles removes the ".1" and ".2" files.
                        if (!Utils.IsExistFile(settingsPath + ".1", string.Empty))
                        {
                            Log.Info("CameraLauncher", "There is no settings file : " + settingsPath);
                            return;
                        }
                        Dictionary<string, CameraServiceStatus> tempSettingInfo = new Dictionary<string, CameraServiceStatus>();
                        using (FSStreamReader reader = new FSStreamReader(settingsPath))
                        {
                            tempSettingInfo = JsonConvert.DeserializeObject<Dictionary<string, CameraServiceStatus>>(reader.ReadToEnd());
                            if (tempSettingInfo != null)
                            {
                                // A null result, such as from a file holding the JSON literal
                                // null, keeps the cleared map instead of storing null.
                                settingInfo = tempSettingInfo;
                            }
                        }
                    }
                    catch (FileNotFoundException ex)
                    {
                        Log.Info("CameraLauncher", "FileNotFoundException : " + ex.ToString());
                    }
                    catch (JsonException ex)
                    {
                        Log.Info("CameraLauncher", "JsonException : " + ex.ToString());
                        // Corrupt JSON deletes both stored files so the next load finds none; the
                        // map stays empty.
                        DeleteSettingsFiles();
                    }
                    catch (Exception ex)
                    {
                        Log.Info("CameraLauncher", "failed to load dicSettingsInfo info :" + ex.ToString());
                        settingInfo.Clear();
                    }
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Failures are logged and not rethrown, so callers inside catch blocks do not throw again.
        /// </summary>
        private void DeleteSettingsFiles()
        {
            try
            {
                File.Delete(settingsPath + ".1");
                File.Delete(settingsPath + ".2");
            }
            catch (Exception ex)
            {
                Log.Info("CameraLauncher", ex.ToString());
            }
        }

        /// <summary>
        /// Writes the whole map each time. It takes no lock itself and is called only from
        /// SyncDataToLocalFile, which holds the lock. A failed save deletes both files while the
        /// in-memory map keeps its entries.
        /// </summary>
        private void SaveCameraSerivceSetting()
        {
            Log.Info("CameraLauncher", "SaveSettings. settingsPath :/home/owner/share/tmp/");
            try
            {
                string saveText = JsonConvert.SerializeObject(settingInfo);
                Log.Info("CameraLauncher", saveText);
                using (FSStreamWriter writer = new FSStreamWriter(settingsPath))
                {
                    writer.WriteLine(saveText);
                }
            }
            catch (Exception ex)
            {
                Log.Info("CameraLauncher", "failed to save sac : " + ex.ToString());
                DeleteSettingsFiles();
            }
        }

        /// <summary>
        /// Inserts or updates the entry and then saves; for example, calls with ("a", true) and
        /// then ("a", false) leave one entry for "a" set to false. Saving inside the lock keeps
        /// file writes in the same order as the updates.
        /// </summary>
        public void SyncDataToLocalFile(string packageId, bool isNotShowAgainChecked)
        {
            lock (dicNotShowAddtoHomePopupInfoLock)
            {
            if(settingInfo == null)
            {
                settingInfo = new Dictionary<string, CameraServiceStatus>();
                CameraServiceStatus temp = new CameraServiceStatus();
                temp.IsNotShowAgainChecked = isNotShowAgainChecked;
                settingInfo.Add(packageId, temp);
            }
            else
            {
                CameraServiceStatus temp;
                if( settingInfo.TryGetValue(packageId,out temp))
                {
                    temp.IsNotShowAgainChecked = isNotShowAgainChecked;
                }
                else
                {
                    temp = new CameraServiceStatus();
                    temp.IsNotShowAgainChecked = isNotShowAgainChecked;
                    settingInfo.Add(packageId, temp);
                }
            }
            SaveCameraSerivceSetting();
            }
        }

        /// <summary>
        /// Returns false for any package without a stored entry, including before the background
        /// load has filled the map.
        /// </summary>
        public bool GetNotShowAgainChecked(string packageId)
        {
            lock (dicNotShowAddtoHomePopupInfoLock)
            {
            if(settingInfo == null)
            {
                return false;
            }
            else
            {
                CameraServiceStatus temp;
                if( settingInfo.TryGetValue(packageId, out temp) )
                {
                    return temp.IsNotShowAgainChecked;
                }
                else
                {
                    return false;
                }
            }
            }
        }

        /// <summary>
        /// Static, so every instance shares it; it guards both the map and the saved file.
        /// </summary>
        private static object dicNotShowAddtoHomePopupInfoLock = new object();



    }
}
