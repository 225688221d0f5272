/*
 * Carries whether the sub window was shown or hidden to visibility subscribers.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class WindowEventArgs : EventArgs
    {
        public WindowVisibilityType EventType;
        public WindowEventArgs(WindowVisibilityType evtType)
        {
            EventType = evtType;
        }
    }
}
