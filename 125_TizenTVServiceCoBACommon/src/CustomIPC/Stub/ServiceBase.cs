/*
 * Base for the per-client services that Stub creates: each connection gets its own instance, with
 * Sender and Instance set before OnConnected. Incoming calls are dispatched through functionList,
 * which maps function IDs to delegates that subclasses fill in.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public abstract class ServiceBase
    {
        #region Variable
        private bool disposed = false;
        protected global::System.Collections.Generic.Dictionary<string, FunctionDelegate> functionList = new global::System.Collections.Generic.Dictionary<string, FunctionDelegate>();
        #endregion

        #region Property
        public string Sender
        {
            get;
            internal set;
        }

        public string Instance
        {
            get;
            internal set;
        }
        #endregion

        #region Function
        ~ServiceBase()
        {
            FSLogger.DebugC("");

            // The finalizer passes false, so the dictionary, a managed object, is left to the
            // collector.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            FSLogger.DebugC("dispoe: %s1", Instance);
            // Repeated Dispose calls return here, so the clearing below happens only once.
            if (disposed == true)
            {
                return;
            }

            if (disposing == true)
            {
                functionList.Clear();
                functionList = null;
            }

            disposed = true;
        }

        protected abstract void RegisterFunction();

        public abstract void OnConnected();
        
        public abstract void OnTerminate();

        public abstract void RegisterListener(IPCListener listener);

        public abstract void UnregisterListener(IPCListener listener);
        #endregion

        #region Internal
        internal void GetFunction(string functionID, out FunctionDelegate function)
        {
            // An unknown function ID yields null through the out parameter instead of throwing.
            functionList.TryGetValue(functionID, out function);
        }
        #endregion
    }
}
