/*
 * Links a request name and native handle to a TaskCompletionSource: the caller awaits Task, and
 * SetResult later completes it with the reply's PropertyList. Because TrySetResult succeeds once,
 * any further SetResult only logs an error. ToString supplies both fields for logging.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Transaction
    {
        private string requestName { get; set; }
        private IntPtr handle { get; set; }
        public Task<PropertyList> Task
        {
            get { return taskSource.Task;  }
        }

        private TaskCompletionSource<PropertyList> taskSource = new TaskCompletionSource<PropertyList>();

        public Transaction(IntPtr transactionHandle, string requestName)
        {
            this.requestName = requestName;
            this.handle = transactionHandle;
        }
        
        public void SetResult(in PropertyList propertyList)
        {
            if (!taskSource.TrySetResult(propertyList))
            {
                Logger.Error($"TrySetResult failed for request:{requestName}");
                return;
            }
        }

        public override string ToString()
            => $"requestName:{requestName}, handle:{handle}";
    }
}
