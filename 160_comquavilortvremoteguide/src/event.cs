/*
 * Delegate for event callbacks that take a single untyped argument.
 */
namespace com.quavilor.tv.remoteguide
{
    public delegate void _EventHandler(object o);
}
