// Stand-in for the UI toolkit's view wheel event: it exists for its handlers; the launcher has no
// pointer, so it is never raised.
using System;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public class WheelEventArgs : EventArgs
        {
            public Wheel Wheel { get; set; }
        }

        public event EventHandlerWithReturnType<object, WheelEventArgs, bool> WheelEvent;
    }
}
