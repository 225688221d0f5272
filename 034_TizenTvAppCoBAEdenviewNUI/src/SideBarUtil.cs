// No part declares ResourceCSFS.Resources.String (the text classes of 127 are Tizen.Tv.App.CoBA.Text.CSFS); the file names none of its types. using ResourceCSFS.Resources.String;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class SideBarUtil
	{
		public SideBarUtil()
		{
		}

		/// <summary>
		/// Side bar styling fields as named in serialized data; names stay snake_case to match the
		/// keys.
		/// </summary>
		internal class SideBarExtension
		{
			public string color_table { get; set; } = "";
			public string sidebar_fold_colorchip { get; set; } = "";
			public string sidebar_spread_colorchip { get; set; } = "";
			public string sidebar_system_colorpreset { get; set; } = "";
			public string sidebar_system_color_normal { get; set; } = "";
			public string sidebar_system_color_selected { get; set; } = "";
			public string sidebar_system_color_disabled { get; set; } = "";
			public string selected_icon { get; set; } = "";
			public string loading_icon { get; set; } = "";
			/// <summary>
			/// Icons get an overlay colour unless the data sets this to false.
			/// </summary>
			public bool is_icon_overlay { get; set; } = true;
			public string bp_id { get; set; } = "";
		}
	}
}
