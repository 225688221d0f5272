/*
 * Exposes package installation and installed-status checks by store id, with install progress
 * pushed to registered listeners. Every wrapper object forwards its calls to one shared inner
 * instance, which is created by the first wrapper and dropped when the last wrapper is finalized,
 * so listeners and pending installs are shared across wrappers. Install records the store id,
 * hands the request to the app manager and returns at once. Status callbacks then arrive in
 * InstallNotify, which maps them to EventType, clears the id on a final outcome and passes the
 * event to a snapshot of the listeners.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Library for Package Install
    /// </summary>
    public sealed class FSPackageInstaller
    {
        /// <summary>
        /// Event Type
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// successful
            /// </summary>
            Success,

            /// <summary>
            /// In progress
            /// </summary>
            InProgress,

            /// <summary>
            /// Failed
            /// </summary>
            Failed,

            /// <summary>
            /// Downloading
            /// </summary>
            Downloading
        }
        /// <summary>
        /// Listener Interface
        /// </summary>
        public interface IListener
        {
            /// <summary>
            /// Send Event
            /// </summary>
            /// <param name="e"></param>
            /// <param name="progress"></param>
            /// <param name="storeId"></param>
            void OnInstallEvent(EventType e, int progress,string storeId);
        }

        /// <summary>
        /// Shared inner instance for all wrappers; it is null before the first wrapper is built and
        /// again after the last one is finalized.
        /// </summary>
        private static FSPackageInstallerST st = null;
        /// <summary>
        /// Number of live wrappers, for example 2 after two constructions and 1 after one of them
        /// is finalized, which keeps the shared instance alive.
        /// </summary>
        private static int stCnt = 0;
        private static readonly object stLock = new object();

        /// <summary>
        /// constructor
        /// </summary>
        public FSPackageInstaller()
        {
            // The privilege check runs before any shared state is created or counted.
            FSPrivilegeUtil.PrivilegeChecker();
            // The lock is shared by all wrappers, so two wrappers built at the same time
            // exclude each other around the shared counter.
            lock (stLock)
            {
                // Only the first wrapper creates the inner instance; later wrappers reuse it, so
                // they see the same listeners and pending installs.
                if (stCnt == 0)
                {
                    st = new FSPackageInstallerST();
                }
                stCnt++;
            }
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~FSPackageInstaller()
        {
            // Finalizers run on the garbage collector's thread, so the same lock as the
            // constructor guards the counter.
            lock (stLock)
            {
                stCnt--;
                if (stCnt == 0)
                {
                    // Once the count reaches zero, the next constructor builds a fresh instance
                    // with empty listener and pending lists.
                    st = null;
                }
            }
        }

        /// <summary>
        /// Add Listener
        /// </summary>
        /// <param name="listener"></param>
        public void AddListener(IListener listener)
        {
            // The listener goes into the shared instance, so it also receives events for installs
            // started through other wrappers.
            st.AddListener(listener);
        }

        /// <summary>
        /// Remove Listener
        /// </summary>
        /// <param name="listener"></param>
        public void RemoveListener(IListener listener)
        {
            st.RemoveListener(listener);
        }

        /// <summary>
        /// Is installed ?
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        public bool IsInstalled(string storeId)
        {
            FSLogger.DebugC("IsInstalled : %s1", storeId);
            // The result comes from an app database lookup; a lookup error is also reported as
            // false.
            return st.IsInstalled(storeId);
        }

        /// <summary>
        /// Install with storeId
        /// </summary>
        /// <param name="storeId"></param>
        public void Install(string storeId)
        {
            FSLogger.DebugC("Install : %s1", storeId);
            // Returns once the request is queued; the outcome arrives later through
            // OnInstallEvent.
            st.Install(storeId);
        }

        /// <summary>
        /// Impl
        /// </summary>
        internal class FSPackageInstallerST
        {
            /// <summary>
            /// Guarded by locking on the list itself; InstallNotify walks a copy.
            /// </summary>
            private List<IListener> listListener = new List<IListener>();
            private AppManager appManager = null;
            private AppDB appDB = null;
            /// <summary>
            /// Store ids with an install request that has not reached success or failure; locked on
            /// itself and used to reject duplicate requests.
            /// </summary>
            private List<string> progressList = new List<string>();

            /// <summary>
            /// constructor
            /// </summary>
            public FSPackageInstallerST()
            {
                appManager = new AppManager();
                appDB = new AppDB();
            }

            /// <summary>
            /// destructor
            /// </summary>
            ~FSPackageInstallerST()
            {
                appManager = null;
                appDB = null;
                listListener.Clear();
                lock (progressList)
                {
                    progressList.Clear();
                }
            }
            /// <summary>
            /// Add Listener
            /// </summary>
            /// <param name="listener"></param>
            public void AddListener(IListener listener)
            {
                FSLogger.DebugC("AddListener");
                lock (listListener)
                {
                    listListener.Add(listener);
                }
            }

            /// <summary>
            /// Remove Listener
            /// </summary>
            /// <param name="listener"></param>
            public void RemoveListener(IListener listener)
            {
                FSLogger.DebugC("RemoveListener");
                lock (listListener)
                {
                    listListener.Remove(listener);
                }
            }

            /// <summary>
            /// Is installed ?
            /// </summary>
            /// <param name="storeId"></param>
            /// <returns></returns>
            public bool IsInstalled(string storeId)
            {
                try
                {
                    DownloadableApp app = appDB.GetDownloadableApp(storeId);
                    FSLogger.DebugC("AppId:%s1, storedId:%s2", app?.AppId, storeId);

                    // A null record from the database means the app is not installed.
                    if (app == null)
                        return false;
                    else
                        return true;
                }
                catch (DownLoadableAppException e)
                {
                    // Library exceptions are logged at debug level, other exceptions through the
                    // exception logger; both fall through to return false.
                    FSLogger.DebugC("Exception:%s1", e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }

            /// <summary>
            /// Install by storeId
            /// </summary>
            /// <param name="storeId"></param>
            public void Install(string storeId)
            {
                FSLogger.DebugC("Install: %s1", storeId);
                lock (progressList)
                {
                    // Example: calling Install("A") twice before a final status for "A" makes the
                    // second call return here without calling the app manager and without raising
                    // a listener event.
                    if (progressList.Contains(storeId))
                    {
                        FSLogger.DebugC("Install Request for %s1 in progress !!!", storeId);
                        return;
                    }
                    else
                    {
                        progressList.Add(storeId);
                    }
                }
                // The request is built after the lock is released, so the lock covers only the
                // check-and-add.
                InstallControl ic1 = new InstallControl(storeId);
                // InstallNotify is passed as the handler and is called once for each status change
                // of this install.
                appManager.Install(ic1, new AppManager.InstallEventHandler(InstallNotify));
            }

            /// <summary>
            /// install notify
            /// </summary>
            /// <param name="storeId"></param>
            /// <param name="type"></param>
            /// <param name="progress"></param>
            /// <param name="errorcode"></param>
            /// <param name="userData"></param>
            private void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
            {
                FSLogger.DebugC("%s1 / %s2 / %d1 / %s3", storeId, FSLogger.GetEnumName(type), progress, FSLogger.GetEnumName(errorcode));
                // Failed is only a starting value; each handled case overwrites it, and unhandled
                // cases return before any listener is called.
                EventType evt = EventType.Failed;

                switch (type)
                {
                    // Removing the id on success lets a later Install for the same id go through
                    // again.
                    case AppManager.CallBackEventType.STATUS_INSTALLED:
                        evt = EventType.Success;
                        lock (progressList)
                        {
                            progressList.Remove(storeId);
                        }
                        break;

                    case AppManager.CallBackEventType.STATUS_INSTALLING:
                        // Installing and downloading statuses leave the id pending, so repeated
                        // requests are still rejected.
                        evt = EventType.InProgress;
                        break;

                    case AppManager.CallBackEventType.STATUS_UPGRADE_FAILED:
                    case AppManager.CallBackEventType.STATUS_DOWNLOAD_CANCELED:
                    case AppManager.CallBackEventType.STATUS_DOWNLOAD_FAILED:
                    // Upgrade, install and download failure or cancel clear the identifier so the
                    // install can be retried.
                    case AppManager.CallBackEventType.STATUS_INSTALL_FAILED:
                        evt = EventType.Failed;
                        lock (progressList)
                        {
                            progressList.Remove(storeId);
                        }
                        break;

                    case AppManager.CallBackEventType.STATUS_DOWNLOADING:
                        evt = EventType.Downloading;
                        break;

                    case AppManager.CallBackEventType.STATUS_BROKEN:
                    case AppManager.CallBackEventType.STATUS_QUEUE_DOWNLOAD:
                    case AppManager.CallBackEventType.STATUS_READY:
                    case AppManager.CallBackEventType.STATUS_DOWNLOAD_COMPLETED:
                    case AppManager.CallBackEventType.STATUS_UPGRADE_COMPLETED:
                    case AppManager.CallBackEventType.STATUS_UPGRADING:
                    case AppManager.CallBackEventType.STATUS_UPGRADE_READY:
                    case AppManager.CallBackEventType.STATUS_UNKNOWN:
                    // These statuses, and any value not listed, are only logged and never reach
                    // listeners.
                    default:
                        FSLogger.DebugC("Unhanded Event : %s1", FSLogger.GetEnumName(type));
                        return;
                }

                // A copy of the listener list is walked, so adding or removing a listener during
                // a callback does not disturb this loop.
                IListener[] listeners;
                lock (listListener)
                {
                    // The lock is held only while copying, so listener callbacks run outside it.
                    listeners = listListener.ToArray();
                }
                foreach (IListener listener in listeners)
                {
                    FSLogger.ErrorC("listener:BEGIN:%s1", listener.GetType().Name);
                    // Listeners are called in registration order on the callback's thread; an
                    // exception from one leaves InstallNotify and skips the remaining listeners.
                    listener.OnInstallEvent(evt, progress, storeId);
                    FSLogger.ErrorC("listener:END:%s1", listener.GetType().Name);
                }

            }
        }
    }
}
