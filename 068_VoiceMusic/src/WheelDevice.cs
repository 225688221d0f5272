/*
 * Decides whether a key event came from a wheel device. The product config must report support (or
 * Dbg.ForceArkWheelMode must be set), and the key's device name must equal
 * KEY_DEVICE_NAME_WHEEL_DEVICE. The window and view key-event overloads share this logic.
 */
using System;

namespace VoiceMusic
{
	public class WheelDevice
	{
		public const string KEY_DEVICE_NAME_WHEEL_DEVICE = "detent_key_device";

		public static bool IsWheelSupported()
		{
			string element = "com.quavilor/featureconf/product.is_game_screen_monitor";
			bool bSupported = false;
			try
			{
				// A failed config read is logged and treated as not supported.
				bSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean(element);
			}
			catch (Exception)
			{
				Tizen.Log.Warn("VOICEMUSIC", "failed to read:" + element);
			}
			Tizen.Log.Info("VOICEMUSIC", "bSupported:" + bSupported);

			// When this flag is set, it overrides the config result and forces true.
			if (Dbg.ForceArkWheelMode)
			{
				Tizen.Log.Info("VOICEMUSIC", "Dbg.ForceArkWheelMode:" + Dbg.ForceArkWheelMode);
				bSupported = true;
			}			

			return bSupported;
		}

		static bool IsWheelKeyDeviceName(string keyDeviceName)
		{
			if (string.IsNullOrEmpty(keyDeviceName))
			{
				return false;
			}

			if (keyDeviceName == KEY_DEVICE_NAME_WHEEL_DEVICE)
			{
				return true;
			}

			return false;
		}

		public static bool IsWheel(Tizen.NUI.Window.KeyEventArgs keyEa)
		{	
			// Support is read again from config on every key event rather than cached.
			if (IsWheelSupported() == true)
			{				
				try
				{
					string keyDeviceName = keyEa.Key.DeviceName;
					Tizen.Log.Info("VOICEMUSIC", "keyDeviceName:" + keyDeviceName);

					// A null or empty device name gives false, and any exception while reading the
					// key also ends in false.
					if (IsWheelKeyDeviceName(keyDeviceName))
					{	
						return true;
					}
				}
				catch (Exception ex)
				{
					Tizen.Log.Error("VOICEMUSIC", "exception:" + ex);
				}
			}

			return false;
		}

		public static bool IsWheel(Tizen.NUI.BaseComponents.View.KeyEventArgs keyEa)
		{
			if(IsWheelSupported() == true)
			{
				try
				{
					string keyDeviceName = keyEa.Key.DeviceName;
					Tizen.Log.Info("VOICEMUSIC", "keyDeviceName:" + keyDeviceName);

					if (IsWheelKeyDeviceName(keyDeviceName))
					{	
						return true;
					}
				}
				catch (Exception ex)
				{
					Tizen.Log.Error("VOICEMUSIC", "exception:" + ex);
				}
			}

			return false;
		}
	}
}
