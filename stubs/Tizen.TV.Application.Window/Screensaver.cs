// Stand-in for the TV's screensaver control (Tizen.TV.Application.Window.Screensaver): an app
// showing something keeps the screensaver away by resetting its timeout; each call prints
// `screensaver: reset` or `screensaver: reset timeout`.
using StubHost;

namespace Tizen.TV.Application.Window
{
    public static class Screensaver
    {
        public static void Reset() => Host.Print("screensaver", "reset");

        public static void ResetTimeout() => Host.Print("screensaver", "reset timeout");
    }
}
