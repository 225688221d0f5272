using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A change in a picker's spin columns: which column, and the date it now shows.</summary>
    public class SpinControlEventArgs : EventArgs
    {
        public PopupBase.EventTypes EventType { get; set; }

        /// <summary>The column (0 = first).</summary>
        public int SpinControlIndex { get; set; }

        public DateTime CurrentDateTime { get; set; }
    }
}
