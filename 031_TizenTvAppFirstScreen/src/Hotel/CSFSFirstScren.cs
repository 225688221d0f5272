/*
 * Creates the hotel first-screen component, whose item list comes from CSFSCompFirstScreenCache
 * and which starts with one element. On construction it starts a 15-second one-shot delay that
 * later runs a demo check in the background. It also subscribes to disclaimer and category-list
 * changes, the same two sources that the cache's GetItems reads. Either change can call
 * ReloadChild so the shown elements follow the current state.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    /// <summary>
    /// First Screen Component Class
    /// </summary>
    public class CSFSFirstScren : Component, ITimer, CategoryListManager.ICategoryChanged, IDisclaimerChangedListener
    {
        public static readonly string CLASS_ID = "s/firstscreen";
        private CSTimer timer = null;
        private static readonly uint TIMER_DELAY = 15000;//Timeout 15s

        public CSFSFirstScren(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CSFSCompFirstScreenCache());

            // Elements has to be filled before CurrentElement is taken from index 0.
            Elements = new Element[]
            {   new CSFSFirstScreenElement(this, null)
            };

            CurrentElement = Elements[0];

            // The handler is set before Start so the first expiry already reaches OnTimer.
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
            timer.Start();
            // Registration happens last, after the control and elements exist, so a change event
            // never arrives at a half-built component.
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            Singleton<CategoryListManager>.GetInstance().RegisterCategoryChangedListener(this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CSFSFirstScren(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.Debug("FirstScreen OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Debug("FirstScreen OnPrepare");
            base.OnPrepare();
        }

        /// <summary>
        /// The demo check is handed to FSParallelThread instead of running on the timer callback,
        /// and getting the DemoChecker singleton is what triggers the check. CheckTime wraps it
        /// with the label "DemoCheck". OnTimer returns false once the task is queued.
        /// </summary>
        public bool OnTimer()
        {
            FSParallelThread.Task(delegate(Object o)
            {
                using (new CheckTime("DemoCheck"))
                {
                    Singleton<DemoChecker>.GetInstance();
                }

                return null;
            }, null, false, 5000);
            return false;
        }

        /// <summary>
        /// Any change to the category list rebuilds the children, because GetItems inserts those
        /// categories directly.
        /// </summary>
        public void OnCategoryChanged()
        {
            ReloadChild();
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.Debug("");
            // A reload happens only when the disclaimer is not agreed by default, which is the
            // branch where GetItems uses the built-in art, media and optional work categories.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                ReloadChild();
            }
        }
    }
}
