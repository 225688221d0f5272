/*
 * Base for handlers bound to one content event type; subclasses implement Invoke and read the
 * current full-screen request through ContentControl.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class ContentEventHandlerBase
    {
        public abstract ContentEvent.ContentEventTypes EventType { get; }

        public abstract void Invoke(ContentEvent.ContentEventArgs args);

        protected RequestFullScreen LaunchedFullScreenInfo => ContentControl.Instance.GetFullScreenInfo();
    }
}
