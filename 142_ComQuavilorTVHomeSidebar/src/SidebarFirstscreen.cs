/*
 * Runs a sidebar first-screen component. The constructor sets up one first-screen element and
 * writes a launcher media category setting. Run creates the ready file, registers for platform,
 * disclaimer and category-change events, and starts the demo checker on a parallel task. Category
 * changes, and disclaimer changes away from the default, go through a restartable timer into
 * ReloadChild. UpdateRuntimeFocus refreshes the element, on the main thread or through Send, and
 * the first refresh schedules deletion of the socket ready file. OnExit stops the timer, disposes
 * the control and removes the listeners that Run added.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Tv.App.FirstScreen.Hotel;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Com.Quavilor.TV.Home.Sidebar
{
    public class SidebarFirstscreen : Component, ITimer, CategoryListManager.ICategoryChanged, IDisclaimerChangedListener, OnBPIListener
    {
        public static readonly string CLASS_ID = "s/firstscreen";
        /// <summary>
        /// Passed to GetTimer; each new trigger restarts the countdown, so a burst of changes
        /// produces a single reload.
        /// </summary>
        private static readonly uint TIMER_DELAY = 500;

        private CSTimer reloadTimer = null;
        /// <summary>
        /// Stays false until the first refresh in UpdateRuntimeFocus; while it is false, every call
        /// refreshes even if the focus did not change.
        /// </summary>
        private bool categoryReady = false;

        public SidebarFirstscreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new SidebarComponentControl(this, new SidebarCompFirstScreenCache(this));
            Elements = new Element[] { new SidebarFirstScreenElement(this, null) };
            CurrentElement = Elements[0];
            // update launcher media category
            List<string> category = new List<string>();
            category.Add("db/eden/launcher/list");
            Singleton<LauncherVconfManager>.GetInstance().SetLauncherVconf("d/media.category", category);
        }

        public override void Run(int syncCount = 0)
        {
            // When the DB-ready check fails, base.Run gets a sync count of 1 instead of the
            // caller's value.
            if(!HomeSidebarReady.IsHomeSidebarDBReady())
            {
                base.Run(1);
            }
            else
            {
                base.Run(syncCount);
            }
            HomeSidebarReady.CreateDBReadyFile();
            RegisterEvent();
            // The demo checker singleton is built off the caller's thread, and any exception is
            // logged so it does not escape the task.
            FSParallelThread.Task((param) =>
            {
                try
                {
                    using (new CheckTime("AddUsbCB"))
                    {
                        // Initialize AddUsbCB
                        Singleton<DemoChecker>.GetInstance();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }, null);
        }

        public override void OnExit()
        {
            base.OnExit();
            // Stopping and clearing the timer means a later StartReloadChildTimer builds a new one
            // instead of reusing this instance.
            reloadTimer?.Stop(true);
            reloadTimer = null;
            (m_control as SidebarComponentControl)?.Dispose();
            UnregisterEvent();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SidebarFirstscreen(parent, instanceId);
        }

        public bool OnTimer()
        {
            ReloadChild();
            return false;
        }

        public void OnCategoryChanged()
        {
            StartReloadChildTimer();
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.Debug();
            // A reload is triggered only when the disclaimer is not in its default-agree state.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                StartReloadChildTimer();
            }
        }

        public void UpdateRuntimeFocus(string id, long timestamp)
        {
            // Refreshes when SetRuntimeFocus reports a change or while the category is not yet
            // ready; if CurrentElement is not a SidebarFirstScreenElement, the null-coalesce gives
            // false and only the readiness check applies.
            if (((CurrentElement as SidebarFirstScreenElement)?.SetRuntimeFocus(id, timestamp) ?? false) || !categoryReady)
            {
                FSLogger.Info("update (runtime focus: %s1)", id);
                if (IsMainThread())
                {
                    CurrentElement.Update();
                    UpdateItem();
                    NotifyCategoryReady();
                }
                else
                {
                    // Off the main thread, the same three steps are wrapped in a callback and
                    // passed to Send instead of running on the calling thread.
                    Send(new FunctionCallback<FSEventManager.Object>((o) =>
                    {
                        CurrentElement.Update();
                        UpdateItem();
                        NotifyCategoryReady();
                    }), new FSEventManager.Object(null));
                }
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Info(e);
            switch (e)
            {
                case BPIEvent.BPI_EVENT_RESUME:
                    // If there is adding contents request, change page
                    if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.CATEGORY))
                    {
                        FSLogger.Info("Request to change category to add tile");
                        Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.CATEGORY);
                    }
                    break;
            }
        }

        private void NotifyCategoryReady()
        {
            // The flag is set before the thread starts, so later calls do nothing and only one
            // deletion thread is ever created.
            if (!categoryReady)
            {
                categoryReady = true;
                FSLogger.Error();
                Thread th = new Thread((object o) =>
                    {
                        // Sleeping on a separate thread delays the deletion by 10000 ms without
                        // blocking the caller.
                        Thread.Sleep(10000);
                        HomeSidebarReady.DeleteSocketReadyFile();
                    });
                th.Start();
            }
        }

        private void RegisterEvent()
        {
            BPIFactory.GetInstance().RegisterEvent(this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            Singleton<CategoryListManager>.GetInstance().RegisterCategoryChangedListener(this);
        }

        private void UnregisterEvent()
        {
            // Removes the listeners in the reverse order of RegisterEvent.
            Singleton<CategoryListManager>.GetInstance().UnregisterCategoryListChangedListener(this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        private void StartReloadChildTimer()
        {
            try
            {
                // Created on first use; later calls stop and restart it. For example, a category
                // change at 0 and a disclaimer change at 300 push ReloadChild to 300 plus
                // TIMER_DELAY.
                if (reloadTimer == null)
                {
                    reloadTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    reloadTimer.SetHandler(this);
                }
                else
                {
                    reloadTimer.Stop(true);
                }
                reloadTimer.Start();
            }
            catch (Exception e)
            {
                // A failure to get or start the timer is only logged, so that change causes no
                // reload.
                FSLogger.Error(e);
            }
        }

        private bool IsMainThread()
        {
            // Compares the platform's main thread ID with the current managed thread ID and logs
            // both when they differ.
            int mainTid = BPIFactory.GetInstance().MainThreadID();
            int curTid = Thread.CurrentThread.ManagedThreadId;
            if (mainTid != curTid)
            {
                FSLogger.Debug("ThreadID[%d1]  (Main:[%d2])", curTid, mainTid);
                return false;
            }
            return true;
        }
    }
}
