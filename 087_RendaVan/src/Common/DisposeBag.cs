/*
 * Collects disposables and releases them together when the bag itself is disposed. Dispose walks
 * the bag and disposes each item, logging and skipping any that throw. It then empties the bag, so
 * a second Dispose finds nothing to release.
 */
using ZenlaLix.Common;
using System;
using System.Collections.Concurrent;

namespace RendaVan.Common
{
    public sealed class DisposeBag : IDisposable
    {
        /// <summary>
        /// A concurrent bag, so Add can be called from several threads without extra locking.
        /// </summary>
        private readonly ConcurrentBag<IDisposable> bag = new ConcurrentBag<IDisposable>();

        public void Add(IDisposable item)
        {
            bag.Add(item);
        }

        public void Dispose()
        {
            Logger.Start();
            ReleaseBag();
            GC.SuppressFinalize(this);
            Logger.End();
        }

        private void ReleaseBag()
        {
            Logger.Start();

            foreach (IDisposable garbage in bag)
            {
                try
                {
                    Logger.Info(string.Format("Garbage[{0}] is disposed.", garbage), Logger.LogColor.Red + Logger.LogColor.Bold + Logger.LogColor.Underline);
                    // Null entries are skipped by the null-conditional call.
                    garbage?.Dispose();
                }
                catch (Exception err)
                {
                    Logger.Error("Message : " + err.Message);
                    Logger.Error("Stack : " + err.StackTrace);
                    Logger.Error(string.Format("garbage : {0}", garbage));
                }
            }

            bag.Clear();
        }
    }
}
