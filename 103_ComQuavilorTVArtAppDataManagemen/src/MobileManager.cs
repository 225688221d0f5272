/*
 * Provides a single named command task, created once by the static Instance under the name
 * "ArtMobileManager"; the private constructor leaves that property as the only way to reach it.
 * Its lifecycle hooks and MobileInitialize only write log lines, with the hooks adding the managed
 * thread ID. IsPossibleToLaunch reads system keys and checks running apps, returning false as soon
 * as any blocking condition is found and true otherwise.
 */
using System.Threading;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileManager : CommandTask
    {
        private MobileManager(string name)
            : base(name)
        {
        }

        protected override void OnCreate()
        {
            ArtLog.E(" OnCreate! Thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId);
        }

        protected override void OnDestroy()
        {
            ArtLog.E(" OnDestroy! Thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
        public void MobileInitialize()
        {
            ArtLog.E("+");
        }

        internal bool IsPossibleToLaunch()
        { 
            string wizardMode;
            // If the wizard key cannot be read, this check is skipped and the checks below still
            // run; only the three listed modes block.
            if (VconfKeyUtil.GetVconfString("memory/wizard/wizard_mode", out wizardMode))
            {
                bool IsWizardRuning = false;
                if (wizardMode == "PNP_SETUP")
                {
                    IsWizardRuning = true;
                }
                else if (wizardMode == "INITIAL_SETUP")
                {
                    IsWizardRuning = true;
                }
                else if (wizardMode == "SMARTHUB_SETUP")
                {
                    IsWizardRuning = true;
                }
                ArtLog.I("SetupWizard is running  " + wizardMode + "  ignore Play()");
                if (IsWizardRuning == true)
                {
                    return false;
                }
            }


            if (ApplicationManager.IsRunning("org.tizen.channel-search"))
            {
                ArtLog.W("Channel-search is active, ignore Play()");
                return false;
            }

            if (ApplicationManager.IsRunning("org.tizen.tv.swu"))
            {
                ArtLog.W("SWU is active, ignore Play()");
                return false;
            }

            // A failed read does not block; only a read value of exactly 1 returns false, and the
            // same holds for the demo key below.
            if (VconfKeyUtil.GetVconfInt("memory/factoryapp/factory_mode", out int factory) && factory == 1)
            {
                ArtLog.W("Factory is active, ignore Play()\n");
                return false;
            }

            if (VconfKeyUtil.GetVconfInt("db/menu/usbsyncdemo/state", out int usbSync) && usbSync == 1)
            {
                ArtLog.W("usbsyncdemo - ignore Play()\n");
                return false;
            } 

            return true;
        }

        public static MobileManager Instance { get; } = new MobileManager("ArtMobileManager");

    }
}
