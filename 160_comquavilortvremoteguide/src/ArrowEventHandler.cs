/*
 * Callback for header arrow taps: true means left, false means right.
 */
namespace com.quavilor.tv.remoteguide
{
    public delegate void ArrowEventHandler(bool o);
}
