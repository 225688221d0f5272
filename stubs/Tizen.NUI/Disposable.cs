// Stand-in for the UI toolkit's disposable base (Tizen.NUI.Disposable): disposes once, with the
// type of disposal, and tells whether it has been disposed.
using System;

namespace Tizen.NUI
{
    public class Disposable : IDisposable
    {
        protected bool disposed;

        public bool Disposed => disposed;

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            Dispose(DisposeTypes.Explicit);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(DisposeTypes type)
        {
            disposed = true;
        }
    }
}
