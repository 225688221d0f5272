/*
 * Static helpers for the views: a high-contrast accessibility check with a change event, selectors
 * that pick an image path or color by that setting, hex-to-color conversion, time and string
 * formatting, tooltip and view teardown, localized Sound Wall strings with English fallbacks, and
 * resource path building. ContrastEvent watches the high-contrast vconf key only while at least
 * one handler is subscribed.
 */
using System;

using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;

using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace VoiceMusic
{
	class UIUtils
	{
	  private static string m_highContrastKey = "db/menu/system/accessibility/highcontrast";
	  /// <summary>
	  /// Non-null exactly while the vconf key is being watched; ContrastEvent's accessors use it as
	  /// the registration flag.
	  /// </summary>
	  private static Vconf.VconfCallBack m_highContrastVconfCallback = null;

	  public static bool IsHighContrast()
	  {
		int value = 0;

		// Reads the setting on every call; any nonzero value counts as high contrast.
		SystemSettings.GetValueInt(SystemSettingsKey.AccessibilityMsgHighContrast, out value);

		if (value != 0)
		{
			return true;
		}
		return false;
	  }

	  /// <summary>
	  /// Native vconf callback. It re-reads the setting instead of using node, and it catches every
	  /// exception so none leaves the callback.
	  /// </summary>
	  private static void OnHighContrastVconfChanged(IntPtr node, IntPtr userData)
	  {
		try
		{
		  bool isHighContrast = IsHighContrast();

		  Log.Info(Dbg.Tag, "isHighContrast:" + isHighContrast);

		  m_contrastEvent?.Invoke(null, (isHighContrast));
		}
		catch (Exception e)
		{
		  Log.Warn(Dbg.Tag, "exception:" + e);
		}
	  }

	  private static event EventHandler<bool> m_contrastEvent;

	  public static event EventHandler<bool> ContrastEvent
	  {
		add
		{
			// The first subscriber starts watching the key; later adds only join the event.
			if (m_highContrastVconfCallback == null)
			{
			  m_highContrastVconfCallback += OnHighContrastVconfChanged;
			  Vconf.NotifyKeyChanged(m_highContrastKey, m_highContrastVconfCallback, IntPtr.Zero);
			}
			m_contrastEvent += value;
		}

		remove
		{
			m_contrastEvent -= value;
			// Watching stops once the last handler is removed, so the next add registers the
			// callback again.
			if (m_contrastEvent == null && m_highContrastVconfCallback != null)
			{
			  Vconf.IgnoreKeyChanged(m_highContrastKey, m_highContrastVconfCallback);
			  m_highContrastVconfCallback -= OnHighContrastVconfChanged;
			}
		}
	  }

	  public static void playTTS(String ttsContent)
	  {
		Log.Info(Dbg.Tag, "ttsContent:"+ttsContent);

		TtsWrapper.GetInstance().Play(ttsContent);

		return;
	  }

	  //구분자의 사이에 공백을 넣는 join
	  public static String joinString(String s1, String s2, String delimiter)
	  {
		// Null inputs become empty, and the spaced delimiter is added only when both sides are
		// non-empty: ("Song", "Artist", "-") gives "Song - Artist", and ("Song", null, "-") gives
		// "Song".
		if (s1 == null) s1 = "";
		if (s2 == null) s2 = "";

		String s = "";

		s += s1;

		if (s1.Length > 0 && s2.Length > 0)
		  s += " " + delimiter + " ";

		s += s2;

		return s;
	  }

	  public static string LongTimeToString(long msTime)
	  {
		// Negative times show as zero. For 3725000 ms: sec 3725, s 5, min 62, m 2, h 1, giving
		// "1:02:05". For 59000 ms there is no hour part, giving "00:59".
		if (msTime < 0) msTime = 0;

		long sec = msTime / 1000;

		long s = sec % 60;

		long min = sec /  60;

		long m = min % 60;

		long h = min / 60;

		string str = "";

		// Hours are unpadded and shown only when nonzero; minutes and seconds always take two
		// digits.
		if (h > 0) 
		   str += string.Format("{0}",h) + ":";

		str += string.Format("{0:00}",m) + ":" + string.Format("{0:00}",s);

		return str;
	  }

	  public static Color MakeColor(String value, int alphaPercent)
	  {
		// Expects "#RRGGBB": the first character is skipped, each pair is parsed as hex and scaled
		// to 0..1, and alpha comes from a percentage. "#FF8000" with 50 gives about (1, 0.502, 0,
		// 0.5).
		float[] color = new float[4];

		color[0] = Convert.ToInt32("0x"+ value.Substring(1, 2), 16);
		color[1] = Convert.ToInt32("0x"+ value.Substring(3, 2), 16);
		color[2] = Convert.ToInt32("0x"+ value.Substring(5, 2), 16);
		color[0] = color[0]/255.0f;
		color[1] = color[1]/255.0f;
		color[2] = color[2]/255.0f;
		color[3] = alphaPercent/100.0f;

		Color c = new Color(color);

		return c;
	  }

	  public static Vector4 MakeColor4(String value, int alphaPercent)
	  {
		// Same conversion as MakeColor, returned as a Vector4.
		float[] color = new float[4];

		color[0] = Convert.ToInt32("0x"+ value.Substring(1, 2), 16);
		color[1] = Convert.ToInt32("0x"+ value.Substring(3, 2), 16);
		color[2] = Convert.ToInt32("0x"+ value.Substring(5, 2), 16);
		color[0] = color[0]/255.0f;
		color[1] = color[1]/255.0f;
		color[2] = color[2]/255.0f;
		color[3] = alphaPercent/100.0f;

		Vector4 c = new Vector4(color);

		return c;
	  }

	  public static String SelectByHighContrast(bool isHighContrast, String normalImagePath, string highContrastImagePath)
	  {
		if (isHighContrast)
			return highContrastImagePath;
		else
			return normalImagePath;
	  }
	  public static String SelectByHighContrast(String normalImagePath, string highContrastImagePath)
	  {
		// The overloads without a flag query IsHighContrast on each call.
		return SelectByHighContrast(IsHighContrast(), normalImagePath, highContrastImagePath);
	  }

	  public static Color SelectByHighContrast(bool isHighContrast, Color normalColor, Color highContrastColor)
	  {
		if (isHighContrast)
			return highContrastColor;
		else
			return normalColor;
	  }
	  public static Color SelectByHighContrast(Color normalColor, Color highContrastColor)
	  {
		return SelectByHighContrast(IsHighContrast(), normalColor, highContrastColor);
	  }

	  public static void CreateAndRegisterTooltip(ButtonBasicIcon button, ref Tooltip tooltip, string text, Tooltip.ArrowImagePosition arrowPosition = Tooltip.ArrowImagePosition.Right)
	  {

		// The new tooltip is stored in the caller's reference so destroyTooltip can later detach
		// and dispose it; its size is fixed at 9 by 9 units.
		tooltip = new Tooltip("C_TooltipSingleLine_01", text);
		int size_width = 9;
		int size_height = 9;
		tooltip.UnitSize = new Tizen.TV.FLUX.UnitSize(size_width, size_height);

		button.AttachTooltip(tooltip, arrowPosition);
	  }

	  public static void destroyTooltip(ButtonBasicIcon button, ref Tooltip tooltip)
	  {
		// A null button or tooltip only skips its own step; the caller's reference is always
		// cleared.
		if (button != null)
		{
		   button.DettachTooltip(tooltip);
		}

		if (tooltip != null)
		{
		  tooltip.Dispose();
		}

		tooltip = null;
	  }

	  public static void destroyView<T>(ref T view) where T : View
	  {
		// Detaches the view from its parent before disposing it, then nulls the caller's variable.
		if (view != null)
		{
		  view.Unparent();
		}

		if (view != null)
		{
		  view.Dispose();
		}

		view = null;
	  }

	  public static String GetSoundWallTitleStr()
	  {
		String title = VoiceAssistantMusicTextResources.TextResources.Resources.TV_SID_SOUNDWALL_BJDEC_MUSIC_WALL;
		if (String.IsNullOrEmpty(title)) {
		  title = "SoundWall!";
		}
		return title;
	  }

	  public static String getSoundWallMiniModeButtonTooltip()
	  {
		String tooltipText = VoiceAssistantMusicTextResources.TextResources.Resources.TV_SID_MUSICWALL_MIX_CBJUL_LISTEN_IN;

		if (String.IsNullOrEmpty(tooltipText))
		{
		  tooltipText = "Listen in {0}";
		}

		String serviceName = "";
		if (FrameTvApi.IsFrameSupportedTv()) {
		  serviceName = VoiceAssistantMusicTextResources.TextResources.Resources.COM_MAPP_SID_FRAMETV_ART_MODE;
		} else {
		  serviceName = VoiceAssistantMusicTextResources.TextResources.Resources.TV_SID_AMBIENT_AMBIENT_MODE;
		}

		if (String.IsNullOrEmpty(serviceName)) {
		  serviceName = "MiniMode";
		}

		// A literal "{0}" replacement, not string.Format. The service name is the art-mode string
		// when FrameTvApi.IsFrameSupportedTv reports support and the ambient-mode string
		// otherwise, and each empty resource falls back to an English default.
		String miniModeTooltip = tooltipText.Replace("{0}", serviceName);
		Log.Debug(Dbg.Tag, "miniModeTooltip:" + miniModeTooltip);

		return miniModeTooltip;
	  }

	  public static String getSoundWallExitButtonTooltip()
	  {
		String tooltipText = VoiceAssistantMusicTextResources.TextResources.Resources.TV_SID_MUSICWALL_MIX_CBFEB_EXIT_MUSICWALL;

		if (String.IsNullOrEmpty(tooltipText))
		{
		  tooltipText = "Exit {0}";
		}

		// Fills the exit text with the Sound Wall title, which has its own fallback.
		return tooltipText.Replace("{0}", GetSoundWallTitleStr());
	  }

	  #region Resource Path

	  private static string getResourceFullPath(string resourceRoot, string relativePath)
	  {
		// Plain concatenation, so the caller's relativePath must supply any separator the root
		// lacks.
		return resourceRoot + relativePath;
	  }

	  public static bool IsPortraitMode()
	  {
		var orientation = Window.Instance.GetCurrentOrientation();
		Log.Info(Dbg.Tag, "orientation:" + orientation);

		// Both portrait orientations count as portrait; every other orientation returns false.
		if (orientation == Window.WindowOrientation.Portrait || orientation == Window.WindowOrientation.PortraitInverse)
		  return true;

		return false;
	  }

	  public static string getResourceFullPath(string relativePath)
	  {
		return getResourceFullPath(Tizen.Applications.Application.Current.DirectoryInfo.Resource, relativePath);
	  }

	  public static string getSharedResourceFullPath(string relativePath)
	  {
		return getResourceFullPath(Tizen.Applications.Application.Current.DirectoryInfo.SharedResource, relativePath);
	  }
	  #endregion
	}
}
