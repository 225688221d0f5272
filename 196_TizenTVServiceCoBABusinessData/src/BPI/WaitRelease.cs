namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>Told when a WaitRelease it waits on is released.</summary>
    public interface ReleaseListener
    {
        void OnRelease(object userdata);
    }

    /// <summary>
    /// A wait a program hands the presentation plug-in when it needs time before the window shows
    /// or hides: the plug-in sets itself as the listener and finishes showing or hiding once every
    /// wait it holds is released. Releasing tells the listener (with the userdata it gave) once.
    /// </summary>
    public class WaitRelease
    {
        readonly object sync = new object();
        ReleaseListener listener;
        object userdata;
        bool released;

        public bool IsReleased
        {
            get
            {
                lock (sync)
                {
                    return released;
                }
            }
        }

        /// <summary>Sets who is told, and with what; a wait released already tells it at once.</summary>
        public void SetListener(ReleaseListener listener, object userdata)
        {
            bool tellNow;
            lock (sync)
            {
                this.listener = listener;
                this.userdata = userdata;
                tellNow = released;
            }
            if (tellNow)
            {
                listener?.OnRelease(userdata);
            }
        }

        /// <summary>Ends the wait; only the first call tells the listener.</summary>
        public void Release()
        {
            ReleaseListener target;
            object data;
            lock (sync)
            {
                if (released)
                {
                    return;
                }
                released = true;
                target = listener;
                data = userdata;
            }
            target?.OnRelease(data);
        }
    }

    /// <summary>
    /// A program (BPIMain) that may hold the window back when it shows or hides: each call returns
    /// a wait to be released when it is ready, or null when it needs none.
    /// </summary>
    public interface CoBAHandler
    {
        WaitRelease OnShowDelay();

        WaitRelease OnHideDelay();
    }
}
