/*
 * Collects telemetry events in memory and sends them in batches on a timer. AddEvent runs under a
 * shared lock. It switches the timer on and routes each event. DeviceControl and Recommendation
 * events go to a dictionary keyed by PiperItemKeyFactory, where a repeat only raises the stored
 * item's count. All other actions go to a bag that keeps every event. When the timer fires,
 * OnTimedEvent runs FlushAllAsync on a thread-pool task. FlushAllAsync snapshots and empties both
 * stores, sends each item in turn, and leaves the timer on only if new events arrived meanwhile.
 * Dispose cancels the shared token and stops and releases the timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Tizen.TV.GarvaVel
{
    // thread-safe logger. Every caller shares same singleton instance.
    internal class PiperLogger : IDisposable
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode creates exactly one PiperLogger on
        /// first access, even under concurrent calls.
        /// </summary>
        public static PiperLogger Instance => instance.Value;

        private static readonly int flushingIntervalMs = 10000;
        /// <summary>
        /// A new System.Timers.Timer starts disabled, so nothing is flushed until the first
        /// AddEvent enables it. The interval is 10 seconds.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(flushingIntervalMs);
        /// <summary>
        /// Cancelled by Dispose. FlushAllAsync checks it before starting and before each send.
        /// </summary>
        private CancellationTokenSource tokenSource = new CancellationTokenSource();

        private static Lazy<PiperLogger> instance = new Lazy<PiperLogger>(() => new PiperLogger());
        /// <summary>
        /// Holds one item per countable key. Repeats of the same key increase that item's Count
        /// instead of adding entries.
        /// </summary>
        private ConcurrentDictionary<string, PiperItem> countableDict = new ConcurrentDictionary<string, PiperItem>();
        private ConcurrentBag<PiperItem> uncountableBag = new ConcurrentBag<PiperItem>();
        /// <summary>
        /// Guards the timer's Enabled state and the snapshot-and-clear of both stores, so a flush
        /// never empties a store while AddEvent is adding to it.
        /// </summary>
        private object locker = new object();
        private bool disposed = false;

        public PiperLogger()
        {
            timer.Elapsed += OnTimedEvent;
        }

        public void Dispose()
        {
            Logger.Info("Dispose()");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes a second call do nothing. The body has no await, so all of its
        /// work finishes before the call returns.
        /// </summary>
        protected virtual async Task Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    tokenSource.Cancel();
                    timer.Enabled = false;
                    timer.Elapsed -= OnTimedEvent;
                    Logger.Error("Timer Removed");
                    timer.Dispose();
                }
                Logger.Info("Dispose!!()");
                disposed = true;
            }
        }
        public bool AddEvent(PiperParam param)
        {
            lock (locker)
            {
                // Every add turns the timer on, so events added while it is stopped cause a flush
                // about 10 seconds later.
                timer.Enabled = true;
                // select the logic
                Func<bool> AddLogic = param.Action switch
                {
                    PiperAction.DeviceControl => () => AddCountable(param),
                    PiperAction.Recommendation => () => AddCountable(param),
                    _ => () => AddUncountable(param),
                };
                return AddLogic();
            }
        }

        /// <summary>
        /// The TryGetValue and TryAdd pair runs inside AddEvent's lock, so two threads cannot both
        /// miss the same key and create two items. For example, three identical DeviceControl
        /// events leave one item with Count 3.
        /// </summary>
        private bool AddCountable(PiperParam param)
        {
            string key = PiperItemKeyFactory.GetItemKey(param);
            if (countableDict.TryGetValue(key, out PiperItem item))
            {
                item.CountUp();
            }
            else
            {
                PiperItem p = PiperItemFactory.Create(param);
                countableDict?.TryAdd(key, p);
                Logger.Info($"[piper][Countable:{countableDict?.Count}] added : {p}");
            }
            return true;
        }

        /// <summary>
        /// No merging: every call creates its own item, so five identical preset events are sent as
        /// five requests.
        /// </summary>
        private bool AddUncountable(PiperParam param)
        {
            PiperItem p = PiperItemFactory.Create(param);
            uncountableBag?.Add(p);
            Logger.Info($"[piper][Uncountable:{uncountableBag?.Count}] added : {p}");
            return true;
        }

        /// <summary>
        /// When the timer fires, this takes everything out of both stores and sends it. On failure,
        /// finally clears both stores, so failed sends are dropped, not retried.
        /// </summary>
        private async void OnTimedEvent(Object source, ElapsedEventArgs args)
        {
            DetailLogger.Info($"[Piper] Flushing Event was raised at {args.SignalTime.ToString("yyyy:MM:dd-HH:mm:ss")}");
            bool flushed = false;
            try
            {
                // flushed becomes true only if FlushAllAsync finishes without throwing.
                await FlushAllAsync();
                flushed = true;
            }
            catch (OperationCanceledException e)
            {
                Logger.Error($"[piper] OperationCanceledException thrown with message: {e.Message}");
                // The token source is disposed after cancellation has been seen, so later flushes
                // cannot read its token.
                tokenSource?.Dispose();
            }
            finally
            {
                // When the flush fails, events added between the snapshot and this clear are lost without being sent.
                lock (locker)
                {
                    if (!flushed)
                    {
                        countableDict?.Clear();
                        uncountableBag?.Clear();
                        timer.Enabled = false;
                    }
                    DetailLogger.Info($"[Piper] Flushing Event DONE");
                }
            }
        }

        private async Task FlushAllAsync()
        {
            // Passing the token to Task.Run means an already-cancelled token keeps the task from
            // starting. Awaiting it then throws an OperationCanceledException, which OnTimedEvent
            // catches.
            await Task.Run(async () =>
            {
                Logger.Info($"[piper] Flush task started");

                var ct = tokenSource.Token;
                ExceptionUtil.IfParamNullThrow(ct);
                ct.ThrowIfCancellationRequested();

                int sentCount = 0;
                Dictionary<string, PiperItem> countables = new Dictionary<string, PiperItem>();
                HashSet<PiperItem> uncountables = new HashSet<PiperItem>();

                lock (locker)
                {
                    // Snapshot and empty both stores under the lock, so items can be sent without
                    // holding it and events added meanwhile wait for the next flush. A HashSet
                    // uses reference equality for PiperItem, so each added event stays separate.
                    countables = countableDict?.ToDictionary(x => x.Key, y => y.Value);
                    uncountables = uncountableBag?.ToHashSet<PiperItem>();
                    countableDict?.Clear();
                    uncountableBag?.Clear();
                }
                Logger.Info($"[piper][Countable:{countables?.Count}] Trying to flush Countable items");
                // Items are sent after the lock is released, so new events can be added during the
                // sends and are picked up by a later flush.
                foreach (var item in countables)
                {
                    // Cancellation is checked only between sends, so a send already in progress is
                    // allowed to finish.
                    if (ct.IsCancellationRequested)
                    {
                        DetailLogger.Error("[Piper] cancel requested. throw exception!");
                        ct.ThrowIfCancellationRequested();
                    }

                    // Sends run one at a time. An item whose send returns false is only left out
                    // of sentCount; it is not put back into either store.
                    bool result = await item.Value?.SendAsync();
                    if (result) ++sentCount;
                }
                Logger.Info($"[piper][Uncountable:{uncountables?.Count}] Trying to flush Uncountable items");
                foreach (var item in uncountables)
                {
                    if (ct.IsCancellationRequested)
                    {
                        DetailLogger.Error("[Piper] cancel requested. throw exception!");
                        ct.ThrowIfCancellationRequested();
                    }

                    bool result = await item?.SendAsync();
                    if (result) ++sentCount;
                }
                lock (locker)
                {
                    // The stores now hold only events added during the sends. The timer keeps
                    // running if there are any; otherwise it stays off until the next AddEvent.
                    timer.Enabled = !countableDict.IsEmpty || !uncountableBag.IsEmpty;

                    Logger.Info($"[piper] Flush task DONE. sent count: {sentCount}");
                }
            }, tokenSource.Token);
        }
    }
}
