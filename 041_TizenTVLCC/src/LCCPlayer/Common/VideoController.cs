/*
 * Runs queued video commands. Other code fills the shared VideoJobManager queue. Each UpdateJob
 * call takes a snapshot of that queue, removes the same number of jobs from it, and applies them
 * in order to VideoView objects kept by video ID, all created with one transparent main view. A
 * one-shot timer enables the main scaler half a second after construction. Dispose restores the
 * video plane order only if that enable happened, then disposes every video and the main view.
 * Resume and Pause act only on the most recently created video.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.LCC.Common;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.System.Screen;

namespace Tizen.TV.LCC.LCCPlayer.Common
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class VideoController
    {
        /// <summary>
        /// Keyed by job ID. Create adds an entry, Delete removes it, and every other job type looks
        /// its ID up here.
        /// </summary>
        private Dictionary<int, VideoView> videoList;
        private VideoJobManager jobMgr;

        private View mainView;
        /// <summary>
        /// Replaced on each Create job, not cleared by Delete, and used only by Resume and Pause.
        /// </summary>
        private VideoView videoView;

        private readonly object lockObject = new object();
        private Timer mainScalerOnTimer;
        /// <summary>
        /// Becomes true on the first timer tick; Dispose reads it to decide whether to restore the
        /// plane order.
        /// </summary>
        private bool mainScalerOn = false;
        private const string TAG = "LCC";

        public VideoController()
        {
            Log.E("OnCreate - ScreenManagerRestoreVideoPlaneOrder", TAG);

            jobMgr = VideoJobManager.GetInstance;

            // The size and position are taken from the window once, here; later window changes are
            // not applied to this view.
            mainView = new View() { Size2D = Window.Instance.WindowSize };
            Log.E($"  mainView.Size2D  : {mainView.Size2D.Width},  {mainView.Size2D.Height}", TAG);
            mainView.Position2D = Window.Instance.WindowPosition;
            Log.E($"  mainView.Position2D : {mainView.Position2D.X},  {mainView.Position2D.Y}", TAG);
            mainView.BackgroundColor = Color.Transparent;

            videoList = new Dictionary<int, VideoView>();

            // The 500 ms interval fires once, because OnMainScaler returns false, which stops the
            // timer after its first tick.
            mainScalerOnTimer = new Timer(500);
            mainScalerOnTimer.Tick += OnMainScaler;
            mainScalerOnTimer.Start();
        }

        public View GetMainView()
        {
            return this.mainView;
        }

        public void Init()
        {

        }

        public void UpdateJob()
        {
            // Any exception, such as a duplicate ID at Create or an unknown ID elsewhere, is
            // logged by the catch and ends the pass. The remaining snapshot jobs are already off
            // the shared queue and do not run.
            try
            {
                // Only the copied jobs are taken off the queue, so a job added after the copy
                // stays there for the next update.
                if (jobMgr.GetCount() > 0)
                {
                    Queue<VideoJob> tmpQueue = jobMgr.GetCopyJobQueue();
                    // tmpQueue is not dequeued in this loop, so its Count stays the snapshot size
                    // for every iteration.
                    for (int i = 0; i < tmpQueue.Count; i++)
                    {
                        jobMgr.DequeuJob();
                    }
                    while (tmpQueue.Count > 0)
                    {
                        VideoJob job = tmpQueue.Dequeue();

                        // Work something is null
                        if (job == null)
                        {
                            // A null entry ends the whole pass, so the snapshot jobs behind it are
                            // skipped.
                            break;
                        }

                        Log.E("Job Dispatch " + job.ToString(), TAG);
                        switch (job.GetJobType())
                        {
                            case (Common.JobType.Create):
                                {
                                    // Dictionary.Add below throws if the ID already exists, after
                                    // this view has already been created.
                                    videoView = new VideoView(mainView);
                                    videoView.CreateVideo();
                                    videoList.Add(job.ID, videoView);
                                    Log.E($"[Create Video {job.ID}]", TAG);

                                    break;
                                }
                            case (Common.JobType.Delete):
                                {
                                    Log.E($"[Delete Video {job.ID}] ", TAG);
                                    // The indexer throws for an ID that has no entry, so a Delete
                                    // must come after its Create.
                                    VideoView videoView = videoList[job.ID];
                                    videoView.DeleteVideo();
                                    videoList.Remove(job.ID);

                                    break;
                                }
                            case (Common.JobType.Play):
                                {
                                    Log.E($"[Play Video {job.ID}] ", TAG);
                                    // The ?. guards only against a null value; an ID with no entry
                                    // still throws from the indexer.
                                    videoList[job.ID]?.Play();

                                    break;
                                }
                            case (Common.JobType.Stop):
                                {
                                    Log.E($"[Stop Video {job.ID}] ", TAG);
                                    videoList[job.ID]?.Stop();

                                    break;
                                }
                            case (Common.JobType.Pause):
                                {
                                    Log.E($"[Pause Video {job.ID}] ", TAG);
                                    videoList[job.ID]?.Pause();

                                    break;
                                }
                            case (Common.JobType.Resume):
                                {
                                    Log.E($"[Resume Video {job.ID}] ", TAG);
                                    videoList[job.ID]?.Resume();

                                    break;
                                }
                            case (Common.JobType.SetGeometry):
                                {
                                    Log.E($"[SetGeometry Video Position : [{job.PositionX}, {job.PositionY}], Width : [{job.Width}, {job.Height}], Angle : [{job.Angle}]] ", TAG);
                                    // Uses the values set with VideoJob.SetGeometry before
                                    // queuing; fields that were never set are 0.
                                    videoList[job.ID]?.SetVideoGeometryInfo(job.PositionX, job.PositionY, job.Width, job.Height, job.Angle);

                                    break;
                                }
                            case (Common.JobType.SetSource):
                                {
                                    Log.E("[SetSource Video " + job.Source + "] ", TAG);
                                    videoList[job.ID]?.SetVideoSource(job.Source);

                                    break;
                                }
                            case (Common.JobType.SetRepetition):
                                {
                                    Log.E($"[SetRepetition Video {job.Repeatition}] ", TAG);
                                    videoList[job.ID]?.SetVideoRepetition(job.Repeatition);

                                    break;
                                }
                            case (Common.JobType.Show):
                                {
                                    Log.E($"[Show Video {job.ID}] ", TAG);
                                    videoList[job.ID]?.ShowVideo(); ;

                                    break;
                                }
                            case (Common.JobType.Hide):
                                {
                                    Log.E($"[Hide Video {job.ID}] ", TAG);
                                    videoList[job.ID]?.HideVideo(); ;

                                    break;
                                }

                            // Covers JobType.None and any other value not listed; the job is
                            // logged and dropped.
                            default:
                                {
                                    Log.E("Type is wrong", TAG);

                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.E(e.ToString(), TAG);
            }
        }

        public void Dispose()
        {
            // The restore is paired with an enable that actually happened, meaning the timer fired
            // before Dispose.
            if (mainScalerOn)
            {
                Log.E("ScreenAPI.ScreenManagerRestoreVideoPlaneOrder", TAG);
                ScreenAPI.ScreenManagerRestoreVideoPlaneOrder();
            }

            foreach (KeyValuePair<int, VideoView> entry in videoList)
            {
                entry.Value.Dispose();
            }
            videoList.Clear();

            // After this, GetMainView returns null, so the controller cannot be reused once
            // disposed.
            mainView.Dispose();
            mainView = null;
            Log.E("ScreenManagerRestoreVideoPlaneOrder", TAG);
        }

        public void Resume()
        {
            videoView?.Resume();
        }

        public void Pause()
        {
            videoView?.Pause();
        }

        private bool OnMainScaler(object source, Timer.TickEventArgs e)
        {
            if (mainScalerOn == false)
            {
                Log.E("ScreenAPI.ScreenManagerEnableMainScaler", TAG);
                ScreenAPI.ScreenManagerEnableMainScaler();
                mainScalerOn = true;
            }
            // Returning false ends the timer, so this handler runs only once.
            mainScalerOnTimer = null;
            return false;
        }

    }
}
