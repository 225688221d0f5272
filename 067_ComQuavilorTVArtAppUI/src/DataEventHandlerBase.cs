/*
 * Base for the data event handlers: it holds the main control given at construction, read-only
 * afterwards, and declares Invoke, which the dispatcher calls once per event.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class DataEventHandlerBase
    {
        protected MainControl MainControlInstance
        {
            get;
        }

        public DataEventHandlerBase(MainControl mainControl)
        {
            MainControlInstance = mainControl;
        }

        public abstract void Invoke(DataEventArgs args);
    }
}
