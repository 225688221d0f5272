using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension.Internal
{
    /// <summary>Pointer helpers of the lists: which gestures count, and the wheel as arrow keys.</summary>
    internal class GestureDetector
    {
        private static GestureDetector instance;

        public static GestureDetector Instance => instance ??= new GestureDetector();

        /// <summary>A gesture of the primary mouse button or of a touch (not of another mouse button).</summary>
        public bool IsPrimaryMouseButton(Gesture gesture)
        {
            return gesture != null && gesture.Source != Gesture.SourceType.Secondary && gesture.Source != Gesture.SourceType.Tertiary;
        }

        /// <summary>A wheel step as "Left"/"Right" (reversed when the list runs right to left); null for no step.</summary>
        public string ConvertWheelEventToHorizontal(View.WheelEventArgs e, bool reverse)
        {
            int z = e?.Wheel?.Z ?? 0;
            if (z == 0)
            {
                return null;
            }
            bool forward = z > 0;
            if (reverse)
            {
                forward = !forward;
            }
            return forward ? "Right" : "Left";
        }
    }
}
