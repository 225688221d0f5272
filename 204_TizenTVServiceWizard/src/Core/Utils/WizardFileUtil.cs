/*
 * Creates empty marker files under /tmp and the runtime directory of user 5001 so that other
 * processes can see which wizard stage has been reached, and polls for such markers. Every Make
 * method passes its paths to MakeFile, which creates the file or cuts an existing one to zero
 * length. MakeFile logs failures instead of throwing them. WaitFlag builds on IsFileExist,
 * checking once and then polling. No call order between the methods is required.
 */
using Tizen.TV.Service.CoBA.Common;
using System.IO;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardFileUtil
    {
        private static readonly string keyNeedSetupWizard = "db/boot/need_setup_wizard";
        private static readonly string keyFirstBootAfterOTM = "db/boot/firstboot_after_otm";

        /// <summary>
        /// The same marker is written in both places. MakeFile swallows exceptions, so a failure on
        /// the /tmp copy does not stop the second copy from being written.
        /// </summary>
        public static void MakeWizardActualReadyFlag()
        {
            string filepath1 = "/tmp/.pnp_wizard_actual_ready";
            string filepath2 = "/run/user/5001/.pnp_wizard_actual_ready";
            FSLogger.Debug("Make File /tmp/.pnp_wizard_actual_ready");
            MakeFile(filepath1);
            FSLogger.Debug("Make File /run/user/5001/.pnp_wizard_actual_ready");
            MakeFile(filepath2);
        }

        /// <summary>
        /// File.Exists returns false rather than throwing for a null, empty or malformed path and
        /// for an unreadable location, so any of these reads as "not there".
        /// </summary>
        public static bool IsFileExist(string FilePath)
        {
            if (File.Exists(FilePath))
            {
                FSLogger.Debug("File exit");
                return true;
            }
            return false;
        }

        public static void MakePNPAfterFlag()
        {
            string filepath = "/tmp/PNPAfterStart";
            FSLogger.Debug("Make File /tmp/PNPAfterStart");
            MakeFile(filepath);
        }

        /// <summary>
        /// The timeout argument is never read: polling is fixed at 100 checks 100 ms apart, about
        /// 10 seconds at most. Returns true if the file is already present on entry or shows up
        /// during polling.
        /// </summary>
        public static bool WaitFlag(string path, uint timeout)
        {
            // If this first check succeeds, the loop is skipped and true is returned at once.
            bool ret = IsFileExist(path);
            FSLogger.Error(path + " flag creation value");
            if (ret == false) {
                FSLogger.Error("start to wait " + path + " flag");
                // Each pass checks and then sleeps. For example, a file created 350 ms after entry
                // is missed at 0, 100, 200 and 300 ms and found on the fifth pass, at about 400
                // ms.
                for (int i=0; i<100; i++) 
                {
                    if (IsFileExist(path) == true) 
                    {
                        return true;
                    } 
                    else 
                    {
                        global::System.Threading.Thread.Sleep(100);
                        FSLogger.Info("Waiting for " + path + "...");
                    }
                }
                FSLogger.Error("failed to wait flag.");
            }
            // This is true only when the file existed on entry; after an unsuccessful poll, ret is
            // still false.
            return ret;
        }

        public static void MakeUIReadyFlag()
        {
            string filepath1 = "/tmp/.pnp_wizard_window_ready";
            FSLogger.Debug("Make File /tmp/.pnp_wizard_window_ready");
            MakeFile(filepath1);
            string filepath2 = "/run/user/5001/.pnp_wizard_window_ready";
            FSLogger.Debug("Make File /run/user/5001/.pnp_wizard_window_ready");
            MakeFile(filepath2);
        }

        public static void MakeLoadingFinishFlag()
        {
            string filepath1 = "/tmp/.wizard_loading_finish";
            FSLogger.Error("Make File /tmp/.wizard_loading_finish");
            MakeFile(filepath1);
        }

        /// <summary>
        /// File.Create creates the file or truncates an existing one, and Dispose releases the
        /// handle at once so no stream is left open. Errors such as a missing directory or denied
        /// access are only logged, so callers cannot tell that creation failed.
        /// </summary>
        private static void MakeFile(string path)
        {
            FSLogger.Info("path :" + path);
            try
            {
                File.Create(path).Dispose();
            }
            catch (global::System.Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
