/*
 * Collects events and sends them in batches on a one-shot timer. AddEvent starts the timer.
 * DeviceControl and Recommendation events go into a dictionary where repeats of the same key raise
 * a count; all other actions go into a bag where each event is kept on its own. When the timer
 * fires, FlushAllAsync copies and empties both collections under the shared lock, then sends the
 * items one at a time. Dispose cancels the shared token, so a running flush stops before its next
 * send.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Tizen.TV.GarvaVel {
    internal class PiperLogger : IDisposable {
        /// <summary>
        /// 10000 ms means a batch is flushed 10 seconds after the event that started the timer.
        /// </summary>
        private static readonly int flushingIntervalMs = 10000; // maybe 10 sec
        private bool disposed = false;
        /// <summary>
        /// Lazy's default thread-safe mode makes concurrent first reads of Instance create only one
        /// logger.
        /// </summary>
        private static Lazy<PiperLogger> instance = new Lazy<PiperLogger>(() => new PiperLogger());
        public static PiperLogger Instance
        {
            get
            {
                return instance.Value;
            }
        }
        private global::System.Timers.Timer timer = new global::System.Timers.Timer(flushingIntervalMs);
        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        private ConcurrentDictionary<string, PiperItem> countableDict = new ConcurrentDictionary<string, PiperItem>();
        private ConcurrentBag<PiperItem> uncountableBag = new ConcurrentBag<PiperItem>();
        private object locker = new object();

        public PiperLogger () {
            timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // With AutoReset off, the timer fires once and then turns itself off until AddEvent
            // enables it again.
            timer.AutoReset = false;
        }

        public void Dispose () {
            Logger.Info("Dispose()");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected async virtual Task Dispose (bool disposing) {
            if (!disposed) {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources. 
                if (disposing) {
                    // Dispose managed resources.
                    tokenSource.Cancel();
                    timer.Enabled = false;
                    // A new delegate still removes the handler, because delegate equality compares
                    // the target and the method.
                    timer.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
                    Logger.Error("Timer Removed");
                    timer.Dispose();
                }
                Logger.Info("Dispose!!()");

                // Note disposing has been done.
                disposed = true;
            }
        }

        public bool AddEvent (PiperParam param) {
            lock (locker) {
                // Enabling a timer that is already running does not restart its countdown. For
                // example, events at 0 s and 7 s are both flushed at 10 s.
                timer.Enabled = true;
                return param.Action switch
                {
                    PiperAction.DeviceControl => AddCountable(param),
                    PiperAction.Recommendation => AddCountable(param),
                    _ => AddUncountable(param)
                };
            }
        }

        /// <summary>
        /// Events that produce the same key share one item. Three identical DeviceControl events
        /// become one item on which CountUp was called twice.
        /// </summary>
        private bool AddCountable (PiperParam param) {
            string key = PiperItemKeyFactory.GetItemKey(param);

            // The lookup and the add run under locker, taken in AddEvent, so two callers cannot
            // both add the same key.
            if (countableDict.TryGetValue(key, out PiperItem item)) {
                item.CountUp();
            } else {
                PiperItem newItem = PiperItemFactory.Create(param);
                countableDict?.TryAdd(key, newItem);
                Logger.Info($"[piper][Countable:{countableDict?.Count}] added : {newItem}");
            }
            return true;
        }

        private bool AddUncountable (PiperParam param) {
            PiperItem item = PiperItemFactory.Create(param);
            uncountableBag?.Add(item);
            Logger.Info($"[piper][Uncountable:{uncountableBag?.Count}] added : {item}");
            return true;
        }

        /// <summary>
        /// If events arrived during the flush, AddEvent has already enabled the timer again. The
        /// finally block then leaves the timer running for the next batch.
        /// </summary>
        private async void OnTimedEvent (Object source, ElapsedEventArgs args) {
            DetailLogger.Info($"[Piper] Flushing Event was raised at {args.SignalTime.ToString("yyyy:MM:dd-HH:mm:ss")}");
            try {
                await FlushAllAsync();
            } catch (OperationCanceledException e) {
                Logger.Error($"[piper] OperationCanceledException thrown with message: {e.Message}");
                // Only the cancellation path disposes the token source.
                tokenSource?.Dispose();
            } finally {
                // Runs whether the flush succeeded, was cancelled or failed, so the timer is
                // stopped afterwards unless new events are waiting.
                lock (locker) {
                    if (disposed || (countableDict.IsEmpty && uncountableBag.IsEmpty)) {
                        countableDict?.Clear();
                        uncountableBag?.Clear();
                        timer.Enabled = false;
                    }
                    DetailLogger.Info("[Piper] Flushing Event DONE");
                }
            }
        }
        private async Task FlushAllAsync () {
            await Task.Run(async() => {
                Logger.Info("[piper] Flush task started");
                // Task.Run also gets this token, so if it is cancelled before the task starts,
                // awaiting the task throws OperationCanceledException.
                CancellationToken cancelToken = tokenSource.Token;
                ExceptionUtil.IfParamNullThrow(cancelToken);
                cancelToken.ThrowIfCancellationRequested();

                int sentCount = 0;
                // These empty collections are replaced by the snapshots taken under the lock.
                Dictionary<string, PiperItem> flushCountableItems = new Dictionary<string, PiperItem>();
                HashSet<PiperItem> flushUncountableItems = new HashSet<PiperItem>();
                // Copy and empty both queues under the lock so that adds during the slow sends do
                // not change the collections being enumerated and go to the next batch.
                lock (locker) {
                    // prepare countable objects
                    flushCountableItems = countableDict?.ToDictionary(item => item.Key, item => item.Value);
                    // prepare uncountable objects
                    flushUncountableItems = uncountableBag?.ToHashSet();
                    countableDict?.Clear();
                    uncountableBag?.Clear();
                }

                Logger.Info($"[piper][Countable:{flushCountableItems?.Count}] Trying to flush Countable items");
                // Task each item and wait..
                foreach (var item in flushCountableItems) {
                    if (cancelToken.IsCancellationRequested) {
                        DetailLogger.Error("[Piper] cancel requested. throw exception!");
                        cancelToken.ThrowIfCancellationRequested();
                    }

                    // send!
                    if (await item.Value?.SendAsync()) {
                        sentCount++;
                    }
                }
                Logger.Info($"[piper][Uncountable:{flushUncountableItems?.Count}] Trying to flush Uncountable items");
                // Task each item and wait..
                foreach (var item in flushUncountableItems) {
                    if (cancelToken.IsCancellationRequested) {
                        DetailLogger.Error("[Piper] cancel requested. throw exception!");
                        cancelToken.ThrowIfCancellationRequested();
                    }
                    global::System.Threading.Tasks.Task<bool> task = item?.SendAsync();
                    if (await task) {
                        sentCount++;
                    }
                }
                // Items added during the sends keep the timer on, and the same check runs again in
                // OnTimedEvent's finally block.
                lock (locker) {
                    if (countableDict.IsEmpty && uncountableBag.IsEmpty) {
                        timer.Enabled = false;
                    }
                    // sentCount counts only sends that returned true.
                    Logger.Info($"[piper] Flush task DONE. sent count: {sentCount}");
                }
            }, tokenSource.Token);
        }
    }
}
