/*
 * Shows a one-line debug text on screen through a single shared instance. Initialize adds a
 * TextLabel to the given window's default layer unless the device counts as a release build or the
 * window is null. ShowMessage and Clear then change that label's text; before a successful
 * Initialize they only log an error.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// GUI debug message control
    /// </summary>
    public class DebugMessageControl
    {
        /// <summary>
        /// Stays null when Initialize returns early, which turns ShowMessage and Clear into
        /// log-only calls.
        /// </summary>
        private TextLabel textLabel = null;
        private static readonly DebugMessageControl instance = new DebugMessageControl();

        /// <summary>
        /// DebugMessageControl instance
        /// </summary>
        public static DebugMessageControl Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The private constructor makes the static field the only instance.
        /// </summary>
        private DebugMessageControl()
        {
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="window"></param>
        public void Initialize(Window window)
        {
            // The release check runs before the window check, so a release build creates nothing
            // even for a valid window.
            if (IsRelease())
            {
                ArtLog.E("Release mode");
                return;
            }

            if (window == null)
            {
                ArtLog.E("window is NULL");
                return;
            }

            // A 1900 by 60 label with black text on a transparent background, placed at (20, 1010)
            // in the window.
            textLabel = new TextLabel()
            {
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                TextColor = Color.Black,
                PointSize = 35,
                BackgroundColor = Color.Transparent,
                Size2D = new Size2D(1900, 60),
                Position2D = new Position2D(20, 1010)

            };
            window.GetDefaultLayer().Add(textLabel);
        }

        /// <summary>
        /// Show message
        /// </summary>
        /// <param name="message"></param>
        public void ShowMessage(string message)
        {
            ArtLog.I("Show Message : " + message);
            if (textLabel != null)
            {
                textLabel.Text = message;
            }
            else
            {
                ArtLog.E("textLabel is NULL");
            }
        }

        /// <summary>
        /// Clear message
        /// </summary>
        public void Clear()
        {
            ArtLog.I("Clear");
            if (textLabel != null)
            {
                // A single space is written and the label stays in the layer, so later ShowMessage
                // calls reuse it.
                textLabel.Text = " ";
            }
            else
            {
                ArtLog.E("textLabel is NULL");
            }
        }

        /// <summary>
        /// Checking release
        /// </summary>
        /// <returns></returns>
        private bool IsRelease()
        {
            // Release mode depends only on whether the file /etc/release exists, and it is checked
            // again on every Initialize.
            bool release = System.IO.File.Exists("/etc/release");
            ArtLog.I("release : " + release.ToString());


            return release;
        }
    }
}
