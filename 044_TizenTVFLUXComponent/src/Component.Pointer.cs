using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>A long press on the component (pointer only; the host has no pointer).</summary>
        public class LongPressExecuteEventArgs : EventArgs
        {
        }

        public event EventHandler<LongPressExecuteEventArgs> LongPressExecute;

        public PointingBehaviorMode PointingBehavior { get; set; } = PointingBehaviorMode.ExecuteIsFocus;
    }
}
