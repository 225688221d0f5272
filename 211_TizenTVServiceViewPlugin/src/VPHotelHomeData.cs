/*
 * Data types for the hotel home view. Extra's snake_case public fields hold home screen settings
 * such as the welcome text, logo and image ratio. UIData carries a tile's titles, icons and type,
 * with an Extension for the ratio, clock, date, logo and info title.
 */
using System;
using Newtonsoft.Json;

namespace Tizen.TV.Service.ViewPlugin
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

    public class UIData
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string FocusedIcon { get; set; }
        public string UnfocusedIcon { get; set; }
        public string FocusedBGIcon { get; set; }
        public string UnfocusedBGIcon { get; set; }
	    public string Type { get; set; }
		public Extension Extension{get; set;}
    
}
    public class Extension
    {
        public string ImageRatio { get; set; }
        public bool IsLogoVisible { get; set; }
        public bool IsInfoVisible { get; set; }
        public string Time { get; set; }
        public string Date { get; set; }
        public string Logo { get; set; }
        public string InfoTitle { get; set; }
}

}
