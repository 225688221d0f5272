/*
 * Broadcasts content lifecycle events to every subscriber of one static event, making sure the
 * handlers run on the main thread.
 */
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class ContentEvent
    {
        public class ContentEventArgs : EventArgs
        {
            public ContentEventTypes EvtType;
            public Boolean Result;
            public object EvtParam;
            public String EvtMessage;
        }

        public enum ContentEventTypes
        {
            None = -1,
            InstallStart,
            InstallSuccess,
            InstallError,
            UninstallSuccess,
            FirstRenderFinished,
            ContentLaunched,
            ContentTerminated,
            ContentPrepared,
            ContentHideWaitForBg,
            WASNotReady,
        }

        public static event EventHandler<EventArgs> ContentEventReceived;

        /// <summary>
        /// Any args that are not a ContentEventArgs reach the handlers as null, because of the as
        /// cast.
        /// </summary>
        public static void NotiContentEvent(object sender, object args)
        {
            ArtLog.E(" Send ArtAmbientContentEvent ");
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                ContentEventReceived?.Invoke(sender, args as ContentEventArgs);
            }
            else
            {
                // Off the main thread the call is queued on the main context and returns at once,
                // so handlers run later and see the subscriber list as it stands at that moment.
                MainThreadUtil.MainContext.Post((state) =>
                {
                    ContentEventReceived?.Invoke(sender, args as ContentEventArgs);
                }, null);
            }
        }
    }
}
