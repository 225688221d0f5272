/*
 * Tracks whether the app runs for the first time by checking a marker file in the app's data
 * directory. When no current Application exists, or reading its directory throws, it falls back to
 * a fixed shared tmp path. Init runs the check on a thread-pool task, so IsFirstIn can still
 * return the default false until that task has taken the lock. All reads and writes of the flag
 * share one static lock.
 */
using System;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace com.quavilor.tv.CameraLauncher
{
    internal class IsFirstTimeComeIn : Singleton<IsFirstTimeComeIn>
    {
        const string FILE_NAME = "IsFirstTimeComeIn";
        private string settingsBasePath = string.Empty;
        private bool IsFirst = false;
        private static object IsFirstTimeComeInLock = new object();

        private IsFirstTimeComeIn() : base()
        {
            try
            {
                if (Application.Current != null)
                {
                    settingsBasePath = Application.Current.DirectoryInfo.Data;
                }
                else
                {
                    settingsBasePath = "/home/owner/share/tmp/";
                }
            }
            catch (Exception e)
            {
                Log.Info(Tag, e.ToString());
                settingsBasePath = "/home/owner/share/tmp/";
            }
        }

        public void Init()
        {
            Task.Run(() =>
            {
                lock(IsFirstTimeComeInLock)
                {
                    if (!Utils.IsExistFile(settingsBasePath, FILE_NAME))
                    {
                        // Creating the marker at once means only the first Init ever sees true;
                        // SetFirst can still override the flag for this run.
                        IsFirst = true;
                        Utils.CreateFile(settingsBasePath, FILE_NAME);
                    }
                    else
                    {
                        IsFirst = false;
                    }
                }
            }).ConfigureAwait(false);
        }

        public bool IsFirstIn()
        {
            lock(IsFirstTimeComeInLock)
            {
                return IsFirst;
            }
        }

        public void SetFirst(bool v)
        {
            lock(IsFirstTimeComeInLock)
            {
                IsFirst = v;
            }
        }
    }
}
