/*
 * Holds the single shared FIFO queue of video jobs. Enqueue, dequeue, count, clear and copy each
 * take jobLock, so these operations never interleave on the queue.
 */
using System.Collections.Generic;

namespace Tizen.TV.LCC.LCCPlayer.Common
{
    public sealed class VideoJobManager
    {
        private static VideoJobManager instance;
        private readonly object jobLock = new object();

        private Queue<VideoJob> jobs;

        /// <summary>
        /// Created on first access and kept afterwards; nothing in this class resets it.
        /// </summary>
        public static VideoJobManager GetInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VideoJobManager();
                }
                return instance;
            }
        }

        private VideoJobManager()
        {
            lock (jobLock)
            {
                jobs = new Queue<VideoJob>();
            }
        }

        public void AddJob(VideoJob job)
        {
            lock (jobLock)
            {
                jobs.Enqueue(job);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the queue is empty.
        /// </summary>
        public VideoJob DequeuJob()
        {
            lock (jobLock)
            {
                if (jobs.Count > 0)
                {
                    return jobs.Dequeue();
                }
            }
            return null;
        }

        public int GetCount()
        {
            lock (jobLock)
            {
                return jobs.Count;
            }
        }

        public void CleanJobs()
        {
            lock (jobLock)
            {
                jobs.Clear();
            }
        }

        /// <summary>
        /// Returns a separate queue holding the same job objects in the same order. Dequeuing from
        /// the copy, as UpdateJob does, leaves the shared queue unchanged.
        /// </summary>
        public Queue<VideoJob> GetCopyJobQueue()
        {
            lock (jobLock)
            {
                Queue<VideoJob> retQueue = new Queue<VideoJob>(jobs);

                return retQueue;
            }
        }
    }
}
