// Stand-in for the TV's screen controller (Tizen.TV.Application.Window.ScreenController): the
// angle the screen stands at, from the setting `displayrotator.angle` (default 0), the same one
// the display rotator's stand-in turns by.
using System;
using StubHost;

namespace Tizen.TV.Application.Window
{
    public class ScreenController : IDisposable
    {
        public static ScreenController Instance() => new ScreenController();

        public int GetCurrentAngle() => int.TryParse(Host.Setting("displayrotator.angle", "0"), out int angle) ? angle : 0;

        public void Dispose()
        {
        }
    }
}
