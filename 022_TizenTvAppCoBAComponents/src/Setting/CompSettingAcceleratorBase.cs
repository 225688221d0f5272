/*
 * Base component that holds an enable flag and pushes it down to its elements, plus a
 * WeakReference helper. SetEnableStatus stores the flag and then refreshes the elements. On the
 * main thread, as reported by BPIFactory, the refresh runs at once. On any other thread it is
 * posted through FSEventManager. UpdateItemByEnable, under autoLock, hands the flag to each
 * element that is a SettingAcceleratorElementBase, then calls UpdateElements and UpdateItem.
 */
using System;
using System.Threading;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingAcceleratorBase : Component
    {
        /// <summary>
        /// Starts true, so elements count as enabled until SetEnableStatus says otherwise.
        /// </summary>
        protected bool settingEnable = true;
        protected readonly object autoLock = new object();

        private FSPowerManager powerManager = new FSPowerManager();

        public CompSettingAcceleratorBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        { }

        protected bool IsStandByMode()
        {
            FSLogger.Debug(string.Format("Power State: {0}", powerManager?.PowerState()));
            // The null-conditional makes a missing power manager compare unequal to STANDBY, so
            // the result is false.
            if (powerManager?.PowerState() == FSPowerManager.State.STANDBY)
            {
                return true;
            }
            return false;
        }

        public virtual void UpdateEnable()
        { }

        protected virtual void UpdateItemByEnable(FSEventManager.Object obj)
        {
            try
            {
                // With no elements, the stored flag is kept but nothing is refreshed. Elements
                // added later pick it up only on the next refresh.
                if (Elements == null || Elements.Length == 0)
                {
                    FSLogger.Debug("Elements is empty");
                    return;
                }
                lock (autoLock)
                {
                    foreach (var Element in Elements)
                    {
                        (Element as SettingAcceleratorElementBase)?.UpdateEnable(settingEnable);
                    }
                    UpdateElements();
                    UpdateItem();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        protected void SetEnableStatus(bool enable)
        {
            FSLogger.Debug(string.Format("ID: {0} / enable: {1}", ID, enable));
            settingEnable = enable;
            // When called from a worker thread, the refresh is posted rather than run inline, so
            // it happens after this method returns.
            if (Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
            {
                FSLogger.Debug("Update by Main Thread");
                UpdateItemByEnable(null);
            }
            else
            {
                FSLogger.Debug("Update by Worker Thread");
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(UpdateItemByEnable), new FSEventManager.Object(this));
            }
        }
    }

    static class Ext
    {
        /// <summary>
        /// Returns the target, or null once it has been collected. CompSettingEnableChecker uses
        /// this to match and prune listeners.
        /// </summary>
        static public T Get<T>(this WeakReference<T> reference) where T : class
        {
            T tempT = null;

            if (reference.TryGetTarget(out tempT))
            {
                return tempT;
            }

            return null;
        }
    }
}
