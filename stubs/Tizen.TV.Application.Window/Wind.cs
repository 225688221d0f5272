// Stand-in for the TV's extra native windows (Tizen.TV.Application.Window.Wind): a window of a
// kind (render surface below the app's window, notification ...) that an app shows and hides.
// Nothing is drawn; the window keeps its settings and prints when it is shown or hidden
// ("wind: show <title>").
using StubHost;

namespace Tizen.TV.Application.Window
{
    public enum WindType
    {
        Normal,
        RenderSurface,
        Notification,
        Invisible,
    }

    public partial class Wind
    {
        Wind(WindType type)
        {
            Type = type;
        }

        public static Wind Instance(WindType type) => new Wind(type);

        public WindType Type { get; }

        public string Title { get; private set; } = "";

        public bool Alpha { get; private set; } = true;

        public bool IgnoreRotTransform { get; private set; }

        /// <summary>The window this one is kept below (0: none).</summary>
        public int ParentBelow { get; private set; }

        public bool Visible { get; private set; }

        public void SetIgnoreRotTransform(bool ignore) => IgnoreRotTransform = ignore;

        public void SetWindTitle(string title) => Title = title ?? "";

        public void SetWindAlpha(bool alpha) => Alpha = alpha;

        public void SetWindParentBelow(int windowId) => ParentBelow = windowId;

        public void ShowWind()
        {
            Visible = true;
            Host.Print("wind", "show " + Title);
        }

        public void HideWind()
        {
            Visible = false;
            Host.Print("wind", "hide " + Title);
        }
    }
}
