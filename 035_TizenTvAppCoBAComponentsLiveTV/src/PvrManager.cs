using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The live-TV component's view of recording: the recommended PIG layers that are shown mark
    /// the recording exception case (a channel the PIG plays may differ from the one being
    /// recorded) while they run; the mark holds while any layer holds it. The recent PIG listens
    /// for recordings that start (held weakly).
    /// </summary>
    public class PvrManager : Singleton<PvrManager>
    {
        public delegate void PvrRecordingEvent(PvrResultThirdPart result);

        private int exceptionCaseCount = 0;
        private readonly List<WeakReference<PvrRecordingEvent>> callbacks = new List<WeakReference<PvrRecordingEvent>>();

        public void RegisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock (callbacks)
            {
                if (callbacks.Exists(item => item.TryGetTarget(out var cb) && cb == callback))
                {
                    return;
                }
                callbacks.Add(new WeakReference<PvrRecordingEvent>(callback));
            }
        }

        public void UnregisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock (callbacks)
            {
                callbacks.RemoveAll(item => !item.TryGetTarget(out var cb) || cb == callback);
            }
        }

        /// <summary>A recording started: tells the listeners.</summary>
        public void Notify(PvrResultThirdPart result)
        {
            var list = new List<PvrRecordingEvent>();
            lock (callbacks)
            {
                foreach (var item in callbacks)
                {
                    if (item.TryGetTarget(out var cb))
                    {
                        list.Add(cb);
                    }
                }
            }
            foreach (var cb in list)
            {
                cb(result);
            }
        }

        private PvrManager()
        {
        }

        public bool IsRecordingExceptionCase
        {
            get
            {
                lock (this)
                {
                    return exceptionCaseCount > 0;
                }
            }
        }

        public void SetRecordingExceptionCase()
        {
            lock (this)
            {
                exceptionCaseCount++;
                FSLogger.DebugC("recording exception case: %d1", exceptionCaseCount);
            }
        }

        public void UnsetRecordingExceptionCase()
        {
            lock (this)
            {
                if (exceptionCaseCount > 0)
                {
                    exceptionCaseCount--;
                }
                FSLogger.DebugC("recording exception case: %d1", exceptionCaseCount);
            }
        }
    }
}
