/*
 * Base type for UI event handlers, each of which receives a general UIEventArgs.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    public abstract class EventHandlerBase
    {
        internal abstract void Invoke(UIEventArgs arg);
    }
}
