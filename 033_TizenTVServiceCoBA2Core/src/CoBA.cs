using System;
using System.Collections.Concurrent;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.BPI;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA2.Core
{
    public sealed partial class CoBA
    {
        private static PreviewManager pm;
        private static Tizen.TV.Service.CoBA.Common.FSDownloadManager dm;

        public static void Initialize(CoBAInitData initData, long time = 0)
        {
            long start = time == 0 ? FSLogger.CurrentTime() : time;
            FSLogger.CheckTimeC("1");
            CoBAVersionManager.CoBAVersion = CoBAVersionManager.Version.T14;
            FSEventManager.Initialize();

            // #T0
            long aTime = FSLogger.CurrentTime();
            BPIFactory.SetPackageName(initData.presentationPackageName);
            FSLogger.Initialize(initData.packageName, initData.logTag, initData.fileLogPath, initData.packageOwnerEmail);
            long bTime = FSLogger.CurrentTime();
            FSParallelThread.Initialize(initData.numParallelThread);
            FSLazyThread.Initialize();
            long cTime = FSLogger.CurrentTime();
            DB.Initialize(initData.packageName);
            long dTime = FSLogger.CurrentTime();
            Singleton<ComponentManager>.GetInstance().PreStart();
            long eTime = FSLogger.CurrentTime();

            start = FSLogger.CurrentTime() - start;
            FSLogger.CheckTimeC("Initialize Start : %d1", start);
            FSLogger.CheckTimeC("Initialize Start : %d1, %d2, %d3, %d4, %d5", aTime, bTime, cTime, dTime, eTime);

            FSDebug.Initialize();
            int step = 0;

            // #T2
            FSLazyThread.RegisterJob(new DelegateJob((o) =>
            {
#if DEBUG
                using (new CheckTime(CheckTime.ALL, FSString.Format("#T4 Initialize")))
#endif
                {
                    FSParallelThread.Task(new WorkerTask((oo) =>
                    {
                        FSLogger.DebugC("new PM");
                        pm = new PreviewManager();
                        return null;
                    }), null);
                    FSParallelThread.Task(new WorkerTask((ooo) =>
                    {
                        FSLogger.DebugC("new DM");
                        dm = new Tizen.TV.Service.CoBA.Common.FSDownloadManager();
                        return null;
                    }), null);
                }
                FSLogger.DebugC("IsEdenProfile : %s1 / ChipSet : %s2", FSSystemProperty.IsEdenProfile ? "T":"F", FSSystemProperty.Chipset);
            }), "CoBA.Initialize");

            // #T4
            using (new CheckTime(CheckTime.ALL, $"Initialize : Step {step++} ComponentManager.GetInstance().Start()"))
            {
                Singleton<ComponentManager>.GetInstance().Start();
            }

            // #T6
            Task task = null;
            if (!string.IsNullOrEmpty(initData.resourcePackageName))
            {
                using (new CheckTime(CheckTime.ALL, $"Initialize : Step {step++} SetPath"))
                {
                    task = new Task(() => { Singleton<ResourceManager>.GetInstance().SetPath(initData.resourcePackageName); });
                    task.Start();
                }
            }

            // #T8
            BPIBase bpi = null;
            using (new CheckTime(CheckTime.ALL, $"Initialize : Step {step++} AllocInstance"))
            {
                bpi = BPIFactory.AllocInstance(initData.presentationDllName, initData.presentationPackageName);
                if (bpi == null)
                {
                    throw new Exception("Check the bpi type !!!");
                }
            }

            using (new CheckTime(CheckTime.ALL, $"Initialize : Step {step++} DelegateJob"))
            {
                FSLazyThread.RegisterJob(new DelegateJob(m_LTMain), "CoBA.Initialize");
            }

            // #T10
            using (new CheckTime(CheckTime.ALL, $"Initialize : Step {step++} RegisterApp"))
            {
                bpi.RegisterApp(initData.bpiMain);
            }

            // #T12
            using (new CheckTime(CheckTime.ALL, $"Initialize : Step {step++} RegisterApp CoBA"))
            {
                bpi.RegisterApp(new CoBAMain(initData.initialFocusID, initData.audioFeedback));
            }

            // #T14
            Singleton<ComponentManager>.GetInstance().Sync();

            // #end
            // #T22
            FSLogger.CheckTimeC("Initialize END : %d1", FSLogger.CurrentTime()-start);

            // #T24
            task?.Wait();

            // #T26
            if (!string.IsNullOrEmpty(initData.launcherType))
            {
                AppListManager.LauncherType = initData.launcherType;
            }

            PrintVersion();
            FSLogger.DebugC(".");
        }

        public static void Start(string[] args)
        {
            FSLogger.DebugC("Start");
            BPIFactory2.GetInstance().RunApplication(args);
        }

        public static void Finish()
        {
            Tizen.TV.Service.CoBA.Core.CoBA.Finish();
        }

        public static void Preload()
        {
            FSEventManager.Initialize();
            BPIFactory2.GetInstance(); // Preloading Native Library
        }
    }
}
