// Stand-in for the TV's picture plane manager (Tizen.TV.System.PAM): shows a still picture on the
// video plane below the app's window (the art app's background). Nothing is drawn: it keeps the
// state, prints "pam: show <path>" / "pam: hide" and reports ShowFinished on the main loop.
using System;
using StubHost;

namespace Tizen.TV.System.PAM
{
    public enum DisplayState
    {
        Off,
        Normal,
        Standby,

        NONE = Off,
        PAM_DISPLAY_STATUS_OFF = Off,
        On = Normal,
    }

    public class PlaneAbstractionManager
    {
        DisplayState state = DisplayState.Off;

        public PlaneAbstractionManager(Tizen.NUI.Window window)
        {
        }

        public event EventHandler ShowFinished;

        public string ShownPath { get; private set; }

        public DisplayState GetCurrentState() => state;

        public void Show(string path)
        {
            ShownPath = path;
            state = DisplayState.Normal;
            Host.Print("pam", "show " + path);
            Host.Loop.Post(() => ShowFinished?.Invoke(this, EventArgs.Empty));
        }

        public void Hide()
        {
            state = DisplayState.Off;
            Host.Print("pam", "hide");
        }
    }
}
