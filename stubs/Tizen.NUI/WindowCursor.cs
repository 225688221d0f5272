// Stand-in for the UI toolkit's window pointer (Window.GetCursor()): whether the pointer shows over
// the window is kept; the launcher has no pointer, so nothing else happens.
namespace Tizen.NUI
{
    public class WindowCursor
    {
        public bool Enabled { get; private set; }

        /// <summary>Shows the pointer; visible says whether it shows at once.</summary>
        public void Enable(bool visible)
        {
            Enabled = true;
        }

        public void Disable()
        {
            Enabled = false;
        }
    }
}
