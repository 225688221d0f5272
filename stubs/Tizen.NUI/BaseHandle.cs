// Stand-in for the UI toolkit's handle base: disposing once, with the type of disposal.
using System;
using Tizen.NUI.Binding;

namespace Tizen.NUI
{
    public enum DisposeTypes
    {
        Explicit = 1,
        Implicit = 2,
    }

    public class BaseHandle : BindableObject, IDisposable
    {
        protected bool disposed;

        public bool Disposed => disposed;

        public bool HasBody() => !disposed;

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
