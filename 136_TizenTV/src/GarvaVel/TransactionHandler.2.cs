/*
 * Matches replies to waiting callers by native handle. RunTask registers a Transaction and awaits
 * its task. Another thread later calls SetResult, or HandleErrorResult on failure, which finds the
 * entry and completes it, and RunTask then removes it. Every read or change of the dictionary
 * takes lockObject. Dispose fails each transaction in a snapshot of those still registered, giving
 * each Result=false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class TransactionHandler : IDisposable
    {
        private bool disposed = false;
        private object lockObject = new object();
        /// <summary>
        /// The dictionary is keyed by handle, so there is at most one outstanding request per
        /// handle. An entry lives from AddTransaction until its RunTask removes it after
        /// completion.
        /// </summary>
        private Dictionary<IntPtr, Transaction> transactions = new Dictionary<IntPtr, Transaction>();

        public async Task<PropertyList> RunTask(IntPtr handle, string requestName)
        {
            Transaction transaction = new Transaction(handle, requestName);

            // A handle that is already registered is refused. This caller gets a PropertyList
            // holding only Result=false at once, while the earlier caller keeps waiting.
            if (!AddTransaction(handle, in transaction))
            {
                Logger.Info($"[handle:{handle}] AddTransaction failed. return result false.");
                PropertyList propertyList = new PropertyList();
                propertyList.PushProperty(PropertyKey.Result, false);
                return await Task.FromResult(propertyList);
            }

            // There is no timeout of its own; only SetResult, HandleErrorResult or Dispose for
            // this handle completes the wait.
            PropertyList result = await transaction.Task;

            Logger.Info($"Task done: {transaction}");

            // Removal follows completion, so a duplicate reply arriving before this point reaches
            // Transaction.SetResult, which logs it and ignores it. If the entry is already gone,
            // StException propagates to the awaiting caller instead of the result.
            RemoveTransaction(handle);

            return result;
        }

        /// <summary>
        /// The lock is held while completing. If the awaiter resumes inline on this thread, its
        /// RemoveTransaction re-enters the same Monitor, which is permitted.
        /// </summary>
        public void SetResult(IntPtr handle, in PropertyList propertyList)
        {
            lock (lockObject)
            {
                if (transactions.TryGetValue(handle, out var transaction))
                {
                    Logger.Info($"Transaction Found: {transaction}");
                    transaction.SetResult(in propertyList);
                }
                else
                {
                    Logger.Info($"Transaction NOT found!. handle: {handle}");
                    /* maybe it's timeout, so there's no way to report error */
                }
            }
        }

        /// <summary>
        /// Failure is reported as a PropertyList holding only Result=false. It is routed through
        /// SetResult, so an unknown handle is merely logged.
        /// </summary>
        public void HandleErrorResult(IntPtr handle)
        {
            Logger.Info($"HandleErrorResult");

            PropertyList resultProperty = new PropertyList();
            resultProperty.PushProperty(PropertyKey.Result, false);

            SetResult(handle, in resultProperty);
        }

        public void PrintAllTransactions()
        {
            lock (lockObject)
            {
                Logger.Info("==================== PrintAllTransactions START ====================");
                foreach (var kvp in transactions)
                {
                    Logger.Info($"transaction: {kvp}");
                }
                Logger.Info("==================== PrintAllTransactions END ====================");
            }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeat calls return early, and disposed is set even when disposing is false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                Logger.Info($"Disposing! remained transaction count: {transactions.Count}");
                // This loop runs outside the lock. Completing a task can resume its awaiter, and
                // RemoveTransaction may then change the dictionary, so the loop walks a copy.
                List<KeyValuePair<IntPtr, Transaction>> pending;
                lock (lockObject)
                {
                    pending = new List<KeyValuePair<IntPtr, Transaction>>(transactions);
                }
                foreach (var kvp in pending)
                {
                    IntPtr handle = kvp.Key;

                    HandleErrorResult(handle);
                }

                Logger.Info("Disposing Done");
            }

            disposed = true;
        }

        /// <summary>
        /// PrintAllTransactions takes lockObject again while it is already held, which the same
        /// thread may do.
        /// </summary>
        private bool AddTransaction(IntPtr handle, in Transaction transaction)
        {
            lock (lockObject)
            {
                if (!transactions.TryAdd(handle, transaction))
                {
                    Logger.Error($"Transaction TryAdd failed! : {transaction}");
                    return false;
                }
                Logger.Error($"Transaction Added: {transaction}");
                PrintAllTransactions();
                return true;
            }
        }        
        
        private void RemoveTransaction(IntPtr handle)
        {
            lock (lockObject)
            {
                if(!transactions.Remove(handle, out var transaction))
                {
                    throw new StException($"[handle:{handle}] TryRemove failed for transaction");
                }

                Logger.Error($"Transaction Removed. handle: {handle}");
                PrintAllTransactions();
            }
        }
    }
}
