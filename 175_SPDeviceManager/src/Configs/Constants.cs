/*
 * Holds fixed strings shared across the app: a log tag and package name, paths for the log file,
 * writable data and theme images, an event path, two app status words, key names and two settings
 * database keys.
 */
namespace SPDeviceManager.Configs
{
	class Constants
	{
		public const string LOG_TAG = "SDM";
		public const string PACKAGE_NAME = "com.quavilor.tv.sdm";
		public const string FILELOG_NAME = "/run/user/5001/sdm.txt";
		public const string SDM_RW_PATH = "/opt/data/com.quavilor.tv.sdm";

		public const string MSF_REQUEST_EVENT = "/sec/tv/appdata/sdm";

		public const string APP_STATUS_READY = "ready";
		public const string APP_STATUS_ABNORMAL = "abnormal";

		/// <summary>
		/// Key names are X keysym strings; power off has two separate names, a main one and a sub
		/// variant.
		/// </summary>
		public const string KEY_EXIT = "XF86Exit";
		public const string KEY_RETURN = "XF86Back";
		public const string KEY_ENTER = "Return";
		public const string KEY_LEFT = "Left";
		public const string KEY_RIGHT = "Right";
		public const string KEY_UP = "Up";
		public const string KEY_DOWN = "Down";
		public const string KEY_POWER_OFF = "XF86PowerOff";
		public const string KEY_POWER_OFF_SUB = "XF86DiscretPowerOff";
		public const string KEY_RED = "XF86Red";
		public const string KEY_GREEN = "XF86Green";
		public const string KEY_YELLOW = "XF86Yellow";
		public const string KEY_BLUE = "XF86Blue";

		public const string THEME_RES_PATH = "/usr/apps/com.quavilor.tv.theme-resource/shared/res";

		/// <summary>
		/// The theme resource prefix is written out literally here rather than built from
		/// THEME_RES_PATH, so changing that constant alone does not move this image.
		/// </summary>
		public const string GUIDE_VIEW_BG = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/PRINCIPLE/FLUX/i_img_2020bg.webp";
		/// <summary>
		/// This icon path likewise repeats SDM_RW_PATH as a literal prefix.
		/// </summary>
		public const string GUIDE_VIEW_TV_IMG = "/opt/data/com.quavilor.tv.sdm/asset/tv_icon.png";

		/* DB KEY */
		public const string VCONF_KEY_AI_INTELLIGENT_PICTURE = "db/aitech/enable";
		public const string VCONF_KEY_AI_SOUND = "db/aisound-app/ava_onoff_flag";
	}
}
