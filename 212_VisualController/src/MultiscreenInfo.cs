/*
 * Holds multiscreen state as strings: a mode, two quality values and two app IDs, all defaulting
 * to empty.
 */
namespace VisualController
{
    public class MultiscreenInfo
    {
        public string mode = "";
        public string HighQuality = "";
        public string LowQuality = "";
        public string off_appid = "";
        public string focused_appid = "";
    }
}
