using System;

namespace MimeVex.Utility
{
    // careful!! If dispose method is not called, then the callback won't be unregistered
    // possible crash or dummy callback execution remain
    // Also, when moving local handle out of context should not expose it so that it can be unregistered
    public class NativeCallback<T>
        where T : class
    {
        private Func<T, T> registerMethod;
        private Func<T, T> unregisterMethod;

        /// <summary>
        /// Only the register function is set here, so UnregisterBy must be chained before Subscribe
        /// or the handle can never unregister.
        /// </summary>
        public static NativeCallback<T> RegisterBy(Func<T, T> registerMethod)
        {
            return new NativeCallback<T>
            {
                registerMethod = registerMethod,
            };
        }

        public NativeCallback<T> UnregisterBy(Func<T, T> unregisterMethod)
        {
            this.unregisterMethod = unregisterMethod;
            return this;
        }

        public NativeCallbackHandle<T> Subscribe(T handle)
        {
            // The handle keeps whatever the register function returns, not the argument passed in;
            // that returned value is what gets unregistered. With no register function it holds
            // null.
            return new NativeCallbackHandle<T>(registerMethod?.Invoke(handle), unregisterMethod);
        }
    }

    public class NativeCallbackHandle<T> : IDisposable
        where T : class
    {
        private T handle;
        private Func<T, T> unregisterMethod;
        private bool disposedValue = false;

        public NativeCallbackHandle(T handle, Func<T, T> unregisterMethod)
        {
            this.handle = handle;
            this.unregisterMethod = unregisterMethod;
        }

        /// <summary>
        /// Unregistering happens only from Dispose(), once. There is no finalizer, so a handle that
        /// is never disposed never unregisters.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    unregisterMethod?.Invoke(handle);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
