// Stand-in for Tizen.NUI's View (host UI toolkit): the touch/gesture dispatch flags, kept only.
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        /// <summary>Whether the view's parents may take over a touch the view gets (kept, no touch input here).</summary>
        public bool DisallowInterceptTouchEvent { get; set; }

        /// <summary>Whether gestures on the view reach its parents too (kept).</summary>
        public bool DispatchParentGestureEvents { get; set; } = true;

        /// <summary>Whether touches reach the view's children (kept).</summary>
        public bool DispatchTouchEvents { get; set; } = true;

        /// <summary>Whether gestures reach the view's children (kept).</summary>
        public bool DispatchGestureEvents { get; set; } = true;
    }
}
