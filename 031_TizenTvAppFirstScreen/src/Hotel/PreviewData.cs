/*
 * Field-only classes describing preview data: a PreviewData holds sections, each section holds
 * tiles, and each tile carries an image URL, a playable flag and a type.
 */
using Newtonsoft.Json;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    public class Extra
    {
        public string type;
        public string welcome_text;
        public string image_ratio;
        public string logo_url;
        public bool info_enabled;
        public bool logo_enabled;
    }

    public class ActionData
    {
        public string mode;
        public string[] informationList;
    }

    public class Tiles
    {
        public string image_url;
        public bool is_playable;
        public string type;
        /// <summary>
        /// Tiles holds action_data and extra as plain strings, not as the ActionData or Extra
        /// classes.
        /// </summary>
        public string action_data;
        public string extra;
    }

    public class Sections
    {
        public Tiles[] tiles;
    }

    public class PreviewData
    {
        public Sections[] sections;
    }
}
