/*
 * Maps contextual menu category IDs to the localized guide strings that
 * ContextualMenuGuideTextView shows for the focused category. The view reads this table by exact
 * key with the indexer. Every category ID it receives must therefore be a key here, or the lookup
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;
using MSView.TextResource;

namespace MSView.Views.MVLayout
{
	/// <summary>
	/// Class to define Guide Text Constants
	/// </summary>
	internal class ContextualMenuGuideTextConstants
	{
		/// <summary>
		/// Both ScreenSwitch orientations share one screen-position string, and keys such as
		/// "s/mvcontents@Left" must match the category ID text exactly, including the suffix.
		/// </summary>
		public static readonly Dictionary<string, string> CategoryGuideTextSID = new Dictionary<string, string> ()
		{
			{ "SelectionMode", TextResource.TextResource.Resources.COM_TV_SID_CONTENT },
			{ "s/mvcontents@Left", TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_APP_SOURCE },
			{ "s/mvscreensize@Left", TextResource.TextResource.Resources.COM_SID_SCREEN_SIZE },
			{ "s/mvpictureinpicture@Left", TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_PIP },
			{ "SoundDistribution", TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_DOUBLE_AUIDO },
			{ "s/mvsound@Left", TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_BLUETOOTH_SPK },
			{ "Remove", TextResource.TextResource.Resources.COM_SID_DELETE_ABBR_9 },
			{ "Exit", TextResource.TextResource.Resources.COM_SID_FULL_SCREEN },
			{ "ScreenSwitchVertical", TextResource.TextResource.Resources.COM_TV_SID_MULTIVIEW_CAJAN_SCREEN_POSITION },
			{ "ScreenSwitchHorizontal", TextResource.TextResource.Resources.COM_TV_SID_MULTIVIEW_CAJAN_SCREEN_POSITION },
			{ "WindowPC", TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_CONNECT_WHINDOWS_PC },
			{ "MacPC", TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_CONNECT_MAC }
		};
	}
}
