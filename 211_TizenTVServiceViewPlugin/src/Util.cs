/*
 * Shared helpers for the views: parsing loose boolean strings, formatting the current date and
 * time, and extension methods that turn text label auto-scroll on or off depending on whether the
 * text fits.
 */
using System;
using System.Globalization;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public static class Util
    {
	    public static bool StringToBoolean(string value)
            {
	      // Any value not listed maps to true. For example, "no" gives true, and only "0", "false"
	      // and "f" give false, in any letter case.
	      switch (value.ToLowerInvariant())
              {
	        case "true":
		      return true;
                case "t":
		      return true;
	        case "1":
		      return true;
	        case "0":
		      return false;
	        case "false":
		      return false;
	        case "f":
		      return false;
              default:
		    return true;
                }
            }
			
	public static string GetDateString()
	{		
	FSLogger.Debug("CurrentCulture : " + global::System.Globalization.CultureInfo.CurrentCulture.ToString());
		string time;
		if (global::System.Globalization.CultureInfo.CurrentCulture.ToString() == "ko-KR")
		{
	        // For ko-KR, the localized SID_DAY text is appended. If that lookup returns null,
	        // concatenation leaves only the date.
	        time = DateTime.Now.ToString("dddd, MMM d") + ResourceHelper.Text("SID_DAY");
		}
		else 
		{	
		       time = DateTime.Now.ToString("dddd, MMM d");
		}
		
	        return time;
    	
	}

	public static string GetTimeString()
	{	
	        // Uses a 12-hour clock with the culture's AM/PM designator.
	        return DateTime.Now.ToString("hh:mm tt"); 
    	}


        private static readonly float INITIAL_SPEED = 50f;
        private static readonly float SCROLL_GAP = 50f;
        public static void StartAutoScroll(this TextLabel self)
        {
            // Scrolling starts only when the text is wider than the label and is not already
            // scrolling. For example, a natural width of 200 gives speed (250/200)*50 = 62.5,
            // stored as 62.
            if (self.SizeWidth < self.NaturalSize2D.Width && !self.EnableAutoScroll)
            {
                float scrollScreenTime = self.NaturalSize2D.Width;
                float speed = ((scrollScreenTime + SCROLL_GAP) / scrollScreenTime) * INITIAL_SPEED;

                self.AutoScrollLoopCount = 0;
                self.AutoScrollLoopDelay = 1f;
                self.AutoScrollSpeed = (int)speed;
                self.AutoScrollGap = SCROLL_GAP;
                self.EnableAutoScroll = true;
                // The Relayout handler checks again after each layout, so scrolling stops once the
                // label becomes wide enough. The handler is added only when enabling scroll and
                // removed when disabling it, so it is never subscribed twice.
                self.Relayout += ScrollCheckCallback;
            }
            else if (self.SizeWidth >= self.NaturalSize2D.Width && self.EnableAutoScroll)
            {
                self.AutoScrollStopMode = AutoScrollStopMode.Immediate;
                self.EnableAutoScroll = false;
                self.Relayout -= ScrollCheckCallback;
            }
        }

        public static void StopAutoScroll(this TextLabel self)
        {
            self.AutoScrollStopMode = AutoScrollStopMode.Immediate;
            self.EnableAutoScroll = false;
            self.Relayout -= ScrollCheckCallback;
        }

        private static void ScrollCheckCallback(object sender, EventArgs args)
        {
            TextLabel textLabel = sender as TextLabel;
            if (textLabel == null)
            {
                FSLogger.Error("sender is not textLabel");
            }
            else
            {
                StartAutoScroll(textLabel);
            }
        }
    }
}
