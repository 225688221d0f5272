namespace Tizen.TV.FLUX.Component
{
    /// <summary>States of a drag on a FLUX component.</summary>
    public static class PanGestureState
    {
        /// <summary>Dragging (0), the drag let go (1), a tap without a drag (2).</summary>
        public enum DragAndDropMode
        {
            Dragging = 0,
            Stopped = 1,
            Tapped = 2,
        }
    }
}
