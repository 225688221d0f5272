/*
 * Wraps one pending native request in a TaskCompletionSource, so callers can await a PropertyList
 * that arrives later through SetResult. The handle and request name are kept only for logging
 * through ToString.
 */
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class Transaction
    {
        private TaskCompletionSource<PropertyList> taskSource = new TaskCompletionSource<PropertyList>();
        public Task<PropertyList> Task => this.taskSource.Task;

        private string requestName { get; set; }
        private global::System.IntPtr handle { get; set; }
        public Transaction(global::System.IntPtr transactionHandle, string requestName)
        {
            this.requestName = requestName;
        this.handle = transactionHandle;
    }

        // real task result set
        public void SetResult(in PropertyList propertyList)
        {
            // TrySetResult completes the task at most once; any later result for the same
            // transaction is rejected and only logged.
            bool result = this.taskSource.TrySetResult(propertyList); // make waiting task scheduled

            if (result == false)
            {
                Logger.Error("TrySetResult failed for request:" + this.requestName);
            }
        }

        public override string ToString()
        {
            return $"requestName:{requestName}, handle:{handle}";
        }
    }
}
