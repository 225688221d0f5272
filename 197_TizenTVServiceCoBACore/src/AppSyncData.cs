/*
 * Keeps one app's dim flag, progress value and progress image, and pushes them to listeners held
 * only by weak references. Both invoke methods copy the still-alive listeners while holding the
 * shared lock, then call them after releasing it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// 앱의 dim, progress 상태정보를 보관하고 등록된 리스너에게 OnProgress, OnInstallcomplete 이벤트를 발행한다.
    internal sealed class AppSyncData
    {
        #region Fields

        internal bool dim = false;
        internal int progress = 0;
        internal string progress_img = "";
        /// <summary>
        /// Weak references do not keep listeners alive; collected entries are skipped during
        /// invocation but never removed from the list.
        /// </summary>
        internal List<WeakReference<IAppSync>> listListener = new List<WeakReference<IAppSync>>();

        /// <summary>
        /// Caller-supplied lock guarding listListener; code that adds to the list must lock this
        /// same object.
        /// </summary>
        private Object sync;

        #endregion  // Fields
        internal AppSyncData(bool dim, int progress, string progress_img, Object sync)
        {
            this.dim = dim;
            this.progress = progress;
            this.progress_img = progress_img;
            this.sync = sync;
        }

        internal void InvokeListener()
        {
            FSLogger.Debug();
            List<IAppSync> l = new List<IAppSync>();

            // Snapshot live targets under the lock so callbacks run outside it and cannot disturb
            // this enumeration.
            lock (sync)
            {
                foreach (WeakReference<IAppSync> ref_appsync in listListener)
                {
                    IAppSync appsync = null;
                    ref_appsync.TryGetTarget(out appsync);
                    FSLogger.Debug("listener:{0}", appsync);
                    if (appsync != null)
                        l.Add(appsync);
                }
            }

            foreach (IAppSync appsync in l)
            {
                FSLogger.Debug("dim:{0} progress:{1}", dim ? "T" : "F", progress);
                // The fields are read without the lock, so each listener sees their values at call
                // time.
                appsync.OnProgress(dim, progress, progress_img);
            }
        }

        internal void InvokeInstallcomplete()
        {
            FSLogger.Error();
            List<IAppSync> l = new List<IAppSync>();
            lock (sync)
            {
                foreach (WeakReference<IAppSync> ref_appsync in listListener)
                {
                    IAppSync appsync = null;
                    ref_appsync.TryGetTarget(out appsync);
                    FSLogger.Debug("listener:{0}", appsync);
                    if (appsync != null)
                        l.Add(appsync);
                }
            }

            foreach (IAppSync appsync in l)
            {
                appsync.OnInstallcomplete();
            }
        }
    }
}
