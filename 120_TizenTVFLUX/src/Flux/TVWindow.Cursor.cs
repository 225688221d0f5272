using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        /// <summary>The mouse pointer over a window: whether it is on, and the theme and type of its image (kept; the pointer itself is the platform's).</summary>
        public class WindowCursor
        {
            public bool Enabled { get; private set; }

            public bool ShowAlways { get; private set; }

            public string Theme { get; private set; } = "";

            public string Type { get; private set; } = "";

            /// <summary>Turns the pointer on; <paramref name="showAlways"/> keeps it shown while the mouse rests.</summary>
            public void Enable(bool showAlways)
            {
                Enabled = true;
                ShowAlways = showAlways;
            }

            /// <summary>Turns the pointer off.</summary>
            public void Disable()
            {
                Enabled = false;
                ShowAlways = false;
            }

            public void SetCustomType(string theme, string type)
            {
                Theme = theme ?? "";
                Type = type ?? "";
            }
        }

        static readonly Dictionary<Window, WindowCursor> cursors = new Dictionary<Window, WindowCursor>();

        /// <summary>The pointer over the window (one a window).</summary>
        public static WindowCursor GetCursor(Window window)
        {
            window ??= Window.Instance;
            lock (cursors)
            {
                if (!cursors.TryGetValue(window, out var cursor))
                {
                    cursors[window] = cursor = new WindowCursor();
                }
                return cursor;
            }
        }
    }
}
