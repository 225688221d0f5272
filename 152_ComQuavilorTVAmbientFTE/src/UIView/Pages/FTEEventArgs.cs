/*
 * Carries which pagination control a BackgroundPage press came from.
 */
using System;
using Com.Quavilor.TV.AmbientFTE.Control;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    public class FTEEventArgs : EventArgs
    {
        public FTEEventTypes EventType;
    }
}
