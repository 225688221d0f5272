/*
 * Matches asynchronous native replies to their waiting callers by keying each in-flight
 * Transaction on its IntPtr handle, in a dictionary guarded by lockObject. RunTask registers a
 * transaction and awaits it. SetResult or HandleErrorResult, called with the same handle,
 * completes it, and RunTask then removes the entry. A handle holds at most one transaction at a
 * time, and a duplicate caller gets an immediate Result=false reply. Dispose completes every
 * transaction registered at that moment with Result=false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    using MyHashMap = Dictionary<global::System.IntPtr, Transaction>;

    class TransactionHandler : IDisposable
    {
        private MyHashMap transactions = new MyHashMap();
        private readonly object lockObject = new object();
        private bool disposed = false;

        public async Task<PropertyList> RunTask(global::System.IntPtr handle, string requestName)
        {
            // use result of Task
            var newTransaction = new Transaction(handle, requestName);

            // If the handle is already registered, the new caller does not wait. It gets a
            // PropertyList holding Result=false at once, and the existing transaction is left
            // untouched.
            var result = AddTransaction(handle, in newTransaction);
            if (!result)
            {
                Logger.Info($"[handle:{handle}] AddTransaction failed. return result false.");
                var resultProperty = new PropertyList();
                resultProperty.PushProperty(PropertyKey.Result, false);
                return await Task.FromResult(resultProperty);
            }

            // Resumes once SetResult or HandleErrorResult completes this handle's task. The await
            // runs outside the lock, so other replies can be delivered meanwhile.
            var propertyList = await newTransaction.Task;

            Logger.Info($"Task done: {newTransaction}");

            // The entry is removed only after completion, so a reply that arrives before this
            // point still finds it.
            RemoveTransaction(handle);

            return propertyList;
        }

        public void SetResult(global::System.IntPtr handle, in PropertyList propertyList)
        {
            lock (this.lockObject)
            {
                // A reply for an unknown or already removed handle is only logged and dropped.
                bool found = transactions.TryGetValue(handle, out var transaction);
                if (found)
                {
                    Logger.Info($"Transaction Found: {transaction}");
                    transaction.SetResult(in propertyList);
                }
                else
                {
                    Logger.Info($"Transaction NOT found!. handle: {handle}");
                }
            }
        }

        public void HandleErrorResult(global::System.IntPtr handle)
        {
            Logger.Info("HandleErrorResult");

            // The error reply has the same shape as a failed normal reply: a PropertyList whose
            // only property is Result=false.
            var resultProperty = new PropertyList();
            resultProperty.PushProperty(PropertyKey.Result, false);

            SetResult(handle, in resultProperty);
        }

        public void PrintAllTransactions()
        {
            lock (this.lockObject)
            {
                Logger.Info("==================== PrintAllTransactions START ====================");
                foreach (var item in this.transactions)
                {
                    Logger.Info($"transaction: {item}");
                }
                Logger.Info("==================== PrintAllTransactions END ====================");
            }
        }


        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // Set before the work runs, so a second Dispose call returns at once.
            disposed = true;

            if (disposing)
            {
                Logger.Info($"Disposing! remained transaction count: {transactions.Count}");

                // Iterates over a copy taken under the lock. HandleErrorResult takes it for each handle.
                List<KeyValuePair<IntPtr, Transaction>> pending;
                lock (this.lockObject)
                {
                    pending = new List<KeyValuePair<IntPtr, Transaction>>(this.transactions);
                }

                foreach (var item in pending)
                {
                    var handle = item.Key;

                    HandleErrorResult(handle);
                }

                Logger.Info("Disposing Done");
           }
        }
        #endregion

        private bool AddTransaction(global::System.IntPtr handle, in Transaction transaction)
        {
            lock (this.lockObject)
            {
                bool result = this.transactions.TryAdd(handle, transaction);
                if (!result)
                {
                    Logger.Error($"Transaction TryAdd failed! : {transaction}");
                    return false;
                }

                Logger.Error($"Transaction Added: {transaction}");
                // PrintAllTransactions takes lockObject again. Monitor locks are reentrant on the
                // same thread, so this nested call does not deadlock.
                PrintAllTransactions();

                return true;
            }
        }

        private void RemoveTransaction(global::System.IntPtr handle)
        {
            lock (this.lockObject)
            {
                bool result = transactions.Remove(handle, out var transaction);
                if (!result)
                {
                    throw new StException($"[handle:{handle}] TryRemove failed for transaction");
                }

                Logger.Error($"Transaction Removed. handle: {handle}");
                PrintAllTransactions();
            }
        }
    }
}
