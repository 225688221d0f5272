// Stand-in for the TV's UI application (Tizen.TV.NUI.TVUIApplication): the UI toolkit's
// application as the TV runs it; the TV's extras are not rebuilt.
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public class TVUIApplication : NUIApplication
    {
        public TVUIApplication()
        {
        }

        public TVUIApplication(WindowMode windowMode) : base(windowMode)
        {
        }

        public TVUIApplication(string styleSheet, WindowMode windowMode) : base(styleSheet, windowMode)
        {
        }
    }
}
