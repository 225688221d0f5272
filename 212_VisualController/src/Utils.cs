/*
 * Static helpers that wrap platform calls: launching applications, reading and writing vconf keys,
 * looking up application ids and types, registering a vconf change callback, and clearing the
 * read-write data folder after a system reset. Most helpers catch and log exceptions and return a
 * fallback value instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.System;
using AppControl = Tizen.Applications.AppControl;
using System.IO;
using Newtonsoft.Json;

namespace VisualController
{
    class Utils
    {
        /// <summary>
        /// Extra data is attached only when key is non-empty. The launch request is sent on a pool
        /// thread and not awaited, so the catch block covers only building the request.
        /// </summary>
        public static void LaunchApp(string appId, string key = "", string value="")
        {
            LOG.E($"Launch App: {appId}");
            AppControl appControl = new AppControl
            {
                Operation = AppControlOperations.Default,
                ApplicationId = appId,
            };
            try
            {
                if (string.IsNullOrEmpty(key) == false)
                {
                    appControl.ExtraData.Add(key, value);
                }
                Task.Run(()=>AppControl.SendLaunchRequest(appControl));
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
        }

        public static void SetVconfString(string key, string value)
        {
            try
            {
                LOG.E($"SetVconf: {key}, {value}");
                Vconf.SetString(key, value);
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
        }

        public static void SetVconfBool(string key, bool value)
        {
            try
            {
                LOG.E($"SetVconf: {key}, {value}");
                Vconf.SetBool(key, value);
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
        }

        /// Process the case where already executed VS and Reset the system.
        /// Using the System Man-datory Reset module, most volatile data is deleted.
        /// However, data on `rw-data` is not deleted.
        /// So check the number of resets to delete the files stored in `rw-data`
        public static void HandleResetCase()
        {
            // Data files are kept only when a stored count record exists, it equals the current
            // counts and the cold boot flag reads false. Example: stored factory 2 and service 0,
            // current 2 and 0, no cold boot, so the method returns early. After another factory
            // reset the factory count is 3, so every file is deleted, the count file included, and
            // the new counts are written back.
            string resetCountJson = DEFINE.RW_DATA_PATH + DEFINE.RESET_COUNT_JSON;
            try
            {
                var curResetCount = LoadResetCounts();
                if (File.Exists(resetCountJson))
                {
                    string data = File.ReadAllText(resetCountJson);
                    var prevResetCount = JsonConvert.DeserializeObject<ResetCounts>(data);

                    // GetVconfBool returns true when the read fails, so an unreadable flag also
                    // leads to deletion.
                    if (curResetCount.Equals(prevResetCount) && !GetVconfBool(VconfKeys.IS_COLD_BOOT_STATE))
                        return;
                }
                DeleteDirectoryFiles(DEFINE.RW_DATA_PATH);

                string newData = JsonConvert.SerializeObject(curResetCount);
                File.WriteAllText(resetCountJson, newData);
            }
            catch (Exception e)
            {
                LOG.E(e.Message);
            }
        }

        /// <summary>
        /// Deletes only top-level files, not subdirectories; the first failed delete stops the loop
        /// because the try encloses it.
        /// </summary>
        static void DeleteDirectoryFiles(string directory)
        {
            try
            {
                var files = Directory.GetFiles(directory);
                foreach (string file in files)
                {
                    LOG.E($"Delete File {file}");
                    File.Delete(file);
                }
            }
            catch (Exception e)
            {
                LOG.E(e.Message);
            }
        }
        
        static ResetCounts LoadResetCounts()
        {
            return new ResetCounts
            {
                factoryResetCount = GetVconfInt(VconfKeys.FACTORY_RESET_COUNT),
                serviceResetCount = GetVconfInt(VconfKeys.SERVICE_RESET_COUNT),
            };
        }

        /// <summary>
        /// Starts at -1, so a read that throws before writing the value yields -1; callers treat -1
        /// as unavailable.
        /// </summary>
        public static int GetVconfInt(string key)
        {
            int result = -1;
            try
            {
                Vconf.GetInt(key, out result);
                LOG.I($"GetVconf: {key}, result: {result}");
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
            return result;
        }
        /// <summary>
        /// Starts at true, which is returned when the read throws before writing the value.
        /// </summary>
        public static bool GetVconfBool(string key)
        {
            bool result = true;
            try
            {
                Vconf.GetBool(key, out result);
                LOG.I($"GetVconf: {key}, result: {result}");
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string when the read throws.
        /// </summary>
        public static string GetVconfString(string key)
        {
            string result = "";
            try
            {
                result = Vconf.GetString(key);
                LOG.I($"GetVconf: {key}, result: {result}");
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string when the lookup throws.
        /// </summary>
        public static string GetAppIdByProcessId(int processId)
        {
            try
            {
                string appId = ApplicationManager.GetAppId(processId);
                return appId;
            }
            catch (Exception e)
            {
                LOG.E("Exception: " + e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the application type of an installed application, or an empty string when no
        /// info comes back.
        /// </summary>
        public static string GetAppInfoByAppId(string appId)
        {
            var info = ApplicationManager.GetInstalledApplication(appId);
            return info?.ApplicationType ?? "";
        }

        public static string GetWebappIdOnHBBTV()
        {
            return GetVconfString(VconfKeys.HBBTV_APP_ID);
        }

        /// <summary>
        /// Registers callBack for changes of the mouse primary button key, with no user data
        /// pointer.
        /// </summary>
        public static void ChangedPrimaryButton(Vconf.VconfCallBack callBack)
        {
            try
            {
                Vconf.NotifyKeyChanged(VconfKeys.MOUSE_PRIMARY_BUTTON, callBack, IntPtr.Zero);
            }
            catch (Exception e)
            {
                LOG.E("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Copies the native key node into a managed struct and reads its integer value; any
        /// exception yields -1.
        /// </summary>
        public static int GetVconfNodeValue(IntPtr node)
        {
            try
            {
                VconfKeyNode node_value = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
                int val = Vconf.KeynodeGetInt(ref node_value);
                if (  val == -1 )
                    return -1;
                else
                    return val;
            }
            catch (Exception e)
            {
                LOG.E("Exception: " + e.Message);
                return -1;
            }
        }

    }
}
