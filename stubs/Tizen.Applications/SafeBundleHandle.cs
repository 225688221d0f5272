// Stand-in for the platform's SafeBundleHandle: the handle of a bundle; a Bundle made from a handle
// holds a copy of the bundle's items (as the platform duplicates the native bundle).
namespace Tizen.Applications
{
    public class SafeBundleHandle
    {
        internal SafeBundleHandle(Bundle owner)
        {
            Owner = owner;
        }

        internal Bundle Owner { get; }

        public bool IsInvalid => Owner == null;
    }
}
