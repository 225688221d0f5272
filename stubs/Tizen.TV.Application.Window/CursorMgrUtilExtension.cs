// Stand-in for the TV's pointer (cursor) manager (Tizen.TV.Application.Window.CursorMgrUtilExtension):
// an app that enables mouse info is told when the pointer shows (1) or hides (0); no pointer is
// attached during a run, so the state never changes.
namespace Tizen.TV.Application.Window
{
    public delegate void PointerStateChangeHandler(int state);

    public class CursorMgrUtilExtension
    {
        public static CursorMgrUtilExtension Instance { get; } = new CursorMgrUtilExtension();

        public bool EnableMouseInfo { get; set; }

        public event PointerStateChangeHandler PointerStateChange;
    }
}
