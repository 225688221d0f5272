/*
 * Turns a text type into a localized string for text to speech. Text reads the menu language
 * setting and has LoadTextResourceByCultureInfo load the resource assembly for that locale. It
 * then maps the enum to a resource tag with a switch and looks the tag up in the resource manager
 * for the converted culture. A static list remembers which locales loaded, so a locale that loaded
 * is not loaded again. Globals resolves the package install path that the assembly paths are built
 * from, once, on first use.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.Loader;
using System.Globalization;

using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.Tv.App.CoBA.Text.CSFS;

namespace Tizen.Tv.App.CoBA.Edenview.ResourceGUI
{
	/// <summary>
	/// Text to speech
	/// </summary>
	public sealed class ResourceTts
	{
		/// <summary>
		/// Holds the locale names whose resource assembly loaded without an exception. It is
		/// checked before loading, so a loaded locale is skipped. A failed load is not recorded, so
		/// it is tried again on the next call.
		/// </summary>
		private static List<string> dllCultures = new List<string>();

		/// <summary>
		/// Each member picks one resource tag in Text. Members given another member's value below
		/// are aliases and resolve to exactly the same string.
		/// </summary>
		public enum TextType {
			Disable,
			Item,
			OneItem,
			MixOf,
			MixItems,

			QuickSetting,
			EditMode,
			EnterMoveModeByAddToHome,
			EnterMoveModeByMove,
			MoveStateHead,
			MoveStateEnd,
			MoveState,
			MoveCanceled,
			MoveCompleted,

			DeviceCount,
			Season,
			Episode,

			MoveToTop,
			Button,
			OnNow,
			Sponsored,
			DownLoadingContent,
			NumberOfSeason,
			NumberOfSeasons,
			NumberOfEpisode,
			NumberOfEpisodes,
			MoreOption,
			MoreOptionWithExclamation,
			SideBar,
			Move,
			OnNowPreviewNotSupportedOnRecording,
			AvailableOn,
			RemoteKeyGuide,
			RemoteKeyGuideForSM,
			HomePreparingTryAgain,
			Status,
			Close,

			MLEDMultiHDMI,
			MLEDMultiviewMSG,
			IMDbRating,
			HDR10Plus,

			// The names the Edenview plug-in (116) reads a slide of dots with: "button", "N of M".
			ButtonTts = Button,
			SlideBarTts = MixOf,
			// Names the Edenview home (034) asks for.
			RT_TTS_2_1_currently,
			RT_TTS_1_1_1_list,
			RT_TTS_1_1_itemnum_of_items,
			RT_TTS_Ordering,
			Popup_disclaimer_psb_title,
			Popup_disclaimer_psb_subtitle,
			Close_Btn,
			// Names the Edenview page plug-in (036) reads its tile moves with.
			MOVE = Move,
			MOVE_DONE = MoveCompleted,
			MOVE_CANCEL = MoveCanceled,
			MOVE_TILE = EnterMoveModeByMove,
			MOVE_TILE_RECOMMAND_VIDEO = EnterMoveModeByMove,
			MOVE_TILE_BETWEEN = MoveState,
			MOVE_TILE_BEYOND_LIMIT_LEFT = MoveStateHead,
			MOVE_TILE_BEYOND_LIMIT_RIGHT = MoveStateEnd,
		}


		/// <summary>
		/// Returns the localized string, or null when the lookup throws or finds no entry. The
		/// language setting is read again on every call, so a language change applies to the next
		/// call.
		/// </summary>
		public static string Text(TextType type)
		{
			string strLoc = Vconf.GetString("db/menu_widget/language");
			if (string.IsNullOrEmpty(strLoc))
				strLoc = "en_US.utf8";
			CultureInfo loc = LanguageUtil.ConvertTizenLocaleToCultureInfo (strLoc);
			// Runs before the lookup below, so the locale's resource assembly is already in the
			// default load context when the resource manager searches for it.
			LoadTextResourceByCultureInfo(strLoc);

			FSLogger.DebugC("ETextType : %s1", FSLogger.GetEnumName(type));
			string tag;
			// Aliased members share their target's value, so they land in the target's case. C#
			// would reject separate cases with the same value.
			switch (type) {
			case TextType.Disable:
				tag = "TV_SID_DISABLED";
				break;
			case TextType.Item:
				tag = "COM_ITEM";
				break;
			case TextType.OneItem:
				tag = "COM_SID_1_ITEM";
				break;
			case TextType.MixOf:
				tag = "COM_TV_SID_MIX_OF";
				break;
			case TextType.MixItems:
				tag = "COM_TV_SID_MIX_ITEMS";
				break;
			case TextType.QuickSetting:
				tag = "TV_SID_EDEN_QUICK_SETTINGS";
				break;
			case TextType.EditMode:
				tag = "TV_SID_EDIT_MODE_VG";
				break;
			case TextType.EnterMoveModeByAddToHome:
				tag = "TV_SID_HOME_MIX_CBAUG_ADDED_HOME_SCREEN_PRESS_BUTTON";
				break;
			case TextType.EnterMoveModeByMove:
				tag = "TV_SID_HOME_MIX_CBAUG_MOVE_USING_LR_BUTTON_MSG";
				break;
			case TextType.MoveStateHead:
				tag = "TV_SID_HOME_MIX_CBAUG_NOW_BEGINNING_LIST";
				break;
			case TextType.MoveStateEnd:
				tag = "TV_SID_HOME_MIX_CBAUG_NOW_AT_END_OF_LIST";
				break;
			case TextType.MoveState:
				tag = "TV_SID_EDEN_MIX_NOW_BETWEEN_MSG";
				break;
			case TextType.MoveCanceled:
				tag = "TV_SID_EDEN_MOVE_CANCELED";
				break;
			case TextType.MoveCompleted:
				tag = "TV_SID_EDEN_MOVE_COMPLETED";
				break;

			case TextType.DeviceCount:
				tag = "TV_SID_MIX_MIX_DEVICES";
				break;
			case TextType.Season:
				tag = "COM_MIX_SEASON";
				break;
			case TextType.Episode:
				tag = "COM_MIX_EPISODES";
				break;

			case TextType.Button:
				tag = "COM_TV_SID_BUTTON";
				break;
			case TextType.OnNow:
				tag = "TV_SID_EDEN_ON_NOW";
				break;
			case TextType.MoveToTop:
				tag = "TV_SID_EDEN_MOVE_TO_TOP";
				break;
			case TextType.Sponsored:
				tag = "TV_SID_AD_AGENT_SPONSORED";
				break;
			case TextType.DownLoadingContent:
				tag = "COM_DOWNLOADING_CONTENT";
				break;
			case TextType.NumberOfSeason:
				tag = "TV_SID_EDEN_MIX_CAMAR_SEASON";
				break;
			case TextType.NumberOfSeasons:
				tag = "COM_TV_SID_UB_MIX_SEASONS";
				break;
			case TextType.NumberOfEpisode:
				tag = "TV_SID_EDEN_MIX_CAMAR_EPISODE";
				break;
			case TextType.NumberOfEpisodes:
				tag = "TV_SID_EDEN_MIX_CAMAR_EPISODES";
				break;
			case TextType.MoreOption:
				tag = "TV_SID_HOME_CBSEP_PRESS_DOWN_FOR_MORE_OPTIONS";
				break;
			case TextType.MoreOptionWithExclamation:
				tag = "TV_SID_AMBIENT_CAOCT_PRESS_UP_VIEW_INFO";
				break;
			case TextType.SideBar:
				tag = "TV_SID_HOME_CBAUG_SIDE_BAR";
				break;
			case TextType.Move:
				tag = "COM_SID_MOVE";
				break;
			case TextType.OnNowPreviewNotSupportedOnRecording:
				tag = "TV_SID_HOME_CBOCT_ON_NOW_CONTENT_PREVIES_NOT_SUPPORTED";
				break;
			case TextType.AvailableOn:
				tag = "TV_SID_UB_AVAILABLE_ON";
				break;
			case TextType.RemoteKeyGuide:
				tag = "TV_SID_HOME_CCAUG_PRESS_BUTTON_LAUNCH_QUICK_SETTINGS";
				break;
			case TextType.RemoteKeyGuideForSM:
				tag = "TV_SID_GAMEHOME_CCMAR_PRESS_HOLD_CONTROLLER_QUICK_MENU_ABBR_IMG";
				break;
			case TextType.HomePreparingTryAgain:
				tag = "TV_SID_HOME_CCDEC_PREPARING_TRY_AGAIN_LATER";
				break;
			case TextType.Status:
				tag = "COM_SID_STATUS";
				break;
			case TextType.Close:
				tag = "COM_SID_CLOSE";
				break;
			case TextType.MLEDMultiHDMI:
				tag = "TV_SID_MLED_CANOV_MULTI_HDMI";
				break;
			case TextType.MLEDMultiviewMSG:
				tag = "TV_SID_MLED_CBDEC_EXTERNAL_INPUT_HDMI_MULTIVIEW_MSG";
				break;
			case TextType.HDR10Plus:
				tag = "TV_SID_SEARCH_CBJUL_HDR10_PLUS";
				break;
			case TextType.IMDbRating:
				tag = "TV_SID_HOME_CDJUL_IMDB_RATING";
				break;
			// Any value with no case of its own lands here, such as a number cast to TextType. The
			// error is logged and a fallback tag is looked up instead of throwing.
			default:
				FSLogger.ErrorC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
				tag = "SID_UNDEFINED_MALEID";
				break;
			}

			string strText = null;
			try
			{
				// loc may be null, which the log line below allows for; ResourceManager then uses
				// the current UI culture. Exceptions are logged and swallowed, so strText stays
				// null.
				strText = Resources.ResourceManager.GetString(tag, loc);
				FSLogger.DebugC (" %s1 - %s2 : %s3",loc == null ? null : loc.ToString(), tag, strText);
			}
			catch (Exception e) {
				FSLogger.Exception (e);
			}
			return strText;
		}

		/// <summary>
		/// Loads the text resource assembly from BASE_PATH/bin/&lt;locale&gt;/ into the default
		/// load context. Any exception is logged and swallowed, so Text still runs its lookup.
		/// </summary>
		private static void LoadTextResourceByCultureInfo(string menuLanguage)
		{
			try {
				var locale = LanguageUtil. ConvertTizenLocaleToDotnetLocale(menuLanguage);
				if (dllCultures.Contains (locale)) {
					FSLogger.DebugC ("[%s1] resource already loaded", locale);
					return;
				}
				// For a converted locale L the directory is BASE_PATH + "/bin/" + L + "/". The
				// resource file name is appended to it on the next load.
				var path = Globals.BASE_PATH+"/bin/" + locale + "/";

				FSLogger.DebugC("Load dll path : %s1", path);
				var language = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_LOCAL_DLL);
				if(language == null) {
					FSLogger.ErrorC("Failed LoadFromAssemblyPath");
					return;
				}
				FSLogger.ErrorC(language.FullName);
				// Recorded only after a load that returned an assembly.
				dllCultures.Add(locale);

			} catch(Exception e){
				FSLogger.Error(e);
			}
		}
	}

	internal static class Globals
	{
		public static readonly string PACKAGE_ID = "com.quavilor.tv.csfs";
		public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceCSFS.resources.dll";

		private static string basePath = null;

		/// <summary>
		/// Resolved from the package manager on the first read and cached after that. A null result
		/// is not cached, so the lookup repeats on later reads until one returns a path.
		/// </summary>
		public static string BASE_PATH {
			get {
				if (basePath == null) {
					basePath = PackageManagerAgent.GetInstance ().Path (PACKAGE_ID);
					FSLogger.DebugC ("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
				}
				return basePath;
			}
		}
	}
}
