/*
 * Wraps platform calls the player uses: it switches the picture off or on through the device power
 * API, reads an installed package's version, and decides whether UI may be shown.
 * PossibleToShowUIEvent hooks into the first-screen state and show-status events only while it has
 * listeners. On either event it re-evaluates IsPossibleToShowUI and forwards the result to those
 * listeners.
 */
using Tizen;
using System;
using Tizen.TV.System.Manager;
using Tizen.Applications;

namespace VoiceMusic
{
	public class ExternalApi
	{
		public static void PictureOff()
		{
			Tizen.Log.Info("VOICEMUSIC", "");

			// A negative return counts as failure. Otherwise, the returned number is cast back to
			// a power state and used only for logging.
			int res = Deviced.DevicePowerSetState(Tizen.TV.System.Manager.PowerState.One, 1);
			if (res < 0)
			{
				Tizen.Log.Warn("VOICEMUSIC", "DevicePowerSetState failed result:" + res);
				return;
			}

			PowerState powerState = (PowerState)res;
			Tizen.Log.Info("VOICEMUSIC", "current powerState:" + powerState.ToString());
		}

		public static void PictureOn()
		{
			Tizen.Log.Info("VOICEMUSIC", "");

			// Same as PictureOff, except it requests PowerState.Zero instead of PowerState.One.
			int res = Deviced.DevicePowerSetState(Tizen.TV.System.Manager.PowerState.Zero, 1);
			if (res < 0)
			{
				Tizen.Log.Warn("VOICEMUSIC", "DevicePowerSetState failed result:" + res);
				return;
			}

			PowerState powerState = (PowerState)res;
			Tizen.Log.Info("VOICEMUSIC", "current powerState:" + powerState.ToString());
		}

		/// <summary>
		/// Returns true with the version only when the package is found; a null package or any
		/// exception leaves version empty and returns false.
		/// </summary>
		public static bool GetPackageInfo(string packageId, out string version)
		{
			version = "";
			try
			{
				Tizen.Applications.Package package = Tizen.Applications.PackageManager.GetPackage(packageId);
				if (package != null)
				{
					version = package.Version;
					return true;
				}
			}
			catch (Exception ex)
			{
				Tizen.Log.Warn("VOICEMUSIC", "packageId:" + packageId + "  Exception:" + ex);
			}

			return false;
		}

		public static bool IsPossibleToShowUI()
		{
			return GetPossibleToShowUiInfo();
		}

		static bool GetPossibleToShowUiInfo()
		{
			bool bPossibleToShowUI = true;

			// UI is allowed unless the partial menu is visible.
			if (FirstScreen.IsEdenPartialVisible())
			{
				Tizen.Log.Info("VOICEMUSIC", "Partial menu");
				bPossibleToShowUI = false;
			}

			return bPossibleToShowUI;
		}

		public class PossibleToShowUIEventArgs : EventArgs
		{		
			public bool IsPossibleToShowUI { get; set; }

			public override string ToString()
			{
				return "IsPossibleToShowUI:" + IsPossibleToShowUI;
			}
		}

		static event EventHandler<PossibleToShowUIEventArgs> m_possibleToShowUIEvent;
		public static event EventHandler <PossibleToShowUIEventArgs> PossibleToShowUIEvent
		{
			add
			{
				// The platform handlers are attached when the first listener is added and detached
				// once the last one is removed, so first-screen events are handled only while
				// someone listens.
				if (m_possibleToShowUIEvent == null)
				{	
					FirstScreen.FirstScreenStateEvent += OnFirstScreenStateChanged;
					FirstScreen.EdenShowStatusEvent += OnEdenShowStatusChanged;
				}

				m_possibleToShowUIEvent += value;
			}
			remove
			{
				m_possibleToShowUIEvent -= value;

				if (m_possibleToShowUIEvent == null)
				{	
					FirstScreen.FirstScreenStateEvent -= OnFirstScreenStateChanged;
					FirstScreen.EdenShowStatusEvent -= OnEdenShowStatusChanged;
				}				
			}
		}
		
		static void OnFirstScreenStateChanged (object sender, FirstScreen.FirstScreenStateEventArgs eventArgs)
		{
			if (m_possibleToShowUIEvent != null)
			{
				PossibleToShowUIEventArgs possibleToShowUIEventArgs = new PossibleToShowUIEventArgs();
				possibleToShowUIEventArgs.IsPossibleToShowUI = IsPossibleToShowUI();
				// The result is computed fresh for each event, and the platform event's sender is
				// passed through unchanged.
				m_possibleToShowUIEvent(sender, possibleToShowUIEventArgs);
			}
		}

		static void OnEdenShowStatusChanged (object sender, FirstScreen.FirstScreenStateEventArgs eventArgs)
		{
			if (m_possibleToShowUIEvent != null)
			{
				PossibleToShowUIEventArgs possibleToShowUIEventArgs = new PossibleToShowUIEventArgs();
				possibleToShowUIEventArgs.IsPossibleToShowUI = IsPossibleToShowUI();
				m_possibleToShowUIEvent(sender, possibleToShowUIEventArgs);
			}
		}
	}
}
