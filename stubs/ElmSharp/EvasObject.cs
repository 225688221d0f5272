// Stand-in for the platform's EFL toolkit object (ElmSharp.EvasObject): a native canvas object
// behind a handle. Called members only: a subclass makes its handle in CreateHandle(parent); the
// object stands for that handle (IntPtr). Nothing is drawn.
using System;

namespace ElmSharp
{
    public abstract class EvasObject
    {
        protected EvasObject()
        {
        }

        protected EvasObject(EvasObject parent)
        {
            Handle = CreateHandle(parent);
        }

        public IntPtr Handle { get; protected set; }

        protected virtual IntPtr CreateHandle(EvasObject parent) => IntPtr.Zero;

        public static implicit operator IntPtr(EvasObject obj) => obj?.Handle ?? IntPtr.Zero;
    }
}
