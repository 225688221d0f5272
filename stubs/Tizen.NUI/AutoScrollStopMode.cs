// Stand-in for the UI toolkit's way a scrolling text stops (Tizen.NUI.AutoScrollStopMode).
namespace Tizen.NUI
{
    public enum AutoScrollStopMode
    {
        FinishLoop,
        Immediate,
    }
}
