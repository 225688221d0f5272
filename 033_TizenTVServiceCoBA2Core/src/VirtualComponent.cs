/*
 * Builds and tears down trees of components flagged IsVirtual, and only permits this from the BPI
 * main thread. Create instantiates and runs the root, then walks each component's CacheList to
 * create missing children. Destroy walks m_control.listComponent depth-first and calls OnExit on
 * each node. Both walks share the static startTime. Once allocPeriod has elapsed since the last
 * reset, the walk pauses 500 ms and restarts the timer.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.BPI;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA2.Core
{
    public class VirtualComponent
    {
        /// <summary>
        /// Time of the last pause or walk start, as returned by FSLogger.CurrentTime.
        /// </summary>
        static private long startTime = 0;
        /// <summary>
        /// Example: with startTime 1000 and now 11000, the difference is 10000, which is at least
        /// 10000, so the walk pauses.
        /// </summary>
        const long allocPeriod = 10 * 1000L;

        /// <summary>
        /// Throws off the main thread. Returns null when ComponentManager produces no instance,
        /// with no children created.
        /// </summary>
        public static async Task<Component> Create(string id)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            if(CheckMainThread() == false)
            {
                throw new global::System.Exception("Create not called by main thread");
            }
            
            // The using block spans the awaited child creation, so the timing covers it.
            using (new CheckTime("Create " + id))
            {
                Component component = Singleton<ComponentManager>.GetInstance().Instance(id);
                if (component != null)
                {
                    component.IsVirtual = true;

                    component.Run(0);

                    // Resetting here gives child creation a full period before its first pause.
                    startTime = FSLogger.CurrentTime();
                    await CreateChild(component);
                }

                return component;
            }
        }

        public static void Destroy(Component component)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            if(CheckMainThread() == false)
            {
                throw new global::System.Exception("Destroy not called by main thread");
            }
            
            FSLogger.DebugC(component?.ID, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL);

            // Restarts the timer so the destroy walk begins with a full period.
            startTime = startTime = FSLogger.CurrentTime();
            DestroyChild(component);
        }

        /// <summary>
        /// Children get OnExit before their parent unless a pause intervenes. A node without
        /// m_control still gets OnExit.
        /// </summary>
        private static async void DestroyChild(Component component)
        {
            if(component.m_control != null)
            {
                foreach (Component child in component.m_control.listComponent) {

                    long nowTime = FSLogger.CurrentTime();
                    if(nowTime - startTime >= allocPeriod)
                    {
                        await Task.Delay(500);

                        startTime = FSLogger.CurrentTime();
                    }

                    // Not awaited, so a child subtree that pauses continues after this loop moves
                    // on.
                    DestroyChild(child);
                }
            }

            component.OnExit();
            component = null;
        }

        private static bool CheckMainThread()
        {
            // Compares the BPI-reported main thread id with the current managed thread id and logs
            // both on mismatch.
            int mainThreadId = BPIFactory.GetInstance().MainThreadID();
            int currentThreadId = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
            
            if(mainThreadId != currentThreadId)
            {
                FSLogger.ErrorC("ThreadID[%d1]  (Main:[%d2])", currentThreadId, mainThreadId);
                return false;
            }

            return true;
        }

        private static async Task CreateChild(Component component)
        {
            FSLogger.DebugC(component?.ID, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL);
            var childList = component.CacheList();
            if (childList != null)
            {
                foreach (string childId in childList)
                {
                    long nowTime = FSLogger.CurrentTime();
                    if(nowTime - startTime >= allocPeriod)
                    {
                        await Task.Delay(500);

                        startTime = FSLogger.CurrentTime();
                    }

                    // A child already in listComponent is only re-flagged virtual; its own
                    // CacheList is not walked.
                    Component child = component.m_control.listComponent.Find(match: item => item.ID == childId);

                    if (child != null)
                    {
                        child.IsVirtual = true;
                    }
                    else
                    {
                        // New children are created with this component as parent, run, and
                        // registered before recursing.
                        child = Singleton<ComponentManager>.GetInstance().Instance(childId, component);
                        if (child != null)
                        {
                            child.IsVirtual = true;

                            child.Run(0);
                            component.m_control.listComponent.Add(child);

                            // Not awaited, so Create can finish while a deeper subtree is still
                            // paused.
                            CreateChild(child);
                        }
                    }
                }
            }
            else
            {
                // A null CacheList means no children to create.
                FSLogger.DebugC("%s1 has no child", FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, FSLogger.UNDEF_INT, component.ID, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_STR, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL, FSLogger.UNDEF_DBL);
            }
        }
    }
}
