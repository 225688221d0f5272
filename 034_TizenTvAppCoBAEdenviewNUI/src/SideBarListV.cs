/*
 * Sets up the sidebar's vertical list: no bounce, push-back, auto focus or long-press motion;
 * hidden scrollbar and shadow; 2-unit item gaps and 7-unit group gaps.
 */
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class SideBarListV : ListV
	{
		public SideBarListV(string name) : base("P_ListV_01")
		{
			Name = name;
			BounceBackEnabled = false;
			PushedBackEnabled = false;
			AutoFocusEnabled = false;
			LongPressMotionEnabled = false;
			KeySkipIntervalTime = 40;
			Padding = 0;
			ItemDividerGap = 2;
			GroupGap = 7;
			GetElement("ScrollBar")?.Hide();
			ScrollShadowEnabled = false;
		}
	}
}
