/*
 * Collects IDisposable items so that one Dispose call releases them all, in the order they were
 * added.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace SmartThingsPartialApp.Common
{
    public sealed class DisposeBag : IDisposable
    {
        readonly List<IDisposable> bag = new List<IDisposable>();

        public void Add(IDisposable item) => bag.Add(item);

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
            // Each item is logged and then disposed; null entries are skipped. Clearing the list
            // afterwards keeps a second Dispose from disposing the same items again.
            bag.ForEach(garbage =>
            {
                Logger.Info($"Garbage[{garbage}] is disposed.",
                            Logger.LogColor.Red + Logger.LogColor.Bold + Logger.LogColor.Underline);
                garbage?.Dispose();
            });
            bag.Clear();
        }
    }
}
