/*
 * Shows the latest search fields as one red, centred text line near the top of the default window
 * layer. A single static label is shared by all calls and is set up and added to the layer only on
 * the first Show.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace VoiceMusic
{
    public class DebugViewer
    {
        private static TextLabel myText = new TextLabel();
        private static bool myTextAdded = false;

        /// <summary>
        /// Rebuilds the text on each call, skipping null or empty fields and joining the rest with
        /// no separator: Show("A", "B", null, null, "x") displays Title[A]Artist[B]NL[x].
        /// </summary>
        public static void Show(string title, string artist, string genre, string mood, string natural_language)
        {
            if (!myTextAdded)
            {
                myText.Position2D = new Position2D(0, 30);
                myText.PointSize = 24F;
                myText.TextColor = Color.Red;
                myText.HorizontalAlignment = HorizontalAlignment.Center;

                Window.Instance.GetDefaultLayer().Add(myText);
                myTextAdded = true;
            }

            // Cleared first so text from the previous call never lingers; title assigns rather
            // than appends because it comes first.
            myText.Text = "";

            if (!string.IsNullOrEmpty(title))
            {
                myText.Text = "Title[" + title + "]";
            }

            if (!string.IsNullOrEmpty(artist))
            {
                myText.Text += "Artist[" + artist + "]";
            }

            if (!string.IsNullOrEmpty(genre))
            {
                myText.Text += "Genre[" + genre + "]";
            }

            if (!string.IsNullOrEmpty(mood))
            {
                myText.Text += "Mood[" + mood + "]";
            }

            if (!string.IsNullOrEmpty(natural_language))
            {
                myText.Text += "NL[" + natural_language + "]";
            }
        }
    }
}
