using System;
using System.Threading.Tasks;
using System.Timers;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Debounces ambient setting changes into one server post after a short delay.
    /// </summary>
    class AmbientSettingPostControl
    {
        public static AmbientSettingPostControl Instance { get; } = new AmbientSettingPostControl();
        private readonly object lockObj = new object();

        /// <summary>
        /// If below interval(ms) is changed, need to check SidoControl.SafeTime timer.
        /// </summary>
        private const double normalInterval = 2500.0;
        private const double ImmediatelyInterval = 500.0;

        private PostTimer postTimer = null;

        /// <summary>
        /// The function to do the post of the ambient setting to web server.
        /// It is better to use as followings : The PostAmbientSetting(true) is for the value that UX wants to be applied immediately.
        /// If several values are changed, it is better to call below function with false
        /// </summary>
        /// <param name="immediately">default = false : The timer is 2500ms, this is normal case
        /// If several values are changed, it is better to call below function with false
        /// true : The timer is 500ms and later requests are ignored while it is running</param>
        /// <param name="checkVconf">passed to the server post setting</param>
        public void PostAmbientSetting(bool immediately = false, bool checkVconf = false)
        {
            ArtLog.E($"Post ambient setting. immediately : {immediately} , check vconf ? {checkVconf}");
            lock (lockObj)
            {
                // A pending immediate post absorbs later requests, so their checkVconf value is
                // dropped; a pending normal post is instead replaced.
                if (postTimer != null && postTimer.Enabled == true && postTimer.Immediately == true)
                {
                    ArtLog.E("immediate post timer is working. Ignore the new request.");
                    return;
                }
            }

            // Runs outside the lock, so two callers can race; the later one replaces the earlier
            // timer in StartPostTimer.
            StartPostTimer(immediately, checkVconf);
        }

        private void StartPostTimer(bool immediately, bool checkVconf)
        {
            // Restarting discards the pending post, so a burst of normal calls 1 s apart posts
            // once, 2500 ms after the last call.
            StopPostTimer();

            lock (lockObj)
            {
                double interval = immediately == true ? ImmediatelyInterval : normalInterval;

                ArtLog.D($"Start post timer. interval : {interval}");
                postTimer = new PostTimer(immediately, checkVconf);
                postTimer.Interval = interval;
                // One-shot: each request posts at most once.
                postTimer.AutoReset = false;
                postTimer.Elapsed += OnPostTimerElapsed;
                postTimer.Start();
            }
        }

        private void StopPostTimer()
        {
            lock (lockObj)
            {
                if (postTimer != null)
                {
                    ArtLog.D("Stop post timer");
                    postTimer.Stop();
                    // Unhooking before Dispose keeps a stopped timer that still fires from
                    // reaching the post handler.
                    postTimer.Elapsed -= OnPostTimerElapsed;
                    postTimer.Dispose();
                    postTimer = null;
                }
            }
        }

        private void OnPostTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Clears the field so a new request starts a fresh timer; the sender keeps the flags
            // needed for this post.
            StopPostTimer();
            PostTimer timer = sender as PostTimer;
            if (timer != null)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        ArtLog.E($"Request post ambientsetting. CheckVconf ? {timer.CheckVconf}");
                        AmbientServerPostSetting AmbientServerPostSetting = new AmbientServerPostSetting(timer.CheckVconf);
                        await AmbientServerPostSetting.RequestSyncServerDataAsync(false);
                        // On Ambient Lite the post is followed by a lifestyle-cycle check tagged
                        // with the posting exit-timer mode.
                        if (SystemInfoUtil.IsAmbientLiteSupport)
                        {
                            ArtLog.E("Ambient Lite - Need to check LifeSytleCycle");
                            DataEventMessage message = new DataEventMessage();
                            message.AddItem("mode", DataExitMode.PostingExitTimer);
                            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.CheckLifeStyleCycle, message));
                        }
                    }
                    catch (Exception ex)
                    {
                        ArtLog.E(ex.Message);
                    }
                }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Timer that carries the request flags to the elapsed handler.
        /// </summary>
        private class PostTimer : Timer
        {
            public bool Immediately { get; }
            public bool CheckVconf { get; }
            public PostTimer(bool immediately, bool checkVconf)
            {
                Immediately = immediately;
                CheckVconf = checkVconf;
            }
        }
    }
}
