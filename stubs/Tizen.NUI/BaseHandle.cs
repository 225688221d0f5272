// Stand-in for the UI toolkit's handle base: disposing once, with the type of disposal; a handle
// tests true (if (view) ...) while it exists and is not disposed.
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

        /// <summary>The handle's type name (for logs).</summary>
        public string GetTypeName() => GetType().Name;

        /// <summary>A handle tests true while it is there and not disposed.</summary>
        public static bool operator true(BaseHandle handle) => handle is not null && !handle.disposed;

        public static bool operator false(BaseHandle handle) => handle is null || handle.disposed;

        public static bool operator !(BaseHandle handle) => handle is null || handle.disposed;

        /// <summary>Whether the handle holds a live object.</summary>
        public static explicit operator bool(BaseHandle handle) => handle is not null && !handle.disposed;

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Explicit (true) or implicit disposal, handed on as its DisposeTypes.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                Dispose(disposing ? DisposeTypes.Explicit : DisposeTypes.Implicit);
            }
        }

        protected virtual void Dispose(DisposeTypes type)
        {
            disposed = true;
        }
    }
}
