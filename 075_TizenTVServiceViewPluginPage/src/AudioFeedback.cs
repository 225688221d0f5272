/*
 * Plays sound feedback patterns through the Feedback API, but only while the power state is
 * Normal. FocusChanged queues an entry and releases the semaphore, and a background thread started
 * in the constructor waits on it, takes one entry per release and plays the navigation sound off
 * the caller's thread. Finish, or the finalizer, sets escape and releases the semaphore once so
 * the waiting thread wakes and leaves its loop.
 */
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class AudioFeedback : Singleton<AudioFeedback>
    {
        bool escape = false;
        /// <summary>
        /// Starts at zero so the thread blocks until the first release; once 100 counts are
        /// pending, Release throws.
        /// </summary>
        Semaphore semPlayMoveNavigation = new Semaphore(0, 100);
        List<Pattern> listAudio = new List<Pattern>();

        FSPowerManager powerManager = new FSPowerManager();

        private AudioFeedback()
        {
            // Only a zero result marks the API as ready, and the finalizer deinitializes only in
            // that case.
            if(Feedback.FeedbackInitialize() == 0)
            {
                isInitialized = true;
            }
            Thread thread = new Thread(new ParameterizedThreadStart((unused) => m_Main()));
            thread.Start();
        }

        ~AudioFeedback()
        {
            semPlayMoveNavigation.Release();
            escape = true;
            if(isInitialized)
            {
                Feedback.FeedbackDeinitialize();
            }
        }

        private void m_Main()
        {
            FSThread.SetName("AudFeedback");
            while (!escape)
            {
                // Each wake removes at most one entry; the entry's value is not read, so
                // MoveNavigation is always what plays.
                semPlayMoveNavigation.WaitOne();
                if (escape)
                {
                    FSLogger.DebugC("AudioFeedbackThread Escape");
                    break;
                }
                bool dequeued = false;
                lock (listAudio)
                {
                    if (listAudio.Count > 0)
                    {
                        listAudio.RemoveAt(0);
                        dequeued = true;
                    }
                }
                // An empty list, such as after a release with no queued entry, plays nothing.
                if (dequeued)
                {
                    Play(Pattern.MoveNavigation);
                }
            }
            FSLogger.DebugC("AudioFeedbackThread Terminated");
        }

        public bool Play(Pattern pattern)
        {
            try
            {
                FSLogger.DebugC("pattern : %s1", FSLogger.GetEnumName(pattern));
                var powerState = powerManager.PowerState();
                FSLogger.DebugC("powerState : %s1", FSLogger.GetEnumName(powerState));
                // The result is true only when the state is Normal and FeedbackPlay returns 0; any
                // exception is logged and yields false.
                if (powerState == FSPowerManager.State.Normal)
                {
                    int error = Feedback.FeedbackPlay(pattern);
                    if (error == 0)
                    {
                        return true;
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        public void FocusChanged()
        {
            if(CurrentState.Shown)
            {
                using (new CheckTime(string.Format("Play:{0}", Pattern.MoveNavigation)))
                {
                    try
                    {
                        lock (listAudio)
                        {
                            // Adding and releasing under the same lock the thread uses pairs each
                            // entry with one semaphore count.
                            listAudio.Add(Pattern.MoveNavigation);
                            semPlayMoveNavigation.Release();
                        }
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }
        }

        public void Finish()
        {
            FSLogger.DebugC("Finish %s1", escape ? "T" : "F");
            // A second call finds escape set and skips the extra release.
            if (!escape)
            {
                escape = true;
                semPlayMoveNavigation.Release();
            }
            FSLogger.DebugC("Finish");
        }

        /// <summary>
        /// These values go straight to FeedbackPlay; AppIntro shares 90 with Home_Open.
        /// </summary>
        public enum Pattern
        {
            MoveNavigation = 65,
            Select = 69,
            Home_Open = 90,
            Home_Close = 89,
            // The Edenview home (034) plays it when it opens: the home's opening sound.
            AppIntro = Home_Open,
        }

        public static AudioFeedback audioFeedback;
        private bool isInitialized = false;
    }
}
