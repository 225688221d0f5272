/*
 * Plain settings object with no behavior: a title plus Edje data, split into the file path and
 * group to load and the signal source and names for show, hide, their animations and animation
 * completion.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    public class BlackWindowConfig
    {
        public string Title { get; set; }
        public EdjeInfo Edje { get; set; }

        public class EdjeInfo
        {
            public EdjeFile File { get; set; }
            public EdjeSignal Signal { get; set; }

            public class EdjeFile
            {
                public string Path { get; set; }
                public string Group { get; set; }
            }

            public class EdjeSignal
            {
                public string Source { get; set; }
                public string Show { get; set; }
                public string Hide { get; set; }
                public string ShowAnimation { get; set; }
                public string HideAnimation { get; set; }
                public string ShowAnimationDone { get; set; }
                public string HideAnimationDone { get; set; }
            }
        }
    }
}
